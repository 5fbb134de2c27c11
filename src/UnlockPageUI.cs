/*
 * Shows a modal page that offers to unlock a locked level, and applies the unlock when a store
 * event or rewarded ad reports success. ShowUnlockPage records the level, sets labels and button
 * tints, then opens the page through TogglePageVisibility, which subscribes the store, ad and
 * back-button handlers while the page is visible and unsubscribes them on close. Button listeners
 * are attached only once, when store prices first arrive or one second after Awake, whichever
 * comes first. A full purchase unlocks every level through HandleOnUnlockAll, while a rewarded ad
 * unlocks only the current level through UnlockLevelAndPlay, and both save progress.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Holoville.HOTween;

public class UnlockPageUI : MonoBehaviour
{
	// PUBLIC VARIABLES
	public Image blackBg;
	public Image blackBg2;

	public Transform mainPanelPstIdle;
	public Transform mainPanelPstActive;
	public GameObject unlockPageMainPanel;

	public Button close;
	public Button unlockVideoAdv;
	public Button unlockFull;
	public Button unlockStrawberries;

	public Text lvlNo;
	public Text valPlayerStrawberries;
	public Text txtVideoAdvBtnLabel;
	public Text txtUnlockFullReward;
	public Text valUnlockFullStrawberriesReward;
	public Text priceUnlockFull;
	public Text txtUnlockWithStrawberriesBtnLabel;
	public Text priceUnlockWithStrawberries;
	/// <summary>
	/// Gems shown and granted for the full purchase; SetTextValuesFromPlist overwrites it when
	/// settings are loaded.
	/// </summary>
	int fullPurchaseGemsAmount = 500;

	public LevelSelection levelSelection;
	public SelectSceneUI selectSceneUICntr;

	// PRIVATE VARIABLES
	int myLevelId;	
	TweenScale tweenScaleIn;
	TweenScale tweenScaleOut;
	
	/// <summary>
	/// Panel's resting position in the scene, captured in Awake; every open tweens the panel here.
	/// </summary>
	Vector3 panelDestinationPst;
	/// <summary>
	/// Position the panel last opened from; the close tween moves the panel back to it.
	/// </summary>
	Vector3 panelStartPst;

	UnlockEvents unlockEvents;

	public static UnlockPageUI instance;

	/// <summary>
	/// Guards OnPricesLoaded so listeners are wired once even though it can be reached from the
	/// store event, Awake and the delayed Invoke.
	/// </summary>
	bool pricesLoaded = false;


	/* 
	*  PRIVATE METHODS
	*  Init local vars
	*/

	void Awake()
	{
		instance = this;
		panelDestinationPst = unlockPageMainPanel.transform.localPosition;
		// Index 0 is the scale-in tween and index 1 the scale-out tween, so the panel needs at
		// least two TweenScale components in that order.
		tweenScaleIn = unlockPageMainPanel.GetComponents<TweenScale>()[0];
		tweenScaleOut = unlockPageMainPanel.GetComponents<TweenScale>()[1];

		blackBg.enabled = false;

		GameObject canvasBg = GameObject.Find("CanvasBlackBg");

		// Claims the first inactive child of the shared background canvas as a second dimmer and
		// activates it so the next page instance picks another one; if every child is active,
		// freeIndex stays 0 and child 0 is reused.
		if(canvasBg) {
			int freeIndex = 0;
			for(int i = 0; i<canvasBg.transform.childCount; i++){
				if(!canvasBg.transform.GetChild(i).gameObject.activeSelf) {
					freeIndex = i;
					break;
				}
			}

			Transform child = canvasBg.transform.GetChild(freeIndex);
			blackBg2 = child.GetComponent<Image>();
			blackBg2.gameObject.SetActive(true);
		}
		
		StoreService.OnGotPrices += OnPricesLoaded;

		// Prices cached before this page existed would never raise OnGotPrices again, so they are
		// handled immediately.
		if(Registry.productPrices != null && Registry.productPrices.Count > 0) {
			OnPricesLoaded ();
		}

		// Fallback: wires the listeners after one second even if no prices ever arrive.
		Invoke ("OnPricesLoaded", 1f);

		blackBg.enabled = false;
		unlockPageMainPanel.SetActive(false);
	}

	void OnPricesLoaded ()
	{
		if(pricesLoaded) {
			return;
		}
		
		StoreService.OnGotPrices -= OnPricesLoaded;
		
		pricesLoaded = true;
		
		 InitBtnListeners ();
	}
	
	void Start ()
	{
		SetTextValuesFromPlist();

		if(!levelSelection) {
			levelSelection = LevelSelection.instance;
		}
	}

	void InitBtnListeners()
	{
		// Clearing first keeps listeners from piling up if this runs more than once.
		close.onClick.RemoveAllListeners();
		close.onClick.AddListener(() => {
			unlockEvents.PopupClosed(myLevelId.ToString());

			TogglePageVisibility(false);
			
			// Without a scene-select controller the page sits over the finish screen, so closing
			// also returns to the map from there.
			if(!selectSceneUICntr) {
				GameObject.Find("FinishUI").GetComponent<FinishUI>().BackToMap(true);

			}
		});
		
		unlockVideoAdv.gameObject.SetActive(false);

		// Registry.pilnas holding this marker value means the full version is already owned, so
		// the full-unlock button is hidden.
		if("taip" != Registry.pilnas)
		{
			unlockFull.onClick.RemoveAllListeners();
			unlockFull.onClick.AddListener(() => {
				unlockEvents.UnlockWithPurchase(myLevelId.ToString());

				// Purchasing needs a network connection and a price table; otherwise the info
				// popup is shown at the button.
				if(Application.internetReachability != NetworkReachability.NotReachable && Registry.productPrices != null) {
					StoreService.GetInstance().purchaseProduct(StoreService.GetProduct("UNLOCK_ALL"));
				}else {
					GameObject.Find("no-rv-info-popup").GetComponent<AlbumPopUpUI>().ShowPopUp(unlockFull.transform.position,-1, false, true);
				}
			});

			if(Registry.productPrices != null && Registry.productPrices.Count > 0) {
				Text txtUnlockFullPrice = unlockFull.transform.FindChild("price-ribbon/txt-price").GetComponent<Text>();
				txtUnlockFullPrice.text = Registry.productPrices["com.tabtale.ponyexplorer.fullversion"];
			}


			Button btn = unlockFull;
			// Adds a pulsing scale tween once and configures it with the same shared settings as
			// the ministore's full-unlock button.
			if(btn.GetComponent<TweenScale>() == null) {
				btn.gameObject.AddComponent<TweenScale>();
			}

			TweenScale tweenScale = btn.GetComponent<TweenScale>();
			tweenScale.duration = 0.81f;
			tweenScale.from = Vector3.one * MinistorePageUI.unlockFullBtnAnimScaleFrom;
			tweenScale.to = Vector3.one * MinistorePageUI.ulockFullBtnAnimScaleTo;
			tweenScale.method = MinistorePageUI.ulockFullBtnAnimMethod;
			tweenScale.style = MinistorePageUI.ulockFullBtnAnimStyle;
			tweenScale.enabled = true;
		}
		else
		{
			unlockFull.gameObject.SetActive(false);
		}

		unlockStrawberries.gameObject.SetActive(false);
	}
	
	
	void HandleOnPurchaseDone()
	{
		Debug.Log("HandleOnPurchaseDone");

		TogglePageVisibility(false, true);
	}

	/// <summary>
	/// Subscribed to StoreService.OnUnlockAll only while the page is visible. The gem counter
	/// animates only for a new purchase, so a restore passes false. Does nothing once the full
	/// version is already marked as owned.
	/// </summary>
	void HandleOnUnlockAll(bool isNewPurchase = true)
	{
		if("taip" != Registry.pilnas){
			if(isNewPurchase) {
				int gemsAmount = fullPurchaseGemsAmount;

				GameObject gemsLbl = GameObject.Find("gems-lbl");
				
				if(gemsLbl) {
					gemsLbl.GetComponent<MenuElementController>().AddToCounterInTime(gemsAmount, 0.5f, true);
				}
			}
			Debug.Log("gems in unlock page" + Registry.totalGems);
			
			Sounds._Instance.PlayWheelParticlesAudio();
			
			Registry.pilnas = "taip";
			GameObject.Find("ShopController").GetComponent<DressUpCategoriesRemake>().BuyFull();

			for(int i = 0, n = Registry.levelUnlocked.Length; i < n; i++){
				Registry.levelUnlocked[i] = 1;
			}

			int k = 0;
			// Adds 10 to each of the first 100 star entries below 10, so levelStars needs at least
			// 100 entries. For example, 3 becomes 13, a negative value is clamped to 0 and becomes
			// 10, and 12 is left unchanged.
			for (int fint = 100; k < fint; k++) {
				if (Registry.levelStars [k] < 10) {
					Registry.levelStars [k] = Mathf.Clamp (Registry.levelStars [k], 0, 99) + 10;
				}
			}

			SaveManager.SaveData();
			
			UnlockLevelAndPlay();
		}		
	}
	
	void ShowRewardedVideo() {
		FlurryStats.Instance.LogEvent("Videos_Watch", "Videos_Available_Clicks", "Level_" + myLevelId + "_Unlock_PopUp", false);
		PSDKSetup.Instance.RewardedAds.Show("unlockPage");
	}

	/// <summary>
	/// Reacts only to ads shown from this page that earned a reward; other ad locations are
	/// ignored.
	/// </summary>
	void HandleRwardedAdDidClose(string location, bool shouldReward)
	{
		if (shouldReward && location == "unlockPage") {
			Sounds._Instance.PlayHappydAudio();

			FlurryStats.Instance.LogEvent("Videos", "Video_Completed_Watch", "Level_" + myLevelId + "_Unlock_PopUp", false);

			UnlockLevelAndPlay();
		}
	}
	
	/// <summary>
	/// Greys and disables the video button while no rewarded ad is ready; ShowUnlockPage calls this
	/// last, so ad readiness decides the button's final state.
	/// </summary>
	void CheckRV() {
		Color color;
		
		if(PSDKSetup.Instance.RewardedAds.IsAdReady()) {
			color = Color.white;
			unlockVideoAdv.interactable = true;
		} else {
			color = Color.gray;
			color.a = 0.9019608f;
			unlockVideoAdv.interactable = false;
		}
		
		unlockVideoAdv.transform.FindChild("rays").GetComponent<Image>().color = color;
		unlockVideoAdv.transform.FindChild("adv-icon").GetComponent<Image>().color = color;
		unlockVideoAdv.transform.FindChild("txt").GetComponent<Text>().color = color;
	}
	
	void InitUnlockEventObject() {
		bool isVideoAvailable = PSDKSetup.Instance.RewardedAds.IsAdReady();
		// int.Parse throws if the strawberry price label does not hold an integer.
		int rewardStrawberriesAmount = int.Parse(priceUnlockWithStrawberries.text);
		
		bool isStrawBalanceNeughtToUnlockLvl = Registry.totalStrawberies >= rewardStrawberriesAmount;
		
		unlockEvents = new UnlockEvents(isVideoAvailable, isStrawBalanceNeughtToUnlockLvl);
		
		if(isVideoAvailable) {
			FlurryStats.Instance.LogEvent("Videos_Impressions", "Videos_Impressions", "Level_" + myLevelId.ToString() + "_Unlock_PopUp", false);
		} else {
			FlurryStats.Instance.LogEvent("Videos_Not_Available_Impressions", "Videos_Not_Available_Impressions", "Level_" + myLevelId.ToString() + "_Unlock_PopUp", false);
		}
	}

	void SetTextValuesFromPlist()
	{
		valPlayerStrawberries.text = Registry.totalStrawberies.ToString();

		if (Settings.plistLoaded) {
			// Falls back to "101" if the key is missing; the same string is parsed into the grant
			// amount and shown on the button.
			string unlockAllGemReward = Settings.getGameData("unlockAllGemsReward", "101");

			fullPurchaseGemsAmount = Int32.Parse(unlockAllGemReward);

			Text txtUnlockFull = unlockFull.transform.FindChild("txt-gems").GetComponent<Text>();
			txtUnlockFull.text = unlockAllGemReward;
		}
	}

	//
	// PUBLIC METHODS
	//
	public void UnlockLevelAndPlay()
	{
		// Level ids are 1-based, so level n is stored at index n-1.
		Registry.levelUnlocked[myLevelId-1] = 1;
		levelSelection.transform.FindDeepChild("map-chests").GetComponent<LevelsMapChests>().InitChests();
		
		SaveManager.SaveData();
		
		// keepMap is true so the map stays active for the unlock animation that follows.
		TogglePageVisibility(false, true);
		levelSelection.DisplayLevelUnlockedAndPlay(myLevelId);

		int k = 0;
		for (int fint = 100; k < fint; k++) {
			if (Registry.levelStars [k] < 10) {
				Registry.levelStars [k] = Mathf.Clamp (Registry.levelStars [k], 0, 99) + 10;
			}
		}

		SaveManager.SaveData();

		// Runs the map's Start again so it rebuilds with the new unlock and star data.
		levelSelection.Start();
	}
	
	public void ShowUnlockPage (int levelId)
	{
		// Before prices are wired, the page opens only if a cached price table exists; otherwise
		// the info popup is shown instead.
		if(!pricesLoaded) {
			if(Registry.productPrices == null || Registry.productPrices.Count <= 0) {
				GameObject panel = GameObject.Find("no-rv-info-popup");
				panel.GetComponent<AlbumPopUpUI>().ShowPopUp(unlockFull.transform.position,-1, false, true);
				return;
			}
		}
		
		myLevelId = levelId;
		InitUnlockEventObject();
		unlockEvents.PopupOpened(levelId.ToString());
		
		FlurryStats.Instance.LogEvent("Levels", "Start_Locked_Level", myLevelId.ToString(), false);

		lvlNo.text = myLevelId.ToString();

		// Per-level strawberry price from settings, defaulting to "500".
		priceUnlockWithStrawberries.text = Settings.getGameData("strawberriesToUnlockLevel_" + myLevelId, "500");

		// Removed again when the page closes, so the back button closes this page only while it is
		// open.
		BackButtonListener.OnBackPressed2 += TogglePageVisibility;

		TogglePageVisibility(true);

		// The video and strawberry options light up only when the previous level (index id-2) is
		// unlocked, so levelId must be at least 2.
		if (Registry.levelUnlocked [myLevelId - 2] == 1) {
			unlockVideoAdv.interactable = true;
			unlockStrawberries.interactable = true;

			unlockStrawberries.transform.FindChild ("price-ribbon").gameObject.SetActive (true);
			unlockStrawberries.transform.FindChild ("rays").GetComponent<Image> ().color = Color.white;
			unlockStrawberries.transform.FindChild ("shadow").GetComponent<Image> ().color = Color.white;
			unlockStrawberries.transform.FindChild ("strawberry").GetComponent<Image> ().color = Color.white;
			unlockStrawberries.transform.FindChild ("txt").GetComponent<Text> ().color = Color.white;

			unlockVideoAdv.transform.FindChild ("rays").GetComponent<Image> ().color = Color.white;
			unlockVideoAdv.transform.FindChild ("adv-icon").GetComponent<Image> ().color = Color.white;
			unlockVideoAdv.transform.FindChild ("txt").GetComponent<Text> ().color = Color.white;
		} else {
			Color color = Color.gray;
			color.a = 0.9019608f;
			unlockVideoAdv.interactable = false;
			unlockStrawberries.interactable = false;
			
			unlockVideoAdv.transform.FindChild ("rays").GetComponent<Image> ().color = color;
			unlockVideoAdv.transform.FindChild ("adv-icon").GetComponent<Image> ().color = color;
			unlockVideoAdv.transform.FindChild ("txt").GetComponent<Text> ().color = color;

			unlockStrawberries.transform.FindChild ("price-ribbon").gameObject.SetActive (false);
			unlockStrawberries.transform.FindChild ("rays").GetComponent<Image> ().color = color;
			unlockStrawberries.transform.FindChild ("shadow").GetComponent<Image> ().color = color;
			unlockStrawberries.transform.FindChild ("strawberry").GetComponent<Image> ().color = color;
			unlockStrawberries.transform.FindChild ("txt").GetComponent<Text> ().color = color;
		}

		CheckRV();
	}
	
	/// <summary>
	/// One-argument overload that matches the back-button delegate and always closes without
	/// keeping the map.
	/// </summary>
	void TogglePageVisibility(bool visible) { TogglePageVisibility(visible, false); }
	void TogglePageVisibility(bool visible, bool keepMap = false) {
		// Set other UI components to be toggled
		if(selectSceneUICntr) {
			selectSceneUICntr.ToogleFunctionPushUI(visible);
		}

		// One parameter set is reused, with NewProp replacing the tweened property each time
		// before it is passed to HOTween.To.
		TweenParms parms = new TweenParms();

		if(visible == false)
		{
			// Closing unsubscribes every handler added on open, so purchases or ad results after
			// the page closes do not reach it.
			PSDKRewardedAds.AdDidClose -= HandleRwardedAdDidClose;
			StoreService.OnUnlockAll -= HandleOnUnlockAll;
			StoreService.OnPurchaseDone -= HandleOnPurchaseDone;
			BackButtonListener.OnBackPressed2 -= TogglePageVisibility;

			tweenScaleIn.enabled = false;
			tweenScaleOut.enabled = true;
			tweenScaleOut.Reset();

			Color color = Color.black;
			color.a = 0;
			parms.NewProp("color", color);
			parms.OnComplete(() => {
				blackBg.enabled = false;

				if(blackBg2) {
					blackBg2.enabled = false;
				}
			});

			if(blackBg2) {
				HOTween.To(blackBg2, 0.25f, parms);
			}

			HOTween.To(blackBg, 0.25f, parms);

			// The panel slides back to where it opened from, taking 0.2 seconds longer than the
			// scale-out tween.
			parms.NewProp("localPosition", panelStartPst);
			parms.OnComplete(() => {
				unlockPageMainPanel.SetActive(false);

				// With no scene-select controller, closing also hides the map unless keepMap asks
				// to keep it.
				if(!selectSceneUICntr && !keepMap) {
					levelSelection.gameObject.SetActive(false);
				}
			});
			HOTween.To(unlockPageMainPanel.transform, tweenScaleOut.duration + 0.2f, parms);


		}
		else if(visible == true)
		{
			if(Registry.pilnas == "taip") {
				unlockFull.gameObject.SetActive(false);
			}

			PSDKRewardedAds.AdDidClose += HandleRwardedAdDidClose;
			StoreService.OnUnlockAll += HandleOnUnlockAll;
			StoreService.OnPurchaseDone += HandleOnPurchaseDone;

			unlockPageMainPanel.SetActive(true);

			tweenScaleOut.enabled = false;
			tweenScaleIn.enabled = true;
			tweenScaleIn.Reset();

			blackBg.enabled = true;
			// Starts the dimmer fully transparent so it fades in to the target alpha.
			Color transparentColor = blackBg.color;
			transparentColor.a = 0;
			blackBg.color = transparentColor;

			Color color = Color.black;
			color.a = .7019608f;
			parms.NewProp("color", color);
			HOTween.To(blackBg, 0.25f, parms);

			// The second dimmer is faded in only if it is not already showing.
			if (blackBg2 && !blackBg2.enabled) {
				color.a = .7019608f;
				parms.NewProp("color", color);

				blackBg2.enabled = true;
				blackBg2.color = transparentColor;
				HOTween.To(blackBg2, 0.25f, parms);
			}


			if(selectSceneUICntr) {
				GameObject levelNode = GameObject.Find("lvl" + myLevelId);
				RectTransform rectTransform = selectSceneUICntr.transform.GetComponent<RectTransform>();

				Vector2 pos = Camera.main.WorldToViewportPoint(levelNode.transform.position);

				// Converts the level node's viewport position (0 to 1) into coordinates centred on
				// the canvas. For example, with x = 0.75 and width 1000, the result is 750 - 500 =
				// 250.
				Vector2 screenPos = new Vector2(((pos.x * rectTransform.sizeDelta.x) - (rectTransform.sizeDelta.x * 0.5f)),
				                                ((pos.y * rectTransform.sizeDelta.y) - (rectTransform.sizeDelta.y * 0.5f)));

				unlockPageMainPanel.GetComponent<RectTransform>().anchoredPosition = screenPos;
			}

			// Recorded after the optional move so the close tween returns to the level node.
			panelStartPst = unlockPageMainPanel.transform.localPosition;

			parms.NewProp("localPosition", panelDestinationPst);
			HOTween.To(unlockPageMainPanel.transform, 
			           tweenScaleIn.duration, 
			           parms);
		}
	}

	void OnEnable()
	{
	}

	void OnDisable()
	{
		// Removes the claimed dimmer's Image component only while its canvas has other children.
		if(blackBg2 && blackBg2.transform.parent.childCount > 1) {
			Destroy(blackBg2);
		}
	}
}
