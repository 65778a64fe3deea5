/*
 * Draws a named icon image at this object's position whenever editor gizmos are drawn.
 */
using UnityEngine;

public class GizmoScript : MonoBehaviour {
	
	public void OnDrawGizmos() {
		Gizmos.DrawIcon(transform.position,"SoulSurvivor_icon.png", false);
	}
}
