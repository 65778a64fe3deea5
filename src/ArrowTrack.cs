using UnityEngine;

public class ArrowTrack : MonoBehaviour {
	
	/**
	 * This script is designed to maintain a maximum number of arrows on the screen at a given time.
	 * When a new arrow is created it should search through the arrows that are currently 'alive' and 
	 * destroy the oldest one.
	 */
	
	public int MaxArrowsOnScreen = 100;
	
	/// <summary>
	/// Used as a ring. Loc is the next slot to write, and when the list is full that slot holds the
	/// oldest arrow.
	/// </summary>
	private Transform[] ArrowsAlive;	// List of arrows that are currently flying around
	private int Loc;							// Where we are in the List
	
	// Use this for initialization
	public void Start () {
		ArrowsAlive = new Transform[MaxArrowsOnScreen];
	}
	
	// Resets the MaxArrows on screen
	public void ResetMaxOnScreen(int newmax) {
		int Here=0;
		Transform[] newarck = new Transform[newmax];
		// When growing, old slots are copied oldest first, from Loc on, and Loc points past them.
		// For example, going from 100 to 150 sets Loc to 100. An equal size sets Loc to 0.
		if (newmax >= MaxArrowsOnScreen) {
			foreach (Transform ark in ArrowsAlive) {
				newarck[Here] = ArrowsAlive[(Loc + Here) % ArrowsAlive.Length];					
				Here++;
			}
			if (Here < newmax)
				Loc= Here;
			else
				Loc=0;
		}
		else {
			// When shrinking, the newest newmax arrows are kept, oldest first. For example, going
			// from 100 to 40 keeps the 40 arrows written last. Dropped arrows are sent EndArrow.
			Here=ArrowsAlive.Length - newmax; // Keep the last newmax arrows
			for (int i=0; i<ArrowsAlive.Length; i++) {
				Transform ark = ArrowsAlive[(Loc + i) % ArrowsAlive.Length];
				if (i >= Here)
					newarck[i - Here] = ark;
				else if (ark)
					ark.SendMessage("EndArrow");
			}
			Loc=0;
		}
		ArrowsAlive = newarck;
		MaxArrowsOnScreen = newmax;
	}
	
	/**
	 * Function gets called when a new arrow is initiated. It should count where the previous
	 * arrow was in the list. If the list is full it should destroy the oldest (next oldest)
	 * and insert the new arrow.
	 */
	public void NewArrow (Transform arrow) {
		// A full slot means the list has wrapped, so that arrow is ended before being replaced.
		if (ArrowsAlive[Loc]) // There was a previously declared Arrow, destroy it
			ArrowsAlive[Loc].SendMessage("EndArrow");
		// If not, simply assign the arrow into the list.
		ArrowsAlive[Loc] = arrow;
		Loc++;
		if (Loc >= ArrowsAlive.Length)
			Loc = 0;
	}
}
