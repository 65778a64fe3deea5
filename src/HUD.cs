/*
 * Draws the player's on-screen interface with Unity's immediate-mode GUI and runs the per-frame
 * survival rules: hunger drain, poisoning, immunity, eating, antidotes and looking at interactable
 * objects. Awake links this component to MenuScript and to the PlayerEquipment on the
 * GameController object. It then moves the player to a spawn point chosen from the current and
 * previous level names. Update raycasts and changes hunger only while not paused, and OnGUI draws
 * the info bar, container and take screens, messages, menu and level fade. Each of these
 * animations compares a stored start or end timestamp against Time.time, and pausing is a toggle
 * broadcast to sibling components, so open and close broadcasts must stay paired or the pause
 * state inverts.
 */
using UnityEngine;
using System;

[System.Serializable]
public class HUD : MonoBehaviour {
	public Camera cam;
	
	/// <summary>
	/// Only colliders on layer 16 are hit by the interaction raycast in Update.
	/// </summary>
	private int layerMask = 1<<16;

	public GUISkin HUDskin;

	public bool Starved = false;
	
	/// <summary>
	/// Kept between 0 and 100; eating resets it to 100, and at the default rate of 0.16 per second
	/// a full bar lasts 100 / 0.16 = 625 seconds.
	/// </summary>
	public float HungerLevel = 100.0f;
	public float HungerRate = 0.16f;
	/// <summary>
	/// Multiplier on the hunger drain: 1 means healthy and Poisoned sets 8, so hunger falls at 0.16
	/// * 8 = 1.28 per second until poisonTme reaches poisonMax; InfoPane also picks the bar texture
	/// by whether this is exactly 1.
	/// </summary>
	public float poisoned = 1.0f;
	public float poisonTme = 0.0f;
	/// <summary>
	/// Length of the current poisoning in seconds, rolled again between 8 and 25 each time Poisoned
	/// takes effect.
	/// </summary>
	private float poisonMax = 20.0f;
	public bool Immune = false;
	/// <summary>
	/// Counts up while Immune is set; immunity ends once it reaches 10 seconds.
	/// </summary>
	public float ImmuneTme = 0.0f;
	
	public PlayerEquipment Equip;

	private GameOptions Opts;
	public MenuScript menuScript;
	
	public Transform AmbientAudio;

	/// <summary>
	/// Time of Awake, used for the fade in from black during the first 2 seconds of the level.
	/// </summary>
	private float StartTime;
	/// <summary>
	/// Stays negative until setLoadLevel records when the exit fade began; OnGUI loads the pending
	/// level one second after it.
	/// </summary>
	private float EndTime = -1.0f;

	/// <summary>
	/// Prompt shown by ActivatorDisplay; HighlightItem sets it from the object under the crosshair,
	/// and it is kept after the ray leaves so the prompt can fade out.
	/// </summary>
	private string interactText = string.Empty;
	private Rect iRect = new Rect(0.5f, 0.5f, 256, 64);
	/// <summary>
	/// Fade timer for the interaction prompt, kept between 0 and 0.5 seconds by Update.
	/// </summary>
	private float iTme = 0;
	
	//Rects and positions
	private Rect InfoRect, ContainerRect, TakeScreenRect;
	
	//Animations
	private float containerFadeSpeed = .3f;
	
	//ScrollViews
	private Vector2 containerScrollPosition = Vector2.zero;
	private Vector2 InfoScrollPosition = Vector2.zero;
	/// <summary>
	/// Either {-1} for no selection or a reference to one {type, amount} entry of Equip.Contained;
	/// because arrays are references, writing SelectedItem[1] also changes that entry.
	/// </summary>
	private int[] SelectedItem = new int[]{-1};
	
	//Take Screen
	private bool TakeScreenActive = false;
	/// <summary>
	/// Slider value on the take screen; it is floored before use, so 3.7 takes 3 items.
	/// </summary>
	private float TakeScreenAmount = 0.0f;
	/// <summary>
	/// This and TakeScreenEtime mark when the take screen opened and closed, driving its 0.3-second
	/// grow and shrink animations.
	/// </summary>
	private float TakeScreenStime = 0.0f;
	private float TakeScreenEtime = 0.0f;
	
	//Fader Texture
	private Texture2D FTex;
	
	/// <summary>
	/// Zero means no level change is pending; setLoadLevel acts only while it is zero, so the first
	/// requested level wins.
	/// </summary>
	public int LevelToLoad = 0;
	
	/// <summary>
	/// Flipped by PauseIt; while it is true, Update skips the raycast, the item keys and the hunger
	/// drain.
	/// </summary>
	private bool Paused = false;
	
	/// <summary>
	/// Not assigned in this class; together with the two times below it controls when OnGUI draws
	/// menuScript's menu and how InfoPane fades.
	/// </summary>
	public bool MenuScreenActive = false;
	public float MenuScreenStime = 0.0f;
	public float MenuScreenEtime = 0.0f;
	
	/// <summary>
	/// Awake indexes this by level, using up to three entries, so it must hold as many points as
	/// the current level's cases need.
	/// </summary>
	public Transform[] SpawnPoints;

	/// <summary>
	/// The order of steps matters: Equip must be found before hunger is copied from it and before
	/// Opts and LevelInfo are read from its object. Hunger carries over between levels through
	/// Equip.HungerLevel.
	/// </summary>
	public virtual void Awake () {
		StartTime = Time.time;
		SetRects();
		
		// A 1x1 black texture that Fade stretches over the whole screen.
		FTex = new Texture2D(1,1, TextureFormat.ARGB32, false);
		FTex.SetPixel(0,0,Color.black);
		FTex.Apply();
		
		menuScript = GetComponent(typeof(MenuScript)) as MenuScript;
		menuScript.hud = GetComponent(typeof(HUD)) as HUD;
		Equip = GameObject.FindWithTag("GameController").GetComponent(typeof(PlayerEquipment)) as PlayerEquipment;
		Equip.hud = GetComponent(typeof(HUD)) as HUD;
		HungerLevel = Equip.HungerLevel;
		Opts = Equip.GetComponent(typeof(GameOptions)) as GameOptions;
		
		AmbientAudio = GameObject.Find("AudioParent").transform;
		
		// The spawn point depends on the level the player came from; for example, entering Canyon
		// from Deep Tree uses SpawnPoints[1]. Entering Oasis from anywhere but Canyon leaves the
		// transform where the scene placed it.
		LevelInfo level = Equip.GetComponent(typeof(LevelInfo)) as LevelInfo;
		if (level.CurrentLevel == "Deep Tree"){
			if (level.PreviousLevel == "Rocky Mountains"){
				transform.position = SpawnPoints[0].position;
				transform.rotation = SpawnPoints[0].rotation;
			}else if (level.PreviousLevel == "Canyon"){
				transform.position = SpawnPoints[1].position;
				transform.rotation = SpawnPoints[1].rotation;
			}else {
				transform.position = SpawnPoints[2].position;
				transform.rotation = SpawnPoints[2].rotation;
			}
		}else if (level.CurrentLevel == "Rocky Mountains"){
			if (level.PreviousLevel == "Deep Tree"){
				transform.position = SpawnPoints[0].position;
				transform.rotation = SpawnPoints[0].rotation;
			}else{
				transform.position = SpawnPoints[1].position;
				transform.rotation = SpawnPoints[1].rotation;				
			}
		}else if (level.CurrentLevel == "Canyon"){
			if (level.PreviousLevel == "Rocky Mountains"){
				transform.position = SpawnPoints[0].position;
				transform.rotation = SpawnPoints[0].rotation;
			}else if (level.PreviousLevel == "Deep Tree"){
				transform.position = SpawnPoints[1].position;
				transform.rotation = SpawnPoints[1].rotation;				
			}else {
				transform.position = SpawnPoints[2].position;
				transform.rotation = SpawnPoints[2].rotation;
			}
		}else if (level.CurrentLevel == "Oasis" && level.PreviousLevel == "Canyon"){
			transform.position = SpawnPoints[0].position;
			transform.rotation = SpawnPoints[0].rotation;
		}
		
	}
	
	/// <summary>
	/// Called directly and through BroadcastMessage; it flips the flag rather than setting it, so
	/// each broadcast inverts the state.
	/// </summary>
	public virtual void PauseIt() {
		Paused = !Paused;
	}
	
	/// <summary>
	/// Layout is computed once from the screen size in Awake. At 1920x1080 the container is
	/// 1440x720 at (240, 180), half as tall as wide and centred, and the take panel is 1286.4x128
	/// centred on screen. The info bar stops 37 pixels short, leaving a 5-pixel gap plus the
	/// 32-pixel hunger bar at the right.
	/// </summary>
	public virtual void SetRects() {
		//InfoPane
		InfoRect = new Rect(Screen.width*0.01f, Screen.height - Screen.height*0.01f - 32 , Screen.width - (Screen.width*0.02f) - (32+5), 32);

		//Container
		ContainerRect = new Rect(Screen.width/2 - Screen.width*0.75f/2, (Screen.height/2) - (Screen.width*0.75f*0.5f)/2, Screen.width*0.75f, Screen.width*0.75f*0.5f);
	
	
		//Take
		TakeScreenRect = new Rect((Screen.width/2) - (Screen.width*0.67f)/2, (Screen.height/2) - 64, Screen.width*0.67f, 128);
	}
	
	/// <summary>
	/// Saves hunger into Equip so the next level starts with it and records EndTime to start the
	/// fade out. It also fades the ambient audio and pauses by broadcast. Leaving by starvation
	/// also resets the inventory and renames the current level to Starved, and further calls while
	/// a load is pending do nothing.
	/// </summary>
	public virtual void setLoadLevel(int lvl) {
		if (LevelToLoad == 0){
			Equip.HungerLevel = HungerLevel;
			EndTime = Time.time;
			LevelToLoad = lvl;
			AmbientAudio.BroadcastMessage("FadeOut", SendMessageOptions.DontRequireReceiver);
			transform.BroadcastMessage("PauseIt", SendMessageOptions.DontRequireReceiver);
			if (Starved){
				Equip.ResetInv();
				(Equip.GetComponent(typeof(LevelInfo)) as LevelInfo).CurrentLevel = "Starved";
			}
		}
	}

	/// <summary>
	/// Draws a 32-pixel cursor at the mouse; GUI y grows downward while Input.mousePosition.y grows
	/// upward, hence Screen.height minus y.
	/// </summary>
	public virtual void SCursor() {
		GUI.DrawTexture(new Rect(Input.mousePosition.x, Screen.height - Input.mousePosition.y, 32, 32), HUDskin.toggle.focused.background, ScaleMode.StretchToFill, true);
	}
	
	/// <summary>
	/// Runs for each GUI event, and the draw order sets the stacking, so the level fader drawn last
	/// covers everything. The container block keeps running for 0.3 seconds after closing so it can
	/// fade out.
	/// </summary>
	public virtual void OnGUI () {
		if (iTme > 0)
			ActivatorDisplay();
		
		
		
		InfoPane();

		if (Equip.OpenContainer || Time.time - Equip.ContainerEtime <= containerFadeSpeed) {
			// Pauses once, on the first GUI pass after a container opens, and selects its first
			// non-empty item.
			if (!Paused && Equip.OpenContainer){
				transform.BroadcastMessage("PauseIt", SendMessageOptions.DontRequireReceiver);
				SearchForFirstSelectedItem();
			}
		
			// Alpha over containerFadeSpeed: 0.15 s after opening, t = 0.5 and SmoothStep gives
			// alpha 0.5.
			if (Time.time - Equip.ContainerStime <= containerFadeSpeed){
				float currTime = Mathf.SmoothStep(0, 1.0f, (Time.time - Equip.ContainerStime)/containerFadeSpeed);
				Color tempColor = GUI.color;
				tempColor.a = currTime;
				GUI.color = tempColor;
			}else if (Time.time - Equip.ContainerEtime <= containerFadeSpeed){
				float currTime = Mathf.SmoothStep(1.0f, 0, (Time.time - Equip.ContainerEtime)/containerFadeSpeed);
				Color tempColor = GUI.color;
				tempColor.a = currTime;
				GUI.color = tempColor;
			}
			
			ContainerScreen();
			
			// Restores full opacity so the take screen and cursor are not drawn faded.
			Color tColor = GUI.color;
			tColor.a = 1.0f;
			GUI.color = tColor;

			if (TakeScreenActive || Time.time - TakeScreenEtime <= containerFadeSpeed)
				TakeScreen();			
			
			SCursor();
		}else if (!Equip.OpenContainer && SelectedItem != new int[]{-1}) {
			SelectedItem = new int[]{-1};
		}
		
		//Messages
		EquipMessage();
		
		// The menu keeps drawing for menuScript.AnimLength seconds after it closes so its closing
		// animation can play.
		if (MenuScreenActive || Time.time - MenuScreenEtime <= menuScript.AnimLength){
			menuScript.MenuScreen();
			SCursor();
		}
		
		// For the first 2 seconds the screen fades in from black. Once setLoadLevel sets EndTime,
		// the screen fades out, and after 1 second the pending level loads.
		if (Time.time - StartTime <= 2.0f) {
			(Equip.GetComponent(typeof(LevelInfo)) as LevelInfo).Fade(true, StartTime, EndTime);	
		}else if (EndTime > 0){
			(Equip.GetComponent(typeof(LevelInfo)) as LevelInfo).Fade(false, StartTime, EndTime);
			if (Time.time - EndTime >= 1.0f){
				(Equip.GetComponent(typeof(LevelInfo)) as LevelInfo).LoadALevel(LevelToLoad);
			}
		}
	}
	
	/// <summary>
	/// Selects the first entry whose amount is above zero, or {-1} when every entry is empty; with
	/// an empty list the loop body never runs and the previous selection stays.
	/// </summary>
	public virtual void SearchForFirstSelectedItem() {
		foreach (int[] val in Equip.Contained) {
			if (val[1] > 0){
				SelectedItem = val;
				break;
			}else SelectedItem = new int[]{-1};
		}
	}
	
	/// <summary>
	/// The box height opens from 32 to full size and closes back over 0.3 seconds. The inner layout
	/// area always uses the full size, so the group clips the content during the animation.
	/// </summary>
	public virtual void ContainerScreen(){
		GUI.skin = HUDskin;
		
		Rect temp = ContainerRect;
		if (Time.time - Equip.ContainerStime <= containerFadeSpeed)
			temp.height = Mathf.SmoothStep(32, ContainerRect.height, (Time.time - Equip.ContainerStime)/containerFadeSpeed);
		else if (Time.time - Equip.ContainerEtime <= containerFadeSpeed && !Equip.OpenContainer)
			temp.height = Mathf.SmoothStep(ContainerRect.height, 32, (Time.time - Equip.ContainerEtime)/containerFadeSpeed);
		
		GUI.Box(temp, string.Empty, HUDskin.customStyles[0]);		
		
		GUI.BeginGroup(temp);
		GUILayout.BeginArea(new Rect(32, 7, ContainerRect.width - 64, ContainerRect.height - 14));

	
		GUILayout.BeginVertical();
		
		GUILayout.BeginVertical(GUILayout.MinHeight(54), GUILayout.MaxHeight(54));
		
		if (Equip.Container){
			GUILayout.Label(Equip.Container.ContainerName, HUDskin.customStyles[3]);
		}
		
		GUILayout.EndVertical();
		
		GUILayout.BeginHorizontal();
		
		//Content
		GUILayout.BeginVertical();
			//ScrollView
		listItems(Equip.Contained, (!TakeScreenActive && Equip.OpenContainer));
		GUILayout.EndVertical();
		
		
		// The right column is fixed at 30% of the container width and holds the item details plus
		// the Acquire and All buttons.
		GUILayout.BeginVertical(GUILayout.MinWidth(ContainerRect.width*0.3f), GUILayout.MaxWidth(ContainerRect.width*0.3f));
			//Item info pane
		ItemInfoDisplay((!TakeScreenActive && Equip.OpenContainer));
		
		if (SelectedItem[0] != -1){
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal(GUILayout.MaxHeight(32), GUILayout.MinHeight(32));
		
			// The buttons work only when no take screen is open or still closing and the container
			// is open; otherwise they are drawn as labels in the same style.
			if (!TakeScreenActive && Equip.OpenContainer && Time.time - TakeScreenEtime > containerFadeSpeed){
				if (GUILayout.Button("Acquire", HUDskin.button)){
					TakeScreenActive = true;
					TakeScreenStime = Time.time;
				}
			
				GUILayout.FlexibleSpace();
				if (GUILayout.Button("All", HUDskin.button)){
				
					// All takes the whole stack only if it fits: with a load of 8, a capacity of
					// 10 and a stack of 3, the total is 11, so only a message is shown.
					if (Equip.CurrentLoad + SelectedItem[1] <= Equip.Capacity){
						Equip.Items[SelectedItem[0]] += SelectedItem[1];
					
						Equip.AddMessage("+" + SelectedItem[1].ToString() + " " + Equip.TypeNames[SelectedItem[0]][0], Time.time);
					
						// Finds the container slot for this item type by its position in
						// Container.Types.
						int i = 0;
						foreach (int val in Equip.Container.Types){
							if (val == SelectedItem[0])
								break;
							i++;
						}
						Equip.Container.Amounts[i] = 0;
					
						Equip.Container.CurrentAmount = Equip.Container.AmountCalc();
						
						// This also zeroes the entry in Equip.Contained, since SelectedItem points
						// at it. The container list and the load are then rebuilt and the next
						// non-empty item is selected.
						SelectedItem[1] = 0;
					
						Equip.Contained = Equip.Container.createArray();
						Equip.CurrentLoad = Equip.LoadCalc();
					
						SearchForFirstSelectedItem();
					}else
						Equip.AddMessage("Not enough capacity", Time.time);
				}
			
			}else {
				GUILayout.Label("Acquire", HUDskin.button);
			
				GUILayout.FlexibleSpace();
				GUILayout.Label("All", HUDskin.button);
			}
		
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}
		
		GUILayout.EndVertical();
		
		GUILayout.EndHorizontal();
		
		//CLOSE DOOR
		GUILayout.BeginVertical(GUILayout.MinHeight(32), GUILayout.MaxHeight(32));
		GUILayout.BeginHorizontal();
		
		// Exit is ignored while the take screen is open or the container is still opening. Closing
		// unpauses through the paired broadcast, resets both scroll views and starts the close
		// fade.
		if (GUILayout.Button("Exit", HUDskin.button)) {
			if (!TakeScreenActive && Equip.OpenContainer && Time.time - Equip.ContainerStime > containerFadeSpeed){
				Equip.OpenContainer = false;
				transform.BroadcastMessage("PauseIt", SendMessageOptions.DontRequireReceiver);
				containerScrollPosition = Vector2.zero;
				InfoScrollPosition = Vector2.zero;
			
				Equip.ContainerEtime = Time.time;
			}
		}
		
		GUILayout.FlexibleSpace();

		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		
		GUILayout.EndVertical();
		GUILayout.EndArea();
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Follows the same close path as the Exit button, but first dismisses an open take screen, so
	/// one call closes only the top-most panel.
	/// </summary>
	public virtual void ExitContainer() {
		if (TakeScreenActive){
			TakeScreenActive = false;
			TakeScreenEtime = Time.time;
			TakeScreenAmount = 0;
		}else if (Equip.OpenContainer && Time.time - Equip.ContainerStime > containerFadeSpeed){
			Equip.OpenContainer = false;
			transform.BroadcastMessage("PauseIt", SendMessageOptions.DontRequireReceiver);
			containerScrollPosition = Vector2.zero;
			InfoScrollPosition = Vector2.zero;
			
			Equip.ContainerEtime = Time.time;
		}
	}
	
	/// <summary>
	/// Grows from a 64-pixel-wide box at the screen centre to full width while fading in, and
	/// reverses this on close; x starts at Screen.width/2 - 32 so the 64-wide box is centred.
	/// </summary>
	public virtual void TakeScreen() {
		Rect temp = TakeScreenRect;
		
		if (Time.time - TakeScreenStime <= containerFadeSpeed){
			float currTime = Mathf.SmoothStep(0, 1.0f, (Time.time - TakeScreenStime)/containerFadeSpeed);
			Color tempColor = GUI.color;
			tempColor.a = currTime;
			GUI.color = tempColor;
			
			temp.width = Mathf.SmoothStep(64, TakeScreenRect.width, (Time.time - TakeScreenStime)/containerFadeSpeed);
			temp.x = Mathf.SmoothStep(Screen.width/2 - 32, TakeScreenRect.x, (Time.time - TakeScreenStime)/containerFadeSpeed);
		}else if (Time.time - TakeScreenEtime <= containerFadeSpeed){
			float currTime = Mathf.SmoothStep(1.0f, 0, (Time.time - TakeScreenEtime)/containerFadeSpeed);
			Color tempColor = GUI.color;
			tempColor.a = currTime;
			GUI.color = tempColor;
			
			temp.width = Mathf.SmoothStep(TakeScreenRect.width, 64, (Time.time - TakeScreenEtime)/containerFadeSpeed);
			temp.x = Mathf.SmoothStep(TakeScreenRect.x, Screen.width/2 - 32, (Time.time - TakeScreenEtime)/containerFadeSpeed);
		}
		
		GUI.Box(temp, string.Empty, HUDskin.customStyles[4]);
		
		GUI.BeginGroup(temp);
		GUILayout.BeginArea(new Rect(32, 7, TakeScreenRect.width - 64, TakeScreenRect.height - 14));
		
		GUILayout.BeginVertical();
		
		string itemName = string.Empty;
		if (SelectedItem[0] != -1)
			itemName = Equip.TypeNames[SelectedItem[0]][0] as string;
		
		GUILayout.BeginHorizontal();
		GUILayout.Label(itemName + ":  " + Mathf.Floor(TakeScreenAmount).ToString(), HUDskin.customStyles[5], GUILayout.MinHeight(40));
		GUILayout.Label("Capacity:  " + (Equip.Capacity - Equip.CurrentLoad - Mathf.Floor(TakeScreenAmount)), HUDskin.customStyles[5], GUILayout.MinHeight(40));
		GUILayout.EndHorizontal();
		
		if (SelectedItem[0] != -1)
			TakeScreenAmount = GUILayout.HorizontalSlider(TakeScreenAmount, 0, SelectedItem[1], HUDskin.horizontalSlider, HUDskin.horizontalSliderThumb);
		// Clamps the slider to the remaining capacity: with a load of 8 out of 10, a slider value
		// of 5 becomes 2.
		if (Equip.CurrentLoad + TakeScreenAmount > Equip.Capacity)
			TakeScreenAmount = Equip.Capacity - Equip.CurrentLoad;
		
		GUILayout.BeginHorizontal(GUILayout.MinHeight(32), GUILayout.MaxHeight(32));
		
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("Acquire", HUDskin.customStyles[5])){
			if (TakeScreenActive){
				// The floored amount is added to Equip.Items and subtracted from the matching
				// container slot, and SelectedItem[1] becomes what remains in that slot.
				if (Equip.CurrentLoad + Mathf.Floor(TakeScreenAmount) <= Equip.Capacity){
					Equip.Items[SelectedItem[0]] = Equip.Items[SelectedItem[0]] + (int)Mathf.Floor(TakeScreenAmount);
			
					Equip.AddMessage("+" + Mathf.Floor(TakeScreenAmount).ToString() + " " + itemName, Time.time);
				
					int i = 0;
					foreach (int val in Equip.Container.Types){
						if (val == SelectedItem[0])
							break;
						i++;
					}
				
					Equip.Container.Amounts[i] = Equip.Container.Amounts[i] - (int)Mathf.Floor(TakeScreenAmount);
				
					Equip.Container.CurrentAmount = Equip.Container.AmountCalc();
				
					SelectedItem[1] = Equip.Container.Amounts[i];			
				}
			
				// The list and load are rebuilt even when nothing fitted, and the selection moves
				// to the next item once the stack is empty.
				Equip.Contained = Equip.Container.createArray();
				Equip.CurrentLoad = Equip.LoadCalc();
			
				if (SelectedItem[1] <= 0)
					SearchForFirstSelectedItem();
			
				TakeScreenActive = false;
				TakeScreenEtime = Time.time;
				TakeScreenAmount = 0;
			}
		}
		
		GUILayout.FlexibleSpace();
		
		if (GUILayout.Button("Cancel", HUDskin.customStyles[5])){	
			if (TakeScreenActive){
				TakeScreenActive = false;
				TakeScreenEtime = Time.time;
				TakeScreenAmount = 0;
			}
		}
		
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.EndVertical();
		GUILayout.EndArea();
		GUI.EndGroup();
		
		
		Color tColor = GUI.color;
		tColor.a = 1.0f;
		GUI.color = tColor;
	}
	
	/// <summary>
	/// Lists entries whose amount is above zero; each is a {type, amount} array, and its name comes
	/// from Equip.TypeNames[type][0]. When Active is false the names are drawn as labels, so
	/// nothing can be selected while the take screen is open.
	/// </summary>
	public virtual void listItems(UnityScript.Lang.Array itemList, bool Active) {
		containerScrollPosition = GUILayout.BeginScrollView(containerScrollPosition, false, false, HUDskin.horizontalScrollbar, HUDskin.verticalScrollbar);
		foreach (int[] val in itemList) {
			if (val[1] > 0){
				GUILayout.BeginHorizontal(GUILayout.MaxHeight(32), GUILayout.MinHeight(32));
				string entName = Equip.TypeNames[val[0]][0] as string;
			
				// Temporarily left-aligns the shared skin's button style for the names and
				// restores centre alignment afterwards, because the same style draws the centred
				// buttons.
				HUDskin.button.alignment = TextAnchor.MiddleLeft;
				if (Active){
					if (GUILayout.Button(entName, HUDskin.button, GUILayout.MinWidth(ContainerRect.width*0.15f))){
						SelectedItem = val;
					}
				}else
					GUILayout.Label(entName, HUDskin.button, GUILayout.MinWidth(ContainerRect.width*0.15f));
				GUILayout.Label("Amount:  " + val[1].ToString(), HUDskin.button);
			
				HUDskin.button.alignment = TextAnchor.MiddleCenter;
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
			}
		}
		GUILayout.EndScrollView();
	}
	
	/// <summary>
	/// Shows Empty when nothing is selected; otherwise it shows the name, the amount and the
	/// TypeNames[type][1] description in a scroll view 16 pixels narrower than the column.
	/// </summary>
	public virtual void ItemInfoDisplay(bool Active) {
		if (SelectedItem[0] == -1){
			GUILayout.BeginHorizontal();
			GUILayout.Label("Empty", HUDskin.customStyles[1]);
			GUILayout.EndHorizontal();
		}else {
			string entName = Equip.TypeNames[SelectedItem[0]][0] as string;
			string desc = Equip.TypeNames[SelectedItem[0]][1] as string;
			
			GUILayout.Label(entName, HUDskin.customStyles[1], GUILayout.MinHeight(32), GUILayout.MaxHeight(32));
			GUILayout.Label("Amount: " + SelectedItem[1].ToString(), HUDskin.customStyles[1], GUILayout.MinHeight(32), GUILayout.MaxHeight(32));
		
			InfoScrollPosition = GUILayout.BeginScrollView(InfoScrollPosition, false, false, HUDskin.horizontalScrollbar, HUDskin.verticalScrollbar);
				GUILayout.Label(desc, HUDskin.customStyles[2], GUILayout.MinWidth(ContainerRect.width*0.3f - 16), GUILayout.MaxWidth(ContainerRect.width*0.3f - 16));
			GUILayout.EndScrollView();
		}
	}
	
	/// <summary>
	/// Draws the black overlay across the screen. When fading in, alpha stays 1 until one second
	/// after StartTime and then drops to 0 over the next second; the other branch runs its
	/// SmoothStep over the second after EndTime.
	/// </summary>
	public virtual void Fade(bool fadeIn) {
		if (fadeIn){
			float currTime = Mathf.SmoothStep(1.0f, 0, Time.time - (StartTime + 1));
			Color tempColor = GUI.color;
			tempColor.a = currTime;
			GUI.color = tempColor;
		}else {
			float currTime = Mathf.SmoothStep(1.0f , 0, Time.time - EndTime);
			Color tempColor = GUI.color;
			tempColor.a = currTime;
			GUI.color = tempColor;
		}
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), FTex, ScaleMode.StretchToFill, false);

		Color tColor = GUI.color;
		tColor.a = 1.0f;
		GUI.color = tColor;
	}
	
	/// <summary>
	/// Shows at most the first five messages, each a {text, time} pair. Alpha rises over 0.5
	/// seconds and falls between 4 and 5 seconds of age, and the message is removed at 5 seconds.
	/// </summary>
	public virtual void EquipMessage() {
		HUDskin.label.alignment = TextAnchor.MiddleCenter;
		GUILayout.BeginArea(new Rect(Screen.width*0.01f, (Screen.height/2) - 100, (Screen.width/2), 200));
		GUILayout.BeginVertical();

		
		for (int i = 0; i < Equip.EquipMessages.length && i < 5; i++){
			UnityScript.Lang.Array mTuple = Equip.EquipMessages[i] as UnityScript.Lang.Array;
			string message = mTuple[0] as string;
			float time = (float)mTuple[1];
			
			// Example: 0.25 s after posting, 0.25 * 2 = 0.5 gives alpha 0.5; at 4.5 s the second
			// SmoothStep gives 0.5 as the message fades out.
			float currTime = Mathf.SmoothStep(0, 1.0f, (Time.time - time) * 2);
			Color tempColor = GUI.color;
			tempColor.a = currTime;
			GUI.color = tempColor;
			
			if (Time.time - time > 4){
				float currTime2 = Mathf.SmoothStep(0, 1.0f, (5 - (Time.time - time)));
				Color tempColor2 = GUI.color;
				tempColor2.a = currTime2;
				GUI.color = tempColor2;
			
				if (Time.time - time >= 5){
					// The next message shifts into index i after RemoveAt, so i is stepped back to
					// avoid skipping it.
					Equip.EquipMessages.RemoveAt(i);
					i--;
					continue;
				}
			}
			
			GUILayout.BeginHorizontal(GUILayout.MaxHeight(32), GUILayout.MinHeight(32));
				GUILayout.Label(message, HUDskin.box);

				GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		
			GUILayout.Space(10);
		}
		
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		GUILayout.EndArea();
		HUDskin.label.alignment = TextAnchor.UpperLeft;
		
		
		Color tColor = GUI.color;
		tColor.a = 1.0f;
		GUI.color = tColor;
	}
	
	/// <summary>
	/// The bar fades out as the menu opens and back in as it closes, the reverse of the menu's own
	/// fade. Ammo labels use style 10 for the equipped type and style 7 otherwise. Food and
	/// Antidote read Items[5] and Items[6], the same slots that Update consumes.
	/// </summary>
	public virtual void InfoPane() {
		if (MenuScreenActive){
			float currTime = Mathf.SmoothStep(1.0f, 0, (Time.time - MenuScreenStime)/menuScript.AnimLength);
			Color tempColor = GUI.color;
			tempColor.a = currTime;
			GUI.color = tempColor;
		}else if (Time.time - MenuScreenEtime < menuScript.AnimLength){
			float currTime = Mathf.SmoothStep(0, 1.0f , (Time.time - MenuScreenEtime)/menuScript.AnimLength);
			Color tempColor = GUI.color;
			tempColor.a = currTime;
			GUI.color = tempColor;
		}
		
		GUI.Box(new Rect(0, InfoRect.y, Screen.width, InfoRect.height), string.Empty, HUDskin.customStyles[6]);
		
		GUILayout.BeginArea(InfoRect);
		GUILayout.BeginHorizontal();
		
		HUDskin.label.alignment = TextAnchor.MiddleCenter;
		
		if (Equip.EquippedAmmo == 0)
			GUILayout.Label("Stick: " + Equip.Ammo[0].ToString(), HUDskin.customStyles[10]);
		else
			GUILayout.Label("Stick: " + Equip.Ammo[0].ToString(), HUDskin.customStyles[7]);
		
		GUILayout.Space(15);
		
		if (Equip.EquippedAmmo == 1)
			GUILayout.Label("Wood: " + Equip.Ammo[1].ToString(), HUDskin.customStyles[10]);
		else
			GUILayout.Label("Wood: " + Equip.Ammo[1].ToString(), HUDskin.customStyles[7]);

		GUILayout.Space(15);
		
		if (Equip.EquippedAmmo == 2)
			GUILayout.Label("Metal: " + Equip.Ammo[2].ToString(), HUDskin.customStyles[10]);
		else
			GUILayout.Label("Metal: " + Equip.Ammo[2].ToString(), HUDskin.customStyles[7]);
		
		GUILayout.FlexibleSpace();

		GUILayout.Label("Food: " + Equip.Items[5].ToString(), HUDskin.customStyles[7]);
		GUILayout.Space(15);
		GUILayout.Label("Antidote: " + Equip.Items[6].ToString(), HUDskin.customStyles[7]);
		GUILayout.Space(15);
		
		GUILayout.Label("Satchel: " + Equip.CurrentLoad.ToString() + "/" + Equip.Capacity.ToString(), HUDskin.customStyles[7]);

		
		HUDskin.label.alignment = TextAnchor.UpperLeft;
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		
		//Hunger...
		if (poisoned == 1.0f){
			if (Immune){
				GUI.DrawTexture(new Rect(Screen.width - (Screen.width*0.01f) - 32, Screen.height - (Screen.height*(HungerLevel/100.0f)), 32, (Screen.height*(HungerLevel/100.0f))), HUDskin.customStyles[9].active.background, ScaleMode.StretchToFill, true);
			}else {
				GUI.DrawTexture(new Rect(Screen.width - (Screen.width*0.01f) - 32, Screen.height - (Screen.height*(HungerLevel/100.0f)), 32, (Screen.height*(HungerLevel/100.0f))), HUDskin.customStyles[9].normal.background, ScaleMode.StretchToFill, true);
			}
		}else {
			GUI.DrawTexture(new Rect(Screen.width - (Screen.width*0.01f) - 32, Screen.height - (Screen.height*(HungerLevel/100.0f)), 32, (Screen.height*(HungerLevel/100.0f))), HUDskin.customStyles[9].hover.background, ScaleMode.StretchToFill, true);
		}
		
		// The style 8 frame is drawn after the fill, so it sits on top and spans the full screen
		// height.
		GUI.DrawTexture(new Rect(Screen.width - (Screen.width*0.01f) - 32, 0, 32, Screen.height), HUDskin.customStyles[8].normal.background, ScaleMode.StretchToFill, true);

		
		Color tColor = GUI.color;
		tColor.a = 1.0f;
		GUI.color = tColor;
	}
	
	public virtual void ActivatorDisplay() {
		// Update keeps iTme between 0 and 0.5, so iTme * 2 spans 0 to 1 and the prompt is fully
		// shown after half a second of looking.
		float currTime = Mathf.SmoothStep(0, 1.0f , iTme * 2);
		Color tempColor = GUI.color;
		tempColor.a = currTime;
		GUI.color = tempColor;
		
		GUILayout.BeginArea(new Rect(0, Screen.height*0.01f, Screen.width, 32));
		GUILayout.BeginHorizontal(GUILayout.MaxHeight(32));

		GUILayout.FlexibleSpace();

		
		GUILayout.Label(interactText, HUDskin.box);

		GUILayout.FlexibleSpace();
		
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		
		
		Color tColor = GUI.color;
		tColor.a = 1.0f;
		GUI.color = tColor;
	}
	
	/// <summary>
	/// Objects without an InteractScript or with an empty HUDtext are ignored. The interact key,
	/// PlayerKeys[6] mapped through menuScript.keyCodes, sends Activated with Equip. The key does
	/// nothing within 0.3 seconds of a container closing.
	/// </summary>
	public virtual void HighlightItem(RaycastHit interactHit) {
		InteractScript temp = interactHit.collider.GetComponent(typeof(InteractScript)) as InteractScript;
		
		if (temp){
			if (temp.HUDtext != string.Empty){
				interactText = temp.HUDtext;
				if (Input.GetKeyUp(menuScript.keyCodes[Opts.PlayerKeys[6]]) && (Time.time - Equip.ContainerEtime > containerFadeSpeed)){
					temp.transform.SendMessage("Activated", Equip, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	/// <summary>
	/// Ignored while immune or paused; otherwise it restarts poisoning from zero with a new random
	/// length, even if the player is already poisoned.
	/// </summary>
	public virtual void Poisoned() {
		if (!Immune && !Paused){
			poisoned = 8.0f;
			poisonMax = UnityEngine.Random.Range(8.0f, 25.0f);
			poisonTme = 0;
		}
	}
	
	public virtual void Update () {
		if (!Paused){
			RaycastHit interactHit = new RaycastHit();
			// Casts a 3.5-unit ray forward from the camera; iTme rises while something on layer 16
			// is hit and falls otherwise.
			if (Physics.Raycast(cam.transform.position, cam.transform.TransformDirection(Vector3.forward), out interactHit, 3.5f, layerMask)) {
				iTme += Time.deltaTime;
				if (iTme > 0.5f)
					iTme = 0.5f;
				HighlightItem(interactHit);
			}else if (iTme > 0) {
				iTme -= Time.deltaTime;
				if (iTme < 0)
					iTme = 0;
			}
			
			// Eat uses one Food and fills the hunger bar; Antidote uses one Antidote, ends the
			// poisoning and makes the player immune.
			if (Input.GetKeyUp(menuScript.keyCodes[Opts.PlayerKeys[7]]) && Equip.Items[5] > 0){
				Equip.Items[5]--;
				HungerLevel = 100.0f;
				// The load is recalculated because Items changed.
				Equip.CurrentLoad = Equip.LoadCalc();
			}
			if (Input.GetKeyUp(menuScript.keyCodes[Opts.PlayerKeys[8]]) && Equip.Items[6] > 0){
				Equip.Items[6]--;
				poisoned = 1.0f;
				poisonTme = 0;
				Immune = true;
				ImmuneTme = 0;
				Equip.CurrentLoad = Equip.LoadCalc();
			}
			
			// The drain is scaled by deltaTime, so HungerRate is per second regardless of frame
			// rate.
			HungerLevel -= HungerRate * poisoned * Time.deltaTime;
			
			// Hunger is clamped to 0 and level 1 is requested; setLoadLevel's PauseIt broadcast
			// pauses this component, which stops further drain.
			if (HungerLevel < 0){
				HungerLevel = 0;
				Starved = true;
				setLoadLevel(1);
			}else if (poisoned > 1.0f){
				// Poison time advances only while hunger is above zero; after poisonMax seconds
				// the multiplier returns to 1.
				poisonTme += Time.deltaTime;
			
				if (poisonTme >= poisonMax){
					poisoned = 1.0f;
					poisonTme = 0;
				}
			}
			
			if (Immune){
				ImmuneTme += Time.deltaTime;
				if (ImmuneTme >= 10){
					Immune = false;
					ImmuneTme = 0;
				}
			}
		}
	}
}
