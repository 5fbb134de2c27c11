/*
 * Runs a level scene's black-screen fades, music volume and analytics, and hands off to the next
 * scene when the level ends. Awake loads save data if needed, applies the stored music setting,
 * adds helper components and finds the loading label. Start logs level analytics and begins the
 * opening fade. Fades come in pairs chained through ScreenFade's end event, with fadeAction naming
 * the current step: start_in leads to start_out, and end_in (begun by LoadMenu) leads to end_out,
 * whose end schedules ContinueLoading. A closed interstitial ad also reaches ContinueLoading after
 * one second.
 */
using UnityEngine;
using TabTale.Plugins.PSDK;

public class MiestasScene : BaseScene
{
	/// <summary>
	/// Optional cover object, shown while the screen is dark before loading and hidden after the
	/// opening fade.
	/// </summary>
	public GameObject frontBg;
	/// <summary>
	/// Awake overwrites this when the loading-screen camera path is found; ShowLoadingLabel checks
	/// it for null, so it may stay unset.
	/// </summary>
	public GameObject loading;
	public GameObject intro;
	public GameObject cam;
	public GameObject enemies;
	public float startDelay = 0f;

	[HideInInspector]
	public string flag;
	private bool fadeInStarted = false;
	private bool fadeOutStarted = false;
	private string fadeAction = string.Empty;
	/// <summary>
	/// Grows only during updates of the end_out fade, and HandleFadeEnd loads only once it passes
	/// 0.1 s. Nothing resets it.
	/// </summary>
	private float endFadeOutTimer = 0;
	private bool audioChecked = false;
	/// <summary>
	/// Target scene for ContinueLoading; when it is null or empty, the base menu load runs instead.
	/// </summary>
	public string sceneToLoad;
	/// <summary>
	/// Captured before any muting, so Update can restore the real volume when music is switched
	/// back on.
	/// </summary>
	public float initalMusicVolume = 0f;
	private int sW;
	private int sH;
	
	void Awake() 
	{
        // The two pony levels unpause the global listener when the shop forces a level load to them;
        // a forced load that ends on the map is unpaused there (ShopScene.Awake).
        if (ShopScene.forceLoadLvl)
        {
            if (Application.loadedLevelName == "01lvl_pony" || Application.loadedLevelName == "02lvl_pony")
            {
                AudioListener.pause = false;
            }
        }

		if (Registry.tutorialState == 2)
		{
			FlurryStats.Instance.LogEvent ("Tutorial", "Step_Start", Registry.TutorialFlurryStates.Level_1.ToString());
		}
		else if (Registry.tutorialState == 3)
		{
			FlurryStats.Instance.LogEvent ("Tutorial", "Step_Start", Registry.TutorialFlurryStates.Level_2.ToString());
		}
		else if (Registry.tutorialState == 7)
		{
			Registry.tutorialState = 0;
		}

		if (Registry.sceneIndex == -1) SaveManager.LoadData();
		
		// Must run before the mute two lines down; otherwise the captured volume would be 0 and
		// music could never return.
		initalMusicVolume = this.audio.volume;
		
		if (PlayerPrefs.HasKey("audio")) Settings.musicEnabled = PlayerPrefs.GetInt("audio").ToBool();
		if (!Settings.musicEnabled) this.audio.volume = 0f;

		LevelManager.GetInstance().SetLastPlayedLevel();

        this.gameObject.AddComponent<IdleSceneLoader>();
        this.gameObject.AddComponent<CheckInternet>();

        GameObject chartboost = GameObject.Find("Chartboost");

        PSDKSetup.init();

        // When this path resolves, the found child replaces any inspector value for loading.
        GameObject cameraRootObj = GameObject.Find("UI Root (2D) loading screen/Camera");
		if (cameraRootObj) {
			loading = (cameraRootObj.transform.FindDeepChild("loading")).gameObject;
        } else { 
			Debug.Log("cant find loading");
		}
    }

    // Use this for initialization
    void Start()
    {
		Init();
		
		if (controls) if (controls.GetComponent<UIControls>().blackFader) NGUITools.SetActive(controls.GetComponent<UIControls>().blackFader, true);

		bool shouldFadeIn = true;

		Registry.introIsPlaying = false;

        Invoke("CheckAudio", 0.5f);

        FadeIn("start_in");

		int starsAtLevel = Mathf.Clamp(Registry.levelStars[Registry.currentLevel - 1], 0, 99) % 10;
		// In C#, -1 % 10 is -1, so a stored -1 skips the replay event, while a stored 3 logs it.
		if (Registry.levelStars[Registry.currentLevel - 1] % 10 != -1) // neni -1
		{
			// -1 reiksme, kad karta buvo zaista atidaryta, bet dar neuzbaigta
			// 0 = default reiksme, kad karta buvo tik atidaryta, nieko daugiau daryta nebuvo
			FlurryStats.Instance.LogEvent("Levels", "Replay_Levels", Registry.currentLevel.ToString());
		}

		FlurryStats.Instance.LogEvent("Level_" + Registry.currentLevel + "_Duration", true);
		if (Registry.currentLevel >= 1 && Registry.levelStars[Registry.currentLevel - 1] == -1)
		{
			// Finds the ten-level bucket that holds the current level. For level 23 the loop tries
			// 1-10, then 11-20, and stops at 21-30, which gives Time_to_Reach_Level_21_30.
			int starting = 1;
			int ending = 0;
			for (; starting < 100; starting += 10)
			{
				ending = starting + 9;
				if (Registry.currentLevel <= ending && Registry.currentLevel >= starting) break;
			}
			string flurryEvent = "Time_to_Reach_Level_" + starting + "_" + ending;
			string flurryParams = "Level_" + Registry.currentLevel;
			FlurryStats.Instance.LogEvent(flurryEvent, flurryParams, PsdkEventSystem.CurrentTimeMinSpentInApplication().ToString());
		}
	}


    void OnApplicationBackground()
    {
        // Logs at most one app-closed event, because the shared ShopScene flag set at the end
        // blocks later pauses. The dialog check returns before that flag is set, so a later pause
        // can still log.
        if (Application.loadedLevelName != "select" && Application.loadedLevelName != "intro" && !ShopScene.noMoreAppBgEvents)
        {
            if (FailDialog.m_Dialog.activeSelf || LivesDialog.m_Dialog.activeSelf || (PlayOnUI.instance != null && PlayOnUI.instance.gameObject.activeSelf))
            {
                return;
            }

            bool cardAlbumOpen = GameObject.Find("CanvasCardAlbumInLevels").transform.FindChild("Cards").gameObject.activeSelf;
            bool m_PsdkAdmob = PSDKSetup.Instance.PSDKAdmob.isVisible;

            // A card album takes priority over a visible interstitial, which takes priority over
            // the plain level event.
            if (cardAlbumOpen)
            {
                FlurryStats.Instance.LogEvent("App_Closed", "Other_Scenes", "Card_Album_via_finish_level_envelope");
            }
            else if (m_PsdkAdmob)
            {
                FlurryStats.Instance.LogEvent("App_Closed", "Other_Scenes", "Level_" + Registry.currentLevel.ToString() + "_Interstitial");
            }
            else
            {
                FlurryStats.Instance.LogEvent("App_Closed", "Other_Scenes", "Level_" + Registry.currentLevel.ToString());
            }

            ShopScene.noMoreAppBgEvents = true;
        }
    }

	// Update is called once per frame
	void Update() 
	{
		// Rewrites the volume every frame until the level is finished, so a change to
		// Settings.musicEnabled takes effect at once. After levelFinished, the volume is left free
		// for tweens such as FadeOutSound.
		if (!Registry.levelFinished) this.audio.volume = Settings.musicEnabled ? initalMusicVolume : 0f;
	}

	private void CheckAudio()
	{
		audioChecked = true;
	}

    public void FadeIn(string act)
    {
        fadeAction = act;
        float moveDelay = 0.1f;

        if (fadeAction == "start_in") moveDelay = 0.2f;
        
        // Fades alpha from 0 to 1; start_in passes a moveDelay of 0.2 instead of 0.1.
        ScreenFade.Fade(Color.black, 0f, 1f, 0.5f, moveDelay);
    }

    public void FadeOut(string act)
    {
        fadeAction = act;
        float moveDelay = 0.1f;
        // Starts from the current alpha, so an interrupted fade continues without a jump.
        ScreenFade.Fade(Color.black, ScreenFade.CurrentAlpha, 0f, 0.75f, moveDelay);
    }

	public void ShowBg(bool show)
	{
		if (frontBg != null) NGUITools.SetActive(frontBg, show);
	}

	public void ShowLoadingLabel(bool show)
	{
		if (controls) controls.GetComponent<UIControls>().ShowLoadingLabel(show);
		if (loading) NGUITools.SetActive(loading, show);
	}

	void OnEnable()
	{
		StartCoroutine (FadeInSounds ());

		// These static-event subscriptions are paired with removals in OnDisable, so a disabled or
		// destroyed scene stops receiving fade, ad and pause callbacks.
		ScreenFade.OnFadeBegin += HandleFadeBegin; // Add the event
		ScreenFade.OnFadeUpdate += HandleFadeUpdate;
		ScreenFade.OnFadeEnd += HandleFadeEnd;

        GUITest.OnDidCloseInterstitial += closedInterstitial;
        PsdkEventSystem.onAppPaused += OnApplicationBackground;
	}

	void OnDisable()
	{
		ScreenFade.OnFadeBegin -= HandleFadeBegin; // Remove the event
		ScreenFade.OnFadeUpdate -= HandleFadeUpdate;
		ScreenFade.OnFadeEnd -= HandleFadeEnd;

        GUITest.OnDidCloseInterstitial -= closedInterstitial;
        PsdkEventSystem.onAppPaused -= OnApplicationBackground;
	}

	void HandleFadeBegin()
	{
		if (Registry._debug) Debug.Log("Fade begin: " + fadeAction);
	}
	
	void HandleFadeUpdate(float percentage)
	{
		if (fadeAction == "end_out") endFadeOutTimer += Time.deltaTime;
	}
	
	/// <summary>
	/// Each branch starts the next fade of its pair, so this handler fires again under the new
	/// fadeAction: start_in leads to start_out, and end_in leads to end_out and then DoLoading.
	/// </summary>
	void HandleFadeEnd()
	{
		if (fadeAction == "start_in")
		{
			ShowBg(false);
			ShowLoadingLabel(false);
			FadeOut("start_out");
		}
		
		if (fadeAction == "start_out")
		{

		}

		if (fadeAction == "end_in")
		{	
			fadeOutStarted = true;
			ShowBg(true);
			ShowLoadingLabel(true);
			FadeOut("end_out");
		}

		// Loading waits until the end_out fade has run for more than 0.1 s of updates.
		if (fadeAction == "end_out" && endFadeOutTimer > 0.1f)
		{
			DoLoading();
		}
	}

	void HandleFadeEnd_old()
	{
		if (flag == "menu")
		{
			if (frontBg) NGUITools.SetActive(frontBg, true);
			if (controls) controls.GetComponent<UIControls>().ShowLoadingLabel(true);
			Debug.Log("HandleFadeEnd_old");
			
			Invoke ("ResetScreenAlphaAndLoadMenu", 0.1f);
		}
		
		if (flag == "miestas")
		{
			if (frontBg) NGUITools.SetActive(frontBg, true);
			if (controls) controls.GetComponent<UIControls>().ShowLoadingLabel(true);
			
			Invoke ("ResetScreenAlphaAndLoadMiestas", 0.1f);
		}
	}

    void DoLoading()
    {
        Invoke("ResetScreenAlphaAndLoadMenu", 0.1f);
    }

    void ResetScreenAlphaAndLoadMenu()
	{
		// Clears the shared ScreenFade alpha before the scene is left.
		ScreenFade.CurrentAlpha = 0f;

        bool removedAdsString = false;
		if (PlayerPrefs.HasKey("adsRemoved")) removedAdsString = PlayerPrefs.GetInt("adsRemoved").ToBool();
        
		ContinueLoading();
    }
	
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

    void ContinueLoading()
    {
        Settings.continueLevelLoading = true;

        // Calls base.LoadMenu rather than the override, which would start the end_in fade again.
        if (string.IsNullOrEmpty(sceneToLoad)) { base.LoadMenu(); }
        else
            {
                Debug.Log("base.ContinueLoading (sceneToLoad);");
                base.ContinueLoading(sceneToLoad); 
            }
    }
	
	void ResetScreenAlphaAndLoadMiestas()
	{
		ScreenFade.CurrentAlpha = 0f;
		Application.LoadLevel("prototpie");
	}
	
	public override void LoadMenu()
	{
		// Tweens Registry.scene's AudioSource down to 0 over 1.5 s while the screen darkens.
		if (Registry.scene.audio != null) FadeOutSound(Registry.scene.audio, 1.5f);
		flag = "menu";
		
		FadeIn("end_in");
	}

	void FadeOutSound(AudioSource snd, float duration)
	{
		var tweenParms = new Holoville.HOTween.TweenParms();
		var tweenParms2 = new Holoville.HOTween.TweenParms();
		
		tweenParms2.Prop("volume", 0);
		
		// HOTween animates the AudioSource's volume property to 0 over the given duration.
		Holoville.HOTween.HOTween.To(snd, duration, tweenParms2);
	}

}
