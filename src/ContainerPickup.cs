using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class ContainerPickup : MonoBehaviour {
	
	public bool UseRandAmount;
	public int[] RndAmount;
	public int[] RndAmounts;
	public int[] Types;
	public int[] Amounts;
	public int CurrentAmount;
	public string ContainerName;
	
	public ContainerPickup() {
		UseRandAmount = true;
		RndAmount = new int[] {1, 10};
		Types = new int[] {1,4};
		ContainerName = "Wood pile";
	}
	
	/**
	 * Handles Randomly allocating resources to a container.
	 */
	public void Start() {
		// Amounts are regenerated when UseRandAmount is set, even if they were filled in, or when
		// there are fewer of them than Types.
		if (UseRandAmount || (Amounts).Length < (Types).Length) { // Random or the sizes do not match
			Amounts = new int[(Types).Length];   // Default inits to all 0 values
			int i=0;
			// RndAmounts gives a per-type maximum. If it is shorter than Types, every type uses
			// the shared RndAmount range instead.
			if (((RndAmounts).Length < (Types).Length)) { // In case the RndAmounts change during the game
				for (i=0; i<(Types).Length; i++) {
					// The integer maximum is exclusive, so {1,10} gives 1 to 9.
					Amounts[i] = Random.Range(RndAmount[0],RndAmount[1]);
				}
			}
			else {
				for (i=0; i<(Types).Length; i++) {
					// Gives 0 to RndAmounts[i]-1.
					Amounts[i] = Random.Range(0,RndAmounts[i]);
				}
			}
		}
		CurrentAmount = AmountCalc();
	}
	
	/**
	 * Calculates how many 'things' are in the container.
	 */
	public int AmountCalc() {
		int tot=0;
		foreach (int i in Amounts) { tot +=i; }
		return tot;
	}
	
	/**
	 * Packages the Container information so that it can be sent to the User via a message.
	 */
	public Array createArray() {
		Array newarry = new Array();
		int i=0;
		foreach (int X in Types) {
			// Each entry is {type, amount}. Amounts must be at least as long as Types.
			newarry.Add(new int[] {X,Amounts[i]});
			i++;
		}
		return newarry;
	}
	
	/**
	 * This calls a function on the player doing the activating.
	 * Sending it the information about the packet along with its self; 
	 * so it can remove resources if need be.
	 */
	public void Activated(PlayerEquipment Equip) {
		Equip.ContainerOpened(createArray(), (ContainerPickup)transform.GetComponent(typeof(ContainerPickup)));
		Equip.ContainerStime = Time.time;
		// Recounted because ContainerOpened may have taken resources out.
		CurrentAmount = AmountCalc();
	}
}
