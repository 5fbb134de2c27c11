/*
 * Runs a gem store popup: four gem-pack buttons that either start a store purchase or play a
 * rewarded video, plus remove-ads, restore-purchases and unlock-full-game buttons. In the intro
 * scene, button wiring waits until the game-data plist has loaded, and sometimes until product
 * prices have too; other scenes wire buttons at once. Pack amounts, discounts and ribbons come
 * from Settings game data, and prices come from Registry.productPrices. StoreService events,
 * rewarded-ad callbacks and the unlock-all flow all add gems or unlock content, then close the
 * page through TogglePageVisibility. TogglePageVisibility fades the dark overlays and tweens the
 * panel in or out.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Vectrosity;
using UnityEngine.UI;

public class MinistorePageUI : MonoBehaviour {
	/// <summary>
	/// blackBg2 is not kept from the inspector value: Awake replaces it with the first inactive
	/// child of a shared "CanvasBlackBg" canvas, so it can be null when that canvas is absent.
	/// </summary>
	public Image blackBg, blackBg2;
	public GameObject 	ministorePageMainPanel;
	public Button 		closeBtn;
	public Button 		shop5Btn, shop10Btn, shop25Btn, shop50Btn, removeAdsBtn, storeBtn;
	public Button 		restorePurchases, unlockFull;
	public SelectSceneUI 	selectSceneUICntr;

	public ShopPageUI		shopPageUI;
	
	public Sprite			btnBgLight;

	/// <summary>
	/// Called after gems are granted by AddGemsButton or after the full unlock completes; the exit
	/// delegate is called each time the page hides.
	/// </summary>
	public OnPurchase 	m_OnPurchaseDelegate;
	public OnPurchase 	m_OnExitDelegate;
	
	/// <summary>
	/// True from the moment the page starts opening until the hide fade of the overlay finishes;
	/// shared by every instance.
	/// </summary>
	public static bool popupEnabled;

	
	/// <summary>
	/// Where the panel sits when fully open, captured from its layout position in Awake before the
	/// panel is deactivated.
	/// </summary>
	Vector3 			panelDestinationPst;
	/// <summary>
	/// Where the panel starts its open tween and returns to on close; ShowPopUp() passes
	/// Vector3.zero.
	/// </summary>
	Vector3 			panelStartPst;
	
	/// <summary>
	/// tweenScaleIn is the first TweenScale on the main panel and tweenScaleOut the second, so the
	/// panel needs at least two.
	/// </summary>
	TweenScale 			tweenScaleIn, tweenScaleOut;
	
	static Dictionary<string, int> ik;
	
	private Text m_panelGemsCounter;
	
	UnlockEvents unlockEvents;
	
	/// <summary>
	/// Starts true for non-intro scenes; Awake overwrites it from Settings.plistLoaded in the intro
	/// scene, where it can be false until OnPlistLoaded runs.
	/// </summary>
	bool plistLoaded = true;
	
	
	/// <summary>
	/// Set in Awake, so it points at the most recently awakened instance.
	/// </summary>
	public static MinistorePageUI instance;
	
	/// <summary>
	/// These four statics shape the pulse on the unlock-full-game button each time the page opens:
	/// 0.87 to 0.9 scale, ping-pong, ease-out.
	/// </summary>
	public static UITweener.Style ulockFullBtnAnimStyle = UITweener.Style.PingPong;
	public static UITweener.Method ulockFullBtnAnimMethod = UITweener.Method.EaseOut;
	public static float unlockFullBtnAnimScaleFrom = 0.87f;
	public static float ulockFullBtnAnimScaleTo = 0.9f;
	
	
	void OnEnable()
	{
		// OnUnlockAll is not subscribed here; TogglePageVisibility(true) adds it only while the
		// page is open.
		PSDKRewardedAds.AdDidClose += HandleRwardedAdDidClose;
		StoreService.OnPurchaseDone += HandleOnPurchaseDone;
		// Removing before adding keeps a single HandleOnUnlockGems subscription even if OnEnable
		// runs again without OnDisable.
		StoreService.OnUnlockGems 	-= HandleOnUnlockGems;
		StoreService.OnUnlockGems 	+= HandleOnUnlockGems;
	}
	
	void OnDisable()
	{
		PSDKRewardedAds.AdDidClose -= HandleRwardedAdDidClose;
		StoreService.OnUnlockAll 	-= HandleOnUnlockAll;
		StoreService.OnPurchaseDone -= HandleOnPurchaseDone;
		StoreService.OnUnlockGems 	-= HandleOnUnlockGems;
		
		// blackBg2 is destroyed only when its overlay canvas has more than one child.
		if(blackBg2 && blackBg2.transform.parent.childCount > 1)
		{
			Destroy(blackBg2);
		}
	}
	
	/// <summary>
	/// The location string must match the one passed to RewardedAds.Show by the pack buttons;
	/// unknown locations or unrewarded closes grant nothing.
	/// </summary>
	private void HandleRwardedAdDidClose(string location, bool shouldReward)
	{
		// Only the four ministore locations reward gems here.
		if(shouldReward && (location == "ministoreGems5" || location == "ministoreGems10" || location == "ministoreGems25" || location == "ministoreGems50"))
		{
			Sounds._Instance.PlayHappydAudio();
			int count = 0;
			FlurryStats.Instance.LogEvent("Video_Completed_Watch", "Video_Completed_Watch", "Store_RV_Button");
			
			switch(location)
			{
			case "ministoreGems5":
				// Amounts come from game data, with defaults 6, 10, 26 and 50; a non-numeric value
				// makes int.Parse throw before any gems are added.
				count = int.Parse(Settings.getGameData("ministoreCrystalsAmount1", "6"));
				
				break;
			case "ministoreGems10":
				count = int.Parse(Settings.getGameData("ministoreCrystalsAmount2", "10"));
				break;
			case "ministoreGems25":
				count = int.Parse(Settings.getGameData("ministoreCrystalsAmount3", "26"));
				break;
			case "ministoreGems50":
				count = int.Parse(Settings.getGameData("ministoreCrystalsAmount4", "50"));
				break;
			}
			
			// AddGemsButton also closes the page and fires the purchase delegate.
			AddGemsButton(count);
		}
	}
	
	#region Purchase Event Handlers
	private void HandleOnPurchaseDone()
	{
		Debug.Log("HandleOnPurchaseDone Registry.totalGems: " + Registry.totalGems );
		// Only hides the page; gems for pack purchases arrive separately through OnUnlockGems.
		TogglePageVisibility(false);
	}
	
	private void HandleOnUnlockGems(int gems)
	{
		Debug.Log("HandleOnUnlockGems gems:" + gems + " totalGems" + Registry.totalGems.ToString());
		
		AddGemsButton(gems);
	}
	#endregion
	
	/// <summary>
	/// Runs when Settings reports the plist loaded; it was subscribed only in the intro scene,
	/// while the flag was still false.
	/// </summary>
	void OnPlistLoaded()
	{
		Debug.Log("11ONB");
		// Guards against running twice once the flag is already set.
		if(plistLoaded == true)
		{
			return;
		}
		
		Settings.onPlistLoaded -= OnPlistLoaded;
		plistLoaded = true;
		// Wires buttons now if prices are in; otherwise it retries after 2 seconds by method name,
		// so renaming OnLoadedPlistAndPrices would silently break the retry.
		if(pricesLoaded == true)
		{
			OnLoadedPlistAndPrices ();
		}
		else
		{
			Invoke("OnLoadedPlistAndPrices", 2f);
		}
	}
	
	/// <summary>
	/// SetPrices runs on every price notification, before the guard, so later price updates still
	/// refresh the labels.
	/// </summary>
	void OnPricesLoaded()
	{
		Debug.Log("11ONC");
		
		SetPrices();
		
		if(pricesLoaded == true)
		{
			return;
		}
		
		StoreService.OnGotPrices -= OnPricesLoaded;
		
		pricesLoaded = true;
		// Buttons are wired only once both sources are ready; if the plist is still missing,
		// OnPlistLoaded does this later.
		if(plistLoaded == true)
		{
			OnLoadedPlistAndPrices ();
		}
	}
	
	/// <summary>
	/// Each pack label is overwritten only when its button is not showing the video icon, so
	/// rewarded-video packs keep their "Free!" text from SetCrystalAmountsMostPopularSaleRibbons.
	/// </summary>
	void SetPrices()
	{
		bool rvEnabled = false;
		rvEnabled = ((shop5Btn.transform.FindChild("video-adv-icon").gameObject.activeSelf));
		
		// Each price needs a minimum dictionary size: at least 2 entries for the small pack, 3, 4
		// and 5 for the larger ones, more than 1 for remove-ads, more than 0 for the full version.
		if(!rvEnabled && Registry.productPrices != null && Registry.productPrices.Count >= 2)
		{
			shop5Btn.transform.FindChild ("price-rectangle/text-price").GetComponent<Text>().text = Registry.productPrices["com.tabtale.ponyexplorer.pile"];
		}
		
		rvEnabled = ((shop10Btn.transform.FindChild("video-adv-icon").gameObject.activeSelf));
		if(!rvEnabled && Registry.productPrices != null && Registry.productPrices.Count >= 3)
		{
			shop10Btn.transform.FindChild ("price-rectangle/text-price").GetComponent<Text>().text = Registry.productPrices["com.tabtale.ponyexplorer.bag"];
		}
		
		rvEnabled = ((shop25Btn.transform.FindChild("video-adv-icon").gameObject.activeSelf));
		if(!rvEnabled && Registry.productPrices != null && Registry.productPrices.Count >= 4)
		{
			shop25Btn.transform.FindChild ("price-rectangle/text-price").GetComponent<Text>().text =  Registry.productPrices["com.tabtale.ponyexplorer.chest"];
		}
		
		rvEnabled = ((shop50Btn.transform.FindChild("video-adv-icon").gameObject.activeSelf));
		if(!rvEnabled && Registry.productPrices != null && Registry.productPrices.Count >= 5)
		{
			shop50Btn.transform.FindChild ("price-rectangle/text-price").GetComponent<Text>().text =  Registry.productPrices["com.tabtale.ponyexplorer.mountain"];
		}
		
		if(Registry.productPrices != null && Registry.productPrices.Count > 1)
		{
			removeAdsBtn.transform.FindChild ("text-price" ).GetComponent<Text>().text = Registry.productPrices["com.tabtale.ponyexplorer.noads"];
		}
		
		if(Registry.productPrices != null && Registry.productPrices.Count > 0)
		{
			unlockFull.transform.FindChild ("price-ribbon/txt-price").GetComponent<Text>().text = Registry.productPrices["com.tabtale.ponyexplorer.fullversion"];
		}
	}
	
	bool pricesLoaded = false;
	
	/// <summary>
	/// Shared end point of both loading paths: wires all buttons, then applies the configured
	/// amounts, discounts and ribbons. It marks both flags loaded so ShowPopUp no longer shows the
	/// unavailable popup.
	/// </summary>
	private void OnLoadedPlistAndPrices()
	{
		InitBtnListeners();
		
		SetCrystalAmountsMostPopularSaleRibbons();
		
		plistLoaded = true;
		pricesLoaded = true;
	}
	
	
	void Awake () {
		// The "Reporter" child is switched on only in the intro scene when the "reporter-enabled"
		// PlayerPref is 1.
		if(Application.loadedLevelName == "intro" && PlayerPrefs.GetInt("reporter-enabled", 0) == 1)
		{
			transform.FindChild("Reporter").gameObject.SetActive(true);
		}
		
		blackBg.enabled = false;
		// Claims the first inactive child of the shared overlay canvas and activates it, so a
		// later search of the same kind skips it. If every child is active, counter stays 0 and
		// child 0 is reused; a canvas with no children makes GetChild throw.
		GameObject o = GameObject.Find("CanvasBlackBg");
		if(o)
		{
			int counter = 0;
			for(int i = 0; i < o.transform.childCount; i++)
			{
				if(!o.transform.GetChild(i).gameObject.activeSelf)
				{
					counter = i;
					break;
				}
			}
			
			Transform t = o.transform.GetChild(counter);
			blackBg2 = t.GetComponent<Image>();
			blackBg2.gameObject.SetActive(true);
		}
		
		popupEnabled = false;
		// Called for its side effect of making sure the store service instance exists before any
		// button uses it.
		StoreService.GetInstance();
		
		instance = this;
		// The destination is read from the panel's layout position before SetActive(false) hides
		// it.
		panelDestinationPst = ministorePageMainPanel.transform.localPosition;
		tweenScaleIn = ministorePageMainPanel.GetComponents<TweenScale>()[0];
		tweenScaleOut = ministorePageMainPanel.GetComponents<TweenScale>()[1];
		
		blackBg.enabled = false;
		ministorePageMainPanel.SetActive(false);
		// Intro scene: button wiring depends on loaded data. When the plist is ready it wires at
		// once; otherwise it waits for both the plist and the prices events.
		if(Application.loadedLevelName == "intro")
		{
			plistLoaded = Settings.plistLoaded;
			pricesLoaded = Registry.productPrices != null && Registry.productPrices.Count > 0;
			
			if(plistLoaded == true)
			{
				OnLoadedPlistAndPrices();
			}
			else
			{
				Settings.onPlistLoaded += OnPlistLoaded;
				
				StoreService.OnGotPrices 	+= OnPricesLoaded;
			}
		}
		else
		{
			// Other scenes assume data is already loaded; the ribbons are applied later, in Start.
			InitBtnListeners();
			plistLoaded = true;
			pricesLoaded = true;
		}
		
		
		// Requires a "title-gems-counter/gems-amount" Text under the main panel; AddGemsButton and
		// the open path keep it in sync with Registry.totalGems.
		m_panelGemsCounter = ministorePageMainPanel.transform.FindChild("title-gems-counter/gems-amount").GetComponent<Text>();
		m_panelGemsCounter.text = Registry.totalGems.ToString();
		
		// Falls back to a child lookup when the inspector left restorePurchases empty.
		if(!restorePurchases)
		{
			restorePurchases = ministorePageMainPanel.transform.FindChild("restore-purchases-btn").GetComponent<Button>();
		}
	}
	
	void Start()
	{
		// In the intro scene the ribbons were already applied by OnLoadedPlistAndPrices.
		if(Application.loadedLevelName != "intro")
		{
			SetCrystalAmountsMostPopularSaleRibbons();
		}
		
		CheckPurchases();
	}
	
	void CheckPurchases()
	{
		if(removeAdsBtn != null)
		{
			// The button is visible only while the "adsRemoved" PlayerPref is 0, which is also the
			// value when the key is missing.
			removeAdsBtn.gameObject.SetActive(PlayerPrefs.GetInt("adsRemoved", 0) == 0);
		}
	}
	
	
	
	
	/// <summary>
	/// Applies game-data values to the four pack buttons: amounts, discount badges, video icons,
	/// "most popular" and sale ribbons. The list keys hold 1-based button numbers.
	/// </summary>
	void SetCrystalAmountsMostPopularSaleRibbons()
	{
		string val1 = Settings.getGameData("ministoreCrystalsAmount1", "6");
		string val2 = Settings.getGameData("ministoreCrystalsAmount2", "10");
		string val3 = Settings.getGameData("ministoreCrystalsAmount3", "26");
		string val4 = Settings.getGameData("ministoreCrystalsAmount4", "50");
		string discounts = Settings.getGameData("ministoreBtnDiscounts", "0 25 33 50");
		string rvBtnsData = Settings.getGameData("ministoreRVBtnId", "1");
		
		
		shop5Btn.transform.	 FindChild("txt-amount").GetComponent<Text>().text =  val1;
		shop10Btn.transform. FindChild("txt-amount").GetComponent<Text>().text =  val2;
		shop25Btn.transform. FindChild("txt-amount").GetComponent<Text>().text =  val3;
		shop50Btn.transform. FindChild("txt-amount").GetComponent<Text>().text =  val4;
		
		
		// The discounts string must hold at least four space-separated entries, one per button in
		// order; with the default "0 25 33 50", button 1 gets no badge and button 2 shows "25".
		string[] discountArr = discounts.Split (new char[] { ' ' });
		
		List<int> intContentListMost = GetMeListOfIntFromString(Settings.getGameData("ministoreMostPopularBtnId", "2"));
		List<int> intContentListSale = GetMeListOfIntFromString(Settings.getGameData("ministoreSaleBtnId", "4"));
		List<int> intContentListRV = GetMeListOfIntFromString (rvBtnsData);
		
		
		Button[] arr = new Button[]{shop5Btn, shop10Btn, shop25Btn, shop50Btn};
		// i runs 1 to 4 so it matches the 1-based ids in the lists; arr[i-1] is the button.
		for (int i=1; i<5; i++) {
			
			// Even buttons (2 and 4) get the light background and lose their rays.
			if(i % 2 == 0)
			{
				(arr[i-1].transform.Find("btn-bg")).GetComponent<Image>().sprite = btnBgLight;
				(arr[i-1].transform.Find("rays")).gameObject.SetActive(false);
			}
			
			if (discountArr [i - 1] != "0") 
			{
				GameObject saleGO = (arr[i-1].transform.FindChild("500-off-sale")).gameObject;
				saleGO.SetActive (true);
				(saleGO.transform.FindChild("text-50%")).GetComponent<Text>().text = discountArr [i - 1];
			} 
			else 
			{
				(arr[i-1].transform.FindChild("500-off-sale")).gameObject.SetActive (false);
			}
			
			
			// Buttons listed as rewarded-video get the video icon and "Free!"; SetPrices and
			// InitBtnListeners read that icon to pick ad or purchase.
			if (intContentListRV.Contains(i)) 
			{
				(arr[i-1].transform.FindChild("video-adv-icon")).gameObject.SetActive (true);
				(arr[i-1].transform.FindChild("price-rectangle/text-price")).GetComponent<Text>().text = "Free!";
			} 
			else 
			{
				(arr[i-1].transform.FindChild("video-adv-icon")).gameObject.SetActive (false);
			}
			
			
			
			if (intContentListMost.Contains (i)) 
			{
				(arr[i-1].transform.Find("most-popular-green-ribbon")).gameObject.SetActive (true);
			}
			
			// A sale id turns the badge back on even when that button's discount is "0", keeping
			// whatever badge text is already there.
			if (intContentListSale.Contains (i)) 
			{	
				(arr[i-1].transform.Find("500-off-sale")).gameObject.SetActive (true);
				(arr[i-1].transform.Find("sale-yellow-ribbon")).gameObject.SetActive (true);
			}
		}
	}
	
	
	/// <summary>
	/// Strips spaces, then splits on commas: "1, 3" becomes "1,3" and then [1, 3]. Empty pieces are
	/// skipped, so "" yields an empty list. A non-numeric piece makes Int32.Parse throw.
	/// </summary>
	private List<int> GetMeListOfIntFromString(string myStringVal)
	{
		List<int> intContentsList = new List<int>();
		
		string[] content = myStringVal.Replace(" ", string.Empty).Split(new char[] { ',' });
		if (content.Length == 0) 
		{
			intContentsList.Add(System.Int32.Parse(myStringVal));
		} 
		else 
		{
			for (int i = 0; i < content.Length; i++) {
				if(content[i].Length > 0)
				{
					intContentsList.Add(System.Int32.Parse(content[i]));
				}
			}
		}
		
		return intContentsList;
	}
	
	
	public void SetOnPurchaseDelegate(OnPurchase del) { m_OnPurchaseDelegate = del; }
	public void SetOnExitDelegate(OnPurchase del) { m_OnExitDelegate = del; }
	
	
	
	/// <summary>
	/// Adds the gems to Registry.totalGems, updates both counters, closes the page and then
	/// notifies the purchase delegate; used for both store and rewarded-video grants.
	/// </summary>
	public void AddGemsButton (int count)
	{
		Registry.totalGems += count;
		
		m_panelGemsCounter.text = Registry.totalGems.ToString();
		GameObject o = GameObject.Find("gems-lbl");
		if(o != null)
		{
			// Re-running Awake on the "gems-lbl" controller makes it pick up the new total, when
			// that label exists in the scene.
			o.GetComponent<MenuElementController>().Awake();
		}
		
		TogglePageVisibility(false);
		
		if (m_OnPurchaseDelegate != null)
		{
			m_OnPurchaseDelegate();
		}
	}
	
	/// <summary>
	/// Can run more than once (intro path and other scenes), so each button clears its listeners
	/// before adding one. Price labels are refreshed here with the same size thresholds as
	/// SetPrices.
	/// </summary>
	void InitBtnListeners()
	{
		StoreService.GetInstance();
		
		closeBtn.onClick.RemoveAllListeners();
		// Closing logs a "Close" click after hiding the page.
		closeBtn.onClick.AddListener(() =>
			                             {
			TogglePageVisibility(false);
			FlurryStats.Instance.LogEvent("Gems_Stores", "Clicks", "Close");
		});
		
		
		
		bool rvEnabled = false;
		rvEnabled = ((shop5Btn.transform.FindChild("video-adv-icon").gameObject.activeSelf));
		if(!rvEnabled && Registry.productPrices != null && Registry.productPrices.Count >= 2)
		{
			shop5Btn.transform.FindChild ("price-rectangle/text-price").GetComponent<Text>().text = Registry.productPrices["com.tabtale.ponyexplorer.pile"];
		}
		
		
		shop5Btn.onClick.RemoveAllListeners();
		// Builds the analytics key from the visible badges, e.g. "Small_Pack" with a 25 badge and
		// the popular ribbon gives "Small_Pack_Sale%25_RibbonMostPopular". It then chooses a
		// purchase or a rewarded video by the video icon, and logs the key in every branch.
		shop5Btn.onClick.AddListener(() => {
			Transform trShop5Btn = shop5Btn.transform;
			Transform btn500OffSale = trShop5Btn.FindChild("500-off-sale");
			Transform foreverMostPopularRibbon = trShop5Btn.Find("most-popular-green-ribbon");
			Transform ribbonSaleOut = trShop5Btn.Find("sale-yellow-ribbon");
			string flurryLogKey = "Small_Pack";
			
			if(btn500OffSale && btn500OffSale.gameObject.activeSelf)
				flurryLogKey += "_Sale%" + btn500OffSale.FindChild("text-50%").GetComponent<Text>().text;
			
			
			if(foreverMostPopularRibbon && foreverMostPopularRibbon.gameObject.activeSelf)
				flurryLogKey += "_RibbonMostPopular";
			
			if(ribbonSaleOut && ribbonSaleOut.gameObject.activeSelf)
				flurryLogKey += "_RibbonSaleOut";
			
			
			if(!shop5Btn.transform.FindChild("video-adv-icon").gameObject.activeSelf)
			{
				// A product missing from StoreService just closes the page; without a network
				// connection, or before prices exist, it shows the info popup instead.
				if((StoreService.GetProduct("UNLOCK_GEMS_5")) != null){
					if(Application.internetReachability != NetworkReachability.NotReachable && Registry.productPrices != null)
					{
						StoreService.GetInstance().purchaseProduct(StoreService.GetProduct("UNLOCK_GEMS_5"));
					}
					else
					{
						
						GameObject.Find("no-rv-info-popup").GetComponent<AlbumPopUpUI>().ShowPopUp(shop5Btn.transform.position, -1, false, true);
						Debug.Log("no internet");
					}
				}else
				{
					TogglePageVisibility(false);
				}
			}
			else
			{
				flurryLogKey += "_RVForFree";
				
				// Shows the ad under "ministoreGems5", the location HandleRwardedAdDidClose maps
				// to the first amount.
				if(PSDKSetup.Instance.RewardedAds.IsAdReady())
				{
					FlurryStats.Instance.LogEvent("Videos_Watch", "Videos_Available_Clicks", "Store_RV_Button");
					
					PSDKSetup.Instance.RewardedAds.Show("ministoreGems5");
				}
				else if(!LevelSelection.debugModeRV)
				{
					Debug.Log("LevelSelection.debugModeRV: " + LevelSelection.debugModeRV);
					GameObject.Find("no-rv-info-popup").GetComponent<AlbumPopUpUI>().ShowPopUp(shop5Btn.transform.position, -1, false, false);
				}
				else
				{
					PSDKSetup.Instance.RewardedAds.Show("ministoreGems5");
				}
			}
			
			FlurryStats.Instance.LogEvent("Gems_Stores", "Clicks", flurryLogKey);
		});
		
		
		
		
		
		rvEnabled = ((shop10Btn.transform.FindChild("video-adv-icon").gameObject.activeSelf));
		if(!rvEnabled && Registry.productPrices != null && Registry.productPrices.Count >= 3)
		{
			shop10Btn.transform.FindChild ("price-rectangle/text-price").GetComponent<Text>().text = Registry.productPrices["com.tabtale.ponyexplorer.bag"];
		}
		
		
		shop10Btn.onClick.RemoveAllListeners();
		// Same flow as the small pack under "Medium_Pack", product "UNLOCK_GEMS_10" and ad
		// location "ministoreGems10"; its unavailable popups open at the small pack's position.
		shop10Btn.onClick.AddListener(() => {
			Transform trShop10Btn = shop10Btn.transform;
			Transform btn500OffSale = trShop10Btn.FindChild("500-off-sale");
			Transform foreverMostPopularRibbon = trShop10Btn.Find("most-popular-green-ribbon");
			Transform ribbonSaleOut = trShop10Btn.Find("sale-yellow-ribbon");
			string flurryLogKey = "Medium_Pack";
			
			if(btn500OffSale && btn500OffSale.gameObject.activeSelf)
				flurryLogKey += "_Sale%" + btn500OffSale.FindChild("text-50%").GetComponent<Text>().text;
			
			if(foreverMostPopularRibbon && foreverMostPopularRibbon.gameObject.activeSelf)
				flurryLogKey += "_RibbonMostPopular";
			
			if(ribbonSaleOut && ribbonSaleOut.gameObject.activeSelf)
				flurryLogKey += "_RibbonSaleOut";
			
			
			if(!trShop10Btn.FindChild("video-adv-icon").gameObject.activeSelf)
			{
				if((StoreService.GetProduct("UNLOCK_GEMS_10")) != null){
					Debug.Log("A");
					if(Application.internetReachability != NetworkReachability.NotReachable && Registry.productPrices != null)
					{
						StoreService.GetInstance().purchaseProduct(StoreService.GetProduct("UNLOCK_GEMS_10"));
					}
					else
					{
						GameObject.Find("no-rv-info-popup").GetComponent<AlbumPopUpUI>().ShowPopUp(shop5Btn.transform.position, -1, false, true);
					}
				}else
				{
					TogglePageVisibility(false);
				}
			}
			else
			{
				flurryLogKey += "_RVForFree";
				if(PSDKSetup.Instance.RewardedAds.IsAdReady())
				{
					FlurryStats.Instance.LogEvent("Videos_Watch", "Videos_Available_Clicks", "Store_RV_Button");
					
					PSDKSetup.Instance.RewardedAds.Show("ministoreGems10");
				}
				else
				{
					GameObject.Find("no-rv-info-popup").GetComponent<AlbumPopUpUI>().ShowPopUp(shop5Btn.transform.position, -1, false, false);
				}
			}
			
			FlurryStats.Instance.LogEvent("Gems_Stores", "Clicks", flurryLogKey);
		});
		
		
		
		
		
		rvEnabled = ((shop25Btn.transform.FindChild("video-adv-icon").gameObject.activeSelf));
		if(!rvEnabled && Registry.productPrices != null && Registry.productPrices.Count >= 4)
		{
			shop25Btn.transform.FindChild ("price-rectangle/text-price").GetComponent<Text>().text =  Registry.productPrices["com.tabtale.ponyexplorer.chest"];
		}
		
		
		
		shop25Btn.onClick.RemoveAllListeners();
		// Same flow under "Big_Pack", product "UNLOCK_GEMS_25" and ad location "ministoreGems25";
		// popups open at the small pack's position.
		shop25Btn.onClick.AddListener(() => {
			Transform trShop25Btn = shop25Btn.transform;
			Transform btn500OffSale = trShop25Btn.FindChild("500-off-sale");
			Transform foreverMostPopularRibbon = trShop25Btn.Find("most-popular-green-ribbon");
			Transform ribbonSaleOut = trShop25Btn.Find("sale-yellow-ribbon");
			string flurryLogKey = "Big_Pack";
			
			if(btn500OffSale && btn500OffSale.gameObject.activeSelf)
				flurryLogKey += "_Sale%" + btn500OffSale.FindChild("text-50%").GetComponent<Text>().text;
			
			if(foreverMostPopularRibbon && foreverMostPopularRibbon.gameObject.activeSelf)
				flurryLogKey += "_RibbonMostPopular";
			
			if(ribbonSaleOut && ribbonSaleOut.gameObject.activeSelf)
				flurryLogKey += "_RibbonSaleOut";
			
			
			
			if(!trShop25Btn.FindChild("video-adv-icon").gameObject.activeSelf)
			{
				if((StoreService.GetProduct("UNLOCK_GEMS_25")) != null){
					if(Application.internetReachability != NetworkReachability.NotReachable && Registry.productPrices != null)
					{
						StoreService.GetInstance().purchaseProduct(StoreService.GetProduct("UNLOCK_GEMS_25"));
					}
					else
					{
						GameObject.Find("no-rv-info-popup").GetComponent<AlbumPopUpUI>().ShowPopUp(shop5Btn.transform.position, -1, false, true);
					}
				}else
				{
					TogglePageVisibility(false);
				}
			}
			else
			{
				flurryLogKey += "_RVForFree";
				if(PSDKSetup.Instance.RewardedAds.IsAdReady())
				{
					FlurryStats.Instance.LogEvent("Videos_Watch", "Videos_Available_Clicks", "Store_RV_Button");
					
					PSDKSetup.Instance.RewardedAds.Show("ministoreGems25");
				}
				else
				{
					GameObject.Find("no-rv-info-popup").GetComponent<AlbumPopUpUI>().ShowPopUp(shop5Btn.transform.position, -1, false, false);
				}
			}
			
			FlurryStats.Instance.LogEvent("Gems_Stores", "Clicks", flurryLogKey);
		});
		
		rvEnabled = ((shop50Btn.transform.FindChild("video-adv-icon").gameObject.activeSelf));
		if(!rvEnabled && Registry.productPrices != null && Registry.productPrices.Count >= 5)
		{
			shop50Btn.transform.FindChild ("price-rectangle/text-price").GetComponent<Text>().text =  Registry.productPrices["com.tabtale.ponyexplorer.mountain"];
		}
		
		
		shop50Btn.onClick.RemoveAllListeners();
		// Same flow under "Huge_Pack", product "UNLOCK_GEMS_50" and ad location "ministoreGems50";
		// popups open at this button's own position.
		shop50Btn.onClick.AddListener(() => {
			Transform trShop50Btn = shop50Btn.transform;
			Transform btn500OffSale = trShop50Btn.FindChild("500-off-sale");
			Transform foreverMostPopularRibbon = trShop50Btn.Find("most-popular-green-ribbon");
			Transform ribbonSaleOut = trShop50Btn.Find("sale-yellow-ribbon");
			string flurryLogKey = "Huge_Pack";
			
			if(btn500OffSale && btn500OffSale.gameObject.activeSelf)
				flurryLogKey += "_Sale%" + btn500OffSale.FindChild("text-50%").GetComponent<Text>().text;
			
			if(foreverMostPopularRibbon && foreverMostPopularRibbon.gameObject.activeSelf)
				flurryLogKey += "_RibbonMostPopular";
			
			if(ribbonSaleOut && ribbonSaleOut.gameObject.activeSelf)
				flurryLogKey += "_RibbonSaleOut";
			
			
			if(!trShop50Btn.FindChild("video-adv-icon").gameObject.activeSelf)
			{
				if((StoreService.GetProduct("UNLOCK_GEMS_50")) != null){
					if(Application.internetReachability != NetworkReachability.NotReachable && Registry.productPrices != null)
					{
						StoreService.GetInstance().purchaseProduct(StoreService.GetProduct("UNLOCK_GEMS_50"));
					}
					else
					{
						GameObject.Find("no-rv-info-popup").GetComponent<AlbumPopUpUI>().ShowPopUp(shop50Btn.transform.position, -1, false, true);
					}
				}else
				{
					TogglePageVisibility(false);
				}
			}
			else
			{
				flurryLogKey += "_RVForFree";
				if(PSDKSetup.Instance.RewardedAds.IsAdReady())
				{
					FlurryStats.Instance.LogEvent("Videos_Watch", "Videos_Available_Clicks", "Store_RV_Button");
					PSDKSetup.Instance.RewardedAds.Show("ministoreGems50");
				}
				else
				{
					GameObject.Find("no-rv-info-popup").GetComponent<AlbumPopUpUI>().ShowPopUp(shop50Btn.transform.position, -1, false, false);
				}
			}
			
			FlurryStats.Instance.LogEvent("Gems_Stores", "Clicks", flurryLogKey);
		});
		
		if(Registry.productPrices != null && Registry.productPrices.Count > 1)
		{
			removeAdsBtn.transform.FindChild ("text-price" ).GetComponent<Text>().text = Registry.productPrices["com.tabtale.ponyexplorer.noads"];
		}
		removeAdsBtn.onClick.RemoveAllListeners();
		// Remove-ads purchases go straight to the store whenever online with prices loaded; no
		// product-null check is made here.
		removeAdsBtn.onClick.AddListener(() => {
			FlurryStats.Instance.LogEvent("Gems_Stores", "Clicks", "Remove_Ads");
			
			if(Application.internetReachability != NetworkReachability.NotReachable && Registry.productPrices != null)
			{
				StoreService.GetInstance().purchaseProduct(StoreService.GetProduct("REMOVE_ADS"));
			}
			else
			{
				GameObject.Find("no-rv-info-popup").GetComponent<AlbumPopUpUI>().ShowPopUp(removeAdsBtn.transform.position, -1, false, true);
			}
		});
		
		if(!restorePurchases)
		{
			restorePurchases = ministorePageMainPanel.transform.FindChild("restore-purchases-btn").GetComponent<Button>();
		}
		
		if(Registry.productPrices != null && Registry.productPrices.Count > 0)
		{
			unlockFull.transform.FindChild ("price-ribbon/txt-price").GetComponent<Text>().text = Registry.productPrices["com.tabtale.ponyexplorer.fullversion"];
		}
		
		if(restorePurchases)
		{
			restorePurchases.onClick.RemoveAllListeners();
			// Restore runs only with a connection and loaded prices; otherwise the info popup
			// appears at the button.
			restorePurchases.onClick.AddListener(() => {
				FlurryStats.Instance.LogEvent("Gems_Stores", "Clicks", "Restore");
				
				if(Application.internetReachability != NetworkReachability.NotReachable && Registry.productPrices != null)
				{
					StoreService.GetInstance().restoreCompletedTransactions();
				}
				else
				{
					GameObject.Find("no-rv-info-popup").GetComponent<AlbumPopUpUI>().ShowPopUp(restorePurchases.transform.position, -1, false, true);
				}
			});
		}
		
		unlockFull.onClick.RemoveAllListeners();
		
		// The unlock-full button is wired only while Registry.pilnas is not "taip"; otherwise it
		// is hidden. TogglePageVisibility and HandleOnUnlockAll apply the same test.
		if(Registry.pilnas != "taip") {
			unlockFull.onClick.AddListener(() => {
				
				if(Application.internetReachability != NetworkReachability.NotReachable && Registry.productPrices != null)
				{
					StoreService.GetInstance().purchaseProduct(StoreService.GetProduct("UNLOCK_ALL"));
				}
				else
				{
					GameObject.Find("no-rv-info-popup").GetComponent<AlbumPopUpUI>().ShowPopUp(unlockFull.transform.position, -1, false, true);
				}
				
				FlurryStats.Instance.LogEvent("Gems_Stores", "Clicks", "Full_Version");
			});
			
			(unlockFull.transform.FindChild("txt-gems")).GetComponent<Text>().text =  Settings.getGameData("unlockAllGemsReward", "101");
			
		} else {
			unlockFull.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Entry point without a start position: it hides the logo bubbles, which are turned back on
	/// when the page hides. It refuses to open while the plist is still missing.
	/// </summary>
	public void ShowPopUp()
	{
		Transform logoBubbles = transform.parent.Find("Logo/Particles buble");
		if(logoBubbles != null)
		{
			logoBubbles.gameObject.SetActive(false);
		}
		
		// Re-checks prices in case they arrived without OnPricesLoaded firing.
		if(!pricesLoaded)
		{
			pricesLoaded = Registry.productPrices != null && Registry.productPrices.Count > 0;
		}
		if(!plistLoaded)
		{
			Debug.Log("plistLoaded: " + plistLoaded + ", pricesLoaded: " + pricesLoaded);
			GameObject.Find("no-rv-info-popup").GetComponent<AlbumPopUpUI>().ShowPopUp(unlockFull.transform.position, -1, false, true);
			return;
		}
		
		ShowPopUp(Vector3.zero);
	}
	
	/// <summary>
	/// Also guards on the plist, since callers can invoke this overload directly with their own
	/// start position for the open tween.
	/// </summary>
	public void ShowPopUp(Vector3 startPst)
	{
		
		if(!pricesLoaded)
		{
			pricesLoaded = Registry.productPrices != null && Registry.productPrices.Count > 0;
		}
		if(!plistLoaded)
		{
			Debug.Log("plistLoaded: " + plistLoaded + ", pricesLoaded: " + pricesLoaded);
			GameObject.Find("no-rv-info-popup").GetComponent<AlbumPopUpUI>().ShowPopUp(unlockFull.transform.position, -1, false, true);
			return;
		}
		
		// The back button hides the page while it is open; the hide path unsubscribes this
		// handler.
		BackButtonListener.OnBackPressed2 += TogglePageVisibility;
		
		panelStartPst = startPst;
		TogglePageVisibility(true);
		if(Application.loadedLevelName == "intro")
		{
			FlurryStats.Instance.LogEvent("Cover_Page_Clicks", "Clicks", "Store");
		}
	}
	
	/// <summary>
	/// Runs only while the page is open, through the OnUnlockAll subscription made on open.
	/// isNewPurchase false skips the gem reward but still unlocks everything.
	/// </summary>
	void HandleOnUnlockAll(bool isNewPurchase = true)
	{
		if(Registry.pilnas != "taip")
		{
			if(isNewPurchase)
			{
				int gems = int.Parse(Settings.getGameData("unlockAllGemsReward", "101"));
				GameObject gemsLbl = GameObject.Find("gems-lbl");
				if(gemsLbl)
				{
					// With the gems label present, the reward counts up over 0.5 s through the
					// label; otherwise the total changes silently.
					gemsLbl.GetComponent<MenuElementController>().AddToCounterInTime(gems, 0.5f, true);
				}
				else
				{
					Registry.totalGems += gems;
				}
			}
			
			
			Sounds._Instance.PlayWheelParticlesAudio();
			
			// Setting the flag before the page closes keeps the unlock-full button hidden and its
			// listener unwired on later openings.
			Registry.pilnas = "taip";
			
			// Requires a "ShopController" object with DressUpCategoriesRemake in the scene, or
			// this line throws.
			GameObject.Find("ShopController").GetComponent<DressUpCategoriesRemake>().BuyFull();
			if(LevelSelection.instance)
			{
				LevelSelection.instance.transform.FindDeepChild("map-chests").GetComponent<LevelsMapChests>().InitChests();
			}
			
			TogglePageVisibility(false);
			
			int arrLen = Registry.levelUnlocked.Length;
			for (int i = 0; i < arrLen; i++)
			{
				Registry.levelUnlocked[i] = 1;
			}
			int l = 0; 
			int len = 100;
			// Walks the first 100 entries of levelStars, so the array needs at least that many.
			// Values under 10 are clamped at 0 and raised by 10: 3 becomes 13, -2 becomes 10.
			// Values of 10 or more are left alone.
			for (int i = l; i < len; i++)
			{
				if(Registry.levelStars[i] < 10)
					Registry.levelStars[i] = Mathf.Clamp(Registry.levelStars[i], 0, 99) + 10;
			}
			
			// Saves after levels and stars change so the unlock persists, then restarts level
			// selection so the map shows it.
			SaveManager.SaveData();
			
			if(LevelSelection.instance)
			{
				LevelSelection.instance.Start();
			}
			
			if (m_OnPurchaseDelegate != null)
			{
				m_OnPurchaseDelegate();
			}
			
			GameObject controls = GameObject.FindWithTag("Controls");
			if(controls)
			{
				controls.GetComponent<UIControls>().SetBannerForLvlUI();
			}
		}
		
	}
	
	/// <summary>
	/// Shows or hides the page. The order of calls: CheckPurchases, the push-UI toggle, then
	/// overlay and panel tweens on HOTween's time-scale-independent update.
	/// </summary>
	public void TogglePageVisibility(bool visible)
	{
		CheckPurchases();
		
		Registry.m_DebugGUIShop = visible;
		if(selectSceneUICntr != null)
			selectSceneUICntr.ToogleFunctionPushUI(visible);
		
		TweenParms tParms = new TweenParms();
		// Hiding: restores the logo bubbles, calls the exit delegate and drops the back-button and
		// unlock-all subscriptions before starting the fade-out.
		if(visible == false)
		{
			Transform logoBubbles = transform.parent.Find("Logo/Particles buble");
			if(logoBubbles != null)
			{
				logoBubbles.gameObject.SetActive(true);
			}
			
			if(m_OnExitDelegate != null)
				m_OnExitDelegate();
			
			BackButtonListener.OnBackPressed2 -= TogglePageVisibility;
			StoreService.OnUnlockAll -= HandleOnUnlockAll;
			
			tweenScaleIn.enabled = false;
			tweenScaleOut.enabled = true;
			
			tweenScaleOut.Reset();
			
			Color banckBgColorClardAlpha = Color.black;
			banckBgColorClardAlpha.a = 0;
			tParms.NewProp("color", banckBgColorClardAlpha);
			tParms.TimeScale(1f);
			// popupEnabled stays true until the overlay fade has finished.
			tParms.OnComplete( delegate() {
				popupEnabled = false;
				blackBg.enabled = false;
				if(blackBg2)
				{
					blackBg2.enabled = false;
				}
			});
			
			tParms.UpdateType(UpdateType.TimeScaleIndependentUpdate);
			if(blackBg2)
				HOTween.To(blackBg2, 0.25f, tParms);
			
			HOTween.To(blackBg, 0.25f, tParms);
			
			// The same TweenParms object is reused for the panel, given its own property and
			// completion; the panel returns to panelStartPst and is deactivated when that tween
			// ends.
			tParms.NewProp("localPosition", panelStartPst);
			tParms.OnComplete( delegate() {
				ministorePageMainPanel.SetActive(false);
			});
			tParms.UpdateType(UpdateType.TimeScaleIndependentUpdate);
			HOTween.To(ministorePageMainPanel.transform, tweenScaleOut.duration + 0.2f, tParms);
		}
		else if(visible == true)
		{
			// Opening still proceeds without the plist if at least one price is present.
			if(!plistLoaded)
			{
				if(Registry.productPrices == null || Registry.productPrices.Count <= 0)
				{
					Debug.Log (" CAN NOT DISPLAY MINISTORE, plistLoaded: " + plistLoaded + ", pricesLoaded: " + pricesLoaded);
					GameObject.Find("no-rv-info-popup").GetComponent<AlbumPopUpUI>().ShowPopUp(unlockFull.transform.position, -1, false, true);
					return;
				}
			}
			
			if(Registry.pilnas == "taip")
				unlockFull.gameObject.SetActive(false);
			
			popupEnabled = true;
			
			if(PSDKSetup.Instance.RewardedAds.IsAdReady())
			{
				FlurryStats.Instance.LogEvent("Videos_Impressions", "Video_Impressions", "Store_RV_Button");
			}
			else
			{
				FlurryStats.Instance.LogEvent("Videos_Not_Available_Impressions", "Videos_Not_Available_Impressions", "Store_RV_Button");
			}
			
			// Requires a "main-panel/unlock-full-game" child; it gets a TweenScale if missing, and
			// each open resets its pulse from the static settings.
			Transform buyFullGameBtn = transform.FindChild("main-panel/unlock-full-game");
			if(buyFullGameBtn.GetComponent<TweenScale>() == null)
			{
				buyFullGameBtn.gameObject.AddComponent<TweenScale>();
			}
			
			TweenScale ts = buyFullGameBtn.GetComponent<TweenScale>();
			ts.duration = 0.81f;
			ts.from = Vector3.one * unlockFullBtnAnimScaleFrom;
			ts.to = Vector3.one * ulockFullBtnAnimScaleTo;
			ts.method = ulockFullBtnAnimMethod;
			ts.style = ulockFullBtnAnimStyle;
			ts.enabled = true;
			
			FlurryStats.Instance.LogEvent("Gems_Stores", "Popup_Open", "Popup_Open");
			m_panelGemsCounter.text = Registry.totalGems.ToString();
			
			// Same remove-then-add pattern, so opening the page several times never stacks
			// HandleOnUnlockAll. It is removed again on hide and in OnDisable.
			StoreService.OnUnlockAll -= HandleOnUnlockAll;
			StoreService.OnUnlockAll += HandleOnUnlockAll;
			ministorePageMainPanel.SetActive(true);
			
			tweenScaleOut.enabled = false;
			tweenScaleIn.enabled = true;
			
			tweenScaleIn.Reset() ;
			
			// Stops any tween still running on the panel transform, such as an unfinished hide,
			// before the open tween starts.
			HOTween.Kill(ministorePageMainPanel.transform);
			blackBg.enabled = true;
			Color fadeToBlack = blackBg.color;
			fadeToBlack.a = 0;
			blackBg.color = fadeToBlack;
			Color banckBgColor = Color.black;
			// The overlay fades from fully transparent to 179/255 alpha, about 70% black, over
			// 0.25 s.
			banckBgColor.a = 179f / 255f;
			tParms.NewProp("color", banckBgColor);
			tParms.UpdateType(UpdateType.TimeScaleIndependentUpdate);
			
			HOTween.To(blackBg, 0.25f, tParms);
			
			// blackBg2 fades in only when it is not already enabled.
			if(blackBg2 && !blackBg2.enabled)
			{
				banckBgColor.a = 179f / 255f;
				tParms.NewProp("color", banckBgColor);
				blackBg2.enabled = true;
				blackBg2.color = fadeToBlack;
				HOTween.To(blackBg2, 0.25f, tParms);
			}
			
			// The panel snaps to its start position and moves to the layout position from Awake
			// over the in-tween's duration.
			ministorePageMainPanel.transform.localPosition = panelStartPst;
			tParms = new TweenParms();
			tParms.NewProp("localPosition", panelDestinationPst);
			tParms.UpdateType(UpdateType.TimeScaleIndependentUpdate);
			
			HOTween.To(ministorePageMainPanel.transform, tweenScaleIn.duration, tParms);
		}
	}
}
