/*
 * Runs the "save me" popup shown after a fail. ToggleWindowVisibility(true) picks the pay type,
 * and ShowPause, invoked a second later, slides the window in, fades in the black background and
 * freezes time. Once the slide finishes, UpdateCounter starts the countdown. The player continues
 * by paying gems, by opening the mini store when gems are short, or by watching a rewarded video
 * whose close event calls PlayOn. If the countdown fills first or the back button is pressed, the
 * popup closes and the lives flow and fail dialog run instead. m_ShopIsOpened and m_EnabledTimer
 * are shared by these paths: the first blocks clicks while the store is open and the second stops
 * the countdown.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using TabTale.Plugins.PSDK;

public class PlayOnUI : MonoBehaviour 
{
    private const float POPUP_SHOW_DURATION = 1f;

    public GameObject blackBg;

    public UILabel gemsCounter;
    public UILabel gemsPrice;

    private UIAnchor myAnchor;
    
    public UIControls uiControls;
    
    private GameObject m_Enemy;
    private UISprite m_Timer;
    private bool m_EnabledTimer;

    private GameObject m_RVButton;
    private GameObject m_DiamondsButton;
    private string m_PayType;
    private bool m_RVsAvailable;

	/// <summary>
	/// Awake overwrites this from game data. PayPrice then multiplies it by m_Counter after each
	/// payment, so with a base of 5 the second save costs 10 and the third costs 30.
	/// </summary>
	private int m_iGemsPrice = 5;
	private int m_Counter = 1;

    public bool m_ShopIsOpened;

    /// <summary>
    /// Passed to the rewarded-ad Show call and matched in HandleAdDidClose to recognise this
    /// popup's video.
    /// </summary>
    private string m_RewardLocation = "PlayOnDialog";

    private UILabel m_CountDown;

    public AudioClip[] m_LetsPlayOn;

    /// <summary>
    /// Set by the most recent Awake, so it refers to whichever popup woke last.
    /// </summary>
    public static PlayOnUI instance = null;

    private void Awake()
    {
        instance = this;

        // "1" is the fallback passed to getGameData. int.Parse throws if the stored value is not
        // an integer.
        m_iGemsPrice = int.Parse(Settings.getGameData("playOnCrystalsPrice", "1"));

        if (gemsCounter)
        {
            gemsCounter.text = Registry.totalGems.ToString();
        }
		gemsPrice.text = m_iGemsPrice.ToString();

        myAnchor = gameObject.GetComponent<UIAnchor>();

        uiControls = GameObject.Find("Controls").GetComponent<UIControls>();

        // An inspector-assigned background takes priority. Otherwise it is looked up under this
        // object's grandparent.
        if (blackBg == null)
        {
            blackBg = transform.parent.parent.Find("Camera/Bg (C)/black bg").gameObject;
        }

        m_CountDown = transform.Find("Continue/count-txt").GetComponent<UILabel>();
        m_CountDown.text = "3";
    }

    void OnEnable()
    {
        PsdkEventSystem.onAppPaused += OnApplicationBackground;
    }

    void OnDisable()
    {
        PsdkEventSystem.onAppPaused -= OnApplicationBackground;
        // Also removes the ad-close handler, so a video that closes after the popup is disabled no
        // longer calls PlayOn.
        PSDKRewardedAds.AdDidClose -= HandleAdDidClose;
    }

    void OnApplicationBackground()
    {
        // Logs an app-closed event only while this popup is active. Setting the shared ShopScene
        // flag stops this handler from logging again while that flag stays set.
        if (this.gameObject.activeSelf && !ShopScene.noMoreAppBgEvents)
        {
            FlurryStats.Instance.LogEvent("App_Closed", "Save_me_Level", Registry.currentLevel.ToString(), false);
            ShopScene.noMoreAppBgEvents = true;
        }
    }

    IEnumerator FairyTalk()
    {
        // Animator layer 2 on the fairy is at full weight for as long as this object's AudioSource
        // is playing, then drops back to zero.
        GameObject.Find("fairy01").GetComponent<Animator>().SetLayerWeight(2, 1f);
        while (audio.isPlaying)
        {
            yield return null;
        }
        GameObject.Find("fairy01").GetComponent<Animator>().SetLayerWeight(2, 0f);
        yield return null;
    }

    void ShowPause()
    {
        // Registered here and removed in HidePause, so the back button exits the popup only while
        // it is showing.
        BackButtonListener.OnBackPressed += ExitSaveMePopup;

        if (blackBg == null)
        {
            blackBg = transform.parent.parent.Find("Camera/Bg (C)/black bg").gameObject;
        }
        blackBg.SetActive(true);
        this.gameObject.SetActive(true);

        // Random.Range with int bounds excludes the upper bound, so every clip in the array can be
        // picked.
        AudioClip clip = m_LetsPlayOn[Random.Range(0, m_LetsPlayOn.Length)];
        audio.clip = clip;
        audio.Play();
        StartCoroutine(FairyTalk());

        uiControls.hide = true;
        if (myAnchor)
        {
            // The window starts one screen-height up and tweens to its anchor. The tween ignores
            // timeScale because time is frozen below, and its completion starts the countdown.
            myAnchor.relativeOffset = new Vector2(0, 1f);
            TweenParms tp = new TweenParms();
            tp.Prop("relativeOffset", new Vector2(0f, 0f));
            tp.UpdateType(UpdateType.TimeScaleIndependentUpdate);
            tp.OnComplete(() => { ToggleWindowVisibilityResumeAfterAdv(); });
            HOTween.To(myAnchor, POPUP_SHOW_DURATION, tp);
        }
        if (blackBg)
        {
            NGUITools.SetActive(blackBg, true);
            blackBg.GetComponent<UIPanel>().alpha = 0f;
            TweenParms tp = new TweenParms();
            tp.Prop("alpha", Settings.BLACK_BG_ALPHA);
            tp.UpdateType(UpdateType.TimeScaleIndependentUpdate);
            HOTween.To(blackBg.GetComponent<UIPanel>(), 0.5f, tp);
        }
        
        Time.timeScale = 0f;
        Settings.gameIsPaused = true;

		// The gem counter turns red when the current price cannot be paid.
		if (Registry.totalGems < m_iGemsPrice) {
            gemsCounter.color = Color.red;
		} else {
            gemsCounter.color = Color.white;
		}
    }
    
    void HidePause()
    {
        BackButtonListener.OnBackPressed -= ExitSaveMePopup;
        if (myAnchor)
        {
            HOTween.Kill(myAnchor);
            // Offset (0,2) parks the window off screen. The black background stays active here and
            // is deactivated only by ToggleWindowVisibility when tofinish is false.
            myAnchor.relativeOffset = new Vector2(0, 2f);
        }
        if (blackBg)
        {
            HOTween.Kill(blackBg.GetComponent<UIPanel>());
            Debug.Log("hide pauze");
        }
        
        Time.timeScale = 1f;
        Settings.gameIsPaused = false;
    }
    
    void ExitSaveMePopup()
    {
        // The back button takes the same closing path as a countdown timeout, but it neither
        // destroys the enemy nor logs an event.
        ToggleWindowVisibility(false, null, true);

        LivesController.InitFromGame();
        LivesController.RecoverProcess();
        LivesController.DecreaseHealth(0);
        FailDialog.ShowDialog(true);
    }

    public void ToggleWindowVisibility(bool visible, GameObject enemy = null, bool tofinish = false)
    {
        // A null enemy keeps the one stored earlier. On hide, tofinish true keeps the black
        // background and hidden controls for the fail dialog that follows, while false restores
        // them for play.
        if (enemy != null)
        {
            m_Enemy = enemy;
        }

        bool targetVisibility = visible;

        if (targetVisibility == false)
        {
            if (!tofinish)
            {
                Debug.Log("hide background");
                blackBg.SetActive(false);

                uiControls.hide = false;
            }
            this.gameObject.SetActive(false);
            HidePause();
        }
        else if (targetVisibility == true)
        {
            // The buttons and the countdown sprite are looked up under this transform when the
            // window opens. The fill is reset so the countdown starts from zero.
            m_DiamondsButton = transform.Find("play-on-btn/DiamondsIcon").gameObject;
            m_RVButton = transform.Find("play-on-btn/RVIcon").gameObject;

            if (m_Timer == null)
            {
                m_Timer = transform.Find("Continue/counter").GetComponent<UISprite>();
            }
            m_Timer.fillAmount = 0f;

            // Invoke counts scaled time, and time is not frozen until ShowPause itself runs, so
            // the delay of POPUP_SHOW_DURATION elapses normally.
            Invoke("ShowPause", POPUP_SHOW_DURATION);

            UpdatePayType();
        }
    }

    private void ToggleWindowVisibilityResumeAfterAdv()
    {
        // Runs when the slide-in tween completes. It first detaches itself from the AdMob
        // interstitial close and fail events.
        PSDKAdMob.OnClosedInterstitial -= ToggleWindowVisibilityResumeAfterAdv;
        PSDKAdMob.OnFailedInterstitial -= ToggleWindowVisibilityResumeAfterAdv;

        m_Timer.fillAmount = 0f;

        if (myAnchor)
        {
            // m_EnabledTimer is the loop condition of UpdateCounter. WatchRVs, OpenMiniStore and
            // PlayOn clear it to stop the countdown.
            m_EnabledTimer = true;
            StartCoroutine(UpdateCounter());
        }
    }

    private void UpdatePayType()
    {
        // Game data "FailOption" chooses the offer, defaulting to "rvs". A video offer falls back
        // to "diamonds" when no rewarded ad is ready, and any other value leaves both buttons
        // hidden.
        m_PayType = Settings.getGameData("FailOption", "rvs");

        m_RVsAvailable = PSDKSetup.Instance.RewardedAds.IsAdReady();

        if (m_PayType == "rvs")
        {
            if (!m_RVsAvailable)
            {
                m_PayType = "diamonds";
            }
            else
            {
                FlurryStats.Instance.LogEvent("Videos_Impressions", "Video_Impressions", "Save_me_level_" + Registry.currentLevel.ToString(), false);
            }
        }

        m_RVButton.SetActive(m_PayType == "rvs");
        m_DiamondsButton.SetActive(m_PayType == "diamonds");
    }

    private string GetEventKey()
    {
        // Analytics key for this popup's events, following the current pay type.
        if (m_PayType == "diamonds")
        {
            return "With_Gems";
        }

        return "With_RV";
    }

    private string GetEventName()
    {
        // Analytics event name. Every failedFrom value other than "enemy" is counted as a hole
        // fail.
        if (Settings.failedFrom == "enemy")
        {
            return "Killing_Enemies_Save_me_pop_up";
        }

        return "Hole_Fail_Save_me_pop_up";
    }

    IEnumerator UpdateCounter()
    {
        while (m_EnabledTimer)
        {
            // PlayOnCounterTime is read every frame. Each frame adds fixedDeltaTime divided by
            // that time, a fixed step that does not depend on timeScale, so the bar fills while
            // the game is frozen.
            float time = float.Parse(Settings.getGameData("PlayOnCounterTime", "1"));
            m_Timer.fillAmount += Time.fixedDeltaTime * (1f / time);

            // The label counts down over quarters of the bar: a fill of 0.3 shows "2", and 0.8
            // shows "0".
            if (m_Timer.fillAmount < 0.25f)
            {
                m_CountDown.text = "3";
            }
            else if (m_Timer.fillAmount < 0.5f)
            {
                m_CountDown.text = "2";
            }
            else if (m_Timer.fillAmount < 0.75f)
            {
                m_CountDown.text = "1";
            }
            else
            {
                m_CountDown.text = "0";
            }

            if (m_Timer.fillAmount >= 1f)
            {
                // On timeout the fill is clamped, the loop ends, the enemy is destroyed and the
                // window hides while keeping the background. Time then resumes, the lives and
                // fail-dialog flow runs, and the fail animation stops.
                m_Timer.fillAmount = 1f;
                m_EnabledTimer = false;
                
                if (m_Enemy != null)
                {
                    Destroy(m_Enemy);
                }
                FlurryStats.Instance.LogEvent(GetEventName(), GetEventKey(), "PopUp_Closed_Automatically", false);
                
                ToggleWindowVisibility(false, null, true);

                Time.timeScale = 1f;
                LivesController.InitFromGame();
                LivesController.RecoverProcess();
                LivesController.DecreaseHealth(0);
                FailDialog.ShowDialog(true);

                if (StaticComponents.m_FailAnim != null)
                {
                    StaticComponents.m_FailAnim.m_Animate = false;
                }
                else
                {
                    FindObjectOfType<FailAnimation>().m_Animate = false;
                }
            }
            yield return null;
        }
        yield return null;
    }

    public void BtnPlayOnClick()
    {
        // Ignored while the mini store is open. With diamonds and a short balance, the store opens
        // only if its popup is not already enabled; otherwise the click does nothing.
        if (m_ShopIsOpened)
        {
            return;
        }

		if (m_PayType == "diamonds") { // diamonds
            if (Registry.totalGems >= m_iGemsPrice) {
                FlurryStats.Instance.LogEvent(GetEventName(), GetEventKey(), "Gems_Save_me_Click_(in_stock)", false);
				PayPrice ();
				PlayOn ();
            } else if (MinistorePageUI.popupEnabled == false) {
                FlurryStats.Instance.LogEvent(GetEventName(), GetEventKey(), "Gems_Save_me_Click_(NOT_in_stock)", false);
				OpenMiniStore ();
			}
        }
        else { // rewarded videos
            FlurryStats.Instance.LogEvent(GetEventName(), GetEventKey(), "RV_Save_me_click", false);
			WatchRVs ();
        }
    }

	void PayPrice ()
	{
		// After the gems are deducted and the price is raised, both labels are refreshed to show
		// the balance and the next save's price.
		Registry.totalGems -= m_iGemsPrice;
		++m_Counter;
		m_iGemsPrice *= m_Counter;
        gemsPrice.text = m_iGemsPrice.ToString();
        
        if (gemsCounter)
        {
            gemsCounter.text = Registry.totalGems.ToString();
        }
	}

	void WatchRVs ()
	{
        FlurryStats.Instance.LogEvent(
            "Videos_Watch",
            "Videos_Watch",
            "Save_me_level_" + Registry.currentLevel.ToString(),
            false
            );

        // Stops the countdown so it cannot close the popup while the video plays. Play then
        // continues only through HandleAdDidClose.
        m_EnabledTimer = false;
        PSDKSetup.Instance.RewardedAds.Show(m_RewardLocation);
        // This handler stays subscribed until a rewarded close arrives for this location or the
        // popup is disabled. Unrewarded closes leave it attached, so it is removed here before
        // being added again.
        PSDKRewardedAds.AdDidClose -= HandleAdDidClose;
        PSDKRewardedAds.AdDidClose += HandleAdDidClose;
	}

    private void HandleAdDidClose(string location, bool shouldReward)
    {
        // Only a rewarded close for this popup's location continues the game. Any other close is
        // ignored and leaves the handler attached.
        if (location == m_RewardLocation && shouldReward == true)
        {
            FlurryStats.Instance.LogEvent("Video_Completed_Watch", "Video_Completed_Watch", "Save_me_level_" + Registry.currentLevel.ToString(), false);
            Sounds._Instance.PlayHappydAudio();
            PlayOn();

            PSDKRewardedAds.AdDidClose -= HandleAdDidClose;
        }
    }

    void OpenMiniStore(){
        // Hides the play-on and close buttons and sets m_ShopIsOpened, which also makes the
        // NguiButton close path return early. The exit delegate restores both buttons and clears
        // the flag. The countdown stopped at the end of this method is not restarted by the exit
        // delegate.
        transform.Find("play-on-btn").gameObject.SetActive(false);
        transform.Find("Close").gameObject.SetActive(false);

        MinistorePageUI ministore = FindStore();
        EnableCanvas(ministore.transform, true);
        
        m_ShopIsOpened = true;

        ministore.SetOnPurchaseDelegate(OnDidPurchase);
        ministore.SetOnExitDelegate(delegate 
        {
            transform.Find("play-on-btn").gameObject.SetActive(true);
            transform.Find("Close").gameObject.SetActive(true);

            m_ShopIsOpened = false;
        });

        ministore.ShowPopUp();
        m_EnabledTimer = false;
    }

    public void OnDidPurchase(){
        // Called by the store after a purchase. If the new balance covers the price, it pays,
        // continues play and hides the store canvas. In every case the buttons come back and the
        // shop flag clears.
        gemsPrice.text = m_iGemsPrice.ToString();
        
        if (gemsCounter)
        {
            gemsCounter.text = Registry.totalGems.ToString();
        }

        if (Registry.totalGems >= m_iGemsPrice)
        {
            PayPrice();
            PlayOn();
            
            MinistorePageUI ministore = FindStore();
            EnableCanvas(ministore.transform, false);
        }

        m_ShopIsOpened = false;

        transform.Find("play-on-btn").gameObject.SetActive(true);
        transform.Find("Close").gameObject.SetActive(true);
    }

    void PlayOn()
    {
        // ToggleWindowVisibility with tofinish false turns off the black background and shows the
        // controls again. It calls HidePause a second time, which repeats the same resets. The
        // enemy is only deactivated here, whereas a timeout destroys it.
        HidePause();
        m_EnabledTimer = false;
        ToggleWindowVisibility(false, null, false);
        
        if (StaticComponents.m_FailAnim != null)
        {
            StaticComponents.m_FailAnim.PlayOn();
        }
        else
        {
            FindObjectOfType<FailAnimation>().PlayOn();
        }
        if (m_Enemy != null)
        {
            m_Enemy.SetActive(false);   
        }
        if (Sounds._Instance != null) 
        {
            Sounds._Instance.PlayDressAudio();
        }
    }

    IEnumerator EnablePlayOnButton()
    {
        yield return null;
        Debug.Log("--------------------------------");
        m_ShopIsOpened = false;
    }

    void EnableCanvas(Transform dialog, bool value)
    {
        // The Canvas is on the parent of the store page, so toggling it there shows or hides the
        // whole store.
        Canvas myCanvas = dialog.transform.parent.GetComponent<Canvas>();
        myCanvas.enabled = value;
    }

    MinistorePageUI FindStore()
    {
        // The store page is looked up by name under CanvasCardAlbumInLevels on every call, and
        // null is returned when it has no MinistorePageUI.
        var pageMiniPopUp = GameObject.Find("CanvasCardAlbumInLevels").transform.Find("ministore-page2");
        MinistorePageUI miniStorePopUp = pageMiniPopUp.GetComponent<MinistorePageUI>();
        if (miniStorePopUp == null)
        {
            return null;
        }
        return miniStorePopUp;
    }
}
