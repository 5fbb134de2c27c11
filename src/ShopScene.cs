/*
 * Runs scene startup for the "intro" and "select" scenes and the hand-off to loading the next
 * scene. Awake first reroutes by Registry.tutorialState: it jumps from intro to select, or from
 * select straight into a tutorial level, and the static forceLoadLvl flag carries that decision
 * across the scene change. Start logs Flurry timed and step events, shows ads, sets the free daily
 * spin and stages tutorial steps 4 to 7 by moving UI under "CanvasTutorial". Screen fades are
 * chained through ScreenFade events: the fadeAction string set by FadeIn/FadeOut tells
 * HandleFadeEnd which step comes next, ending in ContinueLoading. Static fields (bonusDay,
 * sessionId, loadedLevelNameBefore, forceLoadLvl) keep their values across scene loads within one
 * run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TabTale;
using TabTale.Plugins.PSDK;
using Holoville;
using Holoville.HOTween;

public class ShopScene : BaseScene
{
    /// <summary>
    /// Largest amount the dressup images are dimmed by during the Update fade, so their alpha falls
    /// from 1 toward 1 - 0.5 = 0.5.
    /// </summary>
    private const float m_fadeOutAlpha = 0.5f;

    public GameObject frontBg;
	public GameObject loading;

    public GameObject intro;
    public GameObject cam;
    public GameObject enemies;
    public float startDelay;
    public GameObject dailySpinBtnMark;
    public GameObject videoAdMark;
    public GameObject mapHelpFinger;
    public GameObject wheelSpinBtn;
    public GameObject toMapBtn;
    public GameObject toDressupBtn;
    /// <summary>
    /// Main UI canvas; the fade chain and ShowLoadingLabel switch it off while loading, and
    /// tutorial steps move several of its children to "CanvasTutorial".
    /// </summary>
    public Canvas canvasMain;

    /// <summary>
    /// Set to "menu" by LoadMenu and read only by HandleFadeEnd_old.
    /// </summary>
    [HideInInspector] public string flag;
    /// <summary>
    /// Name of the fade in progress ("start_in", "start_out", "end_in", "end_out");
    /// HandleFadeUpdate and HandleFadeEnd branch on it.
    /// </summary>
    private string fadeAction = "";

    private bool fadeInStarted = false;
    private bool fadeOutStarted = false;
    /// <summary>
    /// Adds up frame time only while the "end_out" fade updates; HandleFadeEnd starts loading only
    /// once it exceeds 0.1 s.
    /// </summary>
    private float endFadeOutTimer = 0f;
    private bool audioChecked = false;

    /// <summary>
    /// Volume the AudioSource had in Awake; Update restores it each frame while music is enabled.
    /// </summary>
    public float initalMusicVolume = 0f;

    private int sW, sH;

    /// <summary>
    /// Bonus day.
    /// </summary>
    private static int _bonusDay = 0;
    /// <summary>
    /// The setter treats 0 as "no bonus" and replaces it with testBonusDay when that is non-zero.
    /// With testBonusDay = 3, setting 0 stores 3, while setting -1 or 2 stores that value. -1 marks
    /// the spin as free whatever the day count is: Start and EnableDailySpinAfterAd set it, and
    /// Awake then skips reloading the day from CoinManager.
    /// </summary>
    public static int bonusDay
    {
        get { return _bonusDay; }
        set {
            _bonusDay = value;
            if(testBonusDay != 0 && value == 0)
            {
                _bonusDay = testBonusDay;
            }
            Debug.Log("SET BONUS DAY" + _bonusDay);
        }
    }

    /// <summary>
    /// When non-zero, takes the place of any 0 written to bonusDay.
    /// </summary>
    public static int testBonusDay = 0;

    /// <summary>
    /// Set in Awake when the intro scene loads at tutorial states 2 to 7; Awake and Start both
    /// return early when it is set, and Start then skips the fade-in.
    /// </summary>
    public bool fakeLoadLevel1 = false;
    /// <summary>
    /// Static, so it survives the intro-to-select load; it suppresses the start fade-in and makes
    /// Awake in "select" route into a tutorial level or clear itself.
    /// </summary>
    public static bool forceLoadLvl = false;

    private PonyPathControl ponyPathControl;
    GameObject canvasTut;

    /// <summary>
    /// Scene name seen by the previous Start call; it is only updated while ads are not removed, so
    /// with "adsRemoved" set it keeps its last value.
    /// </summary>
    private static string loadedLevelNameBefore = string.Empty;

    /// <summary>
    /// In-memory copy of the stored session counter; -1 means it has not been written during this
    /// run.
    /// </summary>
    private static int sessionBeforeIdMemory = -1;
    /// <summary>
    /// Until the setter first runs, the getter reads PlayerPrefs "sessionBeforeId" (default 0) on
    /// every access and does not cache it. The setter writes to PlayerPrefs only when the value
    /// differs from the memory copy.
    /// </summary>
    private static int sessionBeforeId
    {
        get
        {
            if( sessionBeforeIdMemory == -1 )
            {
                return PlayerPrefs.GetInt("sessionBeforeId",0);
            }
            return sessionBeforeIdMemory;
        }
        set
        {
            if( value != sessionBeforeIdMemory )
            {
                PlayerPrefs.SetInt("sessionBeforeId",value);

                sessionBeforeIdMemory = value;
            }
        }
    }
    /// <summary>
    /// Counter for the current app run; Start in "intro" assigns it once, as the stored counter
    /// plus one, and saves it back.
    /// </summary>
    public static int sessionId = -1;

    /// <summary>
    /// Set true at the end of OnApplicationBackground and cleared by ResumeApp when the app
    /// resumes.
    /// </summary>
    public static bool noMoreAppBgEvents = false;
    private static void ResumeApp()
    {
        Debug.Log("ResumeApp");
        noMoreAppBgEvents = false;
    }

    /// <summary>
    /// Handles tutorial routing before anything else sets up. Traced for state 4: the intro scene
    /// sets fakeLoadLevel1, so forceLoadLvl is set and "select" loads with audio paused. In
    /// "select", Awake sees forceLoadLvl; state 4 is not 1 to 3, so the flag is cleared, audio
    /// resumes and normal setup runs. For state 1 in "select", the state becomes 2 and "01lvl_pony"
    /// loads instead; for state 3 it is "02lvl_pony".
    /// </summary>
    private void Awake()
    {
        if (Registry.tutorialState == 2 || Registry.tutorialState == 3)
        {
            if (Application.loadedLevelName == "intro")
            {
                fakeLoadLevel1 = true;
            }
        }


        if (Registry.tutorialState == 4
            || Registry.tutorialState == 5
            || Registry.tutorialState == 6
            || Registry.tutorialState == 7)
        {
            if (Application.loadedLevelName == "intro")
            {
                fakeLoadLevel1 = true;              
            }
        }

        // Returning here skips audio setup, save loading and component setup for this scene,
        // because it is about to be replaced.
        if (fakeLoadLevel1)
        {
            forceLoadLvl = true;
            GameObject.Find("Scene Control").GetComponent<BaseScene>().LoadLevelFromMenu("select", true);
            Debug.Log("AudioListener.pause = true");
            AudioListener.pause = true;
            return;
        }
        else if(forceLoadLvl || Registry.tutorialState == 1 && Application.loadedLevelName == "select")
        {
            if(Registry.tutorialState == 1 || Registry.tutorialState == 2 || Registry.tutorialState == 3)
            {
                string loadLevel = "01lvl_pony";
                if(Registry.tutorialState == 3)
                {
                    loadLevel = "02lvl_pony";
                }
                if(Registry.tutorialState == 1)
                {
                    Registry.tutorialState = 2;
                }

                GameObject.Find("Scene Control").GetComponent<BaseScene>().LoadLevelFromMenu(loadLevel, true);
                return;

            }else{

                forceLoadLvl = false;
                AudioListener.pause = false;
            }
        }

        // Registry.sceneIndex of -1 is used as the sign that save data has not been loaded yet.
        if (Registry.sceneIndex == -1)
        {
            SaveManager.LoadData();
        }

        if (GetComponent<AudioSource>()) {
            initalMusicVolume = audio.volume;
        }

        // The stored "audio" preference, when present, overrides Settings.musicEnabled before the
        // volume is chosen.
        if (PlayerPrefs.HasKey("audio")) {
            Settings.musicEnabled = PlayerPrefs.GetInt("audio").ToBool();
        }

        if (!Settings.musicEnabled && GetComponent<AudioSource>()) {
            audio.volume = 0f;
        }

        if (GetComponent<AudioSource>()) {
            audio.Play();
        }

        LevelManager.GetInstance().SetLastPlayedLevel();

        // Add idle scene manager
        gameObject.AddComponent <IdleSceneLoader>();

        gameObject.AddComponent<CheckInternet>();

        // Keeps a -1 marker already set by an earlier scene instead of reloading the day from
        // CoinManager.
        if(bonusDay != -1)
        {
            bonusDay = CoinManager.GetInstance().GetDay();
        }

		// Optional: the loading object is found only if this camera path exists, and
		// ShowLoadingLabel then uses it.
		GameObject camGO = GameObject.Find ("UI Root (2D) loading screen/Camera");
		if (camGO) {
			loading = camGO.transform.FindDeepChild("loading").gameObject;
		}
    }

    /// <summary>
    /// Coroutine that shows a pointing finger with a particle burst. In tutorial state 7 it first
    /// waits state7Delay, then waits delay. If ignoreTutorialState equals the current state and no
    /// "arrow-right-to-map-levels" object is found, it stops without showing anything. Otherwise it
    /// places "ParticlesExplosionUI" deltaY units above the finger (one unit further left for
    /// mapHelpFinger), replays it, scales the finger up from zero, and starts an endless bobbing
    /// tween.
    /// </summary>
    public IEnumerator SpinWheelBtnHelperEffects(GameObject btnHelpFinger, float delay = 0, float deltaY = 20, int ignoreTutorialState = -1, float state7Delay = 3)
    {
        if (Registry.tutorialState == 7)
        {
            yield return new WaitForSeconds(state7Delay);
        }

        // Looked up before the delays, so "UIParticles" and its child must already exist when the
        // coroutine starts.
        Transform fingerIntroParticle = GameObject.Find("UIParticles").transform.FindChild("ParticlesExplosionUI");

        yield return new WaitForSeconds(delay);

        if (ignoreTutorialState != -1)
        {
            if (ignoreTutorialState == Registry.tutorialState && GameObject.Find("arrow-right-to-map-levels") == false)
            {
                yield break;
            }
        }

        if (btnHelpFinger == mapHelpFinger)
        {
            fingerIntroParticle.transform.position = btnHelpFinger.transform.position + new Vector3(0, deltaY, 0) + new Vector3(-1, 0, 0);
        }
        else
        {
            fingerIntroParticle.transform.position = btnHelpFinger.transform.position + new Vector3(0, deltaY, 0);
        }

        // A deltaY of 0 (as used for the map finger) also changes the particle's layer and sets
        // its start size to 30.
        if (deltaY == 0)
        {
            fingerIntroParticle.gameObject.layer = 1 << LayerMask.NameToLayer("Default");

            fingerIntroParticle.GetComponent<ParticleSystem>().startSize = 30;
        }


        Sounds._Instance.PlayHappydAudio();

        // Deactivating, stopping and clearing before Play restarts the burst from the beginning
        // even if an earlier burst is still running.
        fingerIntroParticle.gameObject.SetActive(false);
        fingerIntroParticle.GetComponent<ParticleSystem>().Stop();
        fingerIntroParticle.GetComponent<ParticleSystem>().Clear();
        fingerIntroParticle.GetComponent<ParticleSystem>().Play();
        fingerIntroParticle.gameObject.SetActive(true);

        TweenScale scale = btnHelpFinger.gameObject.AddComponent<TweenScale>();
        scale.delay = 0.5f;
        scale.duration = 0.5f;
        scale.from = new Vector3(0, 0, 0);
        // The target scale is captured before the finger is collapsed to zero on the next line;
        // reversing the two would tween to a zero scale.
        scale.to = btnHelpFinger.transform.localScale;
        btnHelpFinger.transform.localScale = Vector3.zero;

        // Removes any earlier tweens on this finger so that repeated calls do not stack several
        // endless bobbing loops.
        HOTween.Kill(btnHelpFinger.transform);
        btnHelpFinger.SetActive(true);
        Vector3 helpFingerMovVector = new Vector3(0, 50, 0);
        if (btnHelpFinger == mapHelpFinger)
        {
            helpFingerMovVector = new Vector3(50, -30, 0);
        }

        // From with relative true starts at the current position plus the offset ((0,50) up, or
        // (50,-30) for the map finger) and moves back. Loops(-1, Yoyo) repeats this forever after
        // a 1 s delay.
        HOTween.From(btnHelpFinger.transform, .75f, new TweenParms().Prop("localPosition", helpFingerMovVector, true)
            .Ease(EaseType.EaseInBack).Loops(-1, LoopType.Yoyo).Delay(1));
    }

    /// <summary>
    /// Marks the next spin as free by storing -1 in bonusDay, which the setter keeps because it is
    /// not 0. When videoAdMark is unset it is only looked up by its path and left as it is; the
    /// spin button mark is shown only in the beginning tutorial state.
    /// </summary>
    public void EnableDailySpinAfterAd(float addDuration)
    {
        bonusDay = -1;
        if (videoAdMark)
        {
            videoAdMark.SetActive(false);
        }
        else
        {
            videoAdMark = GameObject.Find("Canvas/daily-spin-panel/spin-btn/ad-img").gameObject;
        }

        if(dailySpinBtnMark)
        {
            dailySpinBtnMark.SetActive(Registry.tutorialState == (int)Registry.TutotrialStates.BeginningState ? true : false);
        }
    }

    /// <summary>
    /// Only acts in the "intro" scene; it sets interactable on every Button that FindObjectsOfType
    /// returns, to false when ignore is true and back to true otherwise.
    /// </summary>
    public static void IgnoreIntroButtons(bool ignore = true)
    {
        if(Application.loadedLevelName == "intro")
        {
            Button[] buttons = FindObjectsOfType(typeof(Button)) as Button[];
            foreach (var button in buttons)
            {
                button.interactable = !ignore;
            }
        }
    }

    /// <summary>
    /// Does nothing when forParentsWindow is unassigned; otherwise it locks intro buttons and logs
    /// a cover-page click in the intro scene.
    /// </summary>
    public void ShowForParents()
    {
        if (forParentsWindow)
        {
            IgnoreIntroButtons(true);

            if (Application.loadedLevelName == "intro")
            {
                FlurryStats.Instance.LogEvent(
                    "Cover_Page_Clicks"
                    , "Clicks"
                    , "For_Parents"
                );
            }
        }
    }

    public ButtonClick forParentsBtnClick;
    public GameObject forParentsWindow;

    /// <summary>
    /// Init comes first, then PSDK setup, so the analytics and ad calls below rely on both.
    /// </summary>
    void Start()
    {
        Init();

        PSDKSetup.init();

        // The map counts as showing when the arrow back to the map levels is inactive. The
        // "Map_Duration" timed event starts only once per run, guarded by
        // Registry.ignoreMapDurationStart.
        if(Application.loadedLevelName == "select" && !GameObject.Find("Canvas").transform.FindChild("arrow-right-to-map-levels").gameObject.activeSelf)
        {
            if(!Registry.ignoreMapDurationStart)
            {
                Registry.ignoreMapDurationStart = true;
                FlurryStats.Instance.LogEvent ("Map_Duration",true);
            }

            Registry.mapDurationActive = true;

            // Closes the cover page timer started when the intro scene ran, if that was the last
            // scene recorded.
            if(loadedLevelNameBefore == "intro")
            {
                FlurryStats.Instance.EndTimedEvent ("Cover_Page_Duration");
            }
        }else if(Application.loadedLevelName == "intro")
        {
            if(Registry.tutorialState == 1)
            {
                FlurryStats.Instance.LogEvent (
                    "Tutorial",
                    "Step_Start",
                    Registry.TutorialFlurryStates.Intro.ToString ()
                );
            }


            // Runs once per app run because sessionId is static: a stored counter of 4 gives
            // sessionId 5, and 5 is saved for the next run.
            if(sessionId == -1){
                sessionId = sessionBeforeId+1;
                sessionBeforeId = sessionId;
            }
                
            FlurryStats.Instance.LogEvent (
                "Cover_Page_Duration",true
            );
        }

        // The banner is shown only when the "banner-on" preference is 1, and never in the intro
        // scene.
        if ( PlayerPrefs.GetInt("banner-on",0) == 1 && Application.loadedLevelName != "intro" )
            PSDKSetup.Instance.PSDKBanners.Show();
        
        if ( PlayerPrefs.GetInt("adsRemoved") == 0 )
        {
            // Shows the transition interstitial only on the intro-to-select step during the
            // beginning tutorial state, and only while ads are not removed.
            if(Application.loadedLevelName == "select" 
                && loadedLevelNameBefore  == "intro" 
                && Registry.tutorialState == (int)Registry.TutotrialStates.BeginningState)
            {
                PSDKSetup.Instance.PSDKAdmob.ShowInterstitialSceneTransition();
            }

            loadedLevelNameBefore = Application.loadedLevelName;
        }

        // Repeats the Awake early return, after analytics and ads have been handled, because a
        // scene load to "select" is already pending.
        if (fakeLoadLevel1)
        {
            forceLoadLvl = true;
            AudioListener.pause = true;
            return;
        }

        if (controls)
        {
            if (controls.GetComponent<UIControls>().blackFader)
            {
                NGUITools.SetActive (controls.GetComponent<UIControls>().blackFader, true);
            }
        }

        Registry.introIsPlaying = false;

        // Sets audioChecked half a second after start.
        Invoke("CheckAudio", 0.5f);

        // No fade-in when a forced level load is under way, so the fade chain that leads to canvas
        // and map setup does not start.
        if (!forceLoadLvl)
        {
            FadeIn("start_in");
        }

        // Outside the beginning tutorial state bonusDay becomes -1, which makes the toggle below
        // free. In the beginning state a day count above 0 or a stored -1 gives a free spin, and 0
        // gives a paid one.
        if(Registry.tutorialState != (int)Registry.TutotrialStates.BeginningState)
        {
            bonusDay = -1;
        }
        ToggleFreeDailySpin((bonusDay>0 || bonusDay == -1) ? true : false);

        // Tutorial states 4 to 6 share setup: they hide the "new" marks, freeze the map, push the
        // pony left, and move the black backdrop and the wheel button under "CanvasTutorial". They
        // differ in the step they then start.
        if(Application.loadedLevelName == "select")
        {
            // State 4: highlights the wheel spin button with a finger after 1 s and moves the
            // daily spin panel to the tutorial canvas.
            if(Registry.tutorialState == 4)
            {				
                dailySpinBtnMark.SetActive(false);
					           
				MainMenuUI.instance.navigationBtn.transform.FindChild("mark-new-dress").GetComponent<Image>().enabled = false;

                LevelSelection.instance.EnableMapAnimators(false);

                GameObject.Find("pony_01").transform.GetChild(0).GetComponent<PonyCtrl>().ForceToLeft();

                canvasTut = GameObject.Find("CanvasTutorial");

                Debug.Log(canvasMain.transform.FindChild("black-bg").transform.GetSiblingIndex());
                canvasMain.transform.FindChild("black-bg").transform.SetParent(canvasTut.transform);

                wheelSpinBtn.transform.SetParent(canvasTut.transform);

                StartCoroutine(SpinWheelBtnHelperEffects(wheelSpinBtn.transform.FindChild("help-finger").gameObject, 1, 20, -1, 3));                
                canvasMain.transform.FindChild("daily-spin-panel").transform.SetParent(canvasTut.transform);

                Fairy.instance.fairyTutorialAnimator.speed = 10;
                Fairy.instance.fairyTutorialAnimator.SetBool("dressup", true);
                
                canvasMain.transform.FindChild("flying-strawberries-container").transform.SetParent(canvasTut.transform);
            }

            // State 5: the wheel button is dimmed and locked. Dressup starts after 0.1 s and its
            // help finger after 0.12 s; canvasTut is assigned above, and EnableDressup needs it.
            if(Registry.tutorialState == 5)
            {

                dailySpinBtnMark.SetActive(false);
				     
				MainMenuUI.instance.navigationBtn.transform.FindChild("mark-new-dress").GetComponent<Image>().enabled = false;

                LevelSelection.instance.EnableMapAnimators(false);

                GameObject.Find("pony_01").transform.GetChild(0).GetComponent<PonyCtrl>().ForceToLeft();

                canvasTut = GameObject.Find("CanvasTutorial");
                                
                canvasMain.transform.FindChild("black-bg").transform.SetParent(canvasTut.transform);

                wheelSpinBtn.transform.SetParent(canvasTut.transform);

                HideTutorialFingerToDailySpinAndDisableBtn();
                
                Fairy.instance.fairyTutorialAnimator.speed = 10;
                Fairy.instance.fairyTutorialAnimator.SetBool("dressup",true);

                canvasMain.transform.FindChild("flying-strawberries-container").transform.SetParent(canvasTut.transform);

                // EnableDressup is invoked first; ShowHelpFingerOnSceneStart is scheduled shortly
                // after it, at 1f*0.12f = 0.12 s.
                Invoke("EnableDressup", 0.1f);
                Invoke("ShowHelpFingerOnSceneStart", 1f*0.12f);
            }

            // State 6: the dressup panels are shown dimmed and locked through
            // MakeDressupVisisbleButNotActive, which leads on to the map button hint.
            if(Registry.tutorialState == 6)
            {

                dailySpinBtnMark.SetActive(false);
				
				MainMenuUI.instance.navigationBtn.transform.FindChild("mark-new-dress").GetComponent<Image>().enabled = false;

                LevelSelection.instance.EnableMapAnimators(false);

                GameObject.Find("pony_01").transform.GetChild(0).GetComponent<PonyCtrl>().ForceToLeft();

                canvasTut = GameObject.Find("CanvasTutorial");
                                
                canvasMain.transform.FindChild("black-bg").transform.SetParent(canvasTut.transform);

                wheelSpinBtn.transform.SetParent(canvasTut.transform);

                HideTutorialFingerToDailySpinAndDisableBtn();
                
                Fairy.instance.fairyTutorialAnimator.speed = 10;
                Fairy.instance.fairyTutorialAnimator.SetBool("dressup",true);

                canvasMain.transform.FindChild("flying-strawberries-container").transform.SetParent(canvasTut.transform);

                StartCoroutine(MakeDressupVisisbleButNotActive(false));
            }

            // State 7: only the map finger is shown (deltaY 0 selects the large particle), and the
            // fairy starts her collect phrase after 1.5 s.
            if(Registry.tutorialState == 7)
            {
                dailySpinBtnMark.SetActive(false);

				MainMenuUI.instance.navigationBtn.transform.FindChild("mark-new-dress").GetComponent<Image>().enabled = false;

                canvasTut = GameObject.Find("CanvasTutorial");
                               
                Fairy.instance.fairyTutorialAnimator.speed = 10;

                if(!mapHelpFinger.activeSelf)
                {
                    StartCoroutine(SpinWheelBtnHelperEffects(mapHelpFinger, 0, 0, -1, 1));
                }

                Invoke("FairyTalkinLetsCollect", 1.5f);
            }
        }
    }

    /// <summary>
    /// Logs an "App_Closed" event naming the screen and popup shown when the app goes to the
    /// background, using the ad flags read at entry. The first matching case is the one logged.
    /// </summary>
    void OnApplicationBackground()
    {
        bool adShown = PSDKSetup.Instance.PSDKAdmob.isVisible;
        bool rewardedAdShown = PSDKSetup.Instance.RewardedAds.IsAdPlaying();

        // Requires "Canvas/ministore-page2" to exist in the current scene; the result is whether
        // its main panel is showing.
        bool bTorosMenu = GameObject.Find ("Canvas/ministore-page2").transform.FindChild("main-panel").gameObject.activeSelf;

        Debug.Log("OnApplicationBackground level name: " + Application.loadedLevelName + " ministoreEnabled: " + bTorosMenu);

        // Intro cases in order: interstitial without store, store without interstitial, store with
        // rewarded video, else plain cover page. The third case is reached only when the store and
        // an interstitial are both showing, because store without interstitial already matches the
        // second.
        if ( Application.loadedLevelName == "intro" )
        {
            if ( bTorosMenu == false && adShown == true )
            {
                FlurryStats.Instance.LogEvent (
                    "App_Closed",
                    "Other_Scenes",
                    "Cover_Page/Interstitial"
                );
            }else if ( bTorosMenu == true && adShown == false )
            {
                FlurryStats.Instance.LogEvent (
                    "App_Closed",
                    "Other_Scenes",
                    "Cover_Page/Store_Popup"
                );

            }else if ( bTorosMenu == true && rewardedAdShown == true )
            {
                FlurryStats.Instance.LogEvent (
                    "App_Closed",
                    "Other_Scenes",
                    "Cover_Page/Store_Popup/RV"
                );

            }else{
                
                FlurryStats.Instance.LogEvent (
                    "App_Closed",
                    "Other_Scenes",
                    "Cover_Page"
                );
            }
        }else if ( Application.loadedLevelName == "select" )
        {
            // As in Start, the map counts as showing when the arrow back to the map levels is
            // inactive; otherwise the prefix is "Dressup".
            bool bMap = !GameObject.Find("Canvas").transform.FindChild("arrow-right-to-map-levels").gameObject.activeSelf;
            bool bDressup = false;

            // The daily spin panel may have been moved to "CanvasTutorial" by a tutorial step, so
            // that canvas is checked when "Canvas" no longer holds it.
            if( GameObject.Find("Canvas").transform.FindChild("daily-spin-panel") )
            {
                bDressup = GameObject.Find("Canvas").transform.FindChild("daily-spin-panel").gameObject.activeSelf;

            }else if( GameObject.Find("CanvasTutorial").transform.FindChild("daily-spin-panel") ){

                bDressup = GameObject.Find("CanvasTutorial").transform.FindChild("daily-spin-panel").gameObject.activeSelf;

            }

            bool bCardsDialog 	= GameObject.Find("Canvas").transform.FindChild("Cards").gameObject.activeSelf;
            bool bWingsDialog 	= GameObject.Find("Canvas/rainbow-pieces-popup").transform.FindChild("main-panel").gameObject.activeSelf;
            bool bLivesMenu 	= GameObject.Find("Canvas").transform.FindChild("LivesDialog").gameObject.activeSelf;

            // Priority in "select": spin panel, card album, tower gates popup (with or without
            // store), store, out-of-lives popup, then a plain screen name.
            if ( bDressup == true )
            {
                FlurryStats.Instance.LogEvent (
                    "App_Closed",
                    "Other_Scenes",
                    (bMap?"Map":"Dressup") + "/Spininng_wheel" + (rewardedAdShown?"/RV":string.Empty) 
                );
                
            }else if ( bCardsDialog == true )
            {
                FlurryStats.Instance.LogEvent (
                    "App_Closed",
                    "Other_Scenes",
                    (bMap?"Map":"Dressup") + "/Card_Album" + (adShown?"/Interstitial":string.Empty) 
                );
                
            }else if ( bWingsDialog == true )
            {
                if ( bTorosMenu == false )
                {
                    FlurryStats.Instance.LogEvent (
                        "App_Closed",
                        "Other_Scenes",
                        (bMap?"Map":"Dressup") + "/Broken_Tower_Gates_Popup" + (adShown?"/Interstitial":string.Empty)
                    );
                }else{
                    
                    FlurryStats.Instance.LogEvent (
                        "App_Closed",
                        "Other_Scenes",
                        (bMap?"Map":"Dressup") + "/Broken_Tower_Gates_Popup/Store" + (rewardedAdShown?"/RV":string.Empty)
                    );
                }

            }else if ( bTorosMenu == true )
            {
                FlurryStats.Instance.LogEvent (
                    "App_Closed",
                    "Other_Scenes",
                    (bMap?"Map":"Dressup") + "/Store" + (rewardedAdShown?"/RV":string.Empty)
                );
            }else if ( bLivesMenu == true )
            {
                // LivesDialog.m_LevelId of -1 falls back to Registry.currentLevel, e.g.
                // "Map/LevelId_12".
                FlurryStats.Instance.LogEvent (
                    "App_Closed",
                    "Out_of_Lives_Popup_Level",
                    (bMap?"Map":"Dressup") + "/LevelId_" + (LivesDialog.m_LevelId==-1?Registry.currentLevel.ToString ():LivesDialog.m_LevelId.ToString ()) + (rewardedAdShown?"/RV":string.Empty)
                );
            }
			else
			{
				// A rewarded video takes priority over an interstitial, giving titles such as
				// "Map/RV" or "Dressup/Interstitial".
				string title = bMap?"Map":"Dressup";

				if(rewardedAdShown)
				{
					if(bMap)
					{
						title += "/RV";
					}else{
						title += "/RV";
					}
				}else if(adShown )
				{
					if(bMap){
						title += "/Interstitial";
					}else{
						title += "/Interstitial";
					}
				}

                FlurryStats.Instance.LogEvent (
                    "App_Closed",
                    "Other_Scenes",
                    title
					
                );

			}

        }

        noMoreAppBgEvents = true;
    }

    /// <summary>
    /// Shows the session start interstitial only if the interstitial location reports ready;
    /// otherwise it only logs.
    /// </summary>
    public void ShowInterstitialStart()
    {
        if(PSDKSetup.Instance.PSDKAdmob.IsLocationReady(PsdkLocation.AdLocationInterstitial))
        {
            PSDKSetup.Instance.PSDKAdmob.Show("sessionStart");
        }else
        {
            Debug.Log("NOT READY");
        }
    }

    /// <summary>
    /// Switches the daily spin between free and paid. A free spin shows the tutorial mark
    /// (beginning state only) and hides the ad mark. A paid spin resets bonusDay to 0 and calls
    /// CoinManager.SetDay. If no rewarded video is ready, it swaps the ad mark for a gems price
    /// counter; sendFlurryEvent controls whether the impression is logged.
    /// </summary>
    public void ToggleFreeDailySpin(bool enableFree, bool sendFlurryEvent = false)
    {
        // When Registry.pilnas equals the compared string the spin is always free, whatever
        // enableFree was.
        if(Registry.pilnas == "taip")
        {
            enableFree = true;
        }

        if(dailySpinBtnMark)
        {
            dailySpinBtnMark.SetActive(Registry.tutorialState == (int)Registry.TutotrialStates.BeginningState ? enableFree : false);
        }

        if(videoAdMark)
        {
            videoAdMark.SetActive(!enableFree);    
        }

        if(!enableFree)
        {
            // Goes through the bonusDay setter, so with a non-zero testBonusDay the stored value
            // becomes testBonusDay instead of 0.
            bonusDay = 0;
            CoinManager.GetInstance ().SetDay ();
            if(videoAdMark)
            {
                if(!PSDKSetup.Instance.RewardedAds.IsAdReady())
                {
                    if(!m_gemsCounter)
                    {
                        // Found once, as a sibling of the ad mark's parent, and then kept in
                        // m_gemsCounter.
                        m_gemsCounter = videoAdMark.transform.parent.parent.FindChild("spin-btn-gems-counter");
                    }

                    if(sendFlurryEvent)
                    {
                        FlurryStats.Instance.LogEvent (
                            "Videos_Not_Available_Impressions"
                            , "Videos_Not_Available_Impressions"
                            , "Spinning_wheel_spin_again"
                        );
                    }

                    m_gemsCounter.gameObject.SetActive(true);
                    m_gemsCounter.FindChild("txt-spin-gems-price").GetComponent<Text>().text = Registry.spinPriceGems.ToString();

                    videoAdMark.SetActive(false);

                }else{
                    if(sendFlurryEvent)
                    {
                        FlurryStats.Instance.LogEvent (
                            "Videos_Impressions"
                            , "Video_Impressions"
                            , "Spinning_wheel_spin_again"
                        );
                    }
                }
            }
        }else{
            // m_gemsCounter is set only after a paid spin found no video, so on a first free
            // toggle there may be nothing to hide.
            if(m_gemsCounter)
            {
                m_gemsCounter.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Keeps the music volume in step with Settings every frame, unless a level has finished. It
    /// also runs the dressup dim fade started by MakeDressupVisisbleButNotActive(true).
    /// </summary>
    private void Update()
    {
        if (!Registry.levelFinished && audio != null)
        {
            audio.volume = Settings.musicEnabled ? initalMusicVolume : 0f;
        }

        if (m_fadeOutDressup)
        {
            m_currentFadeOutAlphaTime += Time.deltaTime;

            if(m_currentFadeOutAlphaTime >= m_fadeOutInSec)
            {
                m_fadeOutDressup = false;
            }

            // Linear over m_fadeOutInSec: at 0.35 s of 0.7 s alpha = 1 - 0.5 * 0.5 = 0.75. The
            // flag is cleared before this frame's alpha is applied, so the last frame can go
            // slightly past 0.5; at 0.72 s it is about 0.486.
            float alpha = 1f - m_fadeOutAlpha*(m_currentFadeOutAlphaTime/m_fadeOutInSec);
            SetAllChildsDeepImagesAlpha(m_DressUpBackground, alpha);
            SetAllChildsDeepImagesAlpha(m_DressUpCategories, alpha);
            SetAllChildsDeepImagesAlpha(m_ScrollRect       , alpha);
            SetAllChildsDeepImagesAlpha(m_DisableInputs    , alpha);
        }
    }

    void CheckAudio()
    {
        audioChecked = true;
    }

    /// <summary>
    /// Records act before starting the fade so the ScreenFade handlers can read it. The "start_in"
    /// fade passes 0.2 as the fifth argument instead of 0.1.
    /// </summary>
    public void FadeIn(string act)
    {
        fadeAction = act;
        float dur = 0.1f;
        if (fadeAction == "start_in") {
            dur = 0.2f;
        }

        ScreenFade.Fade(Color.black, 0f, 1f, 0.5f, dur, false);
    }

    /// <summary>
    /// Starts from ScreenFade.CurrentAlpha, so it continues from wherever the previous fade left
    /// the screen.
    /// </summary>
    public void FadeOut(string act)
    {
        fadeAction = act;
        float dur = 0.1f;
        ScreenFade.Fade(Color.black, ScreenFade.CurrentAlpha, 0f, 0.75f, dur, false);
    }

    public void ShowBg(bool show) {
        if (frontBg) {
            NGUITools.SetActive (frontBg, show);
        }
    }

    /// <summary>
    /// When the loading object exists, the main canvas is switched off for both show and hide.
    /// HandleFadeEnd turns the canvas back on after hiding the label, so that order matters there.
    /// </summary>
    public void ShowLoadingLabel(bool show)
    {
        if (controls) {
            controls.GetComponent<UIControls>().ShowLoadingLabel(show);
        }

		if (loading) {
			NGUITools.SetActive (loading, show);
			if (canvasMain) {
				canvasMain.enabled = false;
			}
		}
    }

    /// <summary>
    /// Each ScreenFade and ad handler added here is removed in OnDisable, except ResumeApp. Because
    /// ResumeApp is static and stays subscribed, it is removed before being added to keep just one
    /// subscription across scene loads.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine(FadeInSounds());

        ScreenFade.OnFadeBegin += HandleFadeBegin;
        ScreenFade.OnFadeUpdate += HandleFadeUpdate;
        ScreenFade.OnFadeEnd += HandleFadeEnd;

        GUITest.OnDidCloseInterstitial += closedInterstitial;

        PSDKAdMob.OnClosedInterstitial += closedInterstitial;
        PsdkEventSystem.onAppPaused += OnApplicationBackground;
        PsdkEventSystem.onAppResumed -= ResumeApp;
        PsdkEventSystem.onAppResumed += ResumeApp;
    }

    void OnDisable()
    {
        ScreenFade.OnFadeBegin -= HandleFadeBegin;
        ScreenFade.OnFadeUpdate -= HandleFadeUpdate;
        ScreenFade.OnFadeEnd -= HandleFadeEnd;

        GUITest.OnDidCloseInterstitial -= closedInterstitial;

        PSDKAdMob.OnClosedInterstitial -= closedInterstitial;
        PsdkEventSystem.onAppPaused -= OnApplicationBackground;
    }

    /// <summary>
    /// Logs only when Registry._debug is set.
    /// </summary>
    void HandleFadeBegin()
    {
        if (Registry._debug) {
            Debug.Log("Fade begin: " + fadeAction);
        }
    }

    /// <summary>
    /// The percentage argument is not used; only the time spent in the "end_out" fade is counted.
    /// </summary>
    void HandleFadeUpdate(float percentage)
    {
        if (fadeAction == "end_out") {
            endFadeOutTimer += Time.deltaTime;
        }
    }

    /// <summary>
    /// Steps through the fade chain. "start_in" ends by hiding the loading screen, fading back out
    /// and possibly sending the pony to the map. "end_in" (from LoadMenu) shows the loading screen
    /// and fades out as "end_out". "end_out" loads once more than 0.1 s of its updates have been
    /// counted.
    /// </summary>
    void HandleFadeEnd()
    {
        if (Registry._debug) {
            Debug.Log("Fade end: " + fadeAction);
        }

        if (fadeAction == "start_in") {
            ShowBg (false);
            ShowLoadingLabel (false);

            FadeOut ("start_out");

            if (canvasMain)
            {
                if(Registry.tutorialState == (int)Registry.TutotrialStates.BeginningState)
                {
                    canvasMain.enabled = true;
                }
            }

            if (Fairy.instance != null)
            {
                if(Registry.tutorialState == 4)
                {
                    Fairy.instance.StartReapeatingPhrase(Fairy.instance.letsSpin);
                }
            }

            // The map is opened from the start only in the beginning tutorial state, only if
            // ReturnToMap asks for it, and only if "pony_01" exists. The shop controller is then
            // sent a "Disable" message.
            if (ReturnToMap.GetInstance ().ShowMapOnStart && GameObject.Find("pony_01") != null)
            {
                if(Registry.tutorialState == (int)Registry.TutotrialStates.BeginningState)
                {
                    PonyPathControl pony_path_control = GameObject.Find("pony_01").GetComponent<PonyPathControl>();
                    if (pony_path_control != null)
                    {
                        pony_path_control.GoToMap();
                    }

                    GameObject shop_controller = GameObject.Find("ShopController");
                    if (shop_controller != null)
                    {
                        shop_controller.SendMessage ("Disable");
                    }
                }
            }
        }

        if (fadeAction == "end_in") {
            fadeOutStarted = true;
            ShowBg (true);

			if (canvasMain) {
				canvasMain.enabled = false;
			}

            ShowLoadingLabel (true);

            FadeOut ("end_out");
        }

        // endFadeOutTimer is filled by HandleFadeUpdate during the "end_out" fade; this is the
        // only place in the chain where loading starts.
        if (fadeAction == "end_out" && endFadeOutTimer > 0.1f) {
            DoLoading ();
        }
    }


    // legacy
    void HandleFadeEnd_old()
    {
        // Branches on flag: "menu" schedules ResetScreenAlphaAndLoadMenu and "miestas" schedules
        // ResetScreenAlphaAndLoadMiestas, each 0.1 s after showing the loading screen.
        if (flag == "menu") {
            if (frontBg) {
                NGUITools.SetActive (frontBg, true);
            }

            if (controls) {
                controls.GetComponent<UIControls>().ShowLoadingLabel(true);
            }

            Invoke ("ResetScreenAlphaAndLoadMenu", 0.1f);
        }

        if (flag == "miestas")
        {
            if (frontBg) {
                NGUITools.SetActive (frontBg, true);
            }

            if (controls) {
                controls.GetComponent<UIControls>().ShowLoadingLabel(true);
            }

            Invoke ("ResetScreenAlphaAndLoadMiestas", 0.1f);
        }
    }

    /// <summary>
    /// Waits 0.1 s, then clears the screen alpha and continues loading.
    /// </summary>
    void DoLoading ()
    {
        Invoke ("ResetScreenAlphaAndLoadMenu", 0.1f);
    }

    void ResetScreenAlphaAndLoadMenu ()
    {
        // Clears the fade alpha before handing over to the base class loading.
        ScreenFade.CurrentAlpha = 0f;

        ContinueLoading ();
    }

    /// <summary>
    /// Fired by both GUITest and PSDKAdMob interstitial close events; loading continues 1 s later.
    /// </summary>
    public void closedInterstitial()
    {
        Debug.LogWarning("Ad did closed (MiestasScene)");
        Invoke("ContinueLoading", 1f);
    }

    public void failedInterstitial()
    {
        Debug.LogWarning("Ad did closed (MiestasScene)");
        Invoke("ContinueLoading", 1f);
    }

    /// <summary>
    /// Sets Settings.continueLevelLoading before the base class continues the load.
    /// </summary>
    void ContinueLoading ()
    {
        Settings.continueLevelLoading = true;
		base.ContinueLoading ();
    }

    /// <summary>
    /// Loads the "prototpie" scene directly, without going through ContinueLoading.
    /// </summary>
    void ResetScreenAlphaAndLoadMiestas ()
    {
        ScreenFade.CurrentAlpha = 0f;
        Application.LoadLevel ("prototpie");
    }

    /// <summary>
    /// Starts the exit chain: the scene music fades over 1.5 s while the "end_in" screen fade runs,
    /// which leads through HandleFadeEnd to DoLoading.
    /// </summary>
    public override void LoadMenu()
    {
        if (Registry.scene.audio)
        {
            FadeOutSound(Registry.scene.audio, 1.5f);
        }

        flag = "menu";
        FadeIn("end_in");
    }

    /// <summary>
    /// HOTween tweens the source's volume property to 0 over the given duration.
    /// </summary>
    void FadeOutSound(AudioSource snd, float duration)
    {
        TweenParms to = new TweenParms();
        to.Prop("volume", 0);
        HOTween.To(snd, duration, to);
    }

    private UnityEngine.Canvas canvasLevelSelect;

    /// <summary>
    /// Dressup panels captured by EnableDressup; MakeDressupVisisbleButNotActive and Update use
    /// them to dim and lock the panels.
    /// </summary>
    private Transform m_DressUpBackground;
    private Transform m_DressUpCategories;
    private Transform m_ScrollRect;
    private Transform m_DisableInputs;

    /// <summary>
    /// While true, Update advances m_currentFadeOutAlphaTime and dims the four dressup panels; it
    /// turns off once m_fadeOutInSec has passed.
    /// </summary>
    private bool m_fadeOutDressup = false;
    private float m_fadeOutInSec = 0.7f;
    private float m_currentFadeOutAlphaTime = 0f;

    /// <summary>
    /// Price counter shown in place of the ad mark when no rewarded video is ready.
    /// </summary>
    private Transform m_gemsCounter;

    /// <summary>
    /// Moves the four dressup panels from canvasMain to canvasTut, shows only category 1, and turns
    /// off scrolling. canvasTut must be set first (Start does this), and the panels must still be
    /// children of canvasMain, because they are looked up there.
    /// </summary>
    public void EnableDressup()
    {
        FlurryStats.Instance.LogEvent (
            "Tutorial",
            "Step_Start",
            Registry.TutorialFlurryStates.Dressup_Wings.ToString()
        );

        // Only raises the tutorial state: 3 becomes 5, while 6 or 7 are left as they are.
        if(Registry.tutorialState < 5)
        {
            Registry.tutorialState = 5;
        }

        Fairy.instance.StopAllCoroutines();
        m_DressUpBackground = canvasMain.transform.FindChild("DressUpBackground");
        m_DressUpCategories = canvasMain.transform.FindChild("DressUpCategories");
        m_ScrollRect = canvasMain.transform.FindChild("ScrollRect");
        m_DisableInputs = canvasMain.transform.FindChild("DisableInputs");

        m_DressUpBackground.SetParent(canvasTut.transform);
        m_DressUpCategories.SetParent(canvasTut.transform);
        m_ScrollRect.SetParent(canvasTut.transform);
        m_DisableInputs.SetParent(canvasTut.transform);

        // Each SetAsFirstSibling moves its panel to index 0, so the last call ends first. The
        // resulting order is Background, Categories, ScrollRect, DisableInputs, all ahead of the
        // tutorial canvas's other children.
        m_DisableInputs.SetAsFirstSibling();
        m_ScrollRect.SetAsFirstSibling();
        m_DressUpCategories.SetAsFirstSibling();
        m_DressUpBackground.SetAsFirstSibling();

        DressUpCategoriesRemake dressUpCategories = GameObject.Find ("ShopController").GetComponent<DressUpCategoriesRemake> ();
        dressUpCategories.ShowCategory (1, true);
        dressUpCategories.DisableOtherCategories (1, false);

        m_ScrollRect.GetComponent<ScrollRect>().enabled = false;
        m_DressUpCategories.GetComponent<ScrollRect>().enabled = false;
    }

    /// <summary>
    /// Sets tutorial state 6 at once. Without fadeOut, after 0.1 s it runs EnableDressup, dims and
    /// locks the panels at alpha 0.5 and shows the navigation button. With fadeOut, it waits 4 s,
    /// starts the Update dim and fades the navigation button images in. In both cases
    /// EnableBtnToMap starts 1.2 s (0.7 + 0.5) after the branch ends.
    /// </summary>
    public IEnumerator MakeDressupVisisbleButNotActive(bool fadeOut = false)
    {
        Registry.tutorialState = 6;

        if(!fadeOut)
        {
            yield return new WaitForSeconds(0.1f);

            EnableDressup();
            // The default alpha -1 is turned into 0.5 inside SetAllChildsDeepImagesAlpha, and the
            // Button components below are disabled.
            SetAllChildsDeepImagesAlpha(m_DressUpBackground);
            SetAllChildsDeepImagesAlpha(m_DressUpCategories);
            SetAllChildsDeepImagesAlpha(m_ScrollRect);
            SetAllChildsDeepImagesAlpha(m_DisableInputs);

            MainMenuUI.instance.navigationBtn.transform.SetParent(canvasTut.transform);
            MainMenuUI.instance.navigationBtn.GetComponent<Image>().enabled = true;
        }else{

            float delayToWaitForDressupParticles = 4f;
            yield return new WaitForSeconds(delayToWaitForDressupParticles);

            // The fadeOut path uses the panel fields set by an earlier EnableDressup call, as in
            // the state 5 start.
            m_fadeOutDressup = true;
            m_currentFadeOutAlphaTime = 0f;

            MainMenuUI.instance.navigationBtn.transform.SetParent(canvasTut.transform);
            Image imgToMapArea = MainMenuUI.instance.navigationBtn.GetComponent<Image>();

            // fadeOut false here means the images fade in, from alpha 0 to 1.
            FadeInOrOutImg(imgToMapArea, m_fadeOutInSec,false);
            FadeInOrOutImg(imgToMapArea.transform.FindChild("img2").GetComponent<Image>(), m_fadeOutInSec, false);
        }

        yield return new WaitForSeconds(m_fadeOutInSec+0.5f);
        
        StartCoroutine (EnableBtnToMap ());
    }

    /// <summary>
    /// Tweens the image colour to white, at alpha 1 to fade in or 0 to fade out. Fading in first
    /// sets alpha 0, so the tween always starts from invisible. Fading out starts from the current
    /// alpha and disables the image when the tween completes.
    /// </summary>
    private void FadeInOrOutImg(Image img, float fadeInDuration, bool fadeOut = false)
    {
        img.enabled = true;
		if(!fadeOut)
		{
			img.color = new Color(1,1,1, 0);
		}
        TweenParms fadeInTP = new TweenParms();
        fadeInTP.Prop("color", new Color(1,1,1, fadeOut?0 : 1));
        if(fadeOut)
        {
            fadeInTP.OnComplete(() => img.enabled = false);
        }
        HOTween.To(img, fadeInDuration, fadeInTP);
    }

    /// <summary>
    /// Walks every descendant of parent, but not parent itself. It disables each Button component
    /// and sets each Image alpha; -1 means the default of 0.5. Update calls it every frame while
    /// the dressup fade runs.
    /// </summary>
    private void SetAllChildsDeepImagesAlpha(Transform parent, float alpha = -1)
    {
        if(alpha == -1)
        {
            alpha = 0.5f;
        }
        for(int i = 0; i < parent.childCount; i++)
        {
            Button btn = parent.GetChild(i).GetComponent<Button>();
            if(btn)
            {
                btn.enabled = false;
            }

            Image img = parent.GetChild(i).GetComponent<Image>();
            if(img)
            {
                Color c = img.color;
                c.a = alpha;
                img.color = c;
            }

            if(parent.GetChild(i).childCount > 0)
            {
                SetAllChildsDeepImagesAlpha(parent.GetChild(i), alpha);
            }
        }
    }

    /// <summary>
    /// Has the fairy say her change phrase after 1 s, then limits the dressup to category 1 and
    /// starts the help finger coroutine on the DressUpCategoriesRemake component of
    /// "ShopController".
    /// </summary>
    private void ShowHelpFingerOnSceneStart()
    {
        Fairy.instance.StartCoroutine(Fairy.instance.SayPhraseAfterDelay(Fairy.instance.letsChange, 1f));

        DressUpCategoriesRemake dressUpCategories = GameObject.Find ("ShopController").GetComponent<DressUpCategoriesRemake> ();
        int categoryIdx = 1;
        int index = categoryIdx;
        dressUpCategories.DisableOtherCategories (index, false);
        dressUpCategories.DisableCategoryButtons (index, 1, false);
        StartCoroutine(dressUpCategories.EnableHelpFingerOnTutoriaItem(index, 1, 2));
    }

    /// <summary>
    /// Resets the fairy animator from the 10x speed set in Start, then starts the fade-out path
    /// that dims dressup and shows the map button.
    /// </summary>
    public void TutorialPrepareMapArea()
    {
        Fairy.instance.fairyTutorialAnimator.speed = 1;

        StartCoroutine(MakeDressupVisisbleButNotActive(true));
                 
    }

    /// <summary>
    /// Hides the map button finger, waits 4 s in state 7, and then points at the navigation button
    /// unless the map finger is already showing. Passing ignoreTutorialState 6 makes that finger
    /// skip itself in state 6 when no "arrow-right-to-map-levels" object is found. The fairy's
    /// collect phrase follows 4 s later.
    /// </summary>
    IEnumerator EnableBtnToMap ()
    {
        GameObject btnHelpFinger = toMapBtn.transform.FindChild("help-finger").gameObject;
        btnHelpFinger.SetActive(false);

		if (Registry.tutorialState == 7) {
			yield return new WaitForSeconds (4f);
		}

        if(!mapHelpFinger.activeSelf)
        {
			StartCoroutine (SpinWheelBtnHelperEffects 
				(MainMenuUI.instance.navigationBtn.transform.FindChild ("help-finger").gameObject, 0, 20, 6, 3));		     
        } 

        FlurryStats.Instance.LogEvent (
            "Tutorial",
            "Step_Start",
            Registry.TutorialFlurryStates.Scroll_Right.ToString()
        );

        Invoke ("FairyTalkinLetsCollect", 4f);
    }

    private void FairyTalkinLetsCollect()
    {
        Fairy.instance.StartReapeatingPhrase(Fairy.instance.letsCollect);
    }

    /// <summary>
    /// Moves the tutorial to state 7 and locks the level map scrolling. The navigation finger is
    /// hidden and the map finger shown with the large particle (deltaY 0). The navigation button
    /// and the four wheel button images fade out over m_fadeOutInSec and are disabled at the end of
    /// the fade.
    /// </summary>
    public void EnableTutorialMap()
    {
        Fairy.instance.fairyTutorialAnimator.speed = 1;

        Registry.tutorialState = 7;
        LevelSelection.instance.myScrollRect.enabled = false;
        LevelSelection.instance.myScrollbar.enabled = false; 
        MainMenuUI.instance.navigationBtn.transform.FindChild("help-finger").gameObject.SetActive(false);
		MainMenuUI.instance.navigationBtn.transform.FindChild ("help-finger").GetComponent<Image> ().enabled = false;

        if (!mapHelpFinger.activeSelf) {
            StartCoroutine(SpinWheelBtnHelperEffects(mapHelpFinger, 0, 0, -1, 3));
        }

        Image imgToMapArea = MainMenuUI.instance.navigationBtn.GetComponent<Image>();
        // The navigation images fade out only if they were enabled; its "img1" child is hidden at
        // once instead of being faded.
        if(imgToMapArea.enabled)
        {
            FadeInOrOutImg(imgToMapArea, m_fadeOutInSec, true);
            FadeInOrOutImg(imgToMapArea.transform.FindChild("img2").GetComponent<Image>(), m_fadeOutInSec, true);

			imgToMapArea.transform.FindChild ("img1").GetComponent<Image> ().enabled = false;
        }

        FadeInOrOutImg(wheelSpinBtn.GetComponent<Image>(), m_fadeOutInSec, true);
        FadeInOrOutImg(wheelSpinBtn.transform.FindChild("img").GetComponent<Image>(), m_fadeOutInSec, true);
        FadeInOrOutImg(wheelSpinBtn.transform.FindChild("img?").GetComponent<Image>(), m_fadeOutInSec, true);
        FadeInOrOutImg(wheelSpinBtn.transform.FindChild("img-highlight").GetComponent<Image>(), m_fadeOutInSec, true);
             
    }

    /// <summary>
    /// Locks the wheel spin button: it hides its finger, makes it non-interactable, and dims its
    /// images to alpha 0.5, 0.75 and 0.5. The Animator on "img" is disabled before its colour is
    /// changed.
    /// </summary>
    public void HideTutorialFingerToDailySpinAndDisableBtn()
    {
        wheelSpinBtn.transform.FindChild("help-finger").gameObject.SetActive(false);
        wheelSpinBtn.GetComponent<Button>().interactable = false;

        Color c = wheelSpinBtn.transform.FindChild("img").GetComponent<Image>().color;
        wheelSpinBtn.transform.FindChild("img").GetComponent<Animator>().enabled = false;
        c.a = 0.5f;
        wheelSpinBtn.transform.FindChild("img").GetComponent<Image>().color = c;

        c = wheelSpinBtn.transform.FindChild("img?").GetComponent<Image>().color;
        c.a = 0.75f; 
        wheelSpinBtn.transform.FindChild("img?").GetComponent<Image>().color = c;

        c = wheelSpinBtn.transform.FindChild("img-highlight").GetComponent<Image>().color;
        c.a = 0.5f;
        wheelSpinBtn.transform.FindChild("img-highlight").GetComponent<Image>().color = c;
    }

    IEnumerator FadeInSounds()
    {
        yield return new WaitForSeconds (10f);
    }
}
