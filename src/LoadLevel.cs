using UnityEngine;

[System.Serializable]
public class LoadLevel : MonoBehaviour {
	
	public string CurrentLevel;
	public string PreviousLevel;
	private Texture2D FTex;
	
	public LoadLevel () {
		CurrentLevel = "Deep Tree";
		PreviousLevel = "Main Menu";
	}
	
	public void Awake() {
		// Kept across scene loads, so the level names persist.
		DontDestroyOnLoad(gameObject);
		FTex = new Texture2D(1,1,TextureFormat.ARGB32,false);
		FTex.SetPixel(0,0,Color.black);			// Set black as the DEFAULT start color.
		FTex.Apply();					// Load new texture into GPU.
	}
	
	/**
	 * Handles Fading in and out the Start and End scenes respectively.
	 */
	public void Fade(bool fadeIn, float StartTime, float EndTime) {
		if (fadeIn) {
			// One second of black after StartTime, then a one-second fade from 1 to 0.
			float alpha = Mathf.SmoothStep(1,0,Time.time - (StartTime + 1));
			Color ncol=GUI.color;
			ncol.a=alpha;
			GUI.color=ncol;
		}
		else {
			float alpha = Mathf.SmoothStep(0,1,Time.time - EndTime);
			Color ncol=GUI.color;
			ncol.a=alpha;
			GUI.color=ncol;
		}
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),FTex,ScaleMode.StretchToFill,false);
		// Resets GUI alpha to 1 so GUI drawn after this is not faded.
		Color ncol2=GUI.color;
		ncol2.a=1.0f;
		GUI.color=ncol2;
	}
	
	/**
	 * Changes the current level that is being 'played.'
	 */
	public void LoadALevel (int lvl) {
		PreviousLevel = CurrentLevel;
		// Scene index lvl loads no matter what. Any value other than 1–3 is recorded as "Main
		// Menu". Unlike LevelInfo, this reloads even if lvl is already the current level.
		if (lvl == 1) CurrentLevel = "Deep Tree";
		else if (lvl == 2) CurrentLevel = "Rocky Mountains";
		else if (lvl == 3) CurrentLevel = "Canyon";
		else CurrentLevel = "Main Menu";
		Application.LoadLevel(lvl);	// should not be doing directly
	}
}
