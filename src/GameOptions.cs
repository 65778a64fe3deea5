using UnityEngine;
using System.IO;

[System.Serializable]
public class GameOptions : MonoBehaviour {
	
	public float Vol = 0.8f;
	public float SFXvol = 1;
	/** Screen Resolution stuff
	 */
	public Resolution[] Res;			// Holds Selectable resolutions
	public string[] ResText;			// Holds The text name for the resolutions
	public int cRes;					// Currently selected resolution
	
	public int AA;						// Current Antialiasing Level
	private int[] AAints = new int[] {0, 2, 4 ,8}; // Hold actual AA Levels
	
	public int[] PlayerKeys = new int[] {85,67,89,70,108,6,109,72,71}; // Default Values
	public float MouseSensitivity = 9.0f;
	
	public MainMenu IntroCam;
	private float StartTime;
	private bool Started;
	private string Version = "Sovereign version 1.1";		// Config files only work on same versions
	
	/// <summary>
	/// The resolution list and cRes are set before ReadConfig, because ReadConfig may call
	/// WriteConfig, and WriteConfig reads Res[cRes].
	/// </summary>
	public void Awake () {
		Screen.showCursor=false;
		Res = Screen.resolutions;		// Get all possible resolutions of the monitor
		SelectedRes();
		Vector2 WH = ReadConfig("Config.ini");
		// ReadConfig returns (-1,-1) when the file gives no size, so SearchRes fails and the
		// resolution is left alone. Only a size the monitor lists is applied, and always in
		// fullscreen.
		if (SearchRes((int)WH.x, (int)WH.y)) {
			if (WH.x != Screen.width || WH.y != Screen.height)
				Screen.SetResolution((int)WH.x,(int)WH.y,true);
		}
		StartTime = Time.time;
	}
	
	public void Update () {
		// Runs once, five seconds after Awake. SelectedRes is called again so cRes matches the
		// resolution applied in Awake.
		if (Time.time - StartTime > 5 && !Started) {
			Started = true;
			
			SelectedRes();
			IntroCam.EndTime = Time.time;	// Set the 'start' of the End fade; this must be long enough for fade
			
			// AA is an index into AAints, not a sample count. For example, AA 2 gives 4x. A value
			// of 0 or an out-of-range index leaves antialiasing as it is.
			if (AA != 0) {
				if (AA < AAints.Length)
					QualitySettings.antiAliasing = AAints[AA];	// Bad order because of Fade transition
			}
		}
	}
	
	/** Test the current Resolution against the possible selection of resolutions
	 * Using this we can know the index of the Current & selectable resolution index
	 */
	public void SelectedRes() {
		// Get Text Parameters
		int i=0;
		ResText = new string[Res.Length];
		foreach (Resolution RES in Res) {
			ResText[i] = RES.width+"x" + RES.height;
			if (Screen.width == RES.width && Screen.height == RES.height)
				cRes = i;
			i++;
		}
	}
	
	public bool SearchRes(int w, int h) {
		foreach (Resolution RES in Res) {
			if (w == RES.width && h == RES.height)
				return true;
		}
		return false;
	}
	
	/**
	 * Writes the current settings to the given file, one per line:
	 * Version
	 * Width, Height
	 * Volume, SFX volume
	 * Antialiasing
	 * Mouse sensitivity
	 * Keys
	 */
	public void WriteConfig(string fileName) {
		// One value per line. The order here must match the read order in ReadConfig.
		StreamWriter sw = new StreamWriter(Application.dataPath + System.IO.Path.DirectorySeparatorChar + fileName);
		if (sw!=null) { // If successfully opened, write text
			sw.WriteLine(Version);
			sw.WriteLine(Res[cRes].width);
			sw.WriteLine(Res[cRes].height);
			sw.WriteLine(Vol);
			sw.WriteLine(SFXvol);
			sw.WriteLine(AA);
			sw.WriteLine(MouseSensitivity);
			foreach (int i in PlayerKeys) {
					sw.WriteLine(i);
			}
			sw.Close();
		}
	}
	
	/** Read the Game configuration file and apply it, if not, makes a new one
	 */
	public Vector2 ReadConfig(string fileName) {
		// -1 means no usable size was read.
		int w=-1, h=-1;
		StreamReader sr = null;
		try {
			sr = new StreamReader(Application.dataPath + System.IO.Path.DirectorySeparatorChar + fileName);
			if (sr!=null) { // If successfully opened, read text
				bool fixVer=false;
				string line=sr.ReadLine();
				// Any other first line, including a null from an empty file, makes the file be
				// rewritten from the current values.
				if (line == Version) {
					w = System.Int32.Parse(sr.ReadLine());
					h = System.Int32.Parse(sr.ReadLine());
					Vol = System.Single.Parse(sr.ReadLine());
					SFXvol = System.Single.Parse(sr.ReadLine());
					AA = System.Int32.Parse(sr.ReadLine());
					MouseSensitivity = System.Single.Parse(sr.ReadLine());
					for (int i=0; i<PlayerKeys.Length; i++) {
						line=sr.ReadLine();
						if (line != null)
							PlayerKeys[i] = System.Int32.Parse(line);
						else {
							// If there are too few key lines, every key goes back to its default,
							// including the keys already read.
							PlayerKeys = new int[] {85,67,89,70,108,6,109,72,71};
							fixVer=true; // Force writing
							break;
						}
					}
				} else
					fixVer=true;
				sr.Close();
				if (fixVer) // the version missmatched or there were not enough characters
					WriteConfig(fileName);
			}
		} catch (System.Exception) {
			// A missing file or a value that won't parse ends up here. The fields parsed before
			// the failure keep their new values and are written back.
			if (sr != null)
				sr.Close();
			WriteConfig(fileName);
		}
		return new Vector2(w,h);
	}
}
