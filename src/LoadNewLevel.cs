using UnityEngine;

public class LoadNewLevel : MonoBehaviour {
	
	public int LevelToLoad=1;
	private bool activated;
	
	/**
	 * Tells the scene to start fading in to start the game.
	 */
	public void Activated(PlayerEquipment Equip) {
		// Only the first activation starts a load. Later ones are ignored.
		if (!activated) {
			activated = true;
			Equip.hud.setLoadLevel(LevelToLoad);
		}
	}
}
