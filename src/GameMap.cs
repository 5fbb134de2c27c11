/*
 * Drives a scrollable level map built on NGUI sprites and HOTween tweens. Awake scales the map
 * container to the screen width, works out drag bounds from the background sprite, and records one
 * background offset per level button, with index 0 for the start position. Each LateUpdate polls
 * named virtual buttons for the menu buttons and the level buttons. A level tap sets currentLevel,
 * and GoToLevel tweens the background and the player marker to that level's offset. When that
 * tween ends, DoLoadActions either asks the menu scene to load the level or raises OnUnlockLevel.
 * Most coordination runs through static Settings and MapSettings flags such as popupActive,
 * allowDragMap, isTweening and nextLevelNr, which other scripts share.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Holoville.HOTween;


public class GameMap : MonoBehaviour {

	private const int CUT_SPACE_FROM_BOTTOM = 0;

	public GameObject       mapContainer;
	public GameObject       player;
	public GameObject       mapBG;
	/// <summary>
	/// Limits for mapBG's localPosition, used only when useBounds is set. Awake overwrites them if
	/// a "Sprite (map_bg)" object exists.
	/// </summary>
	public Vector2          minPos;
	public Vector2          maxPos;
	/// <summary>
	/// Extra vertical pixels counted into the background height for the bounds. maxPos.y is then
	/// lowered by half of it, using integer division, so 75 lowers it by 37.
	/// </summary>
	public int              additionalHeight;
	/// <summary>
	/// Added to the target only when GoToLevel moves to level 0, the start position.
	/// </summary>
	public Vector2          initPosDelta = new Vector2(0, 0);
	public bool             useBounds = false;
	/// <summary>
	/// Added on both sides of the background before the bounds are computed.
	/// </summary>
	public int              padding = 0;

	/// <summary>
	/// Reference point: each level offset is measured from this object's localPosition.
	/// </summary>
	public GameObject       startObj;
	/// <summary>
	/// Slot i is level i+1. A null slot adds no levelPos entry, so every later level shifts down
	/// one index.
	/// </summary>
	public GameObject[]     levelButtons;

	private GameObject      sceneControl;

	/// <summary>
	/// Index 0 is mapBG's initial localPosition, and index k is the background position that brings
	/// level k to the start point.
	/// </summary>
	private List<Vector2>   levelPos;
	/// <summary>
	/// Index into levelPos; 0 is the start position, not a playable level.
	/// </summary>
	private int             currentLevel;

	/// <summary>
	/// Flipped by ChangeDirection when CheckDirection finds the first or last level.
	/// </summary>
	private bool            forward = true;
	/// <summary>
	/// Default tween duration in seconds for GoToLevel.
	/// </summary>
	private float           speed = 1f;
	private float           delay = 0.5f;

	/// <summary>
	/// Shows the OnGUI debug panel, skips level loading in DoLoadActions and lets level taps
	/// through during a tween.
	/// </summary>
	public  bool            testMode;
	
	public  bool            _____other_____;

	public  GameObject      chooseBtn;
	public  GameObject      minigameBtn;
	public  GameObject      moreBtn;
	public  GameObject      cartBtn;
	public  GameObject      parentsBtn;
	public  GameObject      coinsPanel;
	public  GameObject      coinsLabel;

	public  GameObject      player1;
	public  GameObject      player2;
	public  GameObject      player3;
	public  GameObject      player4;
	public  GameObject      playerPressed;

	public  GameObject      forParentsWindow;

	/// <summary>
	/// Duration in seconds of the tweens started by GoToPosition.
	/// </summary>
	public  float           dragSpeed = 0.1f;

	/// <summary>
	/// Overwritten in Awake with (screen width + 2) / 1536.
	/// </summary>
	public  float           scaleFactor = 1f;
	/// <summary>
	/// Scale for the choose button. Awake picks it by screen height, and RescaleChooseBtn applies
	/// it.
	/// </summary>
	private float           chooseScaleF   = 0.35f;
	/// <summary>
	/// Also used by RescaleMoreBtn and RescaleCartBtn, not just the minigame button.
	/// </summary>
	private float           minigameScaleF = 0.35f;
	private float           coinsPanelScaleF = 0.4f;

	public  string          minigameScene = "minigame01_ui";

	/// <summary>
	/// Each entry needs "closed" and "open" child sprites, which SetGate fades in or out.
	/// </summary>
	public GameObject[] gates = new GameObject[4];
	/// <summary>
	/// Filled in fixed slots 0 to 5 by FindUIElements; EnableMapButtons toggles their colliders.
	/// </summary>
	public GameObject[] buttons = new GameObject[6];

	/// <summary>
	/// Duration for GoToPositionSlow, changed by the test-mode GUI. GoToLevel declares a local with
	/// the same name, so this field does not affect it.
	/// </summary>
	public  float           tweenSpeed = 1f;

	/// <summary>
	/// White overlay on the minigame button, faded in and out by GlowMinigameBtn.
	/// </summary>
	private GameObject minigameWhite;


	public static event Action OnUnlockGate;
	/// <summary>
	/// Receives the 1-based level number that DoLoadActions did not load.
	/// </summary>
	public static event Action<int> OnUnlockLevel;
	public static event Action OnShowStore;
	public static event Action OnShowApps;
	public static event Action OnResetPopup;


	/// <summary>
	/// Runs before Start, so levelPos, the scale factors and the bounds are ready when Start calls
	/// FindUIElements and GoToLevel.
	/// </summary>
	void Awake () {

		bool first_if_pass = true;

		// Used only to choose the scale tiers below.
		sW = MDUtils.GetResolution()["width"];
		sH = MDUtils.GetResolution()["height"];

		// Start from the inspector value of scaleFactor, in case no tier below matches.
		chooseScaleF   = scaleFactor;
		minigameScaleF = scaleFactor;
		coinsPanelScaleF = scaleFactor;

		Settings.miniGameIsOn = false;

		// Tiers by screen height. Above 1500 uses container scale 2 with button scale 1; above 700
		// uses 1.5 with 0.65. first_if_pass stops a 1536-high screen from also entering the second
		// tier.
		if(sH > 1500 && first_if_pass) {
			scaleFactor = 2f;

			if(mapContainer) {
				mapContainer.transform.localScale = new Vector3(scaleFactor, scaleFactor, 1);
			}

			chooseScaleF   = 1f;
			minigameScaleF = 1f;
			coinsPanelScaleF = 1f;

			first_if_pass = false;

		}
		
		if(sH > 700 && first_if_pass) {
			scaleFactor = 1.5f;
			
			if(mapContainer) {
				mapContainer.transform.localScale = new Vector3(scaleFactor, scaleFactor, 1);
			}
			
			chooseScaleF   = 0.65f;
			minigameScaleF = 0.65f;
			coinsPanelScaleF = 0.65f;
			
		}

		// This check ignores first_if_pass, so 1024x768 first takes the 0.65 tier and then ends at
		// 0.5.
		if(sW == 1024 && sH == 768) {
			chooseScaleF   = 0.5f;
			minigameScaleF = 0.5f;
			coinsPanelScaleF = 0.5f;
		}
		if(sH == 640 && first_if_pass) {
			chooseScaleF   = 0.5f;
			minigameScaleF = 0.5f;
			coinsPanelScaleF = 0.4f;
		}


		if(testMode) {
			mapContainer.transform.localScale = new Vector3(scaleFactor, scaleFactor, 1);
		}
		
		
		// In the editor, Screen.width is used instead, since the game view is smaller than the
		// monitor resolution.
		Resolution currentResolution = Screen.currentResolution;
		int width = currentResolution.width;
		if( DRUtils.EditorMode() ) {
			width = Screen.width;
		}
		
		// Scales the map so its width follows the screen. A width of 1534 gives exactly 1, and
		// 2046 gives 2048 / 1536 ≈ 1.333. Only the container scale is replaced here; the button
		// factors keep their tier values.
		scaleFactor = (width+2) / 1536f;
		
		Debug.LogWarning ("$$$ scaleFactor=" + scaleFactor);
		
		mapContainer.transform.localScale = new Vector3(scaleFactor, scaleFactor, 1);


		GameObject mapBG_spr = GameObject.Find("Sprite (map_bg)");
		if(mapBG_spr) {
			
			// Ratios are only logged.
			float x_ratio = Screen.width  / mapBG_spr.transform.localScale.x;
			float y_ratio = Screen.height  / mapBG_spr.transform.localScale.y;

			Debug.LogWarning ("x_ratio=" + x_ratio + ", y_ratio=" + y_ratio);
			
			// Treats the sprite's localScale as its pixel size. The result is half of the scaled
			// background overhang, converted back to map units. For example, width 2000, padding
			// 10, scale 1 and screen 1536 give (2020 - 1536) / 2 = 242.
			float x_one_side = ((mapBG_spr.transform.localScale.x + (padding*2)) * scaleFactor - Screen.width) / (2f * scaleFactor);
			
			// The int cast truncates toward zero, so 242.7 becomes ±242.
			minPos.x = -(int)x_one_side;
			maxPos.x =  (int)x_one_side;
			
			float y_one_side = ((mapBG_spr.transform.localScale.y + additionalHeight + (padding*2)) * scaleFactor - Screen.height) / (2f * scaleFactor);
			
			minPos.y = -(int)y_one_side;
			maxPos.y = (int)(y_one_side - additionalHeight / 2);
		}


		
		levelPos = new List<Vector2>();

		// mapBG's position at load time is the start position, levelPos[0].
		levelPos.Add (new Vector2(mapBG.transform.localPosition.x, mapBG.transform.localPosition.y));

		// calculate level positions

		startObj.GetComponent<UIPanel>().alpha = 0;

		for(int i = 0; i < levelButtons.Length; i++) {
			if(levelButtons[i]) {
				
				// Moving the background by minus the button's offset from startObj puts the button
				// where startObj was. With startObj at (0,0), a button at (300,-120) and the
				// background at (0,0), the result is (-300,120).
				float pos_x = levelPos[0].x - (levelButtons[i].transform.localPosition.x - startObj.transform.localPosition.x);
				float pos_y = levelPos[0].y - (levelButtons[i].transform.localPosition.y - startObj.transform.localPosition.y);
				
				levelPos.Add (new Vector2(pos_x, pos_y));
				
				// Refreshes the stars, lock and basket art for this button.
				SetStars(i);
			}
		}

		for(int i = 0; i < gates.Length; i++) { 
			if(gates[i]) {
				SetGate(i);
			}
		}

		// Clears static flags that may still hold values from an earlier scene.
		Settings.popupActive = false;
		Settings.forParentsActive = false;

		// DisableWaitForDragMap clears this again one second after Start.
		Settings.waitForDragMap = true;

	}


	/// <summary>
	/// Takes a 0-based button index and converts it to the 1-based level that LevelManager uses.
	/// Children are found by path under the button's name, so button names must be unique in the
	/// scene. Negative stars mark a store-only level, 0 means not played, and a positive value is
	/// the stars earned.
	/// </summary>
	void SetStars(int level) {
		
		string level_name = levelButtons[level].name;

		level = level + 1;
		
		int nr_stars    = LevelManager.GetInstance().GetStars(level);
		int lock_status = LevelManager.GetInstance().GetLockStatus(level);


		// Levels below showAdFromLevel show as unlocked; the default "3" covers levels 1 and 2.
		// The stored value must parse as an integer.
		int show_ad_from_level = int.Parse( Settings.getGameData("showAdFromLevel", "3") );

		if(level < show_ad_from_level) {
			lock_status = 1;
		}




		if(Settings.gameMode == 3) {
			lock_status = 1;
		}

		
		// Star 1 is faded by alpha, while stars 2 and 3 are activated or deactivated.
		GameObject star1_go = GameObject.Find(level_name + "/star_1");
		if(star1_go) {
			star1_go.GetComponent<UISprite>().alpha = (nr_stars > 0) ? 1 : 0;
		}
		
		GameObject star2_go = GameObject.Find(level_name + "/star_2");
		if(star2_go) {
			NGUITools.SetActive(star2_go, (nr_stars > 1));
		}
		
		GameObject star3_go = GameObject.Find(level_name + "/star_3");
		if(star3_go) {
			NGUITools.SetActive(star3_go, (nr_stars > 2));
		}
		
		// Gray placeholders fill the empty slots. With 2 stars, star_2_gray is hidden and
		// star_3_gray shows at 0.75; with 3 stars, both are hidden.
		GameObject star2g_go = GameObject.Find(level_name + "/star_2_gray");
		if(star2g_go) {
			if(nr_stars == 1) {
				star2g_go.GetComponent<UISprite>().alpha = 0.75f;
			}
			else {
				star2g_go.GetComponent<UISprite>().alpha = 0;
			}
		}
		
		GameObject star3g_go = GameObject.Find(level_name + "/star_3_gray");
		if(star3g_go) {
			if(nr_stars > 0 && nr_stars < 3) {
				star3g_go.GetComponent<UISprite>().alpha = 0.75f;
			}
			else {
				star3g_go.GetComponent<UISprite>().alpha = 0;
			}
		}
		
		// The lock shows only on an unplayed level whose lock status is 0.
		GameObject lock_go = GameObject.Find(level_name + "/lock");
		if(lock_go) {
			if(nr_stars == 0) {
				lock_go.GetComponent<UISprite>().alpha = (lock_status == 0) ? 1 : 0;
			}
			else {
				lock_go.GetComponent<UISprite>().alpha = 0;
			}
		}
		
		GameObject lvl_lbl_go = GameObject.Find(level_name + "/btn-lbl");
		if(nr_stars < 0) {
			if(lvl_lbl_go) {
				lvl_lbl_go.GetComponent<UILabel>().text = string.Empty;
			}
		}
		else {
			if(lvl_lbl_go) {
				lvl_lbl_go.GetComponent<UILabel>().text = level.ToString();
			}
		}
		
		GameObject up_go = GameObject.Find(level_name + "/up");
		GameObject pr_go = GameObject.Find(level_name + "/press");

		// Store-only levels show the basket sprite and force the lock visible, overriding the
		// alpha set above.
		if(nr_stars < 0) {

			if(up_go) {
				up_go.GetComponent<UISprite>().spriteName = "basket";
			}

			if(pr_go) {
				pr_go.GetComponent<UISprite>().spriteName = "basket";
			}

			lock_go.GetComponent<UISprite>().alpha = 1;

		}

		// This chain is separate from the negative case above, so a negative count matches neither
		// branch and keeps "basket".
		if(nr_stars == 0) {

			if(up_go) {
				up_go.GetComponent<UISprite>().spriteName = "basket-empty";
			}
			
			if(pr_go) {
				pr_go.GetComponent<UISprite>().spriteName = "basket-empty";
			}

		}
		else if(nr_stars > 0) {
			
			if(up_go) {
				up_go.GetComponent<UISprite>().spriteName = "basket-full";
			}
			
			if(pr_go) {
				pr_go.GetComponent<UISprite>().spriteName = "basket-full";
			}

		}

	}


	/// <summary>
	/// Takes a 0-based gate index and queries GateManager with the 1-based number. Status 0 shows
	/// the closed sprite; status 1 shows the open one.
	/// </summary>
	void SetGate(int gate) {

		string gate_name = gates[gate].name;
		
		
		int real_gate = gate;
		
		int gate_open = GateManager.GetInstance().GetGate(++real_gate);

		gate_open = 1;
		
		
		
		GameObject closed_go = GameObject.Find(gate_name + "/closed");
		if(closed_go) {
			closed_go.GetComponent<UISprite>().alpha = (gate_open == 0) ? 1 : 0;
		}
		
		GameObject open_go = GameObject.Find(gate_name + "/open");
		if(open_go) {
			open_go.GetComponent<UISprite>().alpha = (gate_open == 1) ? 1 : 0;
		}

	}


	/// <summary>
	/// Reapplies SetStars to each assigned button, reading fresh values from LevelManager.
	/// </summary>
	public void ResetAllStars() {

		for(int i = 0; i < levelButtons.Length; i++) {
			if(levelButtons[i]) {
				SetStars(i);
			}
		}

	}


	public void ResetAllGates() {
		
		for(int i = 0; i < gates.Length; i++) {
			if(gates[i]) {
				SetGate(i);
			}
		}
		
	}



	/// <summary>
	/// In test mode only, buttons change the tweenSpeed field by 0.1 and a label shows the drag and
	/// level state.
	/// </summary>
	void OnGUI() {

		if(testMode) {

			if (GUI.Button(new Rect(10f, 320f, 100f, 30f), "+ Speed")) {
				Debug.Log ("+ Speed");
				tweenSpeed += 0.1f;
			}

			if (GUI.Button(new Rect(10f, 370f, 100f, 30f), "- Speed")) {
				Debug.Log ("- Speed");
				tweenSpeed += -0.1f;
			}

			GUI.Label (new Rect(10f, 140f, 500f, 200f), 
			           "dragTime="      + MapSettings.dragTime +
			           "\ndragStartPos="  + MapSettings.dragStartPos +
			           "\ndragStopPos="   + MapSettings.dragStopPos +
			           "\ntweenSpeed="    + tweenSpeed +
			           "\ndragDistance="  + MapSettings.dragDistance +
			           "\ncurrentLevel="  + debug_currentLevel);
		}

	}


	/// <summary>
	/// On the first map visit, the last played level is restored; after that, Registry.currentLevel
	/// is. FindUIElements must run before GoToLevel, which resumes the avatar tweens that
	/// AnimateAvatar creates.
	/// </summary>
	void Start() {

		sceneControl = GameObject.Find("Scene Control (menu)");

		

		if(!Settings.mapStarted) {
			currentLevel = LevelManager.GetInstance().GetLastPlayedLevel();
		}
		else {
			currentLevel = Registry.currentLevel;
		}

		Settings.mapStarted = true;
		

		
		LevelManager.GetInstance();

		int coins = CoinManager.GetInstance().GetTotalCoins();

		Debug.LogWarning ("{{{{{  coins = " + coins + "  }}}}}");
		
		
		FindUIElements();

		if(forParentsWindow) {
		}
		
		
		
		// Static flags keep their values across scene loads, so the tween flag is reset here.
		MapSettings.isTweening = false;
		MapSettings.testMode = testMode;
		
		// Snaps to the current level with a 0.1 s tween and no completion callback, so nothing
		// loads.
		GoToLevel(false);


		if(Settings.nextLevelNr > 0) {
			// Invoke is called by method name, so renaming MoveToNextLevel or
			// DisableWaitForDragMap breaks these calls without a compile error.
			Invoke("MoveToNextLevel", 2f);
		}

		Invoke("DisableWaitForDragMap", 1f);


		gameObject.AddComponent<IdleSceneLoader>();


		gameObject.AddComponent<CheckInternet>();

	}


	/// <summary>
	/// Screen size read in Awake for the scale tiers.
	/// </summary>
	int sW, sH;





	/// <summary>
	/// Uses nextLevelNr directly as the levelPos index. The animated move ends in DoLoadActions,
	/// which handles and clears nextLevelNr.
	/// </summary>
	void MoveToNextLevel() {

		currentLevel = Settings.nextLevelNr;

		GoToLevel (true);

	}


	
	void Update() {

		CoinsLabelUpd();

		// The "more" button is shown only while Settings.connectedToInternet is true.
		if(moreBtn) {
			NGUITools.SetActive(moreBtn, Settings.connectedToInternet);
		}

	}



	/// <summary>
	/// Shown only by the OnGUI debug label.
	/// </summary>
	int debug_currentLevel;
	

	/// <summary>
	/// Taps are ignored while a popup or the parents window is open, or while a scheduled move to
	/// nextLevelNr is pending. The menu buttons are polled first so that their Pressed state can
	/// clear allowDragMap before the level buttons are checked.
	/// </summary>
	void LateUpdate() {	// called after Update()

		if(Settings.popupActive || Settings.forParentsActive) {
			return;
		}

		if(Settings.nextLevelNr > 0) {
			return;
		}


		// Minigame now:

		MinigameBtnPressed();

		// More:

		MoreBtnPressed();


		// Cart:

		CartBtnPressed();


		// For parents:

		ParentsBtnPressed();


		// Strawberries:

		StrawberriesBtnPressed();


		// Player:

		PlayerBtnPressed();
		

		// Virtual buttons are named "lvl" plus a two-digit number. Level 7 is "lvl07" and level 12
		// is "lvl12". i is also the levelPos index.
		for(int i = 1; i <= levelButtons.Length; i++) {

			string level_number = ((i < 10) ? "0" : "") + i;

			VCButtonBase button = VCButtonBase.GetInstance("lvl"+level_number);

			if(button) {

				if(button.PressEndedThisFrame) {

					if(button.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode()) {

						// Counts as a tap only if both the drag time and the drag distance stay
						// below their minimums; otherwise the release ends a map drag.
						if((MapSettings.dragTime < MapSettings.minDragTime) && 
						   (MapSettings.dragDistance < MapSettings.minDragDistance)) {

							if(testMode || !MapSettings.isTweening) {

								// A store-only level opens the store. break ends the loop, so no
								// other level is handled this frame.
								if(LevelManager.GetInstance().GetStars(i) == -1) {
									if(OnShowStore != null){ OnShowStore(); }
									
									if(Sounds._Instance) {
										Sounds._Instance.PlayButtonPressedAudio();
									}

									break;
								}


								Debug.LogWarning ("Level" + i + " unlocked = " + LevelManager.GetInstance().GetLockStatus(i));


								if(LevelManager.GetInstance().GetLockStatus(i) == 0) {
								}


								// allowDragMap is false while a menu button is held, so level taps
								// during that time are dropped.
								if(!Settings.allowDragMap) {
									break;
								}

								int prev_level = currentLevel;
								currentLevel = i;
								debug_currentLevel = currentLevel;

								RotatePlayer(prev_level < currentLevel);

								// When this is false and the map is already within 20 units of the
								// target, GoToLevel finishes in 0.1 s.
								levelChanged = (prev_level == currentLevel) ? false : true;
								
								// Blocks further LateUpdate input while the tween runs and the
								// level action follows.
								Settings.popupActive = true;
								
								GoToLevel();
								
								if(Sounds._Instance) {
									Sounds._Instance.PlayButtonPressedAudio();
								}

							}

						}

					}

				}

			}

		}


		ResetBtnPressed();


		// Keyboard shortcuts: P and O step one level, clamped by NextLevel and PrevLevel. L loads
		// the current level unless it is the start position 0.
		if ( Input.GetKeyDown(KeyCode.P) ) {

			int prev_level = currentLevel;
			currentLevel = NextLevel();

			if(prev_level != currentLevel) {
				RotatePlayer(prev_level < currentLevel);
			}

			GoToLevel();

		}

		if ( Input.GetKeyDown(KeyCode.O) ) {
			
			int prev_level = currentLevel;
			currentLevel = PrevLevel();
			
			if(prev_level != currentLevel) {
				RotatePlayer(prev_level < currentLevel);
			}
			
			GoToLevel();
			
		}

		
		if ( Input.GetKeyDown(KeyCode.L) ) {
			
			if(sceneControl) {
				
				Registry.currentLevel = currentLevel;
				
				if(currentLevel > 0) {
					sceneControl.GetComponent<MenuScene>().SetAction("level");
				}

			}

		}

	}
	

	int GetGate(int currentLevel, int targetLevel) {
		int gate = 0;
		
		return gate;
	}



	/// <summary>
	/// sceneControl must be set; DoLoadActions checks it before calling here.
	/// </summary>
	void LoadLevel() {

			Registry.currentLevel = currentLevel;

			sceneControl.GetComponent<MenuScene>().SetAction("level");

	}


	/// <summary>
	/// OnComplete callback from GoToLevel. It resumes the avatar bobbing paused there, then runs
	/// the level action.
	/// </summary>
	void TweenComplete(TweenEvent e) {
		
		if(player1) {
			HOTween.Play(player1.transform);
		}
		if(playerPressed) {
			HOTween.Play(playerPressed.transform);
		}

		DoLoadActions();

	}


	/// <summary>
	/// If the level is playable (lock status 1, game mode 3, or below showAdFromLevel) and no exit
	/// was pressed, it loads the level and isTweening stays true. Otherwise it raises OnUnlockLevel
	/// and clears the flags. With showAdFromLevel 3, locked level 2 still loads, but locked level 5
	/// raises OnUnlockLevel(5). nextLevelNr 1 skips both branches.
	/// </summary>
	public void DoLoadActions() {

		Debug.LogWarning ("nextLevelNr = " + Settings.nextLevelNr);


		if(sceneControl && !testMode && Settings.nextLevelNr != 1) {



			int show_ad_from_level = int.Parse( Settings.getGameData("showAdFromLevel", "3") );


			if(((LevelManager.GetInstance().GetLockStatus(currentLevel) == 1) || (Settings.gameMode == 3) || (currentLevel < show_ad_from_level)) && !Settings.exitButtonPressed) {

				LoadLevel();

				LevelManager levelmanager = LevelManager.GetInstance();
				int curr_stars = levelmanager.GetStars(currentLevel);

			}
			else {

				bool from_nextLevel = Settings.nextLevelNr > 1;
				Settings.nextLevelNr = 0;

				Settings.avatarInUnlockedPosition = true;

				if(!Settings.exitButtonPressed) {

					OnUnlockLevel(currentLevel);

				}

				Settings.exitButtonPressed = false;


				MapSettings.isTweening = false;

			}

		}
		
		// A move for nextLevelNr 1 only repositions the map; it clears the tween flag and
		// nextLevelNr without loading anything.
		if(testMode || Settings.nextLevelNr == 1) {
			MapSettings.isTweening = false;
		}


		if(Settings.nextLevelNr == 1) {
			Settings.nextLevelNr = 0;
		}


	}


	private bool levelChanged = false;

	/// <summary>
	/// Running tweens are killed first so the new ones do not compete. With useBounds, the target
	/// is clamped, and the part cut off becomes the player's offset. For x -300 and minPos.x -242,
	/// the background stops at -242 and the player moves to +58, so it still sits over the button.
	/// </summary>
	void GoToLevel(bool useSpeed = true) {
		
		KillMapTweens();


		// Pause player tweens
		
		if(player1) {
			HOTween.Pause(player1.transform);
		}
		if(playerPressed) {
			HOTween.Pause(playerPressed.transform);
		}

		
		
		TweenParms parms = new TweenParms();
		
		Debug.LogWarning ("%%%%% currentLevel=" + currentLevel);
		
		float x = levelPos[currentLevel].x;
		float y = levelPos[currentLevel].y;
			
		if(currentLevel == 0) {
			x += initPosDelta.x;
			y += initPosDelta.y;
		}
		
		Vector2 newPos = new Vector2();
		
		if(useBounds) {
			
			if(x < minPos.x) {
				newPos.x = minPos.x - x;
			}
			
			if(x > maxPos.x) {
				newPos.x = maxPos.x - x;
			}
			
			x = Mathf.Clamp (x, minPos.x, maxPos.x);
			
			if(y < minPos.y) {
				newPos.y = minPos.y - y;
			}
			
			if(y > maxPos.y) {
				newPos.y = maxPos.y - y;
			}
			
			y = Mathf.Clamp (y, minPos.y, maxPos.y);
		}
		
		
		parms.Prop("localPosition", new Vector3(x, y, 0));
		
		
		// Duration is 1 s by default. Re-centering on the same level within 20 units takes 0.1 s,
		// and nextLevelNr 1 multiplies the duration by 5.
		float tweenSpeed = speed;

		Debug.LogWarning ("$$$ Distance=" + Vector3.Distance(mapBG.transform.localPosition, new Vector3(x, y, 0)));

		if(!levelChanged && Vector3.Distance(mapBG.transform.localPosition, new Vector3(x, y, 0)) < 20) {
			tweenSpeed = 0.1f;
		}

		if(Settings.nextLevelNr == 1) {
			tweenSpeed *= 5;
		}


		
		// Only animated moves set isTweening and call TweenComplete. An instant move resumes the
		// avatar bobbing at once.
		if(useSpeed) {
			parms.OnComplete(TweenComplete);
		
			MapSettings.isTweening = true;
		}
		else {

			if(player1) {
				HOTween.Play(player1.transform);
			}
			if(playerPressed) {
				HOTween.Play(playerPressed.transform);
			}

		}
		

		HOTween.To(mapBG.transform, (useSpeed) ? tweenSpeed : 0.1f, parms);
		
		TweenParms parms2 = new TweenParms();
		
		// The player keeps its own z so its draw order is unchanged.
		parms2.Prop("localPosition", new Vector3(newPos.x, newPos.y, player.transform.localPosition.z));
		
		HOTween.To(player.transform, (useSpeed) ? tweenSpeed : 0.1f, parms2);
		
	}
	
	
	/// <summary>
	/// Shifts the background by a delta. When a bound clamps it, delta_x cancels the cut part, so
	/// the player always moves by exactly the background's real displacement. With the background
	/// at -200, delta -100 and min -242, both move -42. NaN input is dropped without starting a
	/// tween.
	/// </summary>
	public void GoToPosition(Vector2 newPos) {
		
		TweenParms parms = new TweenParms();

		float x = mapBG.transform.localPosition.x + newPos.x;
		float y = mapBG.transform.localPosition.y + newPos.y;
		
		Vector2 newPlayerPos = new Vector2(player.transform.localPosition.x + newPos.x, 
		                                   player.transform.localPosition.y + newPos.y);
		
		if(useBounds) {
			
			float prev_x = x;
			
			x = Mathf.Clamp (x, minPos.x, maxPos.x);
			
			float delta_x = (x - prev_x);
			
			if(x != prev_x) {
				newPlayerPos.x = player.transform.localPosition.x + newPos.x + delta_x;
			}
			
			float prev_y = y;
			
			y = Mathf.Clamp (y, minPos.y, maxPos.y);
			
			float delta_y = (y - prev_y);
			
			if(y != prev_y) {
				newPlayerPos.y = player.transform.localPosition.y + newPos.y + delta_y;
			}

		}
		
				
		if(Single.IsNaN(x) || Single.IsNaN(newPlayerPos.x)) {
			return;
		}
		
		parms.Prop("localPosition", new Vector3(x, y, 0));
		
		HOTween.To(mapBG.transform, dragSpeed, parms);
		
		TweenParms parms2 = new TweenParms();
		
		parms2.Prop("localPosition", new Vector3(newPlayerPos.x, newPlayerPos.y, player.transform.localPosition.z));
		
		HOTween.To(player.transform, dragSpeed, parms2);
	}


	/// <summary>
	/// Same as GoToPosition, but it uses the tweenSpeed field as the duration and an ease-out
	/// curve.
	/// </summary>
	public void GoToPositionSlow(Vector2 newPos) {
		
		TweenParms parms = new TweenParms();

		float x = mapBG.transform.localPosition.x + newPos.x;
		float y = mapBG.transform.localPosition.y + newPos.y;
		
		Vector2 newPlayerPos = new Vector2(player.transform.localPosition.x + newPos.x, 
		                                   player.transform.localPosition.y + newPos.y);
		
		if(useBounds) {
			
			float prev_x = x;
			
			x = Mathf.Clamp (x, minPos.x, maxPos.x);
			
			float delta_x = (x - prev_x);
			
			if(x != prev_x) {
				newPlayerPos.x = player.transform.localPosition.x + newPos.x + delta_x;
			}
			
			float prev_y = y;
			
			y = Mathf.Clamp (y, minPos.y, maxPos.y);
			
			float delta_y = (y - prev_y);
			
			if(y != prev_y) {
				newPlayerPos.y = player.transform.localPosition.y + newPos.y + delta_y;
			}

		}
		
				
		if(Single.IsNaN(x) || Single.IsNaN(newPlayerPos.x)) {
			return;
		}
		
		parms.Prop("localPosition", new Vector3(x, y, 0));
		parms.Ease(EaseType.EaseOutQuad);
		
		HOTween.To(mapBG.transform, tweenSpeed, parms);
		
		TweenParms parms2 = new TweenParms();
		
		parms2.Prop("localPosition", new Vector3(newPlayerPos.x, newPlayerPos.y, player.transform.localPosition.z));
		parms2.Ease(EaseType.EaseOutQuad);
		
		HOTween.To(player.transform, tweenSpeed, parms2);
	}
	

	/// <summary>
	/// Stops movement tweens on the background and player, for example before a new GoToLevel.
	/// </summary>
	public void KillMapTweens() {
		HOTween.Kill (mapBG.transform);
		HOTween.Kill (player.transform);
	}


	/// <summary>
	/// Clamped to the last index; with 20 buttons, level 20 stays 20.
	/// </summary>
	int NextLevel() {
		
		int next_level;
		
		if (currentLevel < (levelPos.Count-1) ) {
			next_level = currentLevel + 1;
		}
		else {
			next_level = levelPos.Count-1;
		}


		return next_level;
	}
	

	int PrevLevel() {
		
		int prev_level;
		
		if(currentLevel > 0) {
			prev_level = currentLevel - 1;
		}
		else {
			prev_level = 0;
		}


		return prev_level;

	}
	


	/// <summary>
	/// Flips the direction when currentLevel reaches either end while moving toward it.
	/// </summary>
	void CheckDirection() {
		if(currentLevel == levelPos.Count-1 && forward) {
			ChangeDirection();
		}
		if(currentLevel == 0 && !forward) {
			ChangeDirection();
		}
	}
	
	
	void ChangeDirection() {
		forward = !forward;
	}




	void RotatePlayer(bool fw) {

	}



	/// <summary>
	/// Same pattern as the other menu handlers: holding the button clears allowDragMap, and any
	/// release restores it 0.1 s later. Only a release over the button, or any release in the
	/// editor, runs the action.
	/// </summary>
	void MinigameBtnPressed() {

		VCButtonBase button = VCButtonBase.GetInstance("MinigameB");
		
		if(button) {

			if (button.PressEndedThisFrame) { 

				if(button.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode()) {

					// Disables the map button colliders and asks the menu scene to switch to the
					// minigame.
					Settings.miniGameIsOn = true;
					EnableMapButtons(false);
					sceneControl.GetComponent<MenuScene>().SetAction("minigame");


					if(Sounds._Instance) {
						Sounds._Instance.PlayButtonPressedAudio();
					}


				}
					
				Invoke("AllowDragMap", 0.1f);
			}

			if(button.Pressed) {
				Settings.allowDragMap = false;
			}

		}

	}



	void MoreBtnPressed() {
		
		VCButtonBase button = VCButtonBase.GetInstance("MoreB");
		
		if(button) {
			
			if (button.PressEndedThisFrame) { 

				if(button.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode()) {

					Debug.LogWarning("MoreB pressed at > " + Time.time);

					if(OnShowApps != null){ OnShowApps(); }


					if(Sounds._Instance) {
						Sounds._Instance.PlayButtonPressedAudio();
					}


				}

				Invoke("AllowDragMap", 0.1f);
			}

			if(button.Pressed) {
				Settings.allowDragMap = false;
			}

		}

	}




	/// <summary>
	/// Opens the store through OnShowStore when at least one listener is attached.
	/// </summary>
	void CartBtnPressed() {
		
		VCButtonBase button = VCButtonBase.GetInstance("CartB");
		
		if(button) {
			
			if (button.PressEndedThisFrame) { 
				
				if(button.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode()) {

					int first_locked = LevelManager.GetInstance().GetFirstLockedLevel();

					if(OnShowStore != null){ OnShowStore(); }


					if(Sounds._Instance) {
						Sounds._Instance.PlayButtonPressedAudio();
					}
					
					
				}
				
				Invoke("AllowDragMap", 0.1f);
			}

			if(button.Pressed) {
				Settings.allowDragMap = false;
			}
			
		}
		
	}


	/// <summary>
	/// Called by name through Invoke, 0.1 s after a menu button is released.
	/// </summary>
	void AllowDragMap() {
		Settings.allowDragMap = true;
	}





	/// <summary>
	/// Setting forParentsActive makes LateUpdate return early until something else clears it.
	/// </summary>
	void ParentsBtnPressed() {
		
		VCButtonBase button = VCButtonBase.GetInstance("ParentsB");
		
		if(button) {
			
			if (button.PressEndedThisFrame) { 

				if(button.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode()) {

					Debug.LogWarning("ParentsB pressed at > " + Time.time);

					EnableMapButtons(false);

					Settings.forParentsActive = true;

					if(forParentsWindow) {
					}

					if(Sounds._Instance) {
						Sounds._Instance.PlayButtonPressedAudio();
					}
					

				}

				Invoke("AllowDragMap", 0.1f);
			}

			if(button.Pressed) {
				Settings.allowDragMap = false;
			}

		}

	}




	void StrawberriesBtnPressed() {
		
		VCButtonBase button = VCButtonBase.GetInstance("StrawberriesB");
		
		if(button) {

			bool enableClick = true;

			// When the disableClickOnStrawberries key is present and its value converts to true,
			// taps are ignored, but they still block and restore map dragging.
			if(PlayerPrefs.HasKey("disableClickOnStrawberries")) {
				enableClick = ! Extensions.ToBool( PlayerPrefs.GetInt("disableClickOnStrawberries") );
			}
			
			if (button.PressEndedThisFrame) { 
				
				if(button.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode()) {

					if(enableClick) {

						if(OnShowStore != null){ OnShowStore(); }
						
						
						if(Sounds._Instance) {
							Sounds._Instance.PlayButtonPressedAudio();
						}
						

					}

				}

				Invoke("AllowDragMap", 0.1f);
			}

			if(button.Pressed) {
				Settings.allowDragMap = false;
			}

		}

	}



	/// <summary>
	/// Ignored while a move is running. Otherwise it re-centers on the current level, quickly if
	/// the map is already near it.
	/// </summary>
	void PlayerBtnPressed() {
		
		if(MapSettings.isTweening) {
			return;
		}
		
		VCButtonBase button = VCButtonBase.GetInstance("PlayerB");
		
		if(button) {
			
			if (button.PressEndedThisFrame) { 
				
				if(button.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode()) {
					
					levelChanged = false;
					
					GoToLevel();
					
					if(Sounds._Instance) {
						Sounds._Instance.PlayButtonPressedAudio();
					}
					
					
				}
				
				Invoke("AllowDragMap", 0.1f);
			}
			
			if(button.Pressed) {
				Settings.allowDragMap = false;
			}
			
		}
		
	}




	/// <summary>
	/// Unlike the other handlers, it does not touch allowDragMap.
	/// </summary>
	void ResetBtnPressed() {
		
		VCButtonBase button = VCButtonBase.GetInstance("ResetB");
		
		if(button) {
			
			if (button.PressEndedThisFrame) { 

				if(button.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode()) {

					if(OnResetPopup != null){ OnResetPopup(); }


					if(Sounds._Instance) {
						Sounds._Instance.PlayButtonPressedAudio();
					}
					
				}

			}

		}
		
	}



	
	/// <summary>
	/// Objects are looked up by exact scene name and stored in the fixed buttons slots that
	/// EnableMapButtons uses. Rescaling relies on the factors set in Awake.
	/// </summary>
	void FindUIElements() {

		// Choose button:

		chooseBtn = GameObject.Find("Choose Button");

		if(chooseBtn) {
			RescaleChooseBtn();
			
			buttons[0] = chooseBtn;
		}


		
		// Minigame button:

		minigameBtn = GameObject.Find("Minigame Button");

		if(minigameBtn) {
			RescaleMinigameBtn();

			buttons[1] = minigameBtn;
		}



		// More button:
		
		moreBtn = GameObject.Find("More Button");
		
		if(moreBtn) {
			RescaleMoreBtn();

			buttons[2] = moreBtn;
		}

		

		// Cart button:
		
		cartBtn = GameObject.Find("Cart Button");
		
		if(cartBtn) {

			// The PlayerPrefs flag hideCartButton hides the cart; it still gets rescaled and
			// registered.
			if(PlayerPrefs.HasKey("hideCartButton")) {
				bool hide = PlayerPrefs.GetInt("hideCartButton").ToBool();
				cartBtn.SetActive(!hide);
			}

			RescaleCartBtn();

			buttons[3] = cartBtn;
		}



		// For parents button:
		
		parentsBtn = GameObject.Find("Parents Button");
		
		if(parentsBtn) {
			
			buttons[4] = parentsBtn;
		}


		


		// Coins:

		coinsPanel = GameObject.Find("Coins Panel");
		
		if(coinsPanel) {
			RescaleCoinsPanel();
			
			buttons[5] = coinsPanel;
		}

		coinsLabel = GameObject.Find("coins-lbl");

		


		// Player:

		player1    = GameObject.Find("player1");
		player2    = GameObject.Find("player2");
		player3    = GameObject.Find("player3");
		player4    = GameObject.Find("player4");
		playerPressed = GameObject.Find("player-pressed");



		// Select player to display:

		SelectPlayer();

		AnimateAvatar();


		
		// For parents window:
		
		if(!forParentsWindow) {
			
			// Falls back to this path when no window was assigned in the inspector.
			forParentsWindow = GameObject.Find("UI Root/Panel");
			
			if(forParentsWindow) {
			}
			
		}




		minigameWhite = GameObject.Find("Minigame white");
		if(minigameWhite) {
			minigameWhite.GetComponent<UISprite>().alpha = 0.8f;
			
			GlowMinigameBtn();
		}


	}



	/// <summary>
	/// Player id 0 shows sprite "avatar1".
	/// </summary>
	public void SelectPlayer() {

		if(player1) {

			int avatar_id = (Registry.active_player_id + 1);

			player1.GetComponent<UISprite>().spriteName = "avatar" + avatar_id;
		}

	}







	/// <summary>
	/// Runs every frame from Update, so coin changes show at once.
	/// </summary>
	void CoinsLabelUpd() {
		if(coinsLabel) {
			coinsLabel.GetComponent<UILabel>().text = CoinManager.GetInstance().GetTotalCoins().ToString();
		}
	}



	/// <summary>
	/// Keeps the offset proportional to the new scale, p = position × newScale / oldScale, on a
	/// diagonal. For example, position 100 at scale 1 with factor 0.65 gives (65, -65).
	/// </summary>
	void RescaleChooseBtn() {
		float x = chooseBtn.transform.localScale.x;
		float y = chooseBtn.transform.localPosition.x;
		
		float s = chooseScaleF;
		
		chooseBtn.transform.localScale = new Vector3(s, s, 1);
		
		float p = (y * s) / x;
		
		chooseBtn.transform.localPosition = new Vector3(p, -p, chooseBtn.transform.localPosition.z);
	}
	
	/// <summary>
	/// Keeps the vertical offset proportional to the scale and centers x at 0.
	/// </summary>
	void RescaleMinigameBtn() {
		float x = minigameBtn.transform.localScale.x;
		float y = minigameBtn.transform.localPosition.y;
		
		float s = minigameScaleF;
		
		minigameBtn.transform.localScale = new Vector3(s, s, 1);
		
		float p = (y * s) / x;
		
		minigameBtn.transform.localPosition = new Vector3(0, p, minigameBtn.transform.localPosition.z);
	}


	/// <summary>
	/// Position 100 at scale 1 with factor 0.5 gives p 50, placed at (70, 60).
	/// </summary>
	void RescaleMoreBtn() {
		float x = moreBtn.transform.localScale.x;
		float y = moreBtn.transform.localPosition.y;
		
		float s = minigameScaleF;
		
		moreBtn.transform.localScale = new Vector3(s, s, 1);
		
		float p = (y * s) / x;
		
		moreBtn.transform.localPosition = new Vector3(p * 1.4f, p * 1.2f, moreBtn.transform.localPosition.z);
	}
	

	/// <summary>
	/// Mirror of RescaleMoreBtn on the x axis.
	/// </summary>
	void RescaleCartBtn() {
		float x = cartBtn.transform.localScale.x;
		float y = cartBtn.transform.localPosition.y;
		
		float s = minigameScaleF;
		
		cartBtn.transform.localScale = new Vector3(s, s, 1);
		
		float p = (y * s) / x;
		
		cartBtn.transform.localPosition = new Vector3(-p * 1.4f, p * 1.2f, cartBtn.transform.localPosition.z);
	}


	/// <summary>
	/// Uses its own factor; the y offset is half of p minus 10.
	/// </summary>
	void RescaleCoinsPanel() {
		float x = coinsPanel.transform.localScale.x;
		float y = coinsPanel.transform.localPosition.x;

		float s = coinsPanelScaleF;
		
		coinsPanel.transform.localScale = new Vector3(s, s, 1);
		
		float p = (y * s) / x;
		
		coinsPanel.transform.localPosition = new Vector3(p, (p / 2) - 10, coinsPanel.transform.localPosition.z);
	}
	





	/// <summary>
	/// Fades the overlay from 0.8 to 0 and back, in nine loops of 0.65 s each.
	/// </summary>
	void GlowMinigameBtn() {

		if(minigameWhite) {

			UISprite sprite = minigameWhite.GetComponent<UISprite>();

			TweenParms parms = new TweenParms();
			
			parms.Prop("alpha", 0f);
			
			parms.Ease(EaseType.EaseOutSine);

			parms.Loops(9, LoopType.Yoyo);

			HOTween.To(sprite, 0.65f, parms);

		}

	}



	/// <summary>
	/// Toggles the colliders, so touches stop reaching those buttons; null slots are skipped.
	/// </summary>
	public void EnableMapButtons(bool enable_btn) {

		for(int i = 0; i < buttons.Length; i++) {
			if(buttons[i]) {
				buttons[i].collider.enabled = enable_btn;
			}
		}

	}


	/// <summary>
	/// Parameterless form of EnableMapButtons(false).
	/// </summary>
	public void DisableMapButtons() {
		EnableMapButtons(false);
	}




	/// <summary>
	/// Endless bob toward (4, 15, 0). GoToLevel pauses these tweens, and TweenComplete resumes
	/// them.
	/// </summary>
	void AnimateAvatar() {
		
		TweenParms parms = new TweenParms();
		
		parms.Prop("localPosition", new Vector3(4, 15, 0));
		
		parms.Ease(EaseType.EaseInBack);	// animation curve

		parms.Loops(-1, LoopType.Yoyo);
		
		if(player1) {
			HOTween.To(player1.transform, 0.75f, parms);
		}
		if(playerPressed) {
			HOTween.To(playerPressed.transform, 0.75f, parms);
		}

	}





	/// <summary>
	/// Called by name through Invoke one second after Start.
	/// </summary>
	void DisableWaitForDragMap() {
		Settings.waitForDragMap = false;
	}




	void OnEnable() {
	
	}
	
	
	void OnDisable() {

	}



}
