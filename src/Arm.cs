using UnityEngine;

[System.Serializable]
public class Arm : MonoBehaviour {
	public Transform Bow;			// Bow model
	public Transform[] ArrowsT;		// arrows for trigger
	public Transform[] ArrowsP;		// arrows for physical
	public Transform BowSpawn;		// Place to spawn bow & children
	public Transform f;				// Actual arm
	public AudioClip Woosh;
	private Transform SpArrow;		// Spawned Arrow for client only (trigger)
	private Transform SpBow;		// Spawned Bow for client only
	
	private bool ArrowUp=false;		// If we are aiming
	private bool Reloaded=true;		// True if bow should be next to the players body, false if in the aiming mode
	private float ClkTme;
	private PlayerEquipment Equip;
	private GameOptions Opts;
	private HUD hud;
	private bool Paused;
	
	/**
	 * Retrieves the Player Equipment, So we know what Arrow to pull up.
	 */
	public void Start () {
		// Needs an object tagged GameController with PlayerEquipment and GameOptions on it, and a
		// HUD on this object.
		Equip = (PlayerEquipment)GameObject.FindWithTag("GameController").GetComponent(typeof(PlayerEquipment));
		hud = (HUD)transform.GetComponent(typeof(HUD));
		Opts = (GameOptions)Equip.GetComponent(typeof(GameOptions));
	}
	
	public void PauseIt() {
		Paused = !Paused;
	}
	
	// Update is called once per frame
	public void Update () {
		/* Draw the arrow onto the bow.
		 * Length of pull back results in a faster arrow.
		 * Instantiate an arrow like entity in the players hand.
		 */ 
		if(Input.GetKey(hud.menuScript.keyCodes[Opts.PlayerKeys[4]]) && Reloaded && !ArrowUp 
		   						&& Equip.Ammo[Equip.EquippedAmmo] > 0 && !Paused) {
			// The bow and the held arrow are created only if they don't already exist from an
			// unfinished draw.
			if (!SpBow) {
				SpBow = (Transform)Instantiate(Bow, BowSpawn.position, BowSpawn.rotation);
				SpBow.parent = BowSpawn;
				SpBow.animation.Play("BowBend");
				SpBow.animation["BowStraight"].wrapMode = WrapMode.Loop;
				
			}
			if (!SpArrow) {
				SpArrow = (Transform)Instantiate(ArrowsT[Equip.EquippedAmmo], BowSpawn.position, BowSpawn.rotation);
				SpArrow.parent=BowSpawn;
			}
			f.animation.Play("ArmUp");
			ArrowUp=true;
			// Start of the draw, used for the minimum pull and for the arrow speed.
			ClkTme=Time.time;
			// Minimum pull is .75 seconds, arrow reaches full speed at 1 second;
		}else if ((Input.GetKeyUp(hud.menuScript.keyCodes[Opts.PlayerKeys[4]]) && ArrowUp) || (ArrowUp && Paused)) {
			// Releasing the key or pausing ends the draw. Pausing also fires the arrow if it was
			// held long enough.
			ArrowUp=false;
			Reloaded=false;
			// Under 0.75 s, nothing is fired and no ammo is spent. The held arrow is removed when
			// the reload completes.
			if (Time.time - ClkTme >= .75f) {
				f.animation.Play("ArmDown");
				SpBow.animation.Play("BowStraight");
				// Fire arrow...
				Rigidbody arrow=(Rigidbody)((Transform)Instantiate(ArrowsP[Equip.EquippedAmmo],
									SpArrow.position, SpArrow.rotation)).GetComponent(typeof(Rigidbody));
				Arrow Ammo = (Arrow)arrow.GetComponent(typeof(Arrow));
				Ammo.Player=transform;			// Saving the reference to the player's stats
				
				// Speed is scaled by the pull time, clamped to 1 s. For example, 0.75 s gives 75%
				// of Speed, and 2 s gives 100%. The arrow flies along its local y axis.
				arrow.velocity = arrow.transform.TransformDirection(
					new Vector3(0, Ammo.Speed * Mathf.Clamp(Time.time - ClkTme, 0, 1), 0)); //Arrow does player input direction*speed
				Destroy(SpArrow.gameObject);
				Equip.Ammo[Equip.EquippedAmmo]--;
				audio.clip=Woosh;
				audio.volume=Opts.SFXvol;
				audio.Play();
			}
			else {
				f.animation.CrossFade("ArmDown", .2f);
			}
		}
		// Reload finishes only after ArmDown has stopped playing. Then the bow and any leftover
		// arrow are removed.
		if (!ArrowUp && !Reloaded && !(f.animation.IsPlaying("ArmDown"))) {
			if (SpBow) Destroy(SpBow.gameObject);
			if (SpArrow) Destroy(SpArrow.gameObject);
			Reloaded=true;
		}
		// Make bow move down with pull back...
		if (SpArrow) {
			Vector3 SpPos = SpArrow.localPosition;
			// The held arrow slides back to y -0.23 over the first second of the draw.
			float alpha = Mathf.SmoothStep(0,-.23f,Time.time - ClkTme); // Smooth out the jaggedness
			SpPos.y=alpha;
			SpArrow.localPosition=SpPos;
		}
	}
}
