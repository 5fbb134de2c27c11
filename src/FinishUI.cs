/*
 * Drives the level-finish popup: when FinishTrigger raises OnLevelFinish, HandleLevelFinish grades
 * the run from zero to three stars, stores them in Registry.levelStars, pays out berries and
 * slides the panel in. The slide's completion feeds TweenComplete, which chains the star, orb and
 * envelope animations by string tag, and CoinFX updates the berry labels as each star lands.
 * Update polls the Replay, Map, Next, DoublePrize and CollectionCard buttons every frame.
 * Navigation may first show an interstitial ad, then continues in a ResumeAfterAdv method hooked
 * to both the ad's close and failure events. The static flags ignoreInput and ignoreAllButtons
 * gate all of this input.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Holoville.HOTween;

public class FinishUI : MonoBehaviour {
	/// <summary>
	/// Inspector toggles that make CheckCollectibles, CheckDiamond, CheckStars and the orb count
	/// treat items or the gem as collected, whatever the level result was.
	/// </summary>
	[Serializable]
	public class Test{
		public bool itemsCollected;
		public bool gemCollected;
	}
	/// <summary>
	/// Delay in seconds before SlideMapOutOfScreen starts moving the map; it is also that method's
	/// default argument.
	/// </summary>
	private const float POPUP_ALPHA_SHOW_DURATION = 1.2f;

	public UnityEngine.GameObject finishPanel;
	
	public UnityEngine.GameObject blackBg;
	public UnityEngine.GameObject coinsEarned;
	public UILabel totalBerriesCounter;
	public UnityEngine.GameObject coinsLabel;
	public UnityEngine.GameObject earnedBlink;
	public UnityEngine.GameObject videoBonusIcon;
	public UnityEngine.GameObject doublePrizeButton;
	public UnityEngine.GameObject doublePrizeCollected;
	public UnityEngine.GameObject starsPanel;

	/// <summary>
	/// Filled by name in FindUIElements. Indices 0 to 2 are the first to third star, and the
	/// TweenComplete chain reveals them in that order.
	/// </summary>
	public UnityEngine.GameObject[] stars = new GameObject[3];
	public UnityEngine.GameObject orb;

	public UnityEngine.Transform envelopeFlying;
	public float scaleFactor = 0.8f;
	public Vector3 envelopeFlyDestination = new Vector3(-0.8f, 104.92f,-1);
	public Transform envelopeNotificationIcon;

	public RectTransform levelsMap;
	public GameObject levelMapHelper;
	/// <summary>
	/// On-screen local position of the level map, recorded in Awake before the map is moved aside.
	/// The Next transition tweens the map back to it, and SlideMapOutOfScreen measures from it.
	/// </summary>
	Vector3 pamPanelDestinationPst;

	public AudioClip popupAudio;
	public AudioClip star1Audio;
	public AudioClip star2Audio;
	public AudioClip star3Audio;
	public AudioClip starsToEnvelopeAudio;
	public AudioClip envelopeDownAudio;
	public AudioClip bonusAudio;

	/// <summary>
	/// Cleared once the player leaves through Map or Next, so star, envelope and popup clips stop
	/// playing during the transition.
	/// </summary>
	private bool playAudio = true;

	float starsFlyingDuration = 1.5f;
	float durationEnvelopeKeepsActiveBeforeFlyingOutStars = 0.5f;
	EaseType starsFlyType = EaseType.EaseOutQuart;
	
	private const float POPUP_SHOW_DURATION = 0.75f;
	private const float STAR_SHOW_DURATION = 0.75f;
	
	/// <summary>
	/// Set through CheckCollectibles and CheckDiamond. items_are_collected decides whether the
	/// third star plays, and gem_is_collected decides whether the orb appears.
	/// </summary>
	private bool items_are_collected = false;
	private bool gem_is_collected = false;

	/// <summary>
	/// Value shown in coins-lbl. CountCoins sets it to the level score, each star reveal adds that
	/// star's reward, and TrySetDoublePrize doubles it.
	/// </summary>
	public int earnedCoins = 0;
	private int bonusCoins = 0;
	
	private GameObject psdkSetup;
	private GameObject collectionCardBtn;

	public Test test;
	
	public bool miniGame = false;
	
	Vector2 star_1_init_scale;
	Vector2 star_2_init_scale;
	Vector2 star_3_init_scale;
	Vector2 orb_init_scale;
	
	private float tween_time = 0f;
	
	private int sW;
	private int sH;

	private int m_orbsTotal = 0;//How many space orbs user collected
	/// <summary>
	/// Stars awarded by the last HandleLevelFinish. The TweenComplete chain reads it to decide how
	/// many stars to reveal.
	/// </summary>
	private int receivedStarsFromLvl = 0;
	/// <summary>
	/// Split of the level's berry reward across the three stars, computed in HandleLevelFinish so
	/// the three parts always sum to the full amount.
	/// </summary>
	private int levelFinish1stStarReward;
	private int levelFinish2ndStarReward;
	private int levelFinish3rdStarReward;

	/// <summary>
	/// Static, so other scripts share them; Awake resets both. ignoreInput stops all polling in
	/// Update, and ignoreAllButtons makes the button handlers ignore presses after one navigation
	/// choice.
	/// </summary>
	public static bool ignoreInput = false;
	/// <summary>
	/// Extra berries from a "berr" first-three-star reward. It is reset to 0 at each level finish,
	/// and CoinFX keeps it out of the displayed total.
	/// </summary>
	public static int berriesFor3Stars;
	/// <summary>
	/// Set when 50 or more orbs are collected while tower1 is not repaired. It makes
	/// BackToMapResumeAfterAdv load the game end instead of the menu, and is cleared there.
	/// </summary>
	public static bool forcePlayOutro = false;
	private bool iAmFinishedWithStars = false;
	/// <summary>
	/// Set from TryShowRateGame's result or through IgnoreCloseBtnSet. While true it halts Update
	/// polling and makes BackToMap return unless forced.
	/// </summary>
	private bool ignoreCloseBtn = false;
	/// <summary>
	/// Set by any navigation button so that TryShowRateGame offers no rate prompt while the player
	/// is leaving.
	/// </summary>
	private bool ignoreRatePopup = false;
	public static bool ignoreAllButtons = false;

	public static event System.Action OnVideoForStrawberriesShow;
	/// <summary>
	/// True once a first-three-star reward was granted. It gates the stars-to-envelope animation
	/// and DisplayNewCardPopUp.
	/// </summary>
	bool m_cardAdded = false;
	private int m_levelId;
	/// <summary>
	/// Number of CoinFX calls so far. CoinFX uses it to know how many star rewards are still
	/// unrevealed.
	/// </summary>
	private int counter;

	/// <summary>
	/// Resets the shared flags and the watched-video flag, then parks the level-select map away
	/// from its on-screen spot before anything is shown.
	/// </summary>
	void Awake(){
		ignoreInput = false;
		ignoreAllButtons = false;
		Settings.inGameVideoIsWatched = false;
		GameObject canvasMap = GameObject.Find("CanvasLevelSelect2");
		// The second canvas name is a fallback. If neither canvas exists, levelsMap keeps its
		// inspector value, and when that is empty Next leaves through BackToMap.
		if (!canvasMap)
			canvasMap = GameObject.Find("CanvasLevelSelect3");
		if (canvasMap){
			levelsMap = canvasMap.transform.FindChild("Panel").GetComponent<RectTransform>();
			levelMapHelper = canvasMap.transform.FindChild("panel-helper-pst-right").gameObject;
		}
		if (levelsMap) {
			// The map's on-screen spot must be stored first, because every later move of levelsMap
			// is measured against it.
			pamPanelDestinationPst = levelsMap.localPosition;
			// The helper is moved onto the map and its anchored x is mirrored (for example 400
			// becomes -400). The map then jumps to the helper and waits there, with its canvas and
			// object disabled, until Next enables them.
			levelMapHelper.transform.position = levelsMap.position;
			var pst = levelMapHelper.GetComponent<RectTransform>();
			pst.anchoredPosition = new Vector2(-pst.anchoredPosition.x, pst.anchoredPosition.y);
			levelsMap.localPosition = levelMapHelper.transform.localPosition;
			levelsMap.parent.GetComponent<Canvas>().enabled = false;
			levelsMap.gameObject.SetActive(false);
		}
		bool overrideResolution = true;
		sW = MDUtils.GetResolution()["width"];
		sH = MDUtils.GetResolution()["height"];;
	}
	
	/// <summary>
	/// FindUIElements must run before Show and before the counter text is set, because it resolves
	/// finishPanel and totalBerriesCounter by name.
	/// </summary>
	void Start() {
		psdkSetup = GameObject.Find("PSDKSetup");
		if (finishPanel) {
			NGUITools.SetActive(finishPanel, true);
		}
		ShowBlackBg(false);
		FindUIElements();
		// Any non-zero tutorial state removes the double-prize button. State 2 also hides MapB,
		// and state 3 hides the NextB and ReplaytB objects, so only the expected button can be
		// pressed.
		if (Registry.tutorialState != 0) {
			GameObject doublePrizeBtn = GameObject.Find("DoublePrizeB");
			if (doublePrizeBtn)
				doublePrizeBtn.SetActive(false);
		}
		if (Registry.tutorialState == 2)
		{
			GameObject mapBtn = GameObject.Find("MapB");
			if (mapBtn)
				mapBtn.SetActive(false);
		}
		else if (Registry.tutorialState == 3)
		{
			GameObject nextBtn = GameObject.Find("NextB");
			if (nextBtn)
				nextBtn.SetActive(false);
			nextBtn = GameObject.Find("ReplaytB");
			if (nextBtn)
				nextBtn.SetActive(false);
		}
		// Show(false) sets the anchor offset to y = 2, which keeps the panel out of view until
		// HandleLevelFinish slides it in.
		Show(false);
		totalBerriesCounter.text = Registry.totalStrawberies.ToString();
	}
	
	/// <summary>
	/// Both subscriptions are removed in OnDisable. The back-button hook is added later, in
	/// HandleLevelFinish, and is removed both in OnDisable and in BackToMap.
	/// </summary>
	void OnEnable(){
		FinishTrigger.OnLevelFinish += HandleLevelFinish;
		PSDKRewardedAds.AdDidClose += HandleAdDidClose;
	}
	
	void OnDisable(){
		FinishTrigger.OnLevelFinish -= HandleLevelFinish;
		PSDKRewardedAds.AdDidClose -= HandleAdDidClose;
		BackButtonListener.OnBackPressed -= BackToMap;
	}
	
	/// <summary>
	/// Only a rewarded close from the "finishPopup" placement pays out. earnedCoins is added to the
	/// total once, then ShowBonus calls TrySetDoublePrize, which doubles the label value. For
	/// example, earnedCoins of 40 adds 40 berries and the label reads +80.
	/// </summary>
	void HandleAdDidClose (string location, bool shouldReward)
	{
		if (shouldReward) {
			if (location == "finishPopup")
			{
				Sounds._Instance.PlayHappydAudio();
				FlurryStats.Instance.LogEvent("Video_Completed_Watch", "Video_Completed_Watch", "Finish_Level_PopUp_Level_" + Registry.currentLevel, false);
				Destroy(doublePrizeButton);
				Settings.inGameVideoIsWatched = true;
				Registry.totalStrawberies += earnedCoins;
				totalBerriesCounter.text = Registry.totalStrawberies.ToString();
				ShowBonus();
			}
		}
	}
	
	/// <summary>
	/// Each handler checks its own button's PressEndedThisFrame, so an action fires when the button
	/// is released, not when it is pressed.
	/// </summary>
	void Update () {
		if (ignoreInput || ignoreCloseBtn)
			return;
		ReplayBtnPressed();
		MapBtnPressed();
		NextBtnPressed();
		DoublePrizeBtnPressed();
		CollectionCardBtnPressed();
	}

	/// <summary>
	/// Resting y offset of the shown panel: 0.12 when the banner-on pref is 1 (the default),
	/// otherwise 0.05.
	/// </summary>
	float finishUIYOffset { get { return PlayerPrefs.GetInt("banner-on", 1) == 1 ? 0.12f : 0.05f; } }

	/// <summary>
	/// An anchor offset of y = 2 moves the panel out of view; the x offset is reset to 0 in both
	/// cases.
	/// </summary>
	void Show(bool show){
		if (finishPanel){
			finishPanel.GetComponent<UIAnchor>().relativeOffset = new Vector2(0, show ? finishUIYOffset : 2);
		}
	}
	
	/// <summary>
	/// When shown, the backdrop fades from 0 to Settings.BLACK_BG_ALPHA over 0.5 s; hiding only
	/// deactivates it.
	/// </summary>
	void ShowBlackBg(bool show){
		if (blackBg) {
			NGUITools.SetActive(blackBg, show);
			if (show) {
				blackBg.GetComponent<UIPanel>().alpha = 0;
				TweenParms tp = new TweenParms();
				tp.Prop("alpha", Settings.BLACK_BG_ALPHA);
				HOTween.To(blackBg.GetComponent<UIPanel>(), 0.5f, tp);
			}
		}
	}
	
	/// <summary>
	/// Restores the full listener volume that DoublePrizeBtnPressed sets to zero before a video.
	/// </summary>
	void UnMuteSound() {
		AudioListener.volume = 1f;
	}

	void ReplayBtnPressed(){
		VCButtonBase replayBtn = VCButtonBase.GetInstance("ReplayB");
		// Further button handling is blocked before the ad decision. While the tutorial is
		// unfinished, or ads are removed, the level reloads at once.
		if(!ignoreAllButtons && replayBtn && replayBtn.PressEndedThisFrame){
			ignoreRatePopup = true;
			ignoreAllButtons = true;
			if (Registry.tutorialState != PlayerTutorial.TutorialState.Over || PlayerPrefs.GetInt("adsRemoved", 0) == 1) {
				ReplayBtnPressedResumeAfterAdv();
			} else {
				PSDKAdMob.OnClosedInterstitial += ReplayBtnPressedResumeAfterAdv;
				PSDKAdMob.OnFailedInterstitial += ReplayBtnPressedResumeAfterAdv;
				// If no interstitial is shown, the resume runs directly. The resume method
				// unsubscribes itself from both events whichever way it is reached.
				if (!PSDKSetup.Instance.PSDKAdmob.ShowInterstitialSceneTransition()) {
					ReplayBtnPressedResumeAfterAdv();
				}
			}
		}
	}
	
	/// <summary>
	/// Shared end of the Replay flow. It unhooks from both ad events so that a later ad cannot
	/// reload the level a second time, then starts LoadLevel on LevelSelection's instance and hides
	/// the popup.
	/// </summary>
	void ReplayBtnPressedResumeAfterAdv () {
		Debug.Log("ReplayBtnPressedResumeAfterAdv");
		PSDKAdMob.OnClosedInterstitial -= ReplayBtnPressedResumeAfterAdv;
		PSDKAdMob.OnFailedInterstitial -= ReplayBtnPressedResumeAfterAdv;
		FlurryStats.Instance.LogEvent("Level_Finish_Pop_Up", "Retry", Registry.currentLevel.ToString(), false);

		LevelSelection.instance.StartCoroutine(LevelSelection.instance.LoadLevel(Registry.currentLevel));
		if (Sounds._Instance){
				Sounds._Instance.PlayButtonPressedAudio();
		}
		Show(false);
		
	}
	
	void MapBtnPressed()
	{
		VCButtonBase mapBtn = VCButtonBase.GetInstance("MapB");
		// BackToMap runs before ignoreAllButtons is set here. Setting the flag first would make
		// the unforced BackToMap return without leaving.
		if(mapBtn && mapBtn.PressEndedThisFrame)
		{
			if (ignoreAllButtons)
				return;
			FlurryStats.Instance.LogEvent("Level_Finish_Pop_Up", "Back_to_Map", Registry.currentLevel.ToString(), false);
			ignoreRatePopup = true;
			LevelSelection.pinFocusNextLvl = true;
			BackToMap();
			ignoreAllButtons = true;
			if (Sounds._Instance){
				Sounds._Instance.PlayCloseButtonAudio();
			}
		}
	}
	
	/// <summary>
	/// The parameterless overload exists so the method can be added to and removed from
	/// BackButtonListener.OnBackPressed.
	/// </summary>
	public void BackToMap() { BackToMap(false); }
	public void BackToMap(bool force = false){
		// The tutorial step advances before the ignore checks, so it happens even when the call is
		// then rejected.
		if (Registry.tutorialState == PlayerTutorial.TutorialState.Level2FinishPopupClose) {
			ShopScene.forceLoadLvl = false;
			Registry.tutorialState = PlayerTutorial.TutorialState.Level2FinishPopupClosed;
			FlurryStats.Instance.LogEvent("Tutorial", "Step_Completed", Registry.TutorialFlurryStates.Level_2_Finish_Popup_Close.ToString(), false);
		}
		Debug.Log("BackToMap");
		// force skips the ignoreCloseBtn and ignoreAllButtons guards. NextBtnPressedResumeAfterAdv
		// relies on this, because ignoreAllButtons is already set by the time it calls.
		if (!force) {
			if (ignoreCloseBtn || ignoreAllButtons) {
				return;
			}
		}
		// The back button is unhooked so it cannot trigger a second exit while this one is
		// running.
		BackButtonListener.OnBackPressed -= BackToMap;
		playAudio = false;
		// This is the same interstitial gate as Replay: only after the tutorial is over and while
		// ads are not removed.
		if (Registry.tutorialState == PlayerTutorial.TutorialState.Over && PlayerPrefs.GetInt("adsRemoved", 0) == 0) {
			PSDKAdMob.OnClosedInterstitial += BackToMapResumeAfterAdv;
			PSDKAdMob.OnFailedInterstitial += BackToMapResumeAfterAdv;
			if (!PSDKSetup.Instance.PSDKAdmob.ShowInterstitialSceneTransition()) {
				BackToMapResumeAfterAdv();
			}
		} else {
			BackToMapResumeAfterAdv();
		}
	}
	
	public void BackToMapResumeAfterAdv () {
		Debug.Log("BackToMapResumeAfterAdv");
		// A stored star value whose remainder by 10 is -1, such as -1, is reset to 0 before
		// leaving.
		if(Registry.levelStars[Registry.currentLevel-1] % 10 == -1){
			Registry.levelStars[Registry.currentLevel-1] = 0;
		}
		PSDKAdMob.OnClosedInterstitial -= BackToMapResumeAfterAdv;
		PSDKAdMob.OnFailedInterstitial -= BackToMapResumeAfterAdv;
		if(!miniGame){
			Settings.exitButtonPressed = true;
			int nextLevel = (Registry.currentLevel < Registry.numbOfLevels) ? Registry.currentLevel + 1 : 1;
			Registry.scene.GetComponent<BaseScene>().SetLoadingBarFill();
			ignoreRatePopup = true;
			StopAllCoroutines();
		}	

		// When Registry.scene has a BaseScene, the map is flagged to show on start. Otherwise the
		// "menu" scene is loaded directly.
		if (RegistryHasScene()) {
			ignoreAllButtons = true;
			ReturnToMap.GetInstance().ShowMapOnStart = true;
			// The end sequence plays on level 100 with all 100 orbs, or when HandleLevelFinish set
			// forcePlayOutro. With 100 orbs tower2 is marked repaired. With 50 to 99 orbs, level
			// 51 (index 50) is unlocked and tower1 is marked repaired. The data is saved before
			// loading.
			if((Registry.currentLevel == 100 && m_orbsTotal == 100) || forcePlayOutro){
				if( m_orbsTotal == 100){
					PlayerPrefs.SetInt("tower2-repaired", 1);
				} else if (m_orbsTotal >= 50){
					Registry.levelUnlocked[50] = 1;
					PlayerPrefs.SetInt("tower1-repaired", 1);
				}
				SaveManager.SaveData();
				Registry.scene.GetComponent<BaseScene>().LoadGameEnd();
				forcePlayOutro = false;
			} else {
				Registry.scene.GetComponent<BaseScene>().LoadMenu();
			}
		} else {
			Application.LoadLevel("menu");
		}
		Show(false);
	}
	
	void NextBtnPressed()
	{
		VCButtonBase nextBtn = VCButtonBase.GetInstance("NextB");
		if(nextBtn && nextBtn.PressEndedThisFrame)
		{
			if (ignoreAllButtons)
				return;
			FlurryStats.Instance.LogEvent("Level_Finish_Pop_Up", "Next_Level", Registry.currentLevel.ToString(), false);
			// The flying envelope is hidden and this component's coroutines are stopped before
			// leaving. The same ad gate as Replay follows.
			envelopeFlying.gameObject.SetActive(false);
			ignoreAllButtons = true;
			StopAllCoroutines();
			ignoreRatePopup = true;
			// Both the close and the failure events are hooked here.
			if (Registry.tutorialState == PlayerTutorial.TutorialState.Over && PlayerPrefs.GetInt("adsRemoved", 0) == 0) {
				PSDKAdMob.OnClosedInterstitial += NextBtnPressedResumeAfterAdv;
				PSDKAdMob.OnFailedInterstitial += NextBtnPressedResumeAfterAdv;
				if (!PSDKSetup.Instance.PSDKAdmob.ShowInterstitialSceneTransition()) {
					NextBtnPressedResumeAfterAdv();
				}
			}
			else {
				NextBtnPressedResumeAfterAdv();
			}
		}
	}
	
	void NextBtnPressedResumeAfterAdv () {
		PSDKAdMob.OnClosedInterstitial -= NextBtnPressedResumeAfterAdv;
		PSDKAdMob.OnFailedInterstitial -= NextBtnPressedResumeAfterAdv;
		// nextLevel wraps to 1 after the last level; for example, level 100 of 100 gives 1. On the
		// last level the player is sent to the map instead.
		int nextLevel = (Registry.currentLevel < Registry.numbOfLevels) ? Registry.currentLevel + 1 : 1;
		if(Registry.currentLevel >= Registry.numbOfLevels)//Back to map
		{
			BackToMap(true);
			Show(false);
		}
		else if (levelsMap) {
			if (Registry.tutorialState == PlayerTutorial.TutorialState.Level1FinishPopupNext)
			{
				Registry.tutorialState = PlayerTutorial.TutorialState.Level2FinishPopupClose;
				FlurryStats.Instance.LogEvent("Tutorial", "Step_Completed", Registry.TutorialFlurryStates.Level_1_Finish_Popup_Next.ToString(), false);
			}
			levelsMap.gameObject.SetActive(true);
			Settings.nextLevelNr = nextLevel;
			levelsMap.parent.GetComponent<Canvas>().enabled = true;
			playAudio = false;
			float duration = 0.50f;
			TweenParms tweenparms = new TweenParms();
			tweenparms.Ease(EaseType.EaseInOutSine);

			tweenparms.Prop("relativeOffset", new Vector2(-1,finishUIYOffset));
			HOTween.To(finishPanel.GetComponent<UIAnchor>(), duration, tweenparms);

			tweenparms.Prop("localPosition", pamPanelDestinationPst);
			LevelSelection.movePonyPin = false;
			// Unlock state and chests are refreshed before the map tween starts, so the map is
			// current as it comes into view.
			levelsMap.parent.GetComponent<LevelSelection>().RefreshLevelUnlocked(Registry.currentLevel + 1);
			levelsMap.FindDeepChild("map-chests").GetComponent<LevelsMapChests>().InitChests();
			// After the map arrives, the popup is hidden and pin movement is re-enabled. If
			// TryPinPonyToNextLevelAndLoad returns true, the map slides out after 1.2 s.
			tweenparms.OnComplete(delegate() {
				Show(false);
				LevelSelection.movePonyPin = true;
				if (levelsMap.parent.GetComponent<LevelSelection>().TryPinPonyToNextLevelAndLoad())
					SlideMapOutOfScreen(POPUP_ALPHA_SHOW_DURATION);
			});
			HOTween.To(levelsMap.transform, duration, tweenparms);
		}
		else
		{
			// No map object was found, so the player leaves through the forced map exit.
			BackToMap(true);
		}
		if (Sounds._Instance){
			Sounds._Instance.PlayButtonPressedAudio();
		}
	}
	public void SlideMapOutOfScreen(float delay = POPUP_ALPHA_SHOW_DURATION)
	{
		float duration = 0.50f;
		TweenParms tweenparms = new TweenParms();
		// The target x is the recorded on-screen x minus the helper's x, and the target y is the
		// helper's y. For example, with pamPanelDestinationPst.x at 0 and the helper at x -400,
		// the map ends at x 400, the mirror of where it was parked.
		Vector3 finalPos = pamPanelDestinationPst - levelMapHelper.transform.localPosition;
		finalPos.y = levelMapHelper.transform.localPosition.y;
		tweenparms.Prop("localPosition", finalPos);
		tweenparms.Delay(delay);

		tweenparms.OnComplete(delegate() {
		});
		HOTween.To(levelsMap.transform, duration, tweenparms);
	}
	
	void DoublePrizeBtnPressed() {
		VCButtonBase doublePrizeBtn = VCButtonBase.GetInstance("DoublePrizeB");
		// The listener is muted only when something handles OnVideoForStrawberriesShow. The ad is
		// requested with the "finishPopup" placement, which HandleAdDidClose checks for.
		if (doublePrizeBtn && !ignoreAllButtons  && doublePrizeBtn.PressEndedThisFrame) {
			if (OnVideoForStrawberriesShow != null) {
				AudioListener.volume = 0f;
				OnVideoForStrawberriesShow();
			}
			FlurryStats.Instance.LogEvent("Videos_Watch", "Videos_Available_Clicks", "Finish_Level_PopUp_Level_" + Registry.currentLevel, false);
			PSDKSetup.Instance.RewardedAds.Show("finishPopup");
			if (Sounds._Instance){
				Sounds._Instance.PlayButtonPressedAudio();
			}
		}
	}
	void CollectionCardBtnPressed() {
		VCButtonBase doublePrizeBtn = VCButtonBase.GetInstance("CollectionCardB");
		// Consumes the envelope button: it blocks further buttons, destroys the button object and
		// opens the card popup.
		if (doublePrizeBtn && !ignoreAllButtons  && doublePrizeBtn.PressEndedThisFrame) {
			ignoreAllButtons = true;
			Destroy(collectionCardBtn);
			DisplayNewCardPopUp();
			if (Sounds._Instance){
				Sounds._Instance.PlayButtonPressedAudio();
			}
		}
	}
	
	/// <summary>
	/// Runs at each level end; a levelTime of -1 means the level failed. It grades stars, saves
	/// progress and rewards, and starts the panel slide-in. Berries for earned stars are added to
	/// the total here but left out of the shown counter, so CoinFX can reveal them star by star.
	/// </summary>
	void HandleLevelFinish (float levelTime){
		// The back button exits only from the Level2FinishPopupClose tutorial step onward, or once
		// the tutorial is over.
		if (Registry.tutorialState >= PlayerTutorial.TutorialState.Level2FinishPopupClose || Registry.tutorialState == PlayerTutorial.TutorialState.Over)
			BackButtonListener.OnBackPressed += BackToMap;
		berriesFor3Stars = 0;
		// A failed level hides Next and both berry counters.
		if(levelTime == -1)//No next btn if level fail
		{
			VCButtonBase.GetInstance("NextB").gameObject.SetActive(false);
			totalBerriesCounter.transform.parent.gameObject.SetActive(false);
			coinsLabel.transform.parent.gameObject.SetActive(false);
		}

		// From level 50 on, orbs are counted as levels whose stored value is 10 or more, plus this
		// level if an orb was just collected and not yet stored. Fewer than 50 orbs hides Next.
		// With 50 or more, a tower1-repaired pref of 0 forces the outro on the next map exit; a
		// missing key reads as 1.
		if(Registry.currentLevel >= 50){
			for (int i = 0; i < Registry.levelStars.Length; i++) {
				if(Registry.levelStars[i] >= 10){
					m_orbsTotal++;
				}
			}
			if ((Registry.score2 > 0 || test.gemCollected) && Registry.levelStars[Registry.currentLevel-1] < 10)
				m_orbsTotal++;
			if(m_orbsTotal < 50)//Child must do this in order to procced
				VCButtonBase.GetInstance("NextB").gameObject.SetActive(false);
			else if (PlayerPrefs.GetInt("tower1-repaired", 1) == 0) {
				forcePlayOutro = true;
			}
		}

		// Level has ended, log total time taken
		FlurryStats.Instance.LogEvent("Levels", "Level_Ended", Registry.currentLevel.ToString(), false);
		FlurryStats.Instance.EndTimedEvent("Level_" + Registry.currentLevel + "_Duration");

		bool isRewardedAdReady = PSDKSetup.Instance.RewardedAds.IsAdReady();
		if (isRewardedAdReady) {
			FlurryStats.Instance.LogEvent("Videos_Impressions", "Videos_Impressions", "Finish_Level_PopUp_Level_" + Registry.currentLevel, false);
		} else {
			FlurryStats.Instance.LogEvent("Videos_Not_Available_Impressions", "Videos_Not_Available_Impressions", "Finish_Level_PopUp_Level_" + Registry.currentLevel, false);
		}		
		// The double prize is hidden when a video was already watched this level or no rewarded ad
		// is ready.
		if (Settings.inGameVideoIsWatched || isRewardedAdReady == false){
			if(doublePrizeButton){
				NGUITools.SetActive(doublePrizeButton, false);
			}
		}

		ShowBlackBg(true);
		
		int levelCoins = 0;
		int stars = 0;
		if(!miniGame){
			// Reaching 10% of totalScore gives 1 star, 50% gives 2, and a full score gives 3 and
			// marks items as collected. A failed level can reach 1 star at most. For example, 45
			// of 60 (0.75) gives 2 stars, and 5 of 60 (about 0.08) gives 0.
			if(Registry.score / (float)Registry.totalScore >= 0.1f)
				stars = 1;
			if (levelTime != -1) {
				if(Registry.score >= Registry.totalScore){
					CheckCollectibles(true);
					stars = 3;
				}
				else if(Registry.score / (float)Registry.totalScore >= 0.5f)
					stars = 2;
				
				// A positive score2 marks the orb as collected for this run.
				if (Registry.score2 > 0)
				{
					CheckDiamond(true);
					FlurryStats.Instance.LogEvent("Level_Finish_Pop_Up", "Orb_Star_Check", Registry.currentLevel.ToString(), false);
				}
			}
			LevelManager lvlm = LevelManager.GetInstance();	
			// The ones digit of the stored value is the previous best star count; clamping maps -1
			// to 0. For example, a stored 12 gives 2.
			int oldStars = Mathf.Clamp(Registry.levelStars[Registry.currentLevel-1], 0, 99) % 10;
			
			string starsStr = stars + "_Stars";
			FlurryStats.Instance.LogEvent("Level_Finish_Pop_Up", starsStr, Registry.currentLevel.ToString(), false);

			if (levelTime != -1) {
				// On tutorial level 1, Next is offered only after a 3-star run with the orb, and
				// the finger hint is placed 120 units up and right of it. Otherwise Next is
				// hidden.
				if (Registry.tutorialState == PlayerTutorial.TutorialState.Level1FinishPopupNext) {
					GameObject nextBtn = GameObject.Find("NextB");
					
					if (stars == 3 && gem_is_collected) {
						FlurryStats.Instance.LogEvent("Tutorial", "Step_Completed", Registry.TutorialFlurryStates.Level_1.ToString(), false);
						FlurryStats.Instance.LogEvent("Tutorial", "Step_Start", Registry.TutorialFlurryStates.Level_1_Finish_Popup_Next.ToString(), false);
						if (nextBtn)
							nextBtn.GetComponent<TweenScale>().enabled = true;
						Transform finger = finishPanel.transform.FindChild("finger-holder/help-finger");
						finger.parent.localPosition = nextBtn.transform.localPosition + new Vector3(120, 120, 0);
						StartCoroutine(GameObject.Find("Help").GetComponent<MiestasHelp>().ShowFinishNextBtnFinger(finger.gameObject, 2.5f));
					} else {
						nextBtn.SetActive(false);
					}
				}
				// Tutorial level 2 points the finger hint at the Map button instead, rotated to
				// 220 degrees.
				if (Registry.tutorialState == PlayerTutorial.TutorialState.Level2FinishPopupClose) {
					FlurryStats.Instance.LogEvent("Tutorial", "Step_Completed", Registry.TutorialFlurryStates.Level_2.ToString(), false);
					FlurryStats.Instance.LogEvent("Tutorial", "Step_Start", Registry.TutorialFlurryStates.Level_2_Finish_Popup_Close.ToString(), false);
					GameObject mapBtn = GameObject.Find("MapB");
					if (mapBtn)
						mapBtn.GetComponent<TweenScale>().enabled = true;
					Transform finger = finishPanel.transform.FindChild("finger-holder/help-finger");
					finger.parent.localPosition = mapBtn.transform.localPosition + new Vector3(70, -110, 0);
					finger.parent.transform.localEulerAngles = new Vector3(0,0,220);
					StartCoroutine(GameObject.Find("Help").GetComponent<MiestasHelp>().ShowFinishXFinger(finger.gameObject, 2.5f));
				}
				// A new 3-star result, after the tutorial and above level 2, grants the configured
				// reward. The second space-separated token of the game-data string (default "30
				// berr_50") is read. Its first four characters pick the type and the characters
				// from index 5 give the value: "crys_20" adds 20 gems, "berr_50" sets
				// berriesFor3Stars to 50, and "card_7" runs ShowNewCard("7").
				if (stars == 3 && stars > oldStars && Registry.tutorialState == PlayerTutorial.TutorialState.Over) {
					if (Registry.currentLevel > 2){
						FlurryStats.Instance.LogEvent("Level_Finish_Pop_Up", "3_Stars_Anvelope_Notification", Registry.currentLevel.ToString(), false);
						string rewardString = Settings.getGameData("level_" + Registry.currentLevel + "_finish_full_stars_berries_and_item_rewards", "30 berr_50");
						Debug.Log(rewardString);
						// A string with a single token gets a default berry reward appended, so
						// that index 1 exists.
						if (rewardString.Split(' ').Length < 2)
							rewardString += " berr_50";
						string reward = rewardString.Split(' ')[1];
						// Set before the switch. ShowNewCard overwrites it with the card result,
						// while crystal and berry rewards leave it true, so the envelope animation
						// still plays for them.
						m_cardAdded = true;
						switch (reward.Substring(0, 4)) {
						case "card":
							StartCoroutine(ShowNewCard(reward.Substring(5)));
							break;
						case "crys":
							Registry.totalGems += int.Parse(reward.Substring(5));
							break;
						case "berr":
							berriesFor3Stars = int.Parse(reward.Substring(5));
							break;
						}
					} 
				}else{
					if(oldStars < 3){
						Transform bg = GameObject.Find("envelope-bg").transform;
						bg.FindChild("bg-l").GetComponent<UISprite>().alpha = 0.5f;
						bg.FindChild("bg-r").GetComponent<UISprite>().alpha = 0.5f;
						UISprite star1 = bg.FindChild("star1").GetComponent<UISprite>();
						UISprite star2 = bg.FindChild("star2").GetComponent<UISprite>();
						UISprite star3 = bg.FindChild("star3").GetComponent<UISprite>();							 
						star1.alpha = 0.5f;
						star2.alpha = 0.5f;
						star3.alpha = 0.5f;						 
						star1.spriteName = "Finish_StarOff";
						star2.spriteName = "Finish_StarOff";
						star3.spriteName = "Finish_StarOff";
					}
					GameObject nextBtn = GameObject.Find("NextB");
					if (nextBtn)
						nextBtn.GetComponent<TweenScale>().enabled = true;
					collectionCardBtn.SetActive(false);
				}
			}
			// For analytics, a stored value of 0 or more marks a replay, and Improve_Score needs a
			// better result on a level whose stored value is not -1.
			if (Registry.levelStars[Registry.currentLevel-1] >= 0)
				FlurryStats.Instance.LogEvent("Levels", "Refinish_Levels", Registry.currentLevel.ToString(), false);
			
			if(oldStars < stars && Registry.levelStars[Registry.currentLevel-1] != -1)
				FlurryStats.Instance.LogEvent("Levels", "Improve_Score", Registry.currentLevel.ToString(), false);
			
			// The new star count replaces the ones digit while the tens (orb) digit is kept. For
			// example, a stored 10 with 3 stars becomes 13, and a stored -1 with 2 stars becomes
			// 2. Ties are written again; failures never are.
			if (stars >= oldStars && levelTime != -1)
				Registry.levelStars[Registry.currentLevel-1] = Mathf.Clamp(Registry.levelStars[Registry.currentLevel-1], 0, 99) / 10 * 10 + stars; //Save collected + info in single number
			
			// Levels are 1-based, so index currentLevel is the next level. It is unlocked even on
			// failure, as long as the array has that index.
			if(Registry.levelUnlocked.Length > Registry.currentLevel)
				Registry.levelUnlocked[Registry.currentLevel] = 1;
			if (levelTime != -1)
				levelCoins = CountCoins(stars);
			if (levelTime != -1) {
				// When a video was watched before this point, the level's bonus percentage
				// (default 20) is added. For example, 45 coins at 20% adds 9, for 54.
				if (Settings.inGameVideoIsWatched) {
					int levelIndex = Registry.currentLevel;
					
					float percents = float.Parse(Settings.getGameData("videoBonusPercentageForLevel_" + levelIndex, "20"));
					
					bonusCoins = Mathf.RoundToInt(levelCoins * (percents / 100f));
					
					levelCoins += bonusCoins;
				}
			}
			// Coins go through CoinManager only when Settings.mapStarted is set. The berry total
			// below is updated either way.
			if (levelTime != -1 && Settings.mapStarted)
				CoinManager.GetInstance().AddCoins(levelCoins);
			
			if (levelTime != -1)
				lvlm.SetStars(Registry.currentLevel, stars);
		}
		// Runs for mini-games too, and stores the orb digit when an orb was collected.
		if (levelTime != -1)
			CheckStars();
		
		// The panel starts at y offset 1 and eases to its resting offset in 0.75 s. Only a
		// successful level hooks the completion that starts the star chain.
		finishPanel.GetComponent<UIAnchor>().relativeOffset = new Vector2 (0, 1);
		
		TweenParms tp = new TweenParms();
		tp.Prop("relativeOffset", new Vector2(0, finishUIYOffset));
		if (levelTime != -1)
			tp.OnComplete(TweenComplete, "PopupShow");
		HOTween.To(finishPanel.GetComponent<UIAnchor>(), 0.75f, tp);
		PlayPopupAudio();
		
		// The first token of the reward string is the berry reward, split over the stars so the
		// parts sum exactly: 30 gives 10, 10 and 10, and 31 gives 10, 10 and 11.
		string rewards = Settings.getGameData("level_" + Registry.currentLevel + "_finish_full_stars_berries_and_item_rewards", "30 berr_50");
		string diamondAmount = rewards.Split(' ')[0];
		int strawberriesToBeAwarded = Int32.Parse(diamondAmount);
		levelFinish1stStarReward = (int)((strawberriesToBeAwarded * 1) / 3f);
		levelFinish2ndStarReward = (int)((strawberriesToBeAwarded - levelFinish1stStarReward) / 2f);
		levelFinish3rdStarReward = strawberriesToBeAwarded - levelFinish1stStarReward - levelFinish2ndStarReward;
		int tDontIncludeToMainCounterBerriesSoFar = 0;
		            // Sums the rewards of the stars earned; for example, 2 stars with a 10/10/10
		            // split gives 20.
		            if (stars == 3)
		            {
			                tDontIncludeToMainCounterBerriesSoFar += levelFinish3rdStarReward;
			            }
		            if (stars >= 2)
		            {
			                tDontIncludeToMainCounterBerriesSoFar += levelFinish2ndStarReward;
			            }
		            if (stars >= 1)
		            {
			                tDontIncludeToMainCounterBerriesSoFar += levelFinish1stStarReward;
			            }
		// The full payout goes into the total now. The label shows the total minus the star
		// rewards and the 3-star berries, clamped at 0, and CoinFX adds the star rewards back as
		// the stars appear.
		if (levelTime != -1)
			Registry.totalStrawberies += levelCoins + tDontIncludeToMainCounterBerriesSoFar + berriesFor3Stars;
		
		int amount = Registry.totalStrawberies - tDontIncludeToMainCounterBerriesSoFar - berriesFor3Stars;
		if (amount < 0)
			amount = 0;
		totalBerriesCounter.text = amount.ToString();
		SaveManager.SaveData();
		// The TweenComplete chain reads this once the panel finishes sliding in.
		receivedStarsFromLvl = stars;
	}
	/// <summary>
	/// Maps a level to its ten-level band label; for example, 35 gives "31_40". Levels 1 to 10, and
	/// any level outside 1 to 100, fall through to "1_10".
	/// </summary>
	string GetLevelPrefix(int level){
		if (level > 10 && level < 21)
			return "11_20";
		if (level > 20 && level < 31)
			return "21_30";
		if (level > 30 && level < 41)
			return "31_40";
		if (level > 40 && level < 51)
			return "41_50";
		if (level > 50 && level < 61)
			return "51_60";
		if (level > 60 && level < 71)
			return "61_70";
		if (level > 70 && level < 81)
			return "71_80";
		if (level > 80 && level < 91)
			return "81_90";
		if (level > 90 && level < 101)
			return "91_100";
		
		return "1_10";
	}
	
	/// <summary>
	/// Coins equal the raw level score, or 0 in mini-games. When the score is positive, the earned
	/// panel is shown and earnedCoins and its label are reset to that score, before any star
	/// rewards are added.
	/// </summary>
	int CountCoins(int stars){
		int coins = 0;
		if(!miniGame){
			int oldStars = LevelManager.GetInstance().GetStars(Registry.currentLevel);
			if(oldStars < 0)
				oldStars = 0;
			
			coins = Registry.score;
			
			if(coins > 0){
				if(coinsEarned){
					NGUITools.SetActive(coinsEarned, true);
				}
				if(coinsLabel)
				{
					earnedCoins = Registry.score;
					coinsLabel.GetComponent<UILabel>().text = "+" +  earnedCoins;
				}
			}
		}
		return coins;
	}
	
	private void TweenStart(TweenEvent e) {
		if(e.parms != null){
			string type = e.parms[0].ToString();
			switch(type){
			case "PopupShow":
				break;
			case "Other":
				break;
			}
		}
	}
	
	/// <summary>
	/// Second half of the envelope sequence, invoked 1 s after the stars land. The collection
	/// button appears and the envelope flies to the notification icon, keeping its own z, over its
	/// TweenScale duration; the icon is revealed on arrival.
	/// </summary>
	void FlyEnvelope()
	{
		if(playAudio)
			PlayEnvelopeDownAudio();

		collectionCardBtn.SetActive(true);

		envelopeFlying.GetComponent<TweenScale>().enabled = true;
		TweenParms parms = new TweenParms();
		parms.Ease(EaseType.EaseInOutCirc);
		Vector3 notifyPos = envelopeNotificationIcon.position;
		notifyPos.z = envelopeFlying.position.z;
		parms.Prop("position",notifyPos);
		parms.OnComplete(delegate() {
			if(envelopeNotificationIcon != null)
			{
				envelopeNotificationIcon.gameObject.SetActive(true);
				FlurryStats.Instance.LogEvent("Level_Finish_Pop_Up", "Anvelope_Notification_with_new_card_Impression", Registry.currentLevel.ToString(), false);
			}
		});
		HOTween.To(envelopeFlying, envelopeFlying.GetComponent<TweenScale>().duration,parms);

		// The first TweenPosition on bg-on plays now. The second starts after the first's
		// duration, through EnvelopeGetBackX, so their order on the object matters.
		TweenPosition tweenPst = envelopeFlying.Find("bg-on").GetComponents<TweenPosition>()[0];
		tweenPst.enabled = true;
		Invoke("EnvelopeGetBackX", tweenPst.duration);
	}
	void EnvelopeGetBackX(){
		TweenPosition tweenPst = envelopeFlying.Find("bg-on").GetComponents<TweenPosition>()[1];
		tweenPst.enabled = true;
	}
	
	void FlyStars()
	{
		// Returns early if the envelope is already active, which stops a second run when both
		// ShowOrb and the third-star step call this. It also returns during tutorial level 1.
		if(envelopeFlying.gameObject.activeSelf || Registry.tutorialState == PlayerTutorial.TutorialState.Level1FinishPopupNext)
			return;
		
		if(playAudio)
			PlayStarToEnvelopeAudio();

		envelopeFlying.gameObject.SetActive(true);
		envelopeFlying.FindChild("bg-on").gameObject.SetActive(false);

		collectionCardBtn.SetActive(false);

		Transform star1 = envelopeFlying.FindChild("star1");
		Transform star2 = envelopeFlying.FindChild("star2");
		Transform star3 = envelopeFlying.FindChild("star3");
		star1.gameObject.SetActive(true);
		star2.gameObject.SetActive(true);
		star3.gameObject.SetActive(true);

		Transform star1Destination = envelopeFlying.FindChild("star1-finish");
		Transform star2Destination = envelopeFlying.FindChild("star2-finish");
		Transform star3Destination = envelopeFlying.FindChild("star3-finish");

		// One TweenParms is reused for all three stars with new targets each time. The completion
		// callback is attached only before the third tween, and because the durations are equal it
		// fires when all three have landed.
		TweenParms tweenparms = new TweenParms();
		tweenparms.Prop("localPosition", star1Destination.localPosition);
		tweenparms.Prop("localScale", star1Destination.localScale);
		tweenparms.Ease(starsFlyType);
		HOTween.To(star1, starsFlyingDuration, tweenparms);

		tweenparms.Prop("localPosition", star2Destination.localPosition);
		tweenparms.Prop("localScale", star2Destination.localScale);
		tweenparms.Ease(starsFlyType);
		HOTween.To(star2, starsFlyingDuration, tweenparms);

		tweenparms.Prop("localPosition", star3Destination.localPosition);
		tweenparms.Prop("localScale", star3Destination.localScale);
		tweenparms.Ease(starsFlyType);
		// The stars are swapped for the lit envelope art, and FlyEnvelope runs 1 s later.
		tweenparms.OnComplete(delegate() {
			star1.gameObject.SetActive(false);
			star2.gameObject.SetActive(false);
			star3.gameObject.SetActive(false);
			envelopeFlying.FindChild("bg-on").gameObject.SetActive(true);
			Invoke("FlyEnvelope", 1f);
		});
		HOTween.To(star3, starsFlyingDuration, tweenparms);
	}

	/// <summary>
	/// Each reveal tween passes a tag naming the step that just ended, and this method chooses the
	/// next step from receivedStarsFromLvl and the collected flags. The orb appears right after the
	/// last earned star. Each star adds its share to earnedCoins and calls CoinFX 0.4 s later.
	/// </summary>
	void TweenComplete(TweenEvent e) {
		if(e.parms != null){
			string type = e.parms[0].ToString();
			switch(type){
			// The panel has arrived. With 0 stars only the orb can show; otherwise the first star
			// starts.
			case "PopupShow":
				if (gem_is_collected && receivedStarsFromLvl == 0)
					ShowOrb(0);
				if (receivedStarsFromLvl >= 1) {
					ShowFirstStar();
					int strawberriesThatThisStarWasWorth = levelFinish1stStarReward;
					earnedCoins += strawberriesThatThisStarWasWorth;
					Invoke("CoinFX", 0.4f);
				}
				break;
			// Keeps the envelope visible for 0.5 s before the stars fly into it.
			case "FlyStars":
				Invoke("FlyStars", durationEnvelopeKeepsActiveBeforeFlyingOutStars);
				break;
			case "FirstStarShow":
				// A 1-star finish ends here, with the orb and the double-prize check; two or more
				// stars continue.
				if (gem_is_collected && receivedStarsFromLvl == 1)
					ShowOrb(0);
				if (receivedStarsFromLvl >= 2) {
					ShowSecondStar(true);
					earnedCoins += levelFinish2ndStarReward;
					Invoke("CoinFX", 0.4f);
				} else {
					TrySetDoublePrize();
					iAmFinishedWithStars = true;
				}
				break;
			case "SecondStarShow":
				// items_are_collected is set only on a full score or by the Test toggle, so here
				// it stands for the third star.
				if (items_are_collected) {
					ShowThirdStar(true);
					int strawberriesThatThisStarWasWorth = levelFinish3rdStarReward;
					earnedCoins += strawberriesThatThisStarWasWorth;
					Invoke("CoinFX", 0.4f);
				} else if (gem_is_collected) {
					if (receivedStarsFromLvl == 2) {
						ShowOrb(0);
					}
				} else {
					iAmFinishedWithStars = true;
					TrySetDoublePrize();
				}
				break;
			case "ThirdStarShow":
				// A 3-star finish may offer the rate prompt at once. The orb follows if it was
				// collected, and the envelope flies if a card was added and ignoreCloseBtn is
				// clear.
				if (receivedStarsFromLvl == 3) {
					TryShowRateGame(0);
				}
				if (gem_is_collected)
					ShowOrb(3);
				if (m_cardAdded) {
					if (!ignoreCloseBtn)
						FlyStars();
				}
				TrySetDoublePrize();
				iAmFinishedWithStars = true;
				break;
			}
		}
	}
	
	/// <summary>
	/// Doubles earnedCoins only once: the flag is cleared afterward, so the several ends of the
	/// chain and ShowBonus cannot double it again.
	/// </summary>
	void TrySetDoublePrize() {
		if (Settings.inGameVideoIsWatched) {
			CheckDoublePrizeStatus();
			earnedCoins *= 2;
			Invoke("CoinFX", 0.4f);
			Settings.inGameVideoIsWatched = false;
		}
	}
	void StartBonusArrow() {
		if (Settings.inGameVideoIsWatched) {
			Invoke("ShowBonusArrow", 0.4f);
		}
	}
	/// <summary>
	/// Stars start at three times their size, and the reveal tween shrinks them back to the scale
	/// recorded in FindUIElements, which gives a pop-in.
	/// </summary>
	void EnableStarObj(GameObject star) {
		star.transform.localScale *= 3f;
		NGUITools.SetActive(star, true);
	}
	
	/// <summary>
	/// Its completion reports "FirstStarShow" to TweenComplete.
	/// </summary>
	void ShowFirstStar(){
		EnableStarObj(stars[0]);
		
		TweenParms tp = new TweenParms();
		tp.Ease(EaseType.EaseOutBounce);
		tp.Prop("localScale", new Vector3(star_1_init_scale.x, star_1_init_scale.y, 1));
		tp.OnComplete(TweenComplete, "FirstStarShow");
		HOTween.To(stars[0].transform, 0.75f, tp);
		if(playAudio)
			PlayStar1Audio();
	}
	
	void ShowSecondStar(bool completed){
		GameObject star = null;
		star = stars[1];
		// Returns without continuing the chain if star-2 was not found; the same holds for star-3
		// in ShowThirdStar.
		if(!star)
			return;
		EnableStarObj(star);
		
		TweenParms tp = new TweenParms();
		tp.Ease(EaseType.EaseOutBounce);
		tp.Prop("localScale", new Vector3(star_2_init_scale.x, star_2_init_scale.y, 1));
		if (!gem_is_collected) {
			tp.Prop("localScale", new Vector3(star_3_init_scale.x, star_3_init_scale.y, 1));
		}
		tp.OnComplete(TweenComplete, "SecondStarShow");
		HOTween.To(star.transform, 0.75f, tp);
		
		TweenParms tp1 = new TweenParms();
		tp1.Prop("alpha", 1);
		if(playAudio)
			PlayStar2Audio();
	}
	
	void ShowThirdStar(bool completed){
		GameObject star = stars[2];
		if(!star)
			return;
		EnableStarObj(star);
		
		TweenParms tp = new TweenParms();
		tp.Ease(EaseType.EaseOutBounce);
		tp.Prop("localScale", new Vector3(star_3_init_scale.x, star_3_init_scale.y, 1));
		tp.OnComplete(TweenComplete, "ThirdStarShow");
		HOTween.To(star.transform, 0.75f, tp);
		
		TweenParms tp1 = new TweenParms();
		tp1.Prop("alpha", 1);
		if(playAudio)
			PlayStar3Audio();
	}

	/// <summary>
	/// Lets other code hold or release input. On release, a pending card reward starts the
	/// stars-to-envelope animation that was skipped while input was held.
	/// </summary>
	public void IgnoreCloseBtnSet(bool ignore ){
		ignoreCloseBtn = ignore;
		if (!ignore && m_cardAdded)
			FlyStars();
	}

	public void TryShowRateGame(int delay) {
		// Offers the rate prompt only when no navigation button was pressed, the level reaches
		// showRateUsAfterLevels (default 0), CanvasCards exists and the map canvas is still
		// disabled. The prompt's result is stored in ignoreCloseBtn, which pauses Update polling.
		if (ignoreRatePopup == false && Registry.currentLevel >= int.Parse(Settings.getGameData("showRateUsAfterLevels", "0"))) {
			if (GameObject.Find ("CanvasCards")) {
				if (!levelsMap.parent.GetComponent<Canvas> ().enabled) {
					CardOpening todoRateus = GameObject.Find ("CanvasCards").GetComponent<CardOpening> ();
					ignoreCloseBtn = todoRateus.TryShowRateGameAfterDelay (delay);
				}
			}
		}
	}

	/// <summary>
	/// Orb reveal. On completion, a 2-star finish gets the rate prompt after ratePopupDelay, and a
	/// pending card starts FlyStars.
	/// </summary>
	void ShowOrb(int ratePopupDelay = 0){
		GameObject star = orb;
		if (!star)
			return;
		EnableStarObj (star);		
		TweenParms tp = new TweenParms ();
		tp.Ease (EaseType.EaseOutBounce);
		tp.Prop ("localScale", new Vector3 (orb_init_scale.x, orb_init_scale.y, 1));
		tp.OnComplete (delegate() {
			if (receivedStarsFromLvl == 2)
				TryShowRateGame (ratePopupDelay);
			if (m_cardAdded) {
				if (!ignoreCloseBtn)
					FlyStars ();
			}
		});
		HOTween.To (star.transform, 0.75f, tp);
		
		TweenParms tp1 = new TweenParms ();
		tp1.Prop ("alpha", 1);
		if (playAudio)
			Sounds._Instance.PlayGemCollectedAudio ();
	}
	/// <summary>
	/// The id is 1-based and is passed on as index id - 1. A failed parse, or a card that
	/// AddTempCard refuses, leaves m_cardAdded false. The result is set before the first yield, so
	/// it is known as soon as StartCoroutine returns.
	/// </summary>
	IEnumerator ShowNewCard (string cardId) {
		m_cardAdded = false;
		if(int.TryParse(cardId, out m_levelId)){
			m_cardAdded = CardSaving.GetInstance().AddTempCard(m_levelId - 1);
			if (!m_cardAdded) {
				yield return null;
			}
		}
	}
	/// <summary>
	/// Stops Update polling, then hands the second token of the reward string (for example
	/// "card_7") to CardOpening. Only that token is read, so the first token of the default string
	/// has no effect.
	/// </summary>
	void DisplayNewCardPopUp(){
		if (m_cardAdded) {
			ignoreInput = true;
			FlurryStats.Instance.LogEvent ("Level_Finish_Pop_Up", "Anvelope_Notification_Click", Registry.currentLevel.ToString (), false);
			string prefix = "level_" + Registry.currentLevel + "_finish_full_stars_berries_and_item_rewards";
			string extra = "A berr_50";
			string rewardString = Settings.getGameData (prefix, extra);
			Debug.Log (rewardString);
			if (rewardString.Split (' ').Length < 2)
				rewardString += " berr_50";
			string reward = rewardString.Split (' ') [1];
			GameObject.Find ("CanvasCards").GetComponent<CardOpening> ().OpenEnvelopeAfterLvl (reward);
		}
	}
	
	/// <summary>
	/// Shows the bonus icon and tweens its scale to 102 by 64 over 0.75 s; the bonus clip plays 0.2
	/// s later.
	/// </summary>
	private void ShowBonusArrow() {//Double prize arrow animation
		if (videoBonusIcon) {
			videoBonusIcon.GetComponent<UISprite>().alpha = 1;
			TweenParms tp = new TweenParms();
			tp.Ease(EaseType.EaseOutCubic);
			tp.Prop("localScale", new Vector3(102, 64, 1));
			HOTween.To(videoBonusIcon.transform, 0.75f, tp);
		}
		Invoke("PlayBonusAudio", 0.2f);
	}
	
	private void ShowRateDialog() {
		UniRate.Instance.ShowPrompt();
	}
	
	/// <summary>
	/// Resolves UI objects by scene name when the inspector left them empty. finishPanel is scaled
	/// by scaleFactor only when it is found this way. The envelope, its notification icon and the
	/// card button start hidden, and the collected flags reset to false unless the Test toggles are
	/// on.
	/// </summary>
	private void FindUIElements(){
		if(!finishPanel){
			finishPanel = GameObject.Find("Finish (C)");
			if(finishPanel){
				finishPanel.transform.localScale *= scaleFactor;
			}
		}
		if(!envelopeFlying){
			envelopeFlying = GameObject.Find("Envelope-flying").transform;
			envelopeFlying.gameObject.SetActive(false);
		}
		if (!envelopeNotificationIcon) {
			envelopeNotificationIcon = GameObject.Find ("envelope-notification").transform;
		}
		envelopeNotificationIcon.gameObject.SetActive(false);
		
		if(!collectionCardBtn){
			collectionCardBtn = GameObject.Find("CollectionCardB");
		}
		collectionCardBtn.SetActive(false);

		if(!orb){
			orb = GameObject.Find("orb-on");
		}
		CheckCollectibles(false);
		CheckDiamond(false);
		coinsEarned = GameObject.Find("CoinsEarned");
		coinsLabel = GameObject.Find("coins-lbl");
		earnedBlink = GameObject.Find("earned-blink");
		if(earnedBlink)
			earnedBlink.GetComponent<UISprite>().alpha = 0;
		
		if(coinsEarned && coinsLabel){
			coinsLabel.GetComponent<UILabel>().text = "0";
		}
		
		GameObject lvEarned = GameObject.Find("Title/finish-lvl-lbl");
		if(lvEarned){
			lvEarned.GetComponent<UILabel>().text = Registry.currentLevel.ToString();
		}
		
		starsPanel = GameObject.Find("Stars");
		
		stars[0] = GameObject.Find("star-1");
		stars[1] = GameObject.Find("star-2");
		stars[2] = GameObject.Find("star-3");
		
		// The scales must be recorded before DisableStars runs and before EnableStarObj triples
		// them, because the reveal tweens return to these values.
		if(stars[0])
			star_1_init_scale = new Vector2(stars[0].transform.localScale.x, stars[0].transform.localScale.y);
		if(stars[1])
			star_2_init_scale = new Vector2(stars[1].transform.localScale.x, stars[1].transform.localScale.y);
		if(stars[2])
			star_3_init_scale = new Vector2(stars[2].transform.localScale.x, stars[2].transform.localScale.y);
		if(orb)
			orb_init_scale = new Vector2(orb.transform.localScale.x, orb.transform.localScale.y);
		
		DisableStars();
		
		totalBerriesCounter = GameObject.Find("total-coins-lbl").GetComponent<UILabel>();
		
		videoBonusIcon = GameObject.Find("video-bonus-finish");
		// The icon is stored three times larger and invisible, ready for ShowBonusArrow.
		if (videoBonusIcon) {
			videoBonusIcon.transform.localScale *= 3;
			videoBonusIcon.GetComponent<UISprite>().alpha = 0;
		}
		
		doublePrizeButton = GameObject.Find("DoublePrizeB");
		doublePrizeCollected = GameObject.Find("DoublePrizeCollected");
		if(doublePrizeCollected)
			NGUITools.SetActive(doublePrizeCollected, false);
	}
	
	void CheckCollectibles(bool collected) {
		// A Test toggle forces true; otherwise the argument is stored as given, so passing false
		// resets the flag.
		if(test.itemsCollected){
			collected = true;
		}
		items_are_collected = collected;
	}
	
	void CheckDiamond(bool collected) {
		if(test.gemCollected){
			collected = true;
		}
		
		gem_is_collected = collected;
	}
	
	void DisableStars()
	{
		foreach(GameObject star in stars){
			if(star)
				NGUITools.SetActive(star, false);
		}
		if(orb)
			NGUITools.SetActive(orb, false);
	}
	
	void CheckStars() {
		// Sets the tens digit while keeping the star count: a stored 2 becomes 12, and -1 becomes
		// 10.
		if(Registry.score2 > 0 || test.gemCollected) {
			Registry.levelStars[Registry.currentLevel - 1] = 10 + Mathf.Clamp(Registry.levelStars[Registry.currentLevel - 1], 0, 99) % 10;
			gem_is_collected = true;
		}
	}
	/// <summary>
	/// Each call advances counter and refreshes the total with the rewards of the stars not yet
	/// shown still subtracted. With a 10/10/10 split, 3 stars, berriesFor3Stars of 50 and a total
	/// of 200, the calls show 130, 140, then 150; berriesFor3Stars stays subtracted throughout.
	/// Every call counts, including the one from TrySetDoublePrize.
	/// </summary>
	public void CoinFX(){
		counter++;
		int amountToBeSpentPreferablySaveProgress = 0;
		Debug.Log("counter: "+counter);
		if(coinsLabel){
			coinsLabel.GetComponent<UILabel>().text = "+" +  earnedCoins;
			Debug.Log("earnedCoins: "+earnedCoins);
		}
		
		if(counter == 1){
			amountToBeSpentPreferablySaveProgress +=
				(receivedStarsFromLvl>=2?levelFinish2ndStarReward:0) +
					(receivedStarsFromLvl>=3?levelFinish3rdStarReward:0);
		}else if (counter == 2){
			amountToBeSpentPreferablySaveProgress +=
				(receivedStarsFromLvl>=3?levelFinish3rdStarReward:0);
		}
		int amount = Registry.totalStrawberies-amountToBeSpentPreferablySaveProgress-berriesFor3Stars;
		if (amount < 0)
			amount = 0;
		Debug.Log("amount:"+amount+", Registry.totalStrawberies: "+Registry.totalStrawberies+", tDontIncludeToMainCounterBerriesSoFar: " + amountToBeSpentPreferablySaveProgress + ", berriesFor3Stars: " + berriesFor3Stars);
		totalBerriesCounter.text = amount.ToString();
		BlinkOnCons();
	}
	
	/// <summary>
	/// Flashes the blink sprite from 0.9 to 0 alpha and fades the coins label from 0.1 to 1, both
	/// over 0.5 s.
	/// </summary>
	void BlinkOnCons() {
		if(earnedBlink)
		{
			UISprite tex = earnedBlink.GetComponent<UISprite>();
			tex.alpha = 0.9f;
			TweenParms tp = new TweenParms();
			tp.Prop("alpha", 0f);
			HOTween.To(tex, 0.5f, tp);
		}
		if(coinsLabel)
		{
			UILabel label = coinsLabel.GetComponent<UILabel>();
			label.alpha = 0.1f;
			TweenParms tp = new TweenParms();
			tp.Prop("alpha", 1f);
			HOTween.To(label, 0.5f, tp);
		}
	}

	void CheckDoublePrizeStatus() {
		// Triples the icon's scale and hides it, so ShowBonusArrow can tween it in again.
		if (videoBonusIcon) {
			videoBonusIcon.transform.localScale *= 3;
			videoBonusIcon.GetComponent<UISprite>().alpha = 0;
		}
		
		if(Settings.inGameVideoIsWatched){
			StartBonusArrow();
			if(doublePrizeButton){
				NGUITools.SetActive(doublePrizeButton, false);
			}
		}
	}
	
	/// <summary>
	/// Runs after a rewarded video: it hides the button, starts the bonus arrow and doubles the
	/// shown prize.
	/// </summary>
	private void ShowBonus()
	{
		if(doublePrizeButton){
			NGUITools.SetActive(doublePrizeButton, false);
		}
		StartBonusArrow();
		TrySetDoublePrize();
	}
	
	/// <summary>
	/// Each of these clips plays at Registry.player's position, so a player object must exist; the
	/// star and bonus clips play at volume 0.75.
	/// </summary>
	public void PlayPopupAudio(){
		if(popupAudio){
			AudioSource.PlayClipAtPoint(popupAudio, Registry.player.transform.position);
		}
	}
	public void PlayStar1Audio(){
		if(star1Audio){
			AudioSource.PlayClipAtPoint(star1Audio, Registry.player.transform.position, 0.75f);
		}
	}
	public void PlayStar2Audio(){
		if(star2Audio){
			AudioSource.PlayClipAtPoint(star2Audio, Registry.player.transform.position, 0.75f);
		}
	}
	public void PlayStar3Audio(){
		if(star3Audio){
			AudioSource.PlayClipAtPoint(star3Audio, Registry.player.transform.position, 0.75f);
		}
	}
	public void PlayStarToEnvelopeAudio(){
		if(starsToEnvelopeAudio){
			AudioSource.PlayClipAtPoint(starsToEnvelopeAudio, Registry.player.transform.position);
		}
	}
	public void PlayEnvelopeDownAudio(){
		if(envelopeDownAudio){
			AudioSource.PlayClipAtPoint(envelopeDownAudio, Registry.player.transform.position);
		}
	}
	public void PlayBonusAudio(){
		if(bonusAudio){
			AudioSource.PlayClipAtPoint(bonusAudio, Registry.player.transform.position, 0.75f);
		}
	}
	/// <summary>
	/// True only when Registry.scene exists and carries a BaseScene.
	/// </summary>
	bool RegistryHasScene(){
		if (Registry.scene) {
			if (Registry.scene.GetComponent<BaseScene>())
				return true;
			return false;
		} else {
			return false;
		}
	}


}
