/*
 * Drives the popup for unlocking a level or opening the store. It slides the panel in and out,
 * dims the screen, and polls its named buttons every frame to start a rewarded video, a coin
 * unlock or a store purchase. GameMap and MainUI events open the popup in level or store form.
 * Each form works out a game mode and submode, which StoreButtonsUI uses to lay out the buttons.
 * Video rewards come back through PSDKRewardedAds.AdDidClose, matched on the same location strings
 * passed to Show. Purchases switch on a waiting state that StoreService later clears through its
 * events.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Holoville.HOTween;

public class UnlockUI : MonoBehaviour {
	/// <summary>
	/// Seconds the slide-in tween takes to move the panel anchor from offset 1 to 0.
	/// </summary>
	private const float POPUP_SHOW_DURATION = 0.75f;
	//OBJECTS
	public GameObject unlockPanel, blackBg, gameMap, map, main;
	public GameObject levelTitle, levelLabel, storeTitle, strawberriesLabel;
	public GameObject unlockWithStrawberriesButton, strawberriesRibbon, unlockWithVideoButton, freeRibbon, strawberriesWithVideoButton, unlockWithMoneyButton, moneyRibbon;
	public GameObject laterFreeLevelunlockSprite, laterFreeStrawberriesSprite;
	public GameObject notEnoughStrawberriesSprite, coinsLabel;
	public GameObject removeAdsButton, restorePurchaseButton, closeButton;
	public ParticleSystem fireworksParticles;
	/// <summary>
	/// Label and bar objects for the three buttons whose look changes with availability;
	/// FindUIElements fills them in by scene path.
	/// </summary>
	GameObject unlockWithVideoButtonLabel, unlockWithStrawberriesButtonLabel, getFreeStrawberriesButtonLabel;
	/// <summary>
	/// Texts for the enabled state, loaded from game data in Awake, with built-in English defaults.
	/// </summary>
	string unlockWithVideoButtonLabel_text, unlockWithStrawberriesButtonLabel_text, getFreeStrawberriesButtonLabel_text;
	string unlockWithVideoDisabledButtonLabel_text, unlockWithStrawberriesDisabledButtonLabel_text, getFreeStrawberriesDisabledButtonLabel_text;
	GameObject unlockWithVideoButton_Bar, unlockWithStrawberriesButton_Bar, getFreeStrawberriesButton_Bar;
	/// <summary>
	/// Set by ChangeVideoButtonsStatus and checked again on press, so a grayed video button does
	/// nothing.
	/// </summary>
	bool unlockWithVideoButton_Enabled, getFreeStrawberriesButton_Enabled;
	public GameObject waitingCircle, circleBg;
	/// <summary>
	/// True while a store request is running; Update rotates the waiting circle only while it is
	/// set.
	/// </summary>
	bool waitingForPurchase;
	//VARS
	public float scaleFactor = 0.8f;
	/// <summary>
	/// Every popup button found in FindUIElements; EnableUnlockButtons toggles their colliders as a
	/// group.
	/// </summary>
	List<GameObject> windowButtons;
	public int levelToUnlock;
	/// <summary>
	/// Static events raised on a video-button press; this instance subscribes its own Show handlers
	/// to them in OnEnable.
	/// </summary>
	public static event Action OnVideoShow, OnVideoForStrawberriesShow;
	/// <summary>
	/// When set, getGameMode and getSubmode return unlockUIMode and unlockUISubmode instead of the
	/// computed values.
	/// </summary>
	public bool testSubmode;
	public int unlockUIMode, unlockUISubmode;
	public float currentVolume;
	/// <summary>
	/// Screen size in pixels, read once in Awake to scale the panel.
	/// </summary>
	int sW, sH;
	GameObject psdkSetup;
	/// <summary>
	/// Runs before Start, so the panel is scaled and the button texts are loaded before
	/// FindUIElements or any popup handler runs.
	/// </summary>
	void Awake () {
		bool hasLargestResolution = true;
		psdkSetup = GameObject.Find( "PSDKSetup" );
		//find out what resolution it is
		sW = MDUtils.GetResolution()["width"];
		sH = MDUtils.GetResolution()["height"];
		if ( sH > 1500 && hasLargestResolution ) {
			scaleFactor = 1.9f;
			hasLargestResolution = false;
		}
		if ( sH > 700 && hasLargestResolution ) {
			scaleFactor = 1.2f;
		}
		// The scale used comes from this line: screen height relative to 800 times 1.2. A height
		// of 800 gives 1.2, and 1600 gives 2.4.
		scaleFactor = 1.2f*sH/800f;
		if ( unlockPanel ) {
			unlockPanel.transform.localScale = unlockPanel.transform.localScale * scaleFactor;
		}
		
		GetButtonsLabels();
	}
	/// <summary>
	/// The list must exist before FindUIElements adds to it and DisableWaiting walks it.
	/// Show(false) then leaves the popup hidden and the map buttons enabled.
	/// </summary>
	void Start () {
		if ( unlockPanel ) {
			NGUITools.SetActive(unlockPanel, true);
		}
		windowButtons = new List<GameObject>();
		FindUIElements ();
		AllowDragMap ();
		DisableWaiting ();
		Show (false);
	}
	/// <summary>
	/// Every subscription here has a matching removal in OnDisable, so a disabled popup gets no
	/// static event calls.
	/// </summary>
	void OnEnable() {
		GameMap.OnUnlockLevel += HandUnlockLevel;
		GameMap.OnShowStore += HandleShowStore;
		MainUI.OnShowStore += HandleShowStore;
		StoreService.OnPurchaseDone += CloseWindow;
        StoreService.OnDisableWaiting += DisableWaiting;
        BackButtonListener.OnBackPressed += CloseWindow;
		OnVideoShow += ShowUnlockVideo;
		OnVideoForStrawberriesShow += ShowStrawberriesVideo;
		PSDKRewardedAds.AdDidClose += HandleAdDidClose;
	}
	void OnDisable() {
		GameMap.OnUnlockLevel -= HandUnlockLevel;
		GameMap.OnShowStore -= HandleShowStore;
		MainUI.OnShowStore -= HandleShowStore;
		StoreService.OnPurchaseDone -= CloseWindow;
        StoreService.OnDisableWaiting -= DisableWaiting;
        BackButtonListener.OnBackPressed -= CloseWindow;
		OnVideoShow -= ShowUnlockVideo;
		OnVideoForStrawberriesShow -= ShowStrawberriesVideo;
		PSDKRewardedAds.AdDidClose -= HandleAdDidClose;
	}
	/// <summary>
	/// Buttons are polled, not wired to callbacks: each *Pressed method checks its named
	/// VCButtonBase every frame. The coin label is refreshed every frame too.
	/// </summary>
	void Update () {
		CloseBtnPressed ();
		UnlockWithVideoPressed ();
		StrawberriesWithVideoPressed ();
		UnlockWithMoneyPressed ();
		UnlockWithStrawberriesPressed ();
		RestorePurchasePressed ();
		RemoveAdsPressed ();
		if (coinsLabel != null) {
			coinsLabel.GetComponent<UILabel>().text = CoinManager.GetInstance().GetTotalCoins ().ToString ();		
		}
		//circle animation
		if (waitingCircle != null && waitingForPurchase)
			waitingCircle.transform.RotateAround(waitingCircle.transform.position, waitingCircle.transform.forward, Time.deltaTime * -300);
	}

	/// <summary>
	/// Runs on a finished purchase and on the back button. It acts only while this popup has
	/// registered "store" or "unlock", so a back press with the popup closed does nothing here.
	/// </summary>
	void CloseWindow () {
		if ( Settings.activePopups.Contains("store") || Settings.activePopups.Contains("unlock") ) {
			if ( map ) {
				map.GetComponent<GameMap>().ResetAllStars();
			}
			// Stops any slide-in tween still writing relativeOffset, which would otherwise pull
			// the panel back after Show(false) moves it away.
			HOTween.Kill( unlockPanel.GetComponent<UIAnchor>() );
			Show(false);
		}
	}
	/// <summary>
	/// The popup is hidden by moving its anchor offset to y = 2, not by deactivating it. Hiding
	/// also clears both popup keys and the waiting state.
	/// </summary>
	void Show (bool show) {
        if (unlockPanel) {
			unlockPanel.GetComponent<UIAnchor>().relativeOffset = new Vector2(0, show?0:2);
		}
		ShowBlackBg(show);
		Settings.popupActive = show;
        if (!show) {
			Settings.activePopups.Remove ("store");
			Settings.activePopups.Remove ("unlock");
			DisableWaiting ();
		}
	}
	
	/// <summary>
	/// Also enables or disables the map and main-menu buttons, the opposite of the overlay, so they
	/// can't be pressed through the popup. The overlay fades from 0 up to Settings.BLACK_BG_ALPHA
	/// over 0.5 s.
	/// </summary>
	void ShowBlackBg(bool show) {
		if (blackBg) {
			NGUITools.SetActive(blackBg, show);
			if (show) {
				blackBg.GetComponent<UIPanel>().alpha = 0f;
				TweenParms tp2 = new TweenParms().Prop("alpha", Settings.BLACK_BG_ALPHA);
				HOTween.To(blackBg.GetComponent<UIPanel>(), 0.5f, tp2);
			}
		}
		if ( map ) {
			map.GetComponent<GameMap>().EnableMapButtons( !show );
		}
		if ( main ) {
			main.GetComponent<MainUI>().EnableMainButtons( !show );
		}
	}
	
	/// <summary>
	/// Each press handler acts only on the frame the press ends, and only if the touch was still on
	/// the button then. In editor mode that touch check is skipped.
	/// </summary>
	void CloseBtnPressed() {
		VCButtonBase closeButton = VCButtonBase.GetInstance("UnlockCloseB");
		if (closeButton ) {
			if (closeButton.PressEndedThisFrame ) {
				if ( closeButton.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode() ) {
					DisableWaiting();
					Show(false);
					if ( Sounds._Instance ) {
						Sounds._Instance.PlayButtonPressedAudio();
					}
					// Map dragging is turned back on 0.1 s after release through Invoke; it stays
					// off for as long as the button is held.
					Invoke("AllowDragMap", 0.1f);
				}
			}
			if ( closeButton.Pressed ) {
				Settings.allowDragMap = false;
			}
		}
	}
	/// <summary>
	/// Returns early, with no sound, when no unlock videos are left, no ad is ready, or the button
	/// was grayed out. Otherwise it mutes all audio and raises OnVideoShow, and UnMuteSound
	/// restores the volume when the ad closes.
	/// </summary>
	void UnlockWithVideoPressed() {
		VCButtonBase unlockWithVideoButton = VCButtonBase.GetInstance("UnlockWithVideoBtn");
		if (unlockWithVideoButton ) {
			if (unlockWithVideoButton.PressEndedThisFrame ) {
				if ( unlockWithVideoButton.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode() ) {
					if ( Settings.videoCountForLevelUnlock <= 0 || !psdkSetup.GetComponent<PSDKRewardedAds>().IsAdReady() || !unlockWithVideoButton_Enabled){
						return;
					}
					if ( OnVideoShow != null ) {
						AudioListener.volume = 0;
						OnVideoShow();
					}
					if ( Sounds._Instance ) {
						Sounds._Instance.PlayButtonPressedAudio();
					}
				}
			}
		}
	}
	/// <summary>
	/// Mirrors UnlockWithVideoPressed, but uses the free-strawberries video count and the enabled
	/// flag of that button.
	/// </summary>
	void StrawberriesWithVideoPressed() {
		VCButtonBase strawMeBtn = VCButtonBase.GetInstance("StrawberriesWithVideoBtn");
		if (strawMeBtn ) {
			if (strawMeBtn.PressEndedThisFrame ) {
				if ( strawMeBtn.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode() ) {
					if ( !psdkSetup.GetComponent<PSDKRewardedAds>().IsAdReady() || Settings.videoCountForFreeStrawberries <= 0 || !getFreeStrawberriesButton_Enabled){
						return;
					}
					if ( OnVideoForStrawberriesShow != null ) {
						AudioListener.volume = 0;
						OnVideoForStrawberriesShow();
					}
					if ( Sounds._Instance ) {
						Sounds._Instance.PlayButtonPressedAudio();
					}
				}
			}
		}
	}
	/// <summary>
	/// Shows the waiting state before asking StoreService to restore transactions. The waiting
	/// state ends when StoreService raises OnDisableWaiting or OnPurchaseDone.
	/// </summary>
	void RestorePurchasePressed() {
		VCButtonBase restorePurchaseButton = VCButtonBase.GetInstance("RestorePurchaseBtn");
		if (restorePurchaseButton ) {
			if (restorePurchaseButton.PressEndedThisFrame ) {
				if ( restorePurchaseButton.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode() ) {
					EnableWaiting();
					StoreService.GetInstance().restoreCompletedTransactions();
					if ( Sounds._Instance ) {
						Sounds._Instance.PlayButtonPressedAudio();
					}
				}
			}
		}
	}
	void RemoveAdsPressed() {
		VCButtonBase removeAdsButton = VCButtonBase.GetInstance("RemoveAdsBtn");
		if (removeAdsButton ) {
			if ( removeAdsButton.PressEndedThisFrame ) {
				if ( removeAdsButton.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode() ) {
					RemoveAdsPressedProceed();
				}
			}
		}
	}

	/// <summary>
	/// Shared by the remove-ads button and by the money button in game mode 3.
	/// </summary>
	void RemoveAdsPressedProceed () {
		EnableWaiting();
		StoreService.GetInstance().purchaseProduct(StoreService.GetProduct("REMOVE_ADS"));
		if ( Sounds._Instance ) {
			Sounds._Instance.PlayButtonPressedAudio();
		}
	}

	void UnlockWithMoneyPressed() {
		VCButtonBase unlockWithMoneyButton = VCButtonBase.GetInstance("UnlockWithMoneyBtn");
		if (unlockWithMoneyButton ) {
			if (unlockWithMoneyButton.PressEndedThisFrame ) {
				if ( unlockWithMoneyButton.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode() ) {
					// In game mode 3 the money button buys remove-ads; in every other mode it buys
					// the unlock-all product.
					if ( getGameMode() == 3 ) {
						RemoveAdsPressedProceed();
					} else {
						EnableWaiting();
						StoreService.GetInstance().purchaseProduct(StoreService.GetProduct("UNLOCK_ALL"));
						if ( Sounds._Instance ) {
							Sounds._Instance.PlayButtonPressedAudio();
						}
					}
				}
			}
		}
	}
	void UnlockWithStrawberriesPressed() {
		VCButtonBase unlockWithStrawberriesButton = VCButtonBase.GetInstance("UnlockWithStrawberriesBtn");
		if (unlockWithStrawberriesButton ) {
			if (unlockWithStrawberriesButton.PressEndedThisFrame ) {
				if ( unlockWithStrawberriesButton.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode() ) {
					// Unlocks only a real level (greater than 0) whose lock status is 0. Coins are
					// spent through UseCoins, and the unlock happens only if it returns true.
					if ( levelToUnlock > 0 && LevelManager.GetInstance().GetLockStatus(levelToUnlock) == 0 ) {
						if (CoinManager.GetInstance().UseCoins( LevelManager.GetInstance().GetCoinsCountToUnlockLevel (levelToUnlock))) {
							LevelManager.GetInstance().Unlock(levelToUnlock, 1);
							if ( map ) {
								map.GetComponent<GameMap>().ResetAllStars();
							}
							Show(false);
							if ( Settings.avatarInUnlockedPosition && map ) {
								// When the avatar flag is set, the map also runs its load actions
								// after the level is unlocked.
								map.GetComponent<GameMap>().DoLoadActions();
							}
						}
                        
					}
					// The press sound plays whether or not the unlock succeeded.
					if ( Sounds._Instance ) {
						Sounds._Instance.PlayButtonPressedAudio();
					}
				}
			}
		}
	}
	void AllowDragMap() {
		Settings.allowDragMap = true;
	}
	/// <summary>
	/// Gives Settings.strawberriesCountForVideo coins and plays the fireworks and sound, when
	/// present, before closing the popup.
	/// </summary>
	void AddStrawberriesAfterVideo() {
		CoinManager.GetInstance().AddCoins( Settings.strawberriesCountForVideo );
        if (fireworksParticles) {
			fireworksParticles.Play();
		}
        if ( Sounds._Instance && fireworksParticles) {
			Sounds._Instance.PlayAddedStrawberriesAudio( fireworksParticles.gameObject );
		}
		Show( false );
	}
	/// <summary>
	/// Uses the same level checks as the coin unlock, but without spending coins; the popup stays
	/// open if the level is not eligible.
	/// </summary>
	void UnlockLevelAfterVideo() {
		if ( levelToUnlock > 0 && LevelManager.GetInstance().GetLockStatus(levelToUnlock) == 0 ) {
			LevelManager.GetInstance().Unlock(levelToUnlock, 1);
            if (map) {
				map.GetComponent<GameMap>().ResetAllStars();
			}
			Show(false);
            if (Settings.avatarInUnlockedPosition && map) {
				map.GetComponent<GameMap>().DoLoadActions();
			}
		}
        
	}
	/// <summary>
	/// Sets the volume back to 1 whatever currentVolume holds; that field is only logged.
	/// </summary>
	void UnMuteSound () {
		AudioListener.volume = 1;
		Debug.Log ("Back to volume: " + currentVolume);
	}
	void ShowUnlockVideo () {
		PSDKSetup.Instance.RewardedAds.Show("unlockLevel");
	}
	void ShowStrawberriesVideo () {
		PSDKSetup.Instance.RewardedAds.Show("freeStrawberries");
	}
	/// <summary>
	/// Rewards only when shouldReward is true, but restores sound for both video locations either
	/// way. Ads closed from other locations are ignored here.
	/// </summary>
	void HandleAdDidClose (string location, bool shouldReward) {
		if ( location == "unlockLevel" && shouldReward ) {
			UnlockLevelAfterVideo();
		}
		if ( location == "freeStrawberries" && shouldReward ) {
			AddStrawberriesAfterVideo();
		}
		if ( location == "unlockLevel" || location == "freeStrawberries" ) {
			UnMuteSound();
		}
	}
	
	//When we bring up the pop up window UI, we pass this info, so the buttons can be
	//positioned correctly according to the game mode
	int getGameMode () {
        if (testSubmode) {
			return unlockUIMode; 
		}
		return Settings.gameMode;
	}
	
	/// <summary>
	/// Picks the button layout index from a table keyed by video availability and strawberry count.
	/// Cells left unset stay 0. Example: in level form, game mode 0, with a video ready and 10
	/// strawberries against the default 20 required, the cell is [1,0] and the result is 1.
	/// </summary>
	int getSubmode (bool isStore = false) {
		// Uses the level's strawberry price from game data, or 20 when no value exists for that
		// level.
		int unlockLevelRequiredStrawberries = int.Parse(Settings.getGameData("strawberriesToUnlockLevel_" + levelToUnlock, "20"));
		int playerHasStrawberries = CoinManager.GetInstance().GetTotalCoins();
		bool videoAvailable = 	(Settings.videoCountForLevelUnlock > 0 && psdkSetup.GetComponent<PSDKRewardedAds>().IsAdReady() && Settings.connectedToInternet);
        // Strictly greater than, so a player holding exactly the price counts as not having enough
        // here.
        bool hasStrawberries = playerHasStrawberries > unlockLevelRequiredStrawberries;
        bool videoAvailableStrawberries = (Settings.videoCountForFreeStrawberries > 0 && psdkSetup.GetComponent<PSDKRewardedAds>().IsAdReady() && Settings.connectedToInternet);
		
		int[,] submodeMatrix = new int[4,2];;
		if ( isStore ) {
			//[videoAvailable,hasStrawberries]
			//[1,0]:	   buy,	  buy
			//[0,0]:	   video, buy
			submodeMatrix[1,0] = 0;
			submodeMatrix[0,0] = 1;
		} else {

			if (Settings.gameMode == 0) {
				//[videoAvailable,hasStrawberries]
				//[1,1]:	   strawberries, strawberries
				//[1,0]:	   video, 		 strawberries
				//[0,1]:	   		    	 strawberries
				//[0,0]:	   video, 		 video
				
				submodeMatrix[1,1] = 0;
				submodeMatrix[1,0] = 1;
				submodeMatrix[0,1] = 2;
				submodeMatrix[0,0] = 3;
				
			} else if ( Settings.gameMode == 1 || Settings.gameMode == 2 || Settings.gameMode == 4 ) {
				//[videoAvailable]
				//[1]:	   video, 		 strawberries
				//[0]:	   video, 		 video
				
				submodeMatrix[1,0] = 0;
				submodeMatrix[0,0] = 1;
			}
		}
        // The table is built first, but the test override and game mode 3 return before it is
        // read.
        if (testSubmode) {
			return unlockUISubmode;
		}
        if (Settings.gameMode == 3) {
			return 0;
		}
		int retInt;
		if ( isStore ) {
			// Store form looks only at whether a free-strawberries video is ready: ready gives 0,
			// not ready gives 1.
			retInt = submodeMatrix[Extensions.ToInt(videoAvailableStrawberries),0];
		} else {
			retInt = submodeMatrix[Extensions.ToInt(videoAvailable),Extensions.ToInt(hasStrawberries)];
			if ( Settings.gameMode == 4 ) {
				// In game mode 4 the row index is the strawberry check, not video availability:
				// enough strawberries gives 0, otherwise 1.
				retInt = submodeMatrix[Extensions.ToInt(hasStrawberries),0];
			}
		}
		// Result 1 becomes 0 once the "allUnlocked" pref is stored as true.
		if ( PlayerPrefs.HasKey( "allUnlocked" ) && retInt == 1 && PlayerPrefs.GetInt("allUnlocked").ToBool() ) {
			retInt = 0;//if it was bought - remove ad button
		}
		
		return retInt;
	}
	void HandUnlockGate() { }
	/// <summary>
	/// Opens the popup in level form. levelToUnlock must be set before getSubmode runs, because the
	/// submode reads that level's price. The panel then slides in from offset 1.
	/// </summary>
	void HandUnlockLevel(int lvl) {
		ChangeTitleToStore(false);
		Settings.popupActive = true;
		Settings.activePopups.Add ("unlock");
		ShowBlackBg(true);
		levelToUnlock = lvl;
		// getSubmode is called once here for the layout and again for the log line below, so it
		// reads the ad and coin state twice.
		GetComponent<StoreButtonsUI>().positionButtons( getGameMode(), getSubmode(), false );
		ChangeVideoButtonsStatus();
		Debug.LogWarning("Repositioning buttons for level: "+lvl);
		Debug.LogWarning("Submode: "+getSubmode());
        if (levelLabel) {
			levelLabel.GetComponent<UILabel>().text = lvl.ToString();
		}
        if (strawberriesLabel) {
			string cols1 = "[b05404]";
			string cols2 = "[-]";
			// The same price lookup and default of 20 as in getSubmode.
			int strawbs = int.Parse( Settings.getGameData("strawberriesToUnlockLevel_"+lvl, "20") );
			int playerHasStrawberries = CoinManager.GetInstance().GetTotalCoins();
			
			if ( unlockWithStrawberriesButtonLabel ) {
				// This check uses less-than, so a player with exactly the price sees the enabled
				// text.
				unlockWithStrawberriesButtonLabel.GetComponent<UILabel>().text = (playerHasStrawberries < strawbs)?unlockWithStrawberriesDisabledButtonLabel_text:unlockWithStrawberriesButtonLabel_text;
			}
			if ( unlockWithStrawberriesButton_Bar && playerHasStrawberries < strawbs ) {
				unlockWithStrawberriesButton_Bar.GetComponent<UISprite>().spriteName = "bar-gray";
			}
			// The count is wrapped in NGUI color tags; "[-]" ends the color.
			strawberriesLabel.GetComponent<UILabel>().text = cols1+strawbs.ToString()+cols2;
		}
		//position unlockpanel
		unlockPanel.GetComponent<UIAnchor>().relativeOffset = new Vector2(0, 1);
		TweenParms tp2 = new TweenParms().Prop("relativeOffset", new Vector2(0, 0));
		HOTween.To(unlockPanel.GetComponent<UIAnchor>(), POPUP_SHOW_DURATION, tp2);
	}
	void HandleShowStore () {
		int unlockLvlStoreStandard = 1;
		ChangeTitleToStore(true);
		levelToUnlock = unlockLvlStoreStandard;
		Debug.LogWarning("Repositioning buttons for store");
		GetComponent<StoreButtonsUI>().positionButtons( getGameMode(), getSubmode( true ), true );
		ChangeVideoButtonsStatus();
		Settings.popupActive = true;
		Settings.activePopups.Add ("store");
		ShowBlackBg(true);
        if (levelLabel) {
			levelLabel.GetComponent<UILabel>().text = (unlockLvlStoreStandard).ToString();
		}
        if (strawberriesLabel) {
			strawberriesLabel.GetComponent<UILabel>().text = "+"+Settings.strawberriesCountForVideo;
		}
		//position unlockpanel
		unlockPanel.GetComponent<UIAnchor>().relativeOffset = new Vector2(0, 1);
		TweenParms tp2 = new TweenParms().Prop("relativeOffset", new Vector2(0, 0));
		HOTween.To(unlockPanel.GetComponent<UIAnchor>(), POPUP_SHOW_DURATION, tp2);
	}

	void UnlockGate () { }
	
	/// <summary>
	/// Fills fields by scene name or path, overwriting any value set in the inspector. The panel is
	/// scaled here only if Awake had no panel to scale, so it is scaled just once.
	/// </summary>
	void FindUIElements () {
        if (!unlockPanel) {
			unlockPanel = GameObject.Find("Unlock (C)");
			if( unlockPanel ) {
				unlockPanel.transform.localScale = unlockPanel.transform.localScale * scaleFactor;
			}
		}
		map = GameObject.Find("Map");
		main = GameObject.Find("MainUI");
		levelTitle = GameObject.Find("Title/unlock-level");
		levelLabel = GameObject.Find("Title/lvl-lbl");
        if (levelLabel) {
			// The level label starts with the first locked level until a popup sets it.
			levelLabel.GetComponent<UILabel>().text = LevelManager.GetInstance().GetFirstLockedLevel().ToString();
		}
		storeTitle = GameObject.Find("Title/store");
		strawberriesLabel = GameObject.Find("Label-strawberries/straw-lbl");
		notEnoughStrawberriesSprite = GameObject.Find("not-enough-strawberries");
        if (notEnoughStrawberriesSprite) {
			notEnoughStrawberriesSprite.GetComponent<UISprite>().alpha = 0;
		}
		unlockWithStrawberriesButton = GameObject.Find("Unlock-with-strawberries");
        if (unlockWithStrawberriesButton) {
			windowButtons.Add(unlockWithStrawberriesButton);
		}
		strawberriesRibbon = GameObject.Find("Labels/strawberries");
		unlockWithVideoButton = GameObject.Find("Unlock-with-video");
        if (unlockWithVideoButton) {
			windowButtons.Add(unlockWithVideoButton);
		}
		freeRibbon = GameObject.Find("Labels/free");
		strawberriesWithVideoButton = GameObject.Find("Strawberries-with-video");
        if (strawberriesWithVideoButton) {
			windowButtons.Add(strawberriesWithVideoButton);
		}
		unlockWithMoneyButton = GameObject.Find("Unlock-with-money");
        if (unlockWithMoneyButton) {
			windowButtons.Add(unlockWithMoneyButton);
		}
		moneyRibbon = GameObject.Find("Labels/money");
		laterFreeLevelunlockSprite = GameObject.Find("later-free-level-unlock");
		laterFreeStrawberriesSprite = GameObject.Find("later-free-strawberries");
		coinsLabel = GameObject.Find("unlock-coins-lbl");
		// These two lookups fill the remove-ads field with "Restore-purchase" and the restore
		// field with "Remove-ads". The press handlers find their buttons by their own names, so
		// these fields only add colliders to windowButtons.
		removeAdsButton = GameObject.Find("Restore-purchase");
        if (removeAdsButton) {
			windowButtons.Add(removeAdsButton);
		}
		restorePurchaseButton = GameObject.Find("Remove-ads");
        if (restorePurchaseButton) {
			windowButtons.Add(restorePurchaseButton);
		}
		closeButton = GameObject.Find("Unlock (C)/CloseB");
        if (closeButton) {
			windowButtons.Add(closeButton);
		}
		waitingCircle = GameObject.Find("waiting-circle");
		circleBg = GameObject.Find("circle-bg");
		unlockWithVideoButtonLabel = GameObject.Find("Unlock-with-video/btn-lbl");
		unlockWithStrawberriesButtonLabel = GameObject.Find("Unlock-with-strawberries/btn-lbl");
		getFreeStrawberriesButtonLabel = GameObject.Find("Strawberries-with-video/btn-lbl");
		unlockWithVideoButton_Bar = GameObject.Find("Unlock-with-video/bar");
		unlockWithStrawberriesButton_Bar = GameObject.Find("Unlock-with-strawberries/bar");
		getFreeStrawberriesButton_Bar = GameObject.Find("Strawberries-with-video/bar");
	}
	/// <summary>
	/// Shows the level title and number in level form, and only the store title in store form.
	/// </summary>
	void ChangeTitleToStore (bool to_store) {
        if (levelTitle) {
			NGUITools.SetActive(levelTitle, !to_store);
		}
        if (levelLabel) {
			NGUITools.SetActive(levelLabel, !to_store);
		}
        if (storeTitle) {
			NGUITools.SetActive(storeTitle, to_store);
		}
	}
	/// <summary>
	/// Public so other code can refresh the buttons. Each video button is usable only when an ad is
	/// ready, its count is above 0, and the device is online. The label text and enabled flag are
	/// set both ways, but the bar is changed only to gray.
	/// </summary>
	public void ChangeVideoButtonsStatus () {
		bool get_strmb = true;
		bool get_video = true;
        if (!psdkSetup.GetComponent<PSDKRewardedAds>().IsAdReady() || Settings.videoCountForLevelUnlock <= 0 || !Settings.connectedToInternet) {
			get_video = false;
		}
        if (unlockWithVideoButtonLabel) {
			unlockWithVideoButtonLabel.GetComponent<UILabel>().text = get_video?unlockWithVideoButtonLabel_text:unlockWithVideoDisabledButtonLabel_text;
		}
        if (unlockWithVideoButton_Bar && !get_video) {
			unlockWithVideoButton_Bar.GetComponent<UISprite>().spriteName = "bar-gray";
		}
		unlockWithVideoButton_Enabled = get_video;
		
        if (!psdkSetup.GetComponent<PSDKRewardedAds>().IsAdReady() || Settings.videoCountForFreeStrawberries <= 0 || !Settings.connectedToInternet) {
			get_strmb = false;
		}
        if (getFreeStrawberriesButtonLabel) {
			getFreeStrawberriesButtonLabel.GetComponent<UILabel>().text = get_strmb?getFreeStrawberriesButtonLabel_text:getFreeStrawberriesDisabledButtonLabel_text;
		}
        if (getFreeStrawberriesButton_Bar && !get_strmb) {
			getFreeStrawberriesButton_Bar.GetComponent<UISprite>().spriteName = "bar-gray";
		}
		getFreeStrawberriesButton_Enabled = get_strmb;
	}
	/// <summary>
	/// Pushes the dark overlay forward in z, shows the spinner and its background, and turns off
	/// every popup button collider until DisableWaiting.
	/// </summary>
	public void EnableWaiting () {
        if (blackBg) {
			blackBg.transform.SetLocalPositionZ(-220f);
		}
        if (waitingCircle) {
			NGUITools.SetActive(waitingCircle, true);
		}
        if (circleBg) {
			NGUITools.SetActive(circleBg, true);
		}
		EnableUnlockButtons(false);
		waitingForPurchase = true;
	}
	void DisableWaiting () {
        if (blackBg) {
			blackBg.transform.SetLocalPositionZ(0f);
		}
        if (waitingCircle) {
			NGUITools.SetActive(waitingCircle, false);
		}
        if (circleBg) {
			NGUITools.SetActive(circleBg, false);
		}
		EnableUnlockButtons(true);
		waitingForPurchase = false;
	}
	/// <summary>
	/// Skips entries whose objects have been destroyed.
	/// </summary>
	public void EnableUnlockButtons (bool enable_btn) {
        for (int i = 0; i < windowButtons.Count; i++) {
            if (windowButtons[i]) {
				windowButtons[i].collider.enabled = enable_btn;
			}
		}
	}
	/// <summary>
	/// Each text comes from game data under its key, or the built-in default when the key is
	/// absent.
	/// </summary>
	void GetButtonsLabels () {
		unlockWithVideoButtonLabel_text = Settings.getGameData("unlockWithVideoButtonLabel", "Unlock FOR FREE");
		unlockWithStrawberriesButtonLabel_text = Settings.getGameData("unlockWithStrawberriesButtonLabel", "Unlock with strawberries");
		getFreeStrawberriesButtonLabel_text = Settings.getGameData("getFreeStrawberriesButtonLabel", "Get strawberries\nfor FREE!");
		
		unlockWithVideoDisabledButtonLabel_text = Settings.getGameData("unlockWithVideoDisabledButtonLabel", "Come back later\nfor free level unlock");
		unlockWithStrawberriesDisabledButtonLabel_text = Settings.getGameData("unlockWithStrawberriesDisabledButtonLabel", "Not enough strawberries");
		getFreeStrawberriesDisabledButtonLabel_text = Settings.getGameData("getFreeStrawberriesDisabledButtonLabel", "Come back later\nfor strawberries");
	}
}
