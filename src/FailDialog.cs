/*
 * Shows and hides the level-fail popup. Static ShowDialog(true) fills in the lives text, logs
 * analytics events, makes the fairy sad, enables the canvas and starts a fade. Update then scales
 * the dialog panel and fades a black sprite toward their targets, and while the dialog is open it
 * runs life recovery and refreshes the lives timer and count. The buttons restart the level, load
 * the next one or exit to the menu. Start must run before ShowDialog, because ShowDialog goes
 * through instance and the static UI references that Start finds.
 */
using UnityEngine;
using MDFlurry;

public class FailDialog : MonoBehaviour
{
    /// <summary>
    /// Set in Start. If several components exist, the last one started wins, since the other state
    /// is static too.
    /// </summary>
    public static FailDialog instance;
    /// <summary>
    /// Seconds left after opening. It is set to 1 and counted down in Update, and DecreaseHealth(0)
    /// runs each frame of that second while health is at maximum.
    /// </summary>
    static float               m_Timer;
    public static GameObject   m_Dialog;
    /// <summary>
    /// m_Open is the target state; m_Fading stays true until UpdateFade reaches that state's scale
    /// and alpha.
    /// </summary>
    static bool                m_Open   = false;
    static bool                m_Fading = false;
    static GameObject          m_Canvas;
    UISprite                   m_Fader;
    static Transform           m_DialogPanel;
    UnityEngine.UI.Button      m_ReplayButton;
    UnityEngine.UI.Button      m_NextLvlButton;
    UnityEngine.UI.Button      m_ExitButton;
    UnityEngine.UI.Text        m_LivesTimer;
    UnityEngine.UI.Text        m_LivesCount;

	public static void
	ShowDialog (bool value)
	{
		if (value){
			m_Timer = 1.0f;

            Debug.Log("time left " + LivesController.GetTimeLeft() + " current " + LivesController.GetHealthCount() + " time to full " + LivesController.GetTimeLeftToFullHealth());

      
            // Each call with true adds another handler. It must be matched by ShowDialog(false),
            // ExitToMenu or OnDisable, or the back button will call ExitToMenu more than once.
            BackButtonListener.OnBackPressed += instance.ExitToMenu;

            if (Registry.pilnas != "taip"){
                Sounds._Instance.PlayHeartBreakSounds();
            }

            // Any failedFrom other than "enemy" logs under the hole event name; RestartLevel,
            // NextLevel and ExitToMenu choose the name the same way.
            string log_event = "Hole_Fail_Level_Fail_Pop_Up";
            if (Settings.failedFrom == "enemy")
                log_event = "Killing_Enemies_Level_Fail_Pop_Up";
		    FlurryStats.Instance.LogEvent(log_event, "PopUpOpened", Registry.currentLevel.ToString());
			FlurryStats.Instance.LogEvent("Levels", "Level_Fail", Registry.currentLevel.ToString());
			
			GameObject cint = GameObject.Find("fairy01");				
			cint.GetComponent<Animator>().SetBool("sad", true);
			cint.GetComponent<Animator>().SetLayerWeight(2, 1.0f);
			
			FindObjectOfType<LevelSelection>().levelCoroutine = null;
            // In the "select" scene the canvas is left as it is; elsewhere it is forced on.
            if (Application.loadedLevelName != "select")
                m_Canvas.GetComponent<Canvas>().enabled = true;
		    m_Dialog.SetActive(true);		    
            // The count before the loss is shown as one more than the current count, e.g. 2 lives
            // now reads 3, then 2.
            m_DialogPanel.transform.Find("Broken/LivesBefore").GetComponent<UnityEngine.UI.Text>().text = (LivesController.GetHealthCount() + 1).ToString();
            m_DialogPanel.transform.Find("Broken/LivesNow").GetComponent<UnityEngine.UI.Text>().text = LivesController.GetHealthCount().ToString();
            
            // When the allUnlocked preference is 1, the counter, lives and broken-heart sections
            // are hidden.
            if (PlayerPrefs.GetInt("allUnlocked", 0) == 1)
            {                
                m_Dialog.transform.Find("Dialog/Counter").gameObject.SetActive(false);
                m_Dialog.transform.Find("Dialog/Lives").gameObject.SetActive(false);
                m_Dialog.transform.Find("Dialog/Broken").gameObject.SetActive(false);
            }		    
		}
        else
        {
            BackButtonListener.OnBackPressed -= instance.ExitToMenu;
        }
		
		// Both branches only set the target and start fading; on close, m_Dialog stays active
		// until UpdateFade finishes.
		m_Open = value;
		m_Fading = true;
	}

    void Start()
    {
        FailDialog.instance = this;

        // Finds the UI and wires the buttons once, using the level and lives as they are at Start.
        FindUIElements();
	}

    void OnEnable()
    {
        Debug.Log("OnEnable OnApplicationBackground");
        // Paired with the removal in OnDisable, so enabling and disabling repeatedly leaves one
        // handler.
        TabTale.Plugins.PSDK.PsdkEventSystem.onAppPaused += OnApplicationBackground;
    }

    void OnDisable()
    {
        TabTale.Plugins.PSDK.PsdkEventSystem.onAppPaused -= OnApplicationBackground;
        BackButtonListener.OnBackPressed -= ExitToMenu;
    }

    void OnApplicationBackground()
    {
        Debug.Log("OnApplicationBackground ShopScene.noMoreAppBgEvents: " + ShopScene.noMoreAppBgEvents + " m_Dialog.activeSelf" + m_Dialog.activeSelf);

        // Logs only while the dialog is visible and the flag is unset, then sets the flag, so
        // later pauses log nothing while it stays true.
        if (m_Dialog.activeSelf && !ShopScene.noMoreAppBgEvents)
        {
            FlurryStats.Instance.LogEvent("App_Closed", "Fail_Popup_Level", Registry.currentLevel.ToString());
            ShopScene.noMoreAppBgEvents = true;
        } 
    }
		
  	void Update()
  	{
		if (m_Fading){
			UpdateFade();
		}
		
		// Dialog is on
		if (m_Open){
			if (m_Timer > 0.0f) { 
				m_Timer -= Time.deltaTime;
				if (LivesController.GetHealthCount() == LivesController.GetMaxHealthCount()) // and the player has full lives, we stay on full lives
                    LivesController.DecreaseHealth(0);
			}

            // Life recovery runs every frame only while the dialog is open, so the timer and count
            // below show its result.
            LivesController.RecoverProcess();           		
            
            UpdateLivesTimer();
            UpdateLivesCount();
		}
	}

    void UpdateLivesTimer()
    {
        // At maximum the timer reads "FULL"; otherwise it shows the clamped time string.
        if (LivesController.GetHealthCount() == LivesController.GetMaxHealthCount())
        {
            m_LivesTimer.text = "FULL";
        }
        else
        {
            m_LivesTimer.text = LivesController.GetTimeLeftClamped();
        }
    }

    void UpdateLivesCount()
    {
        // Searches the hierarchy every frame to rewrite the same label that ShowDialog first set.
        m_DialogPanel.transform.Find("Broken/LivesNow").GetComponent<UnityEngine.UI.Text>().text = LivesController.GetHealthCount().ToString();

        m_LivesCount.text = LivesController.GetHealthCount().ToString();
    }

    void FindUIElements()
    {
		// get important components
	    m_Canvas = GameObject.Find("CanvasCardAlbumInLevels");

		// Each path must exist, or the Find or GetComponent chain fails and the later references
		// stay unset.
		m_Dialog = m_Canvas.transform.Find("LevelFail").gameObject;
		m_DialogPanel = m_Dialog.transform.Find("Dialog");
		m_Fader = GameObject.Find("UI Root (2D)").transform.Find("Camera/Bg (C)/black bg/sprite").GetComponent<UISprite>();
		
		// Find the UI panel buttons
        m_ReplayButton = m_DialogPanel.transform.Find("Replay").GetComponent<UnityEngine.UI.Button>();
        // Clearing listeners first means a repeated FindUIElements leaves one handler per button.
        m_ReplayButton.onClick.RemoveAllListeners();
        m_ReplayButton.onClick.AddListener(RestartLevel);

        m_NextLvlButton = m_DialogPanel.transform.Find("NextLvl").GetComponent<UnityEngine.UI.Button>();
        // The length check avoids reading past the array, e.g. length 5 and current level 5 skip
        // this. When skipped, the button keeps its scene state and any listeners.
        if (Registry.levelUnlocked.Length > Registry.currentLevel && Registry.levelUnlocked[Registry.currentLevel] == 1)
        {
            m_NextLvlButton.gameObject.SetActive(true);
            m_NextLvlButton.onClick.RemoveAllListeners();
            m_NextLvlButton.onClick.AddListener(NextLevel);
        }

        m_ExitButton = m_DialogPanel.transform.Find("Exit").GetComponent<UnityEngine.UI.Button>();
        m_ExitButton.onClick.RemoveAllListeners();
        m_ExitButton.onClick.AddListener(ExitToMenu);

        m_DialogPanel.transform.Find("Level").GetComponent<UnityEngine.UI.Text>().text = "Level " + Registry.currentLevel;
		// These starting values (current and current minus one) are replaced by ShowDialog with
		// current plus one and current.
		m_DialogPanel.transform.Find("Broken/LivesBefore").GetComponent<UnityEngine.UI.Text>().text = LivesController.GetHealthCount().ToString();
		m_DialogPanel.transform.Find("Broken/LivesNow").GetComponent<UnityEngine.UI.Text>().text = (LivesController.GetHealthCount() - 1).ToString();
		
        m_LivesTimer = m_DialogPanel.transform.Find("Counter/TimeLeft").GetComponent<UnityEngine.UI.Text>();
        m_LivesCount = m_DialogPanel.transform.Find("Counter/LivesLeft").GetComponent<UnityEngine.UI.Text>();
    }

    void RestartLevel()
    {
        string log_event = "Hole_Fail_Level_Fail_Pop_Up";
        if (Settings.failedFrom == "enemy")
            log_event = "Killing_Enemies_Level_Fail_Pop_Up";
        FlurryStats.Instance.LogEvent(log_event, "Retry", Registry.currentLevel.ToString());
        LevelSelection.instance.StartCoroutine(LevelSelection.instance.LoadLevel (Registry.currentLevel));
		
        if (Sounds._Instance){
            Sounds._Instance.PlayButtonPressedAudio();
        }
		
        // Disabling the button stops a second press from starting a second load.
        m_ReplayButton.enabled = false;
	}

    void NextLevel()
    {
        string log_event = "Hole_Fail_Level_Fail_Pop_Up";
        if (Settings.failedFrom == "enemy")
            log_event = "Killing_Enemies_Level_Fail_Pop_Up";
        FlurryStats.Instance.LogEvent(log_event, "Next", Registry.currentLevel.ToString());
        LevelSelection.instance.StartCoroutine(LevelSelection.instance.LoadLevel(Registry.currentLevel+1));

        if (Sounds._Instance)
        {
            Sounds._Instance.PlayButtonPressedAudio();
        }

        m_NextLvlButton.enabled = false;
    }

    public void ExitToMenu()
    {
        // Unsubscribes before loading the menu, so a back press during loading does not run this
        // again.
        BackButtonListener.OnBackPressed -= instance.ExitToMenu;
        string log_event = "Hole_Fail_Level_Fail_Pop_Up";
        if (Settings.failedFrom == "enemy")
            log_event = "Killing_Enemies_Level_Fail_Pop_Up";
        FlurryStats.Instance.LogEvent(log_event, "Close", Registry.currentLevel.ToString());
        Registry.scene.GetComponent<BaseScene>().LoadMenu();

        if (m_ExitButton)
        {
            m_ExitButton.enabled = false;
        }
        
        // The interstitial is shown only when the adsRemoved preference is 0.
        if(PlayerPrefs.GetInt("adsRemoved", 0) == 0)
            PSDKSetup.Instance.PSDKAdmob.ShowInterstitialSceneTransition();
    }

	void UpdateFade ()
	{
    	Vector3 to_liftPanelScale;      // transform.localScale of Dialog
        float   to_faderAlpha;

        if (m_Open)
        {
            // The fader's parent is activated on open; on close only its alpha goes back to 0.
            m_Fader.transform.parent.gameObject.SetActive(true);
			to_liftPanelScale = Vector3.one;
            to_faderAlpha = 0.7f;
        }
        else
        {
			to_liftPanelScale = Vector3.zero;
			to_faderAlpha = 0f;
        }

        // At 4 per second the panel grows from 0 to 1 in 0.25 s, and the fader alpha goes from 0
        // to 0.7 in about 0.18 s.
        m_DialogPanel.localScale = Vector3.MoveTowards(m_DialogPanel.localScale, to_liftPanelScale, Time.deltaTime * 4.0f);

        Color faderColor = m_Fader.color;

        faderColor.a = Mathf.MoveTowards(m_Fader.color.a, to_faderAlpha, Time.deltaTime * 4);

        m_Fader.color = faderColor;

        // Exact equality works because MoveTowards returns the target itself once the remaining
        // gap is within one step.
        if (m_Fader.color.a == to_faderAlpha && m_DialogPanel.localScale == to_liftPanelScale)
        {
            if (!m_Open)
            {
                // Deactivating only after shrinking lets the close animation be seen.
                m_Dialog.SetActive(false);
            }
           
            m_Fading = false;
        }
    }
}
