using UnityEngine;

/// <summary>
/// A plain settings holder, not a component. It is serialized as a nested group of whatever
/// component holds it.
/// </summary>
[System.Serializable]
public class CharacterMotorSliding {
	public bool   enabled = true;																// Should the script slide on slopes?
	public float  slidingSpeed = 15;															// How fast does the character slide on steep surfaces?
	public float  sidewaysControl= 1.0f; 														// How much can the player control the sliding direction?
	public float  speedControl = 0.4f;															// How much can the player influence the sliding speed?
}
