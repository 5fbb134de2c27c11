/*
 * Runs the out-of-lives popup. The static Show opens or closes it, and Update animates the panel
 * scale and backdrop fade. While the popup is visible, Update also refreshes the lives count,
 * countdown and diamond price from LivesController. The popup offers one life for a rewarded
 * video, a full refill for diamonds, or the full-game purchase, and logs each step to analytics.
 * Start must have run in the current scene, because Show and the handlers use the static dialog
 * object that FindGUIButtons locates. A callback set with SetDelegate is cleared after use; except
 * in the diamond refill, it runs only outside the "select" scene.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale.Plugins.PSDK;

public class LivesDialog : MonoBehaviour {
	/// <summary>
	/// Placement name passed to the rewarded ad and matched in EndOfRV, so only this popup's video
	/// grants a life.
	/// </summary>
	string m_RVRewardLocation = "GetHealthDialog";

	/// <summary>
	/// m_Fading keeps UpdateFade running until scale and alpha reach their targets, and m_Open
	/// picks those targets.
	/// </summary>
	static bool m_Fading;
	static bool m_Open;
	static bool m_ButtonsFound;

	/// <summary>
	/// A value of -1 marks the counter as not yet read. The getter loads it from PlayerPrefs once,
	/// and the setter writes through only when the value changes.
	/// </summary>
	static int showCounterMemory = -1;
	static int showCounter{
		get {
			if(showCounterMemory == -1){
				showCounterMemory = PlayerPrefs.GetInt("showCounterMemory", 0);
			}
			return showCounterMemory;
		} set {
			if(showCounterMemory != value){
				showCounterMemory = value;
				PlayerPrefs.SetInt("showCounterMemory", showCounterMemory);
			}
		}
	}

	/// <summary>
	/// Callback run after a refill or a finished close. SetDelegate sets it, and it is cleared
	/// after one use.
	/// </summary>
	static EndDelegate m_Delegate;

	static GameObject m_Canvas;
	public static GameObject m_Dialog;
	Transform m_DialogPanel;
	Image m_Fader;
	Button m_RVButton;
	Button m_DiamondsButton;
	Button m_FullGame;
	Text m_Timeleft;
	Text m_CurrentHealth;
	Text m_DiamondsPrice;
	Text m_MaxHealth;

	/// <summary>
	/// A value of -1 means no level was passed, so analytics fall back to Registry.currentLevel.
	/// </summary>
	public static int m_LevelId = -1;
	
	public static void Show(bool value, int levelId = -1)
	{
		m_Open = value;
		// Show only sets the target and starts the animation. When closing, the object stays
		// active until UpdateFade finishes.
		m_Fading = true;

		if(value == false){
			// Closing restores normal time scale and clears LevelSelection's pending coroutine.
			Time.timeScale = 1.0f;
			GameObject.FindObjectOfType<LevelSelection>().levelCoroutine = null;
			
			m_LevelId = -1;

			// Removing a delegate that is not subscribed does nothing, so closing twice is
			// harmless.
			BackButtonListener.OnBackPressed -= CloseAndGoToMenu;
		} else {
			// While the popup is open, the back button closes it and, outside "select", loads the
			// menu.
			BackButtonListener.OnBackPressed += CloseAndGoToMenu;
			// The count persists across sessions and is reported as how many times the user has
			// reached this popup.
			showCounter++;

			// When Registry.pilnas is "taip", the full-game button is hidden.
			if (Registry.pilnas == "taip"){
				m_Dialog.transform.Find("Dialog/ButtonFULL").gameObject.SetActive(false);
			}

			FlurryStats.Instance.LogEvent("Out_of_Lives_PopUp", "Level",  levelId == -1 ? Registry.currentLevel.ToString() : levelId.ToString(), false);
			FlurryStats.Instance.LogEvent("Out_of_Lives_PopUp", "Num_of_times_reached_by_User",  showCounter.ToString(), false);

			m_Dialog.SetActive(true);
			
			if(levelId != -1){
				m_LevelId = levelId;
			}
			
			FlurryStats.Instance.LogEvent("Levels", "Level_out_of_Lives",  levelId == -1 ? Registry.currentLevel.ToString() : levelId.ToString(), false);
			
			// Outside the "select" scene, the hosting Canvas component is enabled so the popup is
			// drawn.
			if(Application.loadedLevelName != "select"){
				m_Canvas.GetComponent<Canvas>().enabled = true;
			}
			
			// Ad readiness is checked on each open. It decides between the live video button and
			// its disabled variant, and which impression event is logged.
			bool rvAvailable = PSDKSetup.Instance.RewardedAds.IsAdReady();
			if(rvAvailable){
				FlurryStats.Instance.LogEvent("Videos_Impressions", "Video_Impressions", "Out_of_Lives_PopUP_Level_"+(levelId == -1 ? Registry.currentLevel.ToString() : levelId.ToString()), false);
			} else {
				FlurryStats.Instance.LogEvent("Videos_Not_Available_Impressions", "Videos_Not_Available_Impressions", "Out_of_Lives_PopUP_Level_"+(levelId == -1 ? Registry.currentLevel.ToString() : levelId.ToString()), false);
			}
			
			m_Dialog.transform.Find("Dialog/ButtonRV").gameObject.SetActive(rvAvailable);
			m_Dialog.transform.Find("Dialog/RV").gameObject.SetActive(rvAvailable);
			m_Dialog.transform.Find("Dialog/ButtonRVDisabled").gameObject.SetActive(!rvAvailable);
		}
	}

	static void CloseAndGoToMenu() {
		// Outside "select", this also loads the menu, without the interstitial that the Exit
		// button shows.
		Show(false);
		if(Application.loadedLevelName != "select") {
			Registry.scene.GetComponent<BaseScene>().LoadMenu();
		}
	}

	public static void SetDelegate(EndDelegate del)
	{
		m_Delegate = del;
	}
	
	// Use this for initialization
	void Start () {
		// Static fields outlive scene loads, so they are reset here before this scene's objects
		// are looked up.
		m_LevelId = -1;
		m_ButtonsFound = false;
		FindGUIButtons();
		// Starts hidden; Show(true) activates it.
		m_Dialog.SetActive(false);
		if(Application.loadedLevelName != "select"){
			gameObject.AddComponent<FailDialog>();
		}
	}

	void OnEnable () {
		// The background handler is attached only outside "select" and "intro". OnDisable removes
		// it every time, which does nothing if it was never added.
		if (Application.loadedLevelName != "select" && Application.loadedLevelName != "intro") {
			TabTale.Plugins.PSDK.PsdkEventSystem.onAppPaused += OnApplicationBackground;
		}
	}
	
	void OnDisable () {
		TabTale.Plugins.PSDK.PsdkEventSystem.onAppPaused -= OnApplicationBackground;
	}

	void OnApplicationBackground() {
		Debug.Log("OnApplicationBackground ShopScene.noMoreAppBgEvents: "+ShopScene.noMoreAppBgEvents + " m_Dialog.activeSelf"+m_Dialog.activeSelf);
		// Logs a single App_Closed event while the popup is showing. ShopScene.noMoreAppBgEvents
		// then blocks further ones.
		if (m_Dialog.activeSelf && !ShopScene.noMoreAppBgEvents) {
			Debug.Log("OnEnable OnApplicationBackground");
			FlurryStats.Instance.LogEvent("App_Closed", "Out_of_Lives_Popup_Level", (m_LevelId == -1 ? Registry.currentLevel.ToString() : m_LevelId.ToString()), false);
			ShopScene.noMoreAppBgEvents = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(m_Fading){
			UpdateFade();
		}
		// Labels refresh every frame while the dialog is active, including during the fade-out.
		if(m_Dialog.activeSelf){
			UpdatePrice();
			UpdateTime();
		}
	}
	
	void FindGUIButtons()
	{
		// The popup sits under "Canvas" in "select" and under "CanvasCardAlbumInLevels" elsewhere.
		// If the object is missing, the next line throws.
		if(Application.loadedLevelName == "select"){
			m_Canvas = GameObject.Find("Canvas");
		} else {
			m_Canvas = GameObject.Find("CanvasCardAlbumInLevels");
		}
		m_Dialog = m_Canvas.transform.Find("LivesDialog").gameObject;
		m_RVButton = m_Dialog.transform.Find("Dialog/ButtonRV").GetComponent<Button>();
		m_DiamondsButton = m_Dialog.transform.Find("Dialog/ButtonDIAMONDS").GetComponent<Button>();
		m_FullGame = m_Dialog.transform.Find("Dialog/ButtonFULL").GetComponent<Button>();
		// Each button's listeners are cleared before a new one is added, so running this again
		// never stacks handlers.
		m_RVButton.onClick.RemoveAllListeners();
		m_RVButton.onClick.AddListener(delegate {
			WatchRV();
		});
		m_DiamondsButton.onClick.RemoveAllListeners();
		m_DiamondsButton.onClick.AddListener(delegate {
			PayDiamonds();
		});

		m_FullGame.onClick.RemoveAllListeners();
		// The button gets a purchase handler, gem text, price and pulse animation only while the
		// full game is not owned; otherwise it is hidden.
		if (Registry.pilnas != "taip"){

			m_FullGame.onClick.AddListener(delegate {
				BuyGame();
			});

			m_FullGame.transform.FindChild("txt-gems").GetComponent<Text>().text = Settings.getGameData("unlockAllGemsReward", "101");

			// The price label is filled only once store prices have loaded; otherwise it keeps its
			// current text.
			if(Registry.productPrices != null && Registry.productPrices.Count > 0){
				m_FullGame.transform.FindChild("price-ribbon/txt-price").GetComponent<Text>().text = Registry.productPrices["com.tabtale.ponyexplorer.fullversion"];
			}

			//ANIMATION
			if( m_FullGame.GetComponent<TweenScale> () == null ){
				// The tween is added once, and later runs reconfigure the same component.
				m_FullGame.gameObject.AddComponent<TweenScale>();
			}
			TweenScale animscale = m_FullGame.GetComponent<TweenScale>();
			animscale.from = Vector3.one * 1.5f;
			animscale.duration = 0.81f;
			animscale.from = Vector3.one * MinistorePageUI.unlockFullBtnAnimScaleFrom;
			animscale.to = Vector3.one * MinistorePageUI.ulockFullBtnAnimScaleTo;
			animscale.method = MinistorePageUI.ulockFullBtnAnimMethod;
			animscale.style = MinistorePageUI.ulockFullBtnAnimStyle;
			animscale.enabled = true;

		}else{
			m_FullGame.gameObject.SetActive(false);
		}

		m_CurrentHealth = m_Dialog.transform.Find("Dialog/Lives/LivesLeft").GetComponent<Text>();
		m_Timeleft = m_Dialog.transform.Find("Dialog/Timeleft").GetComponent<Text>();
		m_DiamondsPrice = m_Dialog.transform.Find("Dialog/DIAMONDS/Price").GetComponent<Text>();
		m_MaxHealth = m_DiamondsButton.transform.Find("Lives").GetComponent<Text>();

		Button exit = m_Dialog.transform.Find("Dialog/Exit").GetComponent<Button>();
		exit.onClick.RemoveAllListeners();
		// Exit logs the click and closes the popup. In game scenes it also loads the menu and
		// shows an interstitial unless "adsRemoved" is nonzero.
		exit.onClick.AddListener(delegate {
			FlurryStats.Instance.LogEvent("Out_of_Lives_PopUp", "Clicks", "Close", false);
			Show(false);
			if(Application.loadedLevelName != "select"){
				Registry.scene.GetComponent<BaseScene>().LoadMenu();
				if (PlayerPrefs.GetInt("adsRemoved", 0) == 0){
					PSDKSetup.Instance.PSDKAdmob.ShowInterstitialSceneTransition();
				}
			}
		});

		m_DialogPanel = m_Dialog.transform.Find("Dialog");
		// The panel starts at scale zero and the backdrop fully transparent, so the first open
		// grows from nothing.
		m_DialogPanel.localScale = Vector3.zero;
		m_Fader = m_Dialog.transform.Find("black-bg").GetComponent<Image>();
		m_Fader.color = new Color(0, 0, 0, 0);
		m_ButtonsFound = true;
	}

	void UpdateFade()
	{
		// Both values move at 4 units per second. When opening, the panel reaches scale 1 in 0.25
		// s and the backdrop reaches alpha 0.7 in 0.175 s.
		Vector3 targetScale = Vector3.zero;
		float targetFade = 0;
		if(m_Open){
			targetScale = Vector3.one;
			targetFade = 0.7f;
		} else {
			targetScale = Vector3.zero;
			targetFade = 0.0f;
		}
		m_DialogPanel.localScale = Vector3.MoveTowards(m_DialogPanel.localScale, targetScale, Time.deltaTime * 4);
		Color targetColor = m_Fader.color;
		targetColor.a = Mathf.MoveTowards(targetColor.a, targetFade, Time.deltaTime * 4);
		m_Fader.color = targetColor;

		// The exact comparison works because MoveTowards returns the target itself once it is
		// within one step.
		if(m_Fader.color.a == targetFade && m_DialogPanel.localScale == targetScale){
			// Only a finished close runs the pending callback and deactivates the dialog. In
			// "select" the callback is skipped but still cleared.
			if(m_Open == false){
				if(m_Delegate != null){
					if(Application.loadedLevelName != "select"){
						m_Delegate();
						Debug.Log("DOING m_Delegate");
					}
					m_Delegate = null;
				}
				m_Dialog.SetActive(false);
			}

			m_Fading = false;
		}
	}

	void UpdateTime()
	{
		m_CurrentHealth.text = LivesController.GetHealthCount().ToString();
		// Uses the clamped countdown so a due life shows "0:00" rather than negative parts.
		m_Timeleft.text = "New life in \n"+LivesController.GetTimeLeftClamped();
	}

	void UpdatePrice()
	{
		m_DiamondsPrice.text = LivesController.GetFullHealthPrice().ToString();
	}

	void WatchRV()
	{
		FlurryStats.Instance.LogEvent("Videos_Watch", "Videos_Available_Clicks", "Out_of_Lives_PopUP_Level_"+(m_LevelId == -1 ? Registry.currentLevel.ToString() : m_LevelId.ToString()), false);
		FlurryStats.Instance.LogEvent("Out_of_Lives_PopUp", "Clicks", "Life_For_RV", false);
		PSDKSetup.Instance.RewardedAds.Show(m_RVRewardLocation);
		// The close handler is removed only on a rewarded close for this location. A skipped video
		// leaves it attached, so it is removed here before being added again.
		PSDKRewardedAds.AdDidClose -= EndOfRV;
		PSDKRewardedAds.AdDidClose += EndOfRV;
	}

	void EndOfRV(string location, bool shouldReward){
		// Only a rewarded close for this placement grants the life.
		if(location == m_RVRewardLocation && shouldReward){
			FlurryStats.Instance.LogEvent("Video_Completed_Watch", "Video_Completed_Watch", "Out_of_Lives_PopUP_Level_"+(m_LevelId == -1 ? Registry.currentLevel.ToString() : m_LevelId.ToString()), false);
			LivesController.Celebrate();
			// Grants one life per video, unlike the full refill bought with diamonds.
			LivesController.IncreaseHealth();
			PSDKRewardedAds.AdDidClose -= EndOfRV;
			// The callback runs before Show(false) closes the popup.
			if(m_Delegate != null){
				if(Application.loadedLevelName != "select"){
					Debug.Log("DOING m_Delegate");
					m_Delegate();
				} else {
					Debug.Log("NOT DOING m_Delegate, SELECT SCENE");
				}
				m_Delegate = null;
			}
			Show(false);
			Sounds._Instance.PlayHappydAudio();
		}
	}

	void PayDiamonds()
	{
		FlurryStats.Instance.LogEvent("Out_of_Lives_PopUp", "Clicks", "Restore_All_Lives", false);
		
		// Example: with a price of 50, 60 gems leaves 10 and refills all lives, while 40 gems
		// opens the ministore instead.
		if(Registry.totalGems >= LivesController.GetFullHealthPrice()){
			Registry.totalGems -= LivesController.GetFullHealthPrice();
			GameObject goCounter = GameObject.Find("gems-lbl");
			if (goCounter){
				goCounter.GetComponent<MenuElementController>().Awake();
			}
			LivesController.Celebrate();
			LivesController.SetFullHealth();
			Show(false);
			// Here the callback runs in every scene, including "select".
			if(m_Delegate != null){
				Debug.Log("DOING m_Delegate");
				m_Delegate();
				m_Delegate = null;
			}
		} else {
			MinistorePageUI ministore = GameObject.Find("ministore-page2").GetComponent<MinistorePageUI>();
			if(Application.loadedLevelName != "select"){
				ministore.transform.parent.GetComponent<Canvas>().enabled = true;
			}
			// Closing the ministore reopens this popup, so the player comes back here.
			ministore.SetOnExitDelegate(delegate {
				Show(true);
			});
			
			ministore.ShowPopUp();
			Show(false);
		}
	}

	void BuyGame()
	{
		FlurryStats.Instance.LogEvent("Out_of_Lives_PopUp", "Clicks", "Full_Version", false);
		
		// The purchase starts only with a network connection and loaded product prices; otherwise
		// an info popup is shown at the button's position.
		if(Application.internetReachability != NetworkReachability.NotReachable && Registry.productPrices != null){
			StoreService.OnUnlockAll += EndOfPurchase;
			StoreService.GetInstance().purchaseProduct(StoreService.GetProduct("UNLOCK_ALL"));
		} else {
			AlbumPopUpUI popNoRVInfo = GameObject.Find("no-rv-info-popup").GetComponent<AlbumPopUpUI>();
			popNoRVInfo.ShowPopUp(m_FullGame.transform.position, -1, false, true);
		}
	}

	/// <summary>
	/// Handler for StoreService.OnUnlockAll. It does nothing when Registry.pilnas is already
	/// "taip".
	/// </summary>
	void EndOfPurchase(bool isNewPurchase = true){
			Debug.Log("EndOfPurchase, buvo pilnas: "+Registry.pilnas);
			if(Registry.pilnas != "taip") {

				// Gems are granted only for a new purchase. When the "gems-lbl" counter exists it
				// is given the amount to add over 0.5 s; otherwise the total is raised directly.
				if(isNewPurchase){
					int gemsToAdd = int.Parse(Settings.getGameData("unlockAllGemsReward", "101"));
					GameObject goCounter = GameObject.Find("gems-lbl");
					if (goCounter){
						
						goCounter.GetComponent<MenuElementController>().AddToCounterInTime(gemsToAdd, 0.5f, true);
					} else {
						
						Registry.totalGems += gemsToAdd;
					}
				}
				
				
				
				Sounds._Instance.PlayWheelParticlesAudio();

				GameObject shop = GameObject.Find("ShopController");
				if (shop) {
					shop.GetComponent<DressUpCategoriesRemake>().BuyFull();
				}
				
				if(LevelSelection.instance){
					LevelSelection.instance.transform.FindDeepChild("map-chests").GetComponent<LevelsMapChests>().InitChests();
				}
				
				// Marks every level in Registry.levelUnlocked as unlocked.
				int	mxMa =Registry.levelUnlocked.Length;
				for (int mAM =				0; mAM <		mxMa; ++mAM) {
					Registry.levelUnlocked[mAM] = 1;
				}
				
				int mapMax =0;
				int mapInt =0;
				for (int mapIndex =		mapInt; mapIndex < mapMax; mapIndex++) {
					
					if(Registry.levelStars[mapIndex] <10){
						Registry.levelStars[mapIndex] = Mathf.Clamp(Registry.levelStars[mapIndex],0,99)+10;
					}
				}
				
				Show(false);
				
				// Once the flag is "taip", any later call stops at the check above without
				// granting gems again.
				Registry.pilnas="taip";
				StoreService.OnUnlockAll -= EndOfPurchase;
				SaveManager.SaveData();
				
				if (LevelSelection.instance){
					
					LevelSelection.instance.Start();
				} 
				
				
				
				if(FailDialog.m_Dialog){
					FailDialog.m_Dialog.transform.Find("Dialog/Counter").gameObject.SetActive(false);
					FailDialog.m_Dialog.transform.Find("Dialog/Lives").gameObject.SetActive(false);
					FailDialog.m_Dialog.transform.Find("Dialog/Broken").gameObject.SetActive(false);
				}
			}
		}
}
