/*
 * Draws and drives an in-game pause menu with IMGUI: a title panel (TOC) with four buttons, an
 * inventory panel for crafting arrows and discarding items, and a three-tab options panel for
 * audio, display and key bindings. Update opens and closes the menu on Escape release, and
 * MenuScreen is the drawing entry point; it is not called within this class. ActivateMenu switches
 * panels by stamping an end time on the current panel and a start time on the new one. Every panel
 * slides with SmoothStep over AnimLength from these stamps, so a closing panel keeps drawing until
 * its exit animation ends. Options edits settings on a GameOptions component taken from hud.Equip.
 * It snapshots old values on entry and either commits them with WriteConfig or restores them on
 * Cancel or Deactivate.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuScript : MonoBehaviour
{
	public GUISkin menuSkin;
	public HUD hud;
	public Texture2D TitleTex;
	public Texture2D VersionTex;
	public string[] MenuTile;
	/// <summary>
	/// Name of the panel that ActivateMenu last opened; it is compared against "TOC", "Inventory"
	/// and "Options" to decide which panel to close.
	/// </summary>
	public string CurrentMenu;
	/// <summary>
	/// Seconds each slide animation lasts; every SmoothStep divides elapsed time by it, so 0.5
	/// means a panel is fully in place half a second after its start time.
	/// </summary>
	public float AnimLength;
	/// <summary>
	/// Settings component fetched from hud.Equip in Start; ActivateMenu("Options") and all options
	/// drawing read it directly, so Start must run first.
	/// </summary>
	private GameOptions Opts;
	/// <summary>
	/// Each panel has an active flag plus start and end times; the flag chooses the enter or exit
	/// animation and the times feed its progress.
	/// </summary>
	private bool TOCActive;
	private float TOCStime;
	private float TOCEtime;
	private Rect TOCwindow;
	private Rect TOCButtonsRect;
	private bool InvActive;
	private float InvStime;
	private float InvEtime;
	private Rect InvBackWin;
	private Rect InvForeWin;
	/// <summary>
	/// Arrow counts chosen on the crafting sliders, indexed stick, wood, metal to match
	/// hud.Equip.Ammo; reset to zeros whenever the inventory closes or crafting finishes.
	/// </summary>
	private int[] NewArrows;
	private bool InvDropActive;
	/// <summary>
	/// Index into hud.Equip.Items of the item picked for discarding, held as a float and cast back
	/// to int wherever it is used.
	/// </summary>
	private float InvDropItem;
	private int InvDropAmount;
	private bool OptsActive;
	private float OptsStime;
	private float OptsEtime;
	private float ResolutionFadeEtime;
	private int OptsTab;
	private string[] OptsTabLabels;
	private Rect OptsTabRect;
	private Rect OptsRect;
	/// <summary>
	/// Volume levels captured when Options opens, restored on Cancel or Deactivate and refreshed
	/// only when settings are committed.
	/// </summary>
	private float OptsOldVol;
	private float OptsOldSFXvol;
	/// <summary>
	/// Index into Opts.ResText and Opts.Res picked in the Display tab; Save compares it with
	/// Opts.cRes to decide whether a resolution change needs confirming.
	/// </summary>
	private int OptsResSelection;
	/// <summary>
	/// Index shared by OptsAAtext and OptsAAints; the int array gives the sample count passed to
	/// QualitySettings.antiAliasing.
	/// </summary>
	private int OptsAA;
	private string[] OptsAAtext;
	private int[] OptsAAints;
	/// <summary>
	/// True while the "Accept changes?" countdown is showing after a resolution switch; every tab
	/// then shows the confirm prompt instead of its controls.
	/// </summary>
	public bool OptsResScreen;
	private Vector2 OptsResView;
	/// <summary>
	/// Resolution in effect when Options opened, used to switch back when a resolution change is
	/// rejected or times out.
	/// </summary>
	private Resolution OptsOldResolution;
	/// <summary>
	/// OptsFadeTime marks the last resolution switch: Yes and No ignore clicks for 1.2 s after it,
	/// and the fade plus rect refresh run for 2 s after it. OptsResTime starts the 15 s confirm
	/// countdown.
	/// </summary>
	private float OptsFadeTime;
	private float OptsResTime;
	/// <summary>
	/// Index into PlayerKeys of the action waiting for a new key, or -1 when no rebinding is in
	/// progress.
	/// </summary>
	public int ActiveControl;
	/// <summary>
	/// keyCodes and keyStrings are parallel: the same index gives a key and its display name, and
	/// PlayerKeys stores these indices rather than KeyCode values.
	/// </summary>
	public KeyCode[] keyCodes;
	private string[] keyStrings;
	/// <summary>
	/// Working copy of the bindings, one keyCodes index per entry of pKeyNames; edits stay here
	/// until a commit copies them into Opts.PlayerKeys.
	/// </summary>
	public int[] PlayerKeys;
	private string[] pKeyNames;
	/// <summary>
	/// Working mouse sensitivity, kept within 0.15 to 15 by its slider and copied to Opts only on
	/// commit.
	/// </summary>
	private float MouseSensitivity;

	public MenuScript()
	{
		this.MenuTile = new string[]
		{
			"TOC",
			"Inventory",
			"Options",
			"MainMenu"
		};
		this.CurrentMenu = "TOC";
		this.AnimLength = 0.5f;
		this.TOCActive = true;
		this.NewArrows = new int[]
		{
			0,
			0,
			0
		};
		this.OptsTabLabels = new string[]
		{
			"Audio",
			"Display",
			"Control"
		};
		this.OptsAAtext = new string[]
		{
			"0x AA",
			"2x AA",
			"4x AA",
			"8xAA"
		};
		this.OptsAAints = new int[]
		{
			0,
			2,
			4,
			8
		};
		this.OptsResView = Vector2.zero;
		this.ActiveControl = -1;
		this.keyCodes = new KeyCode[]
		{
			KeyCode.Backspace,
			KeyCode.Delete,
			KeyCode.Tab,
			KeyCode.Return,
			KeyCode.Pause,
			KeyCode.Escape,
			KeyCode.Space,
			KeyCode.Keypad0,
			KeyCode.Keypad1,
			KeyCode.Keypad2,
			KeyCode.Keypad3,
			KeyCode.Keypad4,
			KeyCode.Keypad5,
			KeyCode.Keypad6,
			KeyCode.Keypad7,
			KeyCode.Keypad8,
			KeyCode.Keypad9,
			KeyCode.KeypadPeriod,
			KeyCode.KeypadDivide,
			KeyCode.KeypadMultiply,
			KeyCode.KeypadMinus,
			KeyCode.KeypadPlus,
			KeyCode.KeypadEnter,
			KeyCode.KeypadEquals,
			KeyCode.UpArrow,
			KeyCode.DownArrow,
			KeyCode.RightArrow,
			KeyCode.LeftArrow,
			KeyCode.Insert,
			KeyCode.Home,
			KeyCode.End,
			KeyCode.PageUp,
			KeyCode.PageDown,
			KeyCode.F1,
			KeyCode.F2,
			KeyCode.F3,
			KeyCode.F4,
			KeyCode.F5,
			KeyCode.F6,
			KeyCode.F7,
			KeyCode.F8,
			KeyCode.F9,
			KeyCode.F10,
			KeyCode.F11,
			KeyCode.F12,
			KeyCode.F13,
			KeyCode.F14,
			KeyCode.F15,
			KeyCode.Alpha0,
			KeyCode.Alpha1,
			KeyCode.Alpha2,
			KeyCode.Alpha3,
			KeyCode.Alpha4,
			KeyCode.Alpha5,
			KeyCode.Alpha6,
			KeyCode.Alpha7,
			KeyCode.Alpha8,
			KeyCode.Alpha9,
			KeyCode.Quote,
			KeyCode.Comma,
			KeyCode.Minus,
			KeyCode.Period,
			KeyCode.Slash,
			KeyCode.Semicolon,
			KeyCode.LeftBracket,
			KeyCode.Backslash,
			KeyCode.RightBracket,
			KeyCode.A,
			KeyCode.B,
			KeyCode.C,
			KeyCode.D,
			KeyCode.E,
			KeyCode.F,
			KeyCode.G,
			KeyCode.H,
			KeyCode.I,
			KeyCode.J,
			KeyCode.K,
			KeyCode.L,
			KeyCode.M,
			KeyCode.N,
			KeyCode.O,
			KeyCode.P,
			KeyCode.Q,
			KeyCode.R,
			KeyCode.S,
			KeyCode.T,
			KeyCode.U,
			KeyCode.V,
			KeyCode.W,
			KeyCode.X,
			KeyCode.Y,
			KeyCode.Z,
			KeyCode.Numlock,
			KeyCode.CapsLock,
			KeyCode.ScrollLock,
			KeyCode.RightShift,
			KeyCode.LeftShift,
			KeyCode.RightControl,
			KeyCode.LeftControl,
			KeyCode.RightAlt,
			KeyCode.LeftAlt,
			KeyCode.LeftApple,
			KeyCode.LeftWindows,
			KeyCode.RightApple,
			KeyCode.RightWindows,
			KeyCode.Print,
			KeyCode.Menu,
			KeyCode.Mouse0,
			KeyCode.Mouse1,
			KeyCode.Mouse2,
			KeyCode.Mouse3,
			KeyCode.Mouse4,
			KeyCode.Mouse5,
			KeyCode.Mouse6,
			KeyCode.SysReq,
			KeyCode.Equals,
			KeyCode.BackQuote
		};
		this.keyStrings = new string[]
		{
			"backspace",
			"delete",
			"tab",
			"return",
			"pause",
			" escape",
			"space",
			"[0]",
			"[1]",
			"[2]",
			"[3]",
			"[4]",
			"[5]",
			"[6]",
			"[7]",
			"[8]",
			"[9]",
			"[.]",
			"[divide]",
			"[*]",
			"[-]",
			"[+]",
			"enter",
			"[equals]",
			"up",
			"down",
			"right",
			"left",
			"insert",
			" home",
			"end",
			"page up",
			"page down",
			"f1",
			"f2",
			"f3",
			"f4",
			"f5",
			"f6",
			"f7",
			"f8",
			"f9",
			"f10",
			"f11",
			"f12",
			"f13",
			"f14",
			"f15",
			"0",
			"1",
			"2",
			"3",
			"4",
			"5",
			"6",
			"7",
			"8",
			"9",
			"'",
			",",
			"-",
			".",
			"/",
			";",
			"[",
			"\\",
			"]",
			"a",
			"b",
			"c",
			"d",
			"e",
			"f",
			"g",
			"h",
			"i",
			"j",
			"k",
			"l",
			"m",
			"n",
			"o",
			"p",
			"q",
			"r",
			"s",
			"t",
			"u",
			"v",
			"w",
			"x",
			"y",
			"z",
			"num lock",
			"caps lock",
			"scroll lock",
			"right shift",
			"left shift",
			"right ctrl",
			"left ctrl",
			"right alt",
			"left alt",
			"left apple",
			"left windows",
			"right apple",
			"right windows",
			"print",
			"menu",
			"mouse 0",
			"mouse 1",
			"mouse 2",
			"mouse 3",
			"mouse 4",
			"mouse 5",
			"mouse 6",
			"sys req",
			"=",
			"`"
		};
		// Default bindings as indices into keyCodes, in the order of pKeyNames; the Default button
		// on the Control tab restores the same nine values.
		this.PlayerKeys = new int[]
		{
			85,
			67,
			89,
			70,
			108,
			6,
			109,
			72,
			71
		};
		this.pKeyNames = new string[]
		{
			"Reverse",
			"Left",
			"Forward",
			"Right",
			"Fire",
			"Jump",
			"Interact",
			"Eat",
			"Antidote"
		};
		this.MouseSensitivity = 9f;
	}

	public virtual void Start()
	{
		// Rects are built before the first draw; the drawing methods only copy and offset them.
		this.SetRects();
		this.Opts = (GameOptions)this.hud.Equip.GetComponent(typeof(GameOptions));
		// A fresh array copy keeps rebinding edits from changing Opts.PlayerKeys before they are
		// committed.
		this.PlayerKeys = this.copyList(this.Opts.PlayerKeys);
		this.MouseSensitivity = this.Opts.MouseSensitivity;
		// BroadcastMessage reaches this object and its children; receivers without SetSensitivity
		// are skipped instead of raising an error.
		this.gameObject.BroadcastMessage("SetSensitivity", this.Opts.MouseSensitivity, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Returns a new array with the same elements as from, so later writes to either array do not
	/// affect the other; an empty array gives an empty copy.
	/// </summary>
	public virtual int[] copyList(int[] from)
	{
		int[] newList = new int[from.Length];
		int i = 0;
		
		while (i < from.Length)
		{
			newList[i] = from[i];
			i++;
		}
		
		return newList;
	}

	/// <summary>
	/// Builds the base rectangles for every panel from the current screen size; Options re-runs it
	/// through the SetRects broadcast after a resolution switch. On a 1920 by 1080 screen,
	/// TOCwindow starts at x 896 with width 128. OptsRect starts at y 95.6, below the 64-pixel tab
	/// bar plus a 10-pixel gap, and is 962.8 high.
	/// </summary>
	public virtual void SetRects()
	{
		int halfWidth = Screen.width / 2;
		this.TOCwindow = new Rect(halfWidth - 64, 0, 128, Screen.height);
		this.TOCButtonsRect = new Rect(halfWidth - 192, 0, 384, Screen.height);
		this.InvBackWin = new Rect(Screen.width * 0.1f, Screen.height * 0.1f, Screen.width - Screen.width * 0.2f, Screen.height - Screen.height * 0.2f);
		this.InvForeWin = new Rect(Screen.width * 0.5f, Screen.height * 0.015f, Screen.width * 0.5f, Screen.height * 0.47f);
		this.OptsTabRect = new Rect(0, Screen.height * 0.01f, Screen.width, 64);
		this.OptsRect = new Rect(Screen.width * 0.02f, 74 + Screen.height * 0.02f, Screen.width * 0.96f, (Screen.height * 0.96f) - 74);
	}

	/// <summary>
	/// Returns the first key in keyCodes, in array order, that went down this frame, skipping
	/// Alpha1 to Alpha3. Escape doubles as the "nothing pressed" result, so a press of Escape
	/// cannot be told apart from no key and never becomes a binding.
	/// </summary>
	public virtual KeyCode SearchKey()
	{
		KeyCode foundKey = KeyCode.Escape;
		KeyCode key;
		int keyCursor = 0;
		
		while (keyCursor < this.keyCodes.Length)
		{
			key = this.keyCodes[keyCursor];
			
			if (Input.GetKeyDown(key) && key != KeyCode.Alpha1 && key != KeyCode.Alpha2 && key != KeyCode.Alpha3)
			{
				foundKey = key;
				break;
			}
			
			keyCursor += 1;
		}
		
		return foundKey;
	}

	/// <summary>
	/// Linear search for the index of Key in keyCodes; returns -1 if it is absent, and the
	/// rebinding code only assigns indices of 0 or more.
	/// </summary>
	public virtual int SearchKeyCode(KeyCode Key)
	{
		KeyCode Code;
		int keyCodeCursor = 0;
		
		while (keyCodeCursor < this.keyCodes.Length)
		{
			Code = this.keyCodes[keyCodeCursor];
			
			if (Code == Key)
			{
				return keyCodeCursor;
			}
			
			keyCodeCursor += 1;
		}
		
		return -1;
	}

	/// <summary>
	/// Closes the current panel by clearing its flag and stamping its end time, then opens NewMenu
	/// with a fresh start time. Both panels draw during the overlap because MenuScreen keeps a
	/// closed panel alive for AnimLength. A name other than the three panels closes the current one
	/// and leaves CurrentMenu unchanged.
	/// </summary>
	public virtual void ActivateMenu(string NewMenu)
	{
		if (this.CurrentMenu == "TOC")
		{
			this.TOCActive = false;
			this.TOCEtime = Time.time;
		}
		else if (this.CurrentMenu == "Inventory")
		{
			this.InvActive = false;
			this.InvEtime = Time.time;
			// Leaving the inventory abandons any pending discard and any unconfirmed crafting
			// counts.
			this.InvDropActive = false;
			this.InvDropAmount = 0;
			this.NewArrows = new int[]
			{
				0,
				0,
				0
			};
		}
		else if (this.CurrentMenu == "Options")
		{
			this.OptsActive = false;
			this.OptsEtime = Time.time;
		}
		
		if (NewMenu == "TOC")
		{
			this.TOCActive = true;
			this.TOCStime = Time.time;
			this.CurrentMenu = "TOC";
		}
		else if (NewMenu == "Inventory")
		{
			this.InvActive = true;
			this.InvStime = Time.time;
			this.CurrentMenu = "Inventory";
		}
		else if (NewMenu == "Options")
		{
			// Snapshot the stored settings so the tabs start from them and Cancel or Deactivate
			// can restore the volumes; OptsTab 0 means Options always reopens on the Audio tab.
			this.OptsResSelection = this.Opts.cRes;
			this.OptsOldResolution = Screen.currentResolution;
			this.OptsAA = this.Opts.AA;
			this.OptsTab = 0;
			this.OptsOldVol = this.Opts.Vol;
			this.OptsOldSFXvol = this.Opts.SFXvol;
			this.MouseSensitivity = this.Opts.MouseSensitivity;
			this.OptsActive = true;
			this.OptsStime = Time.time;
			this.CurrentMenu = "Options";
		}
	}

	/// <summary>
	/// Closes the whole pause menu from any panel and leaves CurrentMenu at "TOC" for the next
	/// opening. Leaving Options this way discards uncommitted changes: volumes return to the
	/// snapshot, the ambient audio gets SetVolume, and bindings reload from Opts.
	/// </summary>
	public virtual void Deactivate()
	{
		if (this.CurrentMenu == "TOC")
		{
			this.TOCActive = false;
			this.TOCEtime = Time.time;
			this.CurrentMenu = "TOC";
		}
		else if (this.CurrentMenu == "Inventory")
		{
			this.InvActive = false;
			this.InvEtime = Time.time;
			this.CurrentMenu = "TOC";
			this.NewArrows = new int[]
			{
				0,
				0,
				0
			};
			this.InvDropActive = false;
			this.InvDropAmount = 0;
		}
		else if (this.CurrentMenu == "Options")
		{
			this.OptsActive = false;
			this.OptsEtime = Time.time;
			this.CurrentMenu = "TOC";
			this.Opts.Vol = this.OptsOldVol;
			this.hud.AmbientAudio.BroadcastMessage("SetVolume", SendMessageOptions.DontRequireReceiver);
			this.Opts.SFXvol = this.OptsOldSFXvol;
			this.PlayerKeys = this.copyList(this.Opts.PlayerKeys);
		}
		
		// Sends the same PauseIt message that Update sends when opening, then clears
		// hud.MenuScreenActive and stamps its end time.
		this.transform.BroadcastMessage("PauseIt", SendMessageOptions.DontRequireReceiver);
		this.hud.MenuScreenActive = false;
		this.hud.MenuScreenEtime = Time.time;
	}

	/// <summary>
	/// Draws each panel that is active or was closed less than AnimLength ago, so exit animations
	/// finish; later panels in this order are drawn over earlier ones.
	/// </summary>
	public virtual void MenuScreen()
	{
		if (this.TOCActive || !(Time.time - this.TOCEtime > this.AnimLength))
		{
			this.TOC();
		}
		
		if (this.InvActive || !(Time.time - this.InvEtime > this.AnimLength))
		{
			this.Inventory();
		}
		
		if (this.OptsActive || !(Time.time - this.OptsEtime > this.AnimLength))
		{
			this.Options();
		}
	}

	public virtual void TOC()
	{
		Rect tocWin = this.TOCwindow;

		Rect buttonsWin = this.TOCButtonsRect;
		
		if (this.TOCActive)
		{
			// Mathf.SmoothStep clamps its fraction to 0..1, so with AnimLength 0.5 the window is
			// halfway in at 0.25 s and rests at y 0 from 0.5 s on. The title box drops from above
			// while the buttons rise from below.
			tocWin.y = Mathf.SmoothStep(-Screen.height, 0, (Time.time - this.TOCStime) / this.AnimLength);
			buttonsWin.y = Mathf.SmoothStep(Screen.height, 0, (Time.time - this.TOCStime) / this.AnimLength);
		}
		else
		{
			tocWin.y = Mathf.SmoothStep(0, -Screen.height, (Time.time - this.TOCEtime) / this.AnimLength);
			buttonsWin.y = Mathf.SmoothStep(0, Screen.height, (Time.time - this.TOCEtime) / this.AnimLength);
		}
		
		GUI.Box(tocWin, string.Empty, this.menuSkin.window);
		
		// The side textures fade between alpha 0 and 0.5, and the previous alpha is saved so later
		// controls draw at their usual strength again.
		float oldOpacity = GUI.color.a;
		
		if (this.TOCActive)
		{
			float dimTime = Mathf.SmoothStep(0, 0.5f, (Time.time - this.TOCStime) / this.AnimLength);
			Color col = GUI.color;
			col.a = dimTime;
			GUI.color = col;
		}
		else
		{
			float dimTime = Mathf.SmoothStep(0.5f, 0, (Time.time - this.TOCEtime) / this.AnimLength);
			Color col = GUI.color;
			col.a = dimTime;
			GUI.color = col;
		}
		
		// Both side strips are Floor(Screen.height * 0.12109375) wide and full height, e.g. 124
		// pixels on a 1024-pixel-high screen, with TitleTex on the left edge and VersionTex on the
		// right.
		GUI.DrawTexture(new Rect(0, 0, Mathf.Floor(Screen.height * 0.12109375f), Screen.height), this.TitleTex, ScaleMode.StretchToFill, true);
		
		GUI.DrawTexture(new Rect(Screen.width - Mathf.Floor(Screen.height * 0.12109375f), 0, Mathf.Floor(Screen.height * 0.12109375f), Screen.height), this.VersionTex, ScaleMode.StretchToFill, true);
		
		Color tempColor = GUI.color;
		tempColor.a = oldOpacity;
		GUI.color = tempColor;

		GUILayout.BeginArea(buttonsWin);

		// Buttons respond only once the slide-in has finished; while it runs or while closing,
		// identical labels are drawn so the layout does not jump and no click lands mid-animation.
		if (this.TOCActive && !(Time.time - this.TOCStime <= this.AnimLength))
		{
			GUILayout.BeginVertical(new GUILayoutOption[0]);
			GUILayout.FlexibleSpace();
			if (GUILayout.Button("Inventory", this.menuSkin.button, new GUILayoutOption[0]))
			{
				this.ActivateMenu("Inventory");
			}

			GUILayout.Space(32);
			if (GUILayout.Button("Continue", this.menuSkin.button, new GUILayoutOption[0]))
			{
				this.Deactivate();
			}

			GUILayout.Space(32);
			if (GUILayout.Button("Options", this.menuSkin.button, new GUILayoutOption[0]))
			{
				this.ActivateMenu("Options");
			}

			GUILayout.Space(32);
			if (GUILayout.Button("Leave", this.menuSkin.button, new GUILayoutOption[0]))
			{
				Application.Quit();
			}

			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
		}
		else
		{
			GUILayout.BeginVertical(new GUILayoutOption[0]);
			GUILayout.FlexibleSpace();
			GUILayout.Label("Inventory", this.menuSkin.button, new GUILayoutOption[0]);
			GUILayout.Space(32);
			GUILayout.Label("Continue", this.menuSkin.button, new GUILayoutOption[0]);
			GUILayout.Space(32);
			GUILayout.Label("Options", this.menuSkin.button, new GUILayoutOption[0]);
			GUILayout.Space(32);
			GUILayout.Label("Leave", this.menuSkin.button, new GUILayoutOption[0]);
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
		}

		GUILayout.EndArea();
	}

	/// <summary>
	/// Draws the options panel: a tab toolbar sliding in from the left, a content region rising
	/// from the bottom, the controls of the selected tab and a shared row of Default, Cancel and
	/// Save. Audio changes go to Opts at once; display, bindings and sensitivity stay local until
	/// committed. Committing copies everything to Opts, writes Config.ini and returns to the TOC. A
	/// resolution change first goes through a 15-second confirm screen.
	/// </summary>
	public virtual void Options()
	{
		Rect tabRect = this.OptsTabRect;
		Rect optionRegion = this.OptsRect;
		
		if (this.OptsActive)
		{
			tabRect.x = Mathf.SmoothStep(-Screen.width, this.OptsTabRect.x, (Time.time - this.OptsStime) / this.AnimLength);
			optionRegion.y = Mathf.SmoothStep(Screen.height, this.OptsRect.y, (Time.time - this.OptsStime) / this.AnimLength);
		}
		else
		{
			// On close the toolbar leaves toward the right edge while the region sinks off the
			// bottom.
			tabRect.x = Mathf.SmoothStep(this.OptsTabRect.x, Screen.width, (Time.time - this.OptsEtime) / this.AnimLength);
			optionRegion.y = Mathf.SmoothStep(this.OptsRect.y, Screen.height, (Time.time - this.OptsEtime) / this.AnimLength);
		}
		
		GUI.Box(tabRect, string.Empty, this.hud.HUDskin.customStyles[6]);

		GUILayout.BeginArea(tabRect);
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		// Tabs can be switched at any time, including while the confirm prompt is up, which is why
		// each tab carries its own copy of the prompt.
		this.OptsTab = GUILayout.Toolbar(this.OptsTab, this.OptsTabLabels, this.menuSkin.customStyles[1], new GUILayoutOption[0]);
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		
		GUI.Box(optionRegion, string.Empty, this.hud.HUDskin.customStyles[0]);

		GUILayout.BeginArea(new Rect(optionRegion.x + optionRegion.width * 0.03f, optionRegion.y + optionRegion.height * 0.02f, optionRegion.width * 0.94f, optionRegion.height * 0.96f));
		GUILayout.BeginVertical(new GUILayoutOption[0]);
		GUILayout.FlexibleSpace();
		if (this.OptsTab == 0)
		{
			if (!this.OptsResScreen)
			{
				GUILayout.Label("Ambient Volume", this.hud.HUDskin.customStyles[3], new GUILayoutOption[0]);
				// Opts.Vol changes live, and SetVolume is broadcast to the ambient audio only when
				// the slider actually moved; SFX volume is written straight back without a
				// message.
				float tempVol = GUILayout.HorizontalSlider(this.Opts.Vol, 0, 1.0F, this.hud.HUDskin.horizontalSlider, this.hud.HUDskin.horizontalSliderThumb, new GUILayoutOption[0]);
				if (tempVol != this.Opts.Vol)
				{
					this.Opts.Vol = tempVol;
					this.hud.AmbientAudio.BroadcastMessage("SetVolume", SendMessageOptions.DontRequireReceiver);
				}

				GUILayout.FlexibleSpace();
				GUILayout.Label("SFX Volume", this.hud.HUDskin.customStyles[3], new GUILayoutOption[0]);
				this.Opts.SFXvol = GUILayout.HorizontalSlider(this.Opts.SFXvol, 0, 1.0F, this.hud.HUDskin.horizontalSlider, this.hud.HUDskin.horizontalSliderThumb, new GUILayoutOption[0]);
			}
			else
			{
				GUILayout.FlexibleSpace();
				GUILayout.Label("Accept changes?", this.hud.HUDskin.customStyles[3], new GUILayoutOption[0]);
				// Whole seconds left in the confirm window: 3.4 s after the switch, 15 - 3.4 =
				// 11.6, which floors to 11.
				GUILayout.Label(Mathf.Floor(15 - (Time.time - this.OptsResTime)).ToString(), this.hud.HUDskin.customStyles[3], new GUILayoutOption[0]);
				GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal(new GUILayoutOption[0]);
				// Clicks are ignored for 1.2 s after the resolution switch. Accepting commits
				// every pending setting, including the new resolution index, and saves the config.
				if (GUILayout.Button("Yes", this.hud.HUDskin.button, new GUILayoutOption[0]) && !(Time.time - this.OptsFadeTime <= 1.2f))
				{
					QualitySettings.antiAliasing = this.OptsAAints[this.OptsAA];
					this.Opts.cRes = this.OptsResSelection;
					this.OptsResScreen = false;
					this.OptsOldVol = this.Opts.Vol;
					this.OptsOldSFXvol = this.Opts.SFXvol;
					this.Opts.AA = this.OptsAA;
					this.ActivateMenu("TOC");
					this.Opts.PlayerKeys = this.copyList(this.PlayerKeys);
					this.Opts.MouseSensitivity = this.MouseSensitivity;
					this.gameObject.BroadcastMessage("SetSensitivity", this.Opts.MouseSensitivity, SendMessageOptions.DontRequireReceiver);
					this.Opts.WriteConfig("Config.ini");
				}

				// && binds tighter than ||, so this reverts on a No click after the 1.2 s guard,
				// or with no click once 15 s have passed since the switch. The button call comes
				// first, so it is still drawn every frame.
				if (GUILayout.Button("No", this.hud.HUDskin.button, new GUILayoutOption[0]) && Time.time - this.OptsFadeTime > 1.2f || !(Time.time - this.OptsResTime <= 15))
				{
					this.OptsResScreen = false;
					Screen.SetResolution(this.OptsOldResolution.width, this.OptsOldResolution.height, true);
					// Resetting OptsFadeTime restarts the 2-second fade and rect refresh at the
					// end of Options for the restored size.
					this.OptsFadeTime = Time.time;
				}

				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
			}
		}
		else if (this.OptsTab == 1)
		{
			if (!this.OptsResScreen)
			{
				GUILayout.BeginHorizontal(new GUILayoutOption[0]);
				GUILayout.BeginVertical(new GUILayoutOption[0]);
				GUILayout.FlexibleSpace();
				GUILayout.Label("Resolution", this.hud.HUDskin.customStyles[3], new GUILayoutOption[0]);
				this.OptsResView = GUILayout.BeginScrollView(this.OptsResView, false, false, this.hud.HUDskin.horizontalScrollbar, this.hud.HUDskin.verticalScrollbar, new GUILayoutOption[0]);
				// Picking a resolution only records its index; nothing changes on screen until
				// Save.
				this.OptsResSelection = GUILayout.SelectionGrid(this.OptsResSelection, this.Opts.ResText, 1, this.menuSkin.customStyles[0], new GUILayoutOption[0]);
				GUILayout.FlexibleSpace();
				GUILayout.EndScrollView();
				GUILayout.EndVertical();
				GUILayout.BeginVertical(new GUILayoutOption[0]);
				GUILayout.FlexibleSpace();
				GUILayout.Label("Anti-Aliasing", this.hud.HUDskin.customStyles[3], new GUILayoutOption[0]);
				// The anti-aliasing choice is likewise applied only on commit.
				this.OptsAA = GUILayout.SelectionGrid(this.OptsAA, this.OptsAAtext, 1, this.menuSkin.customStyles[0], new GUILayoutOption[0]);
				GUILayout.FlexibleSpace();
				GUILayout.EndVertical();
				GUILayout.EndHorizontal();
			}
			else
			{
				GUILayout.FlexibleSpace();
				GUILayout.Label("Accept changes?", this.hud.HUDskin.customStyles[3], new GUILayoutOption[0]);
				GUILayout.Label(Mathf.Floor(15 - (Time.time - this.OptsResTime)).ToString(), this.hud.HUDskin.customStyles[3], new GUILayoutOption[0]);
				GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal(new GUILayoutOption[0]);
				// Same confirm handling as on the Audio tab, so the prompt can be answered from
				// whichever tab is open.
				if (GUILayout.Button("Yes", this.hud.HUDskin.button, new GUILayoutOption[0]) && !(Time.time - this.OptsFadeTime <= 1.2f))
				{
					QualitySettings.antiAliasing = this.OptsAAints[this.OptsAA];
					this.Opts.cRes = this.OptsResSelection;
					this.OptsResScreen = false;
					this.OptsOldVol = this.Opts.Vol;
					this.OptsOldSFXvol = this.Opts.SFXvol;
					this.Opts.AA = this.OptsAA;
					this.ActivateMenu("TOC");
					this.Opts.PlayerKeys = this.copyList(this.PlayerKeys);
					this.Opts.MouseSensitivity = this.MouseSensitivity;
					this.gameObject.BroadcastMessage("SetSensitivity", this.Opts.MouseSensitivity, SendMessageOptions.DontRequireReceiver);
					this.Opts.WriteConfig("Config.ini");
				}

				if (GUILayout.Button("No", this.hud.HUDskin.button, new GUILayoutOption[0]) && Time.time - this.OptsFadeTime > 1.2f || !(Time.time - this.OptsResTime <= 15))
				{
					this.OptsResScreen = false;
					Screen.SetResolution(this.OptsOldResolution.width, this.OptsOldResolution.height, true);
					this.OptsFadeTime = Time.time;
				}

				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
			}
		}
		else if (this.OptsTab == 2)
		{
			if (!this.OptsResScreen)
			{
				GUILayout.FlexibleSpace();
				int tempCursor = 0;
				GUILayout.BeginHorizontal(new GUILayoutOption[0]);
				GUILayout.BeginVertical(new GUILayoutOption[0]);
				// One row per action. With no rebinding pending, each key name is a button. Once
				// one is clicked, its row shows an empty box and every other row becomes a plain
				// label until a key is chosen.
				while (tempCursor < this.PlayerKeys.Length)
				{
					GUILayout.BeginHorizontal(new GUILayoutOption[0]);
					GUILayout.FlexibleSpace();
					GUILayout.Label(this.pKeyNames[tempCursor] + ":", this.hud.HUDskin.customStyles[3], new GUILayoutOption[0]);
					if (this.ActiveControl < 0 || this.ActiveControl == tempCursor)
					{
						if (this.ActiveControl < 0)
						{
							if (GUILayout.Button(this.keyStrings[this.PlayerKeys[tempCursor]], this.menuSkin.customStyles[0], new GUILayoutOption[] { GUILayout.MinWidth(128) }))
							{
								this.ActiveControl = tempCursor;
							}
						}
						else
						{
							GUILayout.Box(string.Empty, this.hud.HUDskin.customStyles[4], new GUILayoutOption[] { GUILayout.MinWidth(128) });
						}
					}
					else
					{
						GUILayout.Label(this.keyStrings[this.PlayerKeys[tempCursor]], this.menuSkin.customStyles[0], new GUILayoutOption[] { GUILayout.MinWidth(128) });
					}

					GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
					// After the sixth action (index 5) the column is closed and a new one begun,
					// so six actions sit in the left column and the other three plus the
					// sensitivity slider sit in the right.
					if (tempCursor == 5)
					{
						GUILayout.EndVertical();
						GUILayout.BeginVertical(new GUILayoutOption[0]);
					}

					tempCursor += 1;
				}

				GUILayout.FlexibleSpace();
				GUILayout.BeginVertical(new GUILayoutOption[0]);
				GUILayout.Label("Mouse Sensitivity", this.hud.HUDskin.customStyles[3], new GUILayoutOption[0]);
				// Shown as a share of the 15 maximum: the default 9 gives Floor(9 / 15 * 100) =
				// 60%.
				GUILayout.Label(Mathf.Floor(this.MouseSensitivity / 15 * 100).ToString() + "%", this.hud.HUDskin.customStyles[3], new GUILayoutOption[0]);
				this.MouseSensitivity = GUILayout.HorizontalSlider(this.MouseSensitivity, 0.15f, 15f, this.hud.HUDskin.horizontalSlider, this.hud.HUDskin.horizontalSliderThumb, new GUILayoutOption[0]);
				GUILayout.EndVertical();
				GUILayout.FlexibleSpace();
				GUILayout.EndVertical();
				GUILayout.EndHorizontal();
				GUILayout.FlexibleSpace();
			}
			else
			{
				GUILayout.FlexibleSpace();
				GUILayout.Label("Accept changes?", this.hud.HUDskin.customStyles[3], new GUILayoutOption[0]);
				GUILayout.Label(Mathf.Floor(15 - (Time.time - this.OptsResTime)).ToString(), this.hud.HUDskin.customStyles[3], new GUILayoutOption[0]);
				GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal(new GUILayoutOption[0]);
				if (GUILayout.Button("Yes", this.hud.HUDskin.button, new GUILayoutOption[0]) && !(Time.time - this.OptsFadeTime <= 1.2f))
				{
					QualitySettings.antiAliasing = this.OptsAAints[this.OptsAA];
					this.Opts.cRes = this.OptsResSelection;
					this.OptsResScreen = false;
					this.OptsOldVol = this.Opts.Vol;
					this.OptsOldSFXvol = this.Opts.SFXvol;
					this.Opts.AA = this.OptsAA;
					this.ActivateMenu("TOC");
					this.Opts.PlayerKeys = this.copyList(this.PlayerKeys);
					this.Opts.MouseSensitivity = this.MouseSensitivity;
					this.gameObject.BroadcastMessage("SetSensitivity", this.Opts.MouseSensitivity, SendMessageOptions.DontRequireReceiver);
					this.Opts.WriteConfig("Config.ini");
				}

				if (GUILayout.Button("No", this.hud.HUDskin.button, new GUILayoutOption[0]) && Time.time - this.OptsFadeTime > 1.2f || !(Time.time - this.OptsResTime <= 15))
				{
					this.OptsResScreen = false;
					Screen.SetResolution(this.OptsOldResolution.width, this.OptsOldResolution.height, true);
					this.OptsFadeTime = Time.time;
				}

				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
			}

			// Runs on every GUI event while a rebinding is pending; SearchKey returns Escape when
			// no listed key went down, so the action keeps waiting.
			if (this.ActiveControl >= 0)
			{
				KeyCode pressedKey = this.SearchKey();
				if (pressedKey != KeyCode.Escape)
				{
					// A key already bound to another action is refused by turning its index into
					// -1, which leaves ActiveControl set so a different key must be pressed; the
					// action's own current key is accepted.
					int keyIndex = this.SearchKeyCode(pressedKey);
					int tempCursor = 0;
					while (tempCursor < this.PlayerKeys.Length)
					{
						if (this.PlayerKeys[tempCursor] == keyIndex && tempCursor != this.ActiveControl)
						{
							keyIndex = -1;
							break;
						}
						tempCursor += 1;
					}

					if (keyIndex >= 0)
					{
						this.PlayerKeys[this.ActiveControl] = keyIndex;
						this.ActiveControl = -1;
					}
				}
			}
		}

		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUILayout.FlexibleSpace();
		// The bottom row acts only when no confirm prompt or rebinding is pending; otherwise the
		// same captions are drawn as labels so the layout stays put.
		if (!this.OptsResScreen && this.ActiveControl < 0)
		{
			if (this.OptsTab == 0)
			{
				if (GUILayout.Button("Default", this.hud.HUDskin.button, new GUILayoutOption[0]))
				{
					// Audio defaults are written to Opts directly, like the sliders, and still
					// count as unsaved until Save; Cancel restores the snapshot.
					this.Opts.Vol = 0.8f;
					this.Opts.SFXvol = 1f;
				}
			}
			else if (this.OptsTab == 2)
			{
				if (GUILayout.Button("Default", this.hud.HUDskin.button, new GUILayoutOption[0]))
				{
					// Same nine default bindings and the same sensitivity that the constructor
					// sets.
					this.PlayerKeys = new int[]
					{
						85,
						67,
						89,
						70,
						108,
						6,
						109,
						72,
						71
					};
					this.MouseSensitivity = 9f;
				}
			}

			// Discards edits: volumes are restored in Opts and broadcast, and bindings and
			// sensitivity reload from Opts after returning to the TOC.
			if (GUILayout.Button("Cancel", this.hud.HUDskin.button, new GUILayoutOption[0]))
			{
				this.Opts.Vol = this.OptsOldVol;
				this.hud.AmbientAudio.BroadcastMessage("SetVolume", SendMessageOptions.DontRequireReceiver);
				this.Opts.SFXvol = this.OptsOldSFXvol;
				this.ActivateMenu("TOC");
				this.PlayerKeys = this.copyList(this.Opts.PlayerKeys);
				this.MouseSensitivity = this.Opts.MouseSensitivity;
			}

			if (GUILayout.Button("Save", this.hud.HUDskin.button, new GUILayoutOption[0]))
			{
				// A different resolution is switched to at once and must be accepted within 15 s
				// on the confirm screen; the other settings are committed only when Yes is
				// pressed.
				if (this.Opts.cRes != this.OptsResSelection)
				{
					this.OptsResScreen = true;
					Screen.SetResolution(this.Opts.Res[this.OptsResSelection].width, this.Opts.Res[this.OptsResSelection].height, true);
					this.OptsFadeTime = Time.time;
					this.OptsResTime = Time.time;
				}
				else
				{
					// Same commit as the confirm Yes, minus the resolution index, which is
					// unchanged here.
					QualitySettings.antiAliasing = this.OptsAAints[this.OptsAA];
					this.OptsOldVol = this.Opts.Vol;
					this.OptsOldSFXvol = this.Opts.SFXvol;
					this.Opts.AA = this.OptsAA;
					this.ActivateMenu("TOC");
					this.Opts.PlayerKeys = this.copyList(this.PlayerKeys);
					this.Opts.MouseSensitivity = this.MouseSensitivity;
					this.gameObject.BroadcastMessage("SetSensitivity", this.Opts.MouseSensitivity, SendMessageOptions.DontRequireReceiver);
					this.Opts.WriteConfig("Config.ini");
				}
			}
		}
		else
		{
			if (this.OptsTab == 0)
			{
				GUILayout.Label("Default", this.hud.HUDskin.button, new GUILayoutOption[0]);
			}
			else if (this.OptsTab == 2)
			{
				GUILayout.Label("Default", this.hud.HUDskin.button, new GUILayoutOption[0]);
			}

			GUILayout.Label("Cancel", this.hud.HUDskin.button, new GUILayoutOption[0]);
			GUILayout.Label("Save", this.hud.HUDskin.button, new GUILayoutOption[0]);
		}

		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		GUILayout.EndArea();
		// For 2 s after any resolution switch, the level fade is driven from OptsFadeTime and
		// SetRects is broadcast each frame. The broadcast reaches this component too, so every
		// panel rect follows the new screen size.
		if (!(Time.time - this.OptsFadeTime > 2.0F))
		{
			((LevelInfo)this.hud.Equip.GetComponent(typeof(LevelInfo))).Fade(true, this.OptsFadeTime, 0);
			this.transform.BroadcastMessage("SetRects", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Draws the inventory: a back window listing satchel items and quiver contents, and a front
	/// window that either crafts arrows from materials or discards a chosen item. Crafting uses
	/// hud.Equip.Items by fixed slot, as the Create button shows. Sticks and wood arrows both use
	/// Items[0], wood arrows also use Items[1] and then Items[4], and metal arrows use Items[2] and
	/// Items[3].
	/// </summary>
	public virtual void Inventory()
	{
		Rect backWin = this.InvBackWin;

		Rect foreWin = this.InvForeWin;
		
		if (this.InvActive)
		{
			// Enter animation: the back window comes from the upper right and the front window
			// from the lower left; exit reverses the paths.
			backWin.x = Mathf.SmoothStep(Screen.width, this.InvBackWin.x, (Time.time - this.InvStime) / this.AnimLength);
			foreWin.x = Mathf.SmoothStep(-this.InvForeWin.width, this.InvForeWin.x, (Time.time - this.InvStime) / this.AnimLength);
			backWin.y = Mathf.SmoothStep(-Screen.height, this.InvBackWin.y, (Time.time - this.InvStime) / this.AnimLength);
			foreWin.y = Mathf.SmoothStep(Screen.height, this.InvForeWin.y, (Time.time - this.InvStime) / this.AnimLength);
		}
		else
		{
			backWin.x = Mathf.SmoothStep(this.InvBackWin.x, Screen.width, (Time.time - this.InvEtime) / this.AnimLength);
			foreWin.x = Mathf.SmoothStep(this.InvForeWin.x, -this.InvForeWin.width, (Time.time - this.InvEtime) / this.AnimLength);
			backWin.y = Mathf.SmoothStep(this.InvBackWin.y, -Screen.height, (Time.time - this.InvEtime) / this.AnimLength);
			foreWin.y = Mathf.SmoothStep(this.InvForeWin.y, Screen.height, (Time.time - this.InvEtime) / this.AnimLength);
		}
		
		GUI.Box(backWin, string.Empty, this.hud.HUDskin.customStyles[0]);

		GUILayout.BeginArea(new Rect(backWin.x + backWin.width * 0.01f, backWin.y + backWin.height * 0.02f, backWin.width * 0.5f, backWin.height - backWin.height * 0.03f));
		GUILayout.BeginVertical(new GUILayoutOption[0]);
		// Header shows current load against capacity, then one row per entry of Items with its
		// name taken from TypeNames.
		GUILayout.Label("Satchel  " + this.hud.Equip.CurrentLoad.ToString() + "/" + this.hud.Equip.Capacity.ToString(), this.hud.HUDskin.customStyles[3], new GUILayoutOption[0]);
		int itemCursor = 0;
		
		while (itemCursor < this.hud.Equip.Items.Length)
		{
			int count = this.hud.Equip.Items[itemCursor];
			
			GUILayout.BeginHorizontal(new GUILayoutOption[0]);
			string typeName = (string)this.hud.Equip.TypeNames[itemCursor][0];
			
			// Clicking an item with a count above zero opens the discard view for it; empty items
			// ignore the click.
			if (GUILayout.Button(typeName, this.hud.HUDskin.button, new GUILayoutOption[0]) && count > 0)
			{
				this.InvDropActive = true;
				this.InvDropItem = itemCursor;
				this.InvDropAmount = 0;
			}

			GUILayout.Label(count.ToString(), this.hud.HUDskin.button, new GUILayoutOption[0]);
			GUILayout.EndHorizontal();
			itemCursor += 1;
		}

		GUILayout.EndVertical();
		GUILayout.EndArea();
		GUILayout.BeginArea(new Rect(backWin.x + backWin.width * 0.51f, backWin.y + backWin.height * 0.51f, backWin.width * 0.48f, backWin.height * 0.48f));
		GUILayout.BeginVertical(new GUILayoutOption[0]);
		// Quiver total is the sum of the three arrow kinds, shown against ArrowMax.
		GUILayout.Label("Quiver  " + (this.hud.Equip.Ammo[0] + this.hud.Equip.Ammo[1] + this.hud.Equip.Ammo[2]).ToString() + "/" + this.hud.Equip.ArrowMax.ToString(), this.hud.HUDskin.customStyles[3], new GUILayoutOption[0]);
		int ammo = 0;
		
		while (ammo < this.hud.Equip.Ammo.Length)
		{
			int aAmmo = this.hud.Equip.Ammo[ammo];
			
			GUILayout.BeginHorizontal(new GUILayoutOption[0]);
			if (ammo == 0)
			{
				GUILayout.Label("Stick", this.hud.HUDskin.button, new GUILayoutOption[0]);
			}
			else if (ammo == 1)
			{
				GUILayout.Label("Wood", this.hud.HUDskin.button, new GUILayoutOption[0]);
			}
			else if (ammo == 2)
			{
				GUILayout.Label("Metal", this.hud.HUDskin.button, new GUILayoutOption[0]);
			}

			GUILayout.Label(aAmmo.ToString(), this.hud.HUDskin.button, new GUILayoutOption[0]);
			GUILayout.EndHorizontal();
			ammo += 1;
		}

		GUILayout.EndVertical();
		GUILayout.EndArea();

		GUI.Box(foreWin, string.Empty, this.hud.HUDskin.customStyles[4]);

		GUILayout.BeginArea(new Rect(foreWin.x + foreWin.width * 0.04f, foreWin.y + foreWin.height * 0.01f, foreWin.width * 0.92f, foreWin.height * 0.96f));
		GUILayout.BeginVertical(new GUILayoutOption[0]);
		GUILayout.FlexibleSpace();
		if (!this.InvDropActive)
		{
			// MS is the free space left in the quiver; every slider maximum is clamped to it, and
			// the three new counts together are kept at or below it.
			int MS = this.hud.Equip.ArrowMax - (this.hud.Equip.Ammo[0] + this.hud.Equip.Ammo[1] + this.hud.Equip.Ammo[2]);
			GUILayout.Label("Stick:  " + this.NewArrows[0].ToString(), this.hud.HUDskin.customStyles[5], new GUILayoutOption[0]);
			// Stick arrows are limited by Items[0] and by free space. Slider values are floored to
			// whole arrows, and comparing with the stored count detects a drag.
			float newStickInc = GUILayout.HorizontalSlider(this.NewArrows[0], 0, Mathf.Clamp(this.hud.Equip.Items[0], 0, MS), this.hud.HUDskin.horizontalSlider, this.hud.HUDskin.horizontalSliderThumb, new GUILayoutOption[0]);
			
			if (Mathf.Floor(newStickInc) != this.NewArrows[0])
			{
				// Sticks and wood arrows share Items[0], so a stick count that leaves too little
				// for the chosen wood arrows lowers the wood count to what remains.
				if (!(Mathf.Floor(newStickInc) + this.NewArrows[1] <= this.hud.Equip.Items[0]) && this.NewArrows[1] > 0)
				{
					this.NewArrows[1] = (int)(this.hud.Equip.Items[0] - Mathf.Floor(newStickInc));
				}

				// If the total would exceed MS, the larger of the other two counts is cut to fit,
				// spilling any negative remainder into the third. With MS 10, counts [2,5,3] and
				// sticks dragged to 6, the total is 14 > 10. Wood 5 > metal 3, so wood becomes 10
				// - 3 - 6 = 1, giving [6,1,3].
				if (!(Mathf.Floor(newStickInc) + this.NewArrows[1] + this.NewArrows[2] <= MS))
				{
					if (this.NewArrows[1] > this.NewArrows[2])
					{
						this.NewArrows[1] = (int)(MS - this.NewArrows[2] - Mathf.Floor(newStickInc));
						if (this.NewArrows[1] < 0)
						{
							// Example with enough sticks: counts [0,3,2], MS 10, sticks dragged to
							// 10. Wood becomes 10 - 2 - 10 = -2, so metal drops to 2 - 2 = 0 and
							// wood is set to 0.
							this.NewArrows[2] = this.NewArrows[2] + this.NewArrows[1];
							this.NewArrows[1] = 0;
						}
					}
					else if (this.NewArrows[2] > 0)
					{
						this.NewArrows[2] = (int)(MS - this.NewArrows[1] - Mathf.Floor(newStickInc));
						if (this.NewArrows[2] < 0)
						{
							this.NewArrows[1] = this.NewArrows[1] + this.NewArrows[2];
							this.NewArrows[2] = 0;
						}
					}
				}
			}

			this.NewArrows[0] = (int)Mathf.Floor(newStickInc);
			GUILayout.FlexibleSpace();
			int woodMax = 0;
			// woodMax is the smaller of the stick supply and the wood supply, where wood can come
			// from Items[1] or Items[4].
			if (this.hud.Equip.Items[0] <= this.hud.Equip.Items[1] + this.hud.Equip.Items[4])
			{
				woodMax = this.hud.Equip.Items[0];
			}
			else
			{
				woodMax = this.hud.Equip.Items[1] + this.hud.Equip.Items[4];
			}

			GUILayout.Label("Wood:  " + this.NewArrows[1].ToString(), this.hud.HUDskin.customStyles[5], new GUILayoutOption[0]);
			float newWoodInc = GUILayout.HorizontalSlider(this.NewArrows[1], 0, Mathf.Clamp(woodMax, 0, MS), this.hud.HUDskin.horizontalSlider, this.hud.HUDskin.horizontalSliderThumb, new GUILayoutOption[0]);
			if (Mathf.Floor(newWoodInc) != this.NewArrows[1])
			{
				// Mirror of the stick rules, with wood as the moved slider.
				if (!(Mathf.Floor(newWoodInc) + this.NewArrows[0] <= this.hud.Equip.Items[0]) && this.NewArrows[0] > 0)
				{
					this.NewArrows[0] = (int)(this.hud.Equip.Items[0] - Mathf.Floor(newWoodInc));
				}

				if (!(Mathf.Floor(newWoodInc) + this.NewArrows[0] + this.NewArrows[2] <= MS))
				{
					if (this.NewArrows[0] > this.NewArrows[2])
					{
						this.NewArrows[0] = (int)(MS - this.NewArrows[2] - Mathf.Floor(newWoodInc));
						if (this.NewArrows[0] < 0)
						{
							this.NewArrows[2] = this.NewArrows[2] + this.NewArrows[0];
							this.NewArrows[0] = 0;
						}
					}
					else if (this.NewArrows[2] > 0)
					{
						this.NewArrows[2] = (int)(MS - this.NewArrows[0] - Mathf.Floor(newWoodInc));
						if (this.NewArrows[2] < 0)
						{
							this.NewArrows[0] = this.NewArrows[0] + this.NewArrows[2];
							this.NewArrows[2] = 0;
						}
					}
				}
			}

			this.NewArrows[1] = (int)Mathf.Floor(newWoodInc);
			GUILayout.FlexibleSpace();
			GUILayout.Label("Metal:  " + this.NewArrows[2].ToString(), this.hud.HUDskin.customStyles[5], new GUILayoutOption[0]);
			int metalMax = 0;
			// metalMax is the smaller of Items[2] and Items[3], since each metal arrow uses one of
			// each.
			if (this.hud.Equip.Items[2] <= this.hud.Equip.Items[3])
			{
				metalMax = this.hud.Equip.Items[2];
			}
			else
			{
				metalMax = this.hud.Equip.Items[3];
			}

			float newMetalInc = GUILayout.HorizontalSlider(this.NewArrows[2], 0, Mathf.Clamp(metalMax, 0, MS), this.hud.HUDskin.horizontalSlider, this.hud.HUDskin.horizontalSliderThumb, new GUILayoutOption[0]);
			// Metal draws only on its own items, so just the quiver limit is enforced, trimming
			// sticks or wood the same way.
			if (Mathf.Floor(newMetalInc) != this.NewArrows[2] && !(Mathf.Floor(newMetalInc) + this.NewArrows[0] + this.NewArrows[1] <= MS))
			{
				if (this.NewArrows[0] > this.NewArrows[1])
				{
					this.NewArrows[0] = (int)(MS - this.NewArrows[1] - Mathf.Floor(newMetalInc));
					if (this.NewArrows[0] < 0)
					{
						this.NewArrows[1] = this.NewArrows[1] + this.NewArrows[0];
						this.NewArrows[0] = 0;
					}
				}
				else if (this.NewArrows[1] > 0)
				{
					this.NewArrows[1] = (int)(MS - this.NewArrows[0] - Mathf.Floor(newMetalInc));
					if (this.NewArrows[1] < 0)
					{
						this.NewArrows[0] = this.NewArrows[0] + this.NewArrows[1];
						this.NewArrows[1] = 0;
					}
				}
			}

			this.NewArrows[2] = (int)Mathf.Floor(newMetalInc);
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal(new GUILayoutOption[0]);
			if (GUILayout.Button("Menu", this.hud.HUDskin.customStyles[5], new GUILayoutOption[0]))
			{
				this.NewArrows = new int[]
				{
					0,
					0,
					0
				};
				this.ActivateMenu("TOC");
			}

			if (GUILayout.Button("Create", this.hud.HUDskin.customStyles[5], new GUILayoutOption[0]))
			{
				// Counts are added to the quiver as a new Ammo array before the materials are
				// subtracted.
				this.hud.Equip.Ammo = new int[]
				{
					this.NewArrows[0] + this.hud.Equip.Ammo[0],
					this.NewArrows[1] + this.hud.Equip.Ammo[1],
					this.NewArrows[2] + this.hud.Equip.Ammo[2]
				};
				this.hud.Equip.Items[0] = this.hud.Equip.Items[0] - (this.NewArrows[0] + this.NewArrows[1]);
				// Wood arrows use Items[1] first and take any shortfall from Items[4]. With
				// Items[1] 2, Items[4] 5 and 4 wood arrows, temp is 2, Items[1] drops to 0 and
				// Items[4] to 3.
				int temp = this.NewArrows[1] - this.hud.Equip.Items[1];
				this.hud.Equip.Items[1] = this.hud.Equip.Items[1] - Mathf.Clamp(this.NewArrows[1], 0, this.hud.Equip.Items[1]);
				if (temp > 0)
				{
					this.hud.Equip.Items[4] = this.hud.Equip.Items[4] - temp;
				}

				this.hud.Equip.Items[2] = this.hud.Equip.Items[2] - this.NewArrows[2];
				this.hud.Equip.Items[3] = this.hud.Equip.Items[3] - this.NewArrows[2];
				this.NewArrows = new int[]
				{
					0,
					0,
					0
				};
				// Load is recomputed from the changed items so the satchel header stays in step.
				this.hud.Equip.CurrentLoad = this.hud.Equip.LoadCalc();
			}

			GUILayout.EndHorizontal();
		}
		else
		{
			string type = (string)this.hud.Equip.TypeNames[(int)this.InvDropItem][0];
			
			GUILayout.Label("Discard " + type, this.hud.HUDskin.customStyles[5], new GUILayoutOption[0]);
			GUILayout.Label(this.InvDropAmount.ToString(), this.hud.HUDskin.customStyles[5], new GUILayoutOption[0]);
			// Discard amount ranges from 0 to the item's current count and is truncated to a whole
			// number.
			this.InvDropAmount = (int)GUILayout.HorizontalSlider(this.InvDropAmount, 0, this.hud.Equip.Items[(int)this.InvDropItem], this.hud.HUDskin.horizontalSlider, this.hud.HUDskin.horizontalSliderThumb, new GUILayoutOption[0]);
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal(new GUILayoutOption[0]);
			
			if (GUILayout.Button("Discard", this.hud.HUDskin.customStyles[5], new GUILayoutOption[0]))
			{
				// Removes the chosen amount, recomputes the load and returns the front window to
				// the crafting view.
				this.hud.Equip.Items[(int)this.InvDropItem] = this.hud.Equip.Items[(int)this.InvDropItem] - this.InvDropAmount;
				this.hud.Equip.CurrentLoad = this.hud.Equip.LoadCalc();
				this.InvDropActive = false;
				this.InvDropItem = 0;
				this.InvDropAmount = 0;
			}

			GUILayout.FlexibleSpace();
			
			if (GUILayout.Button("Cancel", this.hud.HUDskin.customStyles[5], new GUILayoutOption[0]))
			{
				this.InvDropActive = false;
				this.InvDropItem = 0;
				this.InvDropAmount = 0;
			}

			GUILayout.EndHorizontal();
		}

		GUILayout.EndVertical();
		GUILayout.EndArea();
	}

	/// <summary>
	/// Escape is the menu key: on release it closes an open container first (take screen, then
	/// container), else opens the pause menu on the TOC, else closes the menu.
	/// </summary>
	public virtual void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (this.hud.Equip.OpenContainer)
			{
				this.hud.ExitContainer();
			}
			else if (!this.hud.MenuScreenActive)
			{
				// Opening stamps the HUD start time and always lands on the TOC; ActivateMenu
				// first closes the panel CurrentMenu names, which after Deactivate is always the
				// TOC.
				this.hud.MenuScreenActive = true;
				this.hud.MenuScreenStime = Time.time;
				this.transform.BroadcastMessage("PauseIt", SendMessageOptions.DontRequireReceiver);
				this.ActivateMenu("TOC");
			}
			else
			{
				this.Deactivate();
			}
		}
	}

	public virtual void Main()
	{
	}

}
