/*
 * Holds one public text field, which the constructor sets before use.
 */
using UnityEngine;

public class InteractScript : MonoBehaviour {
	public string HUDtext;
	public InteractScript() {
		HUDtext = string.Empty;
	}
}
