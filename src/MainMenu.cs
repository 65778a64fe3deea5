using UnityEngine;

[System.Serializable]
public class MainMenu : MonoBehaviour {
	
	public GUISkin MenuSkin;			// Skin file
	public Texture2D Logo;				// Soul Surv. logo
	public Texture2D DevelopedBy;
	private PlayerEquipment Equip;
	
	private bool Loading;				// If we should give the countdown to load a level
	private float StartTime;			// Starting timer when we should begin fading in
	/// <summary>
	/// -1 means no end fade yet. GameOptions sets it once its five-second delay has passed.
	/// </summary>
	public float EndTime = -1;			// Starting timer for end fade
	private int LevelToLoad = 1;		// What level to load
	
	
	// Use this for initialization
	public void Start () {
		// Needs an object named "Controller" that carries PlayerEquipment and LevelInfo.
		Equip = (PlayerEquipment)GameObject.Find("Controller").transform.GetComponent(typeof(PlayerEquipment));
		StartTime = Time.time;			// get startTime for here
	}
	 
	/** Draws the logo and the credits, fades in from black at the start
	 *  and fades out into the level once the end fade has been started.
	 */
	public void OnGUI() {
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),Logo,ScaleMode.ScaleAndCrop,false);
		GUI.DrawTexture(new Rect(5,5,DevelopedBy.width,DevelopedBy.height), DevelopedBy,ScaleMode.StretchToFill);
		// The first two seconds belong to the fade-in. After that, the fade-out runs only once
		// EndTime has been set.
		if (Time.time - StartTime <= 2) 		// 2 second countdown, if < 2, Fade is a fade into the level
			Equip.GetComponent<LevelInfo>().Fade(true, StartTime, EndTime);
		else if (EndTime > 0) {			// only runs when on the log out scene
			Equip.GetComponent<LevelInfo>().Fade(false, StartTime, EndTime);
			// Called every frame after the fade-out ends. LevelInfo ignores the repeats once
			// CurrentLevel has changed.
			if (Time.time - EndTime >= 1)
				Equip.GetComponent<LevelInfo>().LoadALevel(LevelToLoad);
		}
	}
}
