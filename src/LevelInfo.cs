using UnityEngine;

[System.Serializable]
public class LevelInfo : MonoBehaviour {
	public string CurrentLevel;
	public string PreviousLevel;
	private string[] Levels = new string[] {"Deep Tree","Rocky Mountains","Canyon","Oasis"};
	private Texture2D FTex;
	
	public LevelInfo() {
		CurrentLevel = "Main Menu";
		PreviousLevel = "Main Menu";
	}
	
	public void Awake () {
		// Kept across scene loads so CurrentLevel and PreviousLevel carry over between levels.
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
			// The screen holds black for one second after StartTime, then alpha goes from 1 to 0
			// over the next second. For example, 1.5 s after StartTime gives alpha 0.5.
			float alpha = Mathf.SmoothStep(1,0,Time.time - (StartTime + 1));
			Color ncol=GUI.color;
			ncol.a=alpha;
			GUI.color=ncol;
		}
		else {
			// Alpha goes from 0 to 1 during the first second after EndTime.
			float alpha = Mathf.SmoothStep(0,1,Time.time - EndTime);
			Color ncol=GUI.color;
			ncol.a=alpha;
			GUI.color=ncol;
		}
		GUI.DrawTexture(new Rect(0,0,Screen.width, Screen.height),FTex,ScaleMode.StretchToFill,false);
		// Resets GUI alpha to 1 so GUI drawn after this is not faded.
		Color ncol2=GUI.color;
		ncol2.a=1.0f;
		GUI.color=ncol2;
	}
	
	/**
	 * Changes the current level that is being 'played.'
	 * lvl = the location in the levels array and added 1
	 */
	public void LoadALevel(int lvl) {
		// lvl is 1-based and is also the scene index: 1 loads scene 1, "Deep Tree". Asking for the
		// current level does nothing, which stops repeated calls from reloading it.
		if (Levels[lvl-1] != CurrentLevel) {
			PreviousLevel = CurrentLevel;
			CurrentLevel = Levels[lvl-1];
			Application.LoadLevel(lvl);	// should not be doing directly
		}
	}
}
