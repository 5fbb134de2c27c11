using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Vectrosity;

public class UIControls : MonoBehaviour
{
	private const uint HOURS = 2;
	private const uint MINUTES = 1;
	private const uint SECONDS = 0;
	
	private const int MIESTAS_INDEX = 0;
	private const int SACHTA_INDEX = 1;
	private const int MISKAS_INDEX = 2;
	private const int FABRIKAS_INDEX = 4;
	private const int FABRIKAS_2_INDEX = 5;
	private const int PELKE_INDEX = 6;
	private const int OLA_INDEX = 7;
	private const int NAMAS_INDEX = 8;
	private const int SAPNAS_INDEX = 9;
	private const int HROTORG_INDEX = 10;

	private const int INTRO_INDEX = 20;

	private const int MEDIUM_QUALITY = 0;
	private const int LOW_QUALITY = 1;
	private const int HIGH_QUALITY = 2;

	private const float LOW_QUALITY_POS_X = -262;
	private const float MEDIUM_QUALITY_POS_X = -62;
	private const float HIGH_QUALITY_POS_X = 138;
	
	public bool hide = false;
	
	public GameObject leftB;
	public GameObject rightB;
	public GameObject useB;
	public GameObject fireB;
	public GameObject jumpB;
	public GameObject pauseB;
	
	public GameObject clockPanel;
	public GameObject timeLabel;
	
	public GameObject scorePanel;
	
	public GameObject videoPanel;
    public GameObject doublePrizePanel;
	
	public int levelNr = 1;
	
	private bool m_disableUseButton = false;
	public bool disableUseButton
	{
		get{ return m_disableUseButton; }
		set
		{
			m_disableUseButton = value;
			Hide(hide);	
		}
	}
	
	public bool m_disableFireButton = false;
	public bool disableFireButton
	{
		get{ return m_disableFireButton; }
		set
		{
			m_disableFireButton = value;	
			Hide(hide);	
		}
	}
	
	public bool showOptions = false;
	public GameObject optionsPanel;

	public static event System.Action<float> OnExitToMenu;
	public static event System.Action<string> OnPurchaseStarted;

	public static event System.Action OnShowPause;
	public static event System.Action OnHidePause;

	public bool showSettings = false;
	public GameObject settingsPanel;
	
	public GameObject audioOff;
	public GameObject controlsOff;
	public GameObject qualityOn;

	public GameObject loadingLabel;

    public string separator0 = "Options";
    public string separator1 = "Settings";

	public static bool back_pressed = false;

	public bool useButtonIsActive = false;

	public GameObject blackFader;

	private float startTime;
	private float timeElapsed;
	private float accum;
	private int frames;
	private float timeleft;
	private float fps;
	private string fps_string;
	private float zR;
	private float zRot;
	private int currentQuality;
	private int lastQualitySettings;
	private float percent;

	public GameObject iconsBalloon;
	private GameObject balloon;
	private Vector2 balloonInitPos;
	private GameObject icons;
	private Vector2 iconsInitPos;
	public GameObject checkPointArrow;

	private float fireBPosX;
	private float useBPosX;

	public bool miniGame;
	public GameObject BGSettings;
	public GameObject platformsLabel;
	public GameObject orangesLabel;
	public GameObject percentageLabel;
	public GameObject accuracyLabel;

	public bool _____NewStuff_____;
	public GameObject greenBar;
	public GameObject yellowBar;
	private float greenBar_w;
	public GameObject collectiblesCheck;
	private bool collectiblesCollected;
	public GameObject diamondCheck;
	public GameObject orbIndicator;
	private bool diamondCollected;
	public GameObject orangesProgress;
	public GameObject orangesCountLabel;

	public bool _____Joystick_____;
	public bool stickControl;
	public GameObject joyStick;

	public GameObject loadingScreen;

	private int sW;
	private int sH;

	public UISprite loadingLine;

	private float timeLeft = 1f;
	private float INITIAL_TIME = 30f;

	[HideInInspector]
	public bool countTime = true;

	private bool sceneCountsTime = true;

	[HideInInspector]
	public float updateInterval = 0.5f;

	public float balloonScale = 0.5f;

	public GameObject[] typeLabel = new GameObject[4];
	public GameObject[] speedLabel = new GameObject[4];
	public GameObject[] sizeLabel = new GameObject[4];
	public GameObject[] stars = new GameObject[3];

	void Awake() {
		UIControls.back_pressed = false;

        #if UNITY_IOS
        iPhoneSettings.screenCanDarken = false;
        #endif
		
		// Check if it is inited already
		BackButtonListener[] objs = (BackButtonListener[])FindObjectsOfType(typeof(BackButtonListener));

		if (objs != null && objs.Length > 0) {
			// Keep it as a single instamce, delete it.
			if (objs.Length > 1)
			{
				for (var i = 1; i < objs.Length; i++) {
					Destroy(objs[i].gameObject);
				}
			}
			DontDestroyOnLoad(objs[0].gameObject);
		} else {
			if(loadingScreen != null){
				GameObject loader =	Instantiate(loadingScreen) as GameObject;
				loader.name = loadingScreen.name;
				DontDestroyOnLoad(loader);
			}
		}

		GameObject go = GameObject.Find("UI Root (2D) loading screen/Camera");

		if(go)
		{
			blackFader = go.transform.FindChild("Black (C)").gameObject;
		}else{
			Debug.Log("Black(C) not found");
		}

		
		Registry.score = 0;
		Registry.score2 = 0;
		
		Registry.levelFinished = false;

		if(Application.loadedLevelName.Length > 4 && Application.loadedLevelName.Substring(0,5) == "level"){
			Registry.currentLevel = int.Parse(Application.loadedLevelName.Substring(5,2));
		}
		
		if(StaticComponents.m_LevelName != null && StaticComponents.m_LevelName.Length > 0){
			levelNr = int.Parse(StaticComponents.m_LevelName.Replace("lvl_pony", string.Empty));
		}
		
		if(levelNr > 0){
			Registry.currentLevel = levelNr;
		}

		SetBannerForLvlUI();
		ResetBabyGameSettings();

		if(!this.gameObject.GetComponent<AutomateLevelPrefs>()) {
			this.gameObject.AddComponent<AutomateLevelPrefs>();
		}
	}

    public void SetBannerForLvlUI()
    {
    	if(Application.loadedLevelName != "intro" && Application.loadedLevelName != "select"){
	    	this.Invoke("AutoToggleDoublePrizePopup", Registry.doublePrizeAutoPopupShowDelay);
	    	this.Invoke("AutoToggleDoublePrizePopup", Registry.doublePrizeAutoPopupShowDelay + Registry.doublePrizeAutoPopupShowDuration);

	    	GameObject uiCamera = GameObject.Find("UICamera");

	        if (PlayerPrefs.GetInt("banner-on", 1) == 1 && PlayerPrefs.GetInt("adsRemoved", 0) == 0)
	        {
	            GameObject uiRootCamera = GameObject.Find("UI Root (2D)/Camera");
	            
	            if(uiRootCamera)
	            {
	            	uiRootCamera.GetComponent<Camera>().rect = new Rect(0, -Registry.bannerSizeScreen, 1, 1);
	    			
	    			if(uiCamera){
	    				uiCamera.GetComponent<Camera>().rect = new Rect(0, -Registry.bannerSizeScreen, 1, 1);
	    			}

	        		Camera.main.fieldOfView = 55;
	        		if(levelNr >= 25){
	        			Camera.main.nearClipPlane = 8;
						Camera.main.farClipPlane = 250;
	        		}else{
	        			Camera.main.nearClipPlane = 0.1f;
	        		}

	            }

	        }
	        else{

				if(uiCamera){
					uiCamera.GetComponent<Camera>().rect = new Rect(0, 0, 1, 1);
				}
	        	GameObject uiRootCamera = GameObject.Find("UI Root (2D)/Camera");
	            
	            if(uiRootCamera)
	            {
	            	uiRootCamera.GetComponent<Camera>().rect = new Rect(0, 0, 1, 1);
	            }

	            Camera.main.fieldOfView = 50;
	            if(levelNr >= 25){
	        		Camera.main.nearClipPlane = 8;
	        		Camera.main.farClipPlane = 250;
	        	}
	        }
	    }
    }

	// Use this for initialization
	void Start () {

	FindUIElements();

	if(Registry.tutorialState == 2 || Registry.tutorialState == 3){
		GameObject menuH = GameObject.Find("Menu");
		if(menuH)
		{
			menuH.SetActive(false);
		}
	}

		if(doublePrizePanel != null)
		{

			if(PSDKSetup.Instance.RewardedAds.IsAdReady())
			{
			    FlurryStats.Instance.LogEvent("Videos_Impressions", "Video_Impressions", "Level_" + Registry.currentLevel + "_BannerRV", false);
			}
			else
			{
			    FlurryStats.Instance.LogEvent("Videos_Not_Available_Impressions", "Videos_Not_Available_Impressions", "Level_" + Registry.currentLevel + "_BannerRV", false);
			}
		}

		if(blackFader){
			NGUITools.SetActive(blackFader, true);
		}
	
		iconsBalloon = GameObject.Find("IconsBalloon");
		checkPointArrow = GameObject.Find("CheckPointArrow");
		
		sW = MDUtils.GetResolution()["width"];
		sH = MDUtils.GetResolution()["height"];

		ShowLoadingLabel(false);
		
		ActivateUseButton(useButtonIsActive);
		
		if(audioOff)
			audioOff.SetActive(!Registry.audioOn);
		if(controlsOff)
			controlsOff.SetActive(!Registry.showControls);
		
		ShowOptions(showOptions);
		ShowSettings(showSettings);
		
		timeleft = updateInterval;
		startTime = Time.time;
		Registry.timeBonus = true;

		GetInitialTime();
		sceneCountsTime = countTime;
		timeLeft = INITIAL_TIME;
		
		if(fireB)
		fireBPosX = fireB.transform.localPosition.x;
		if(useB)
		useBPosX = useB.transform.localPosition.x;
		
		if(!Registry.showControls)
		{	if(fireB)
			fireB.transform.localPosition = new Vector3(-Screen.width*0.5f, fireB.transform.localPosition.y, fireB.transform.localPosition.z);
			if(useB)
			useB.transform.localPosition = new Vector3(-Screen.width*0.5f, useB.transform.localPosition.y, useB.transform.localPosition.z);
		}
		
		currentQuality = lastQualitySettings = Registry.currentQuality;
		SetQualityButton();

		SetFireAndUseButtons();
		
		if(timeLabel){
			timeLabel.transform.SetLocalPositionX(-700);
		}

		if(fireB && jumpB && stickControl){
			fireB.transform.SetLocalPositionX(jumpB.transform.GetLocalPositionX());
		}

		StartCoroutine(EverySecondUpdate());

		Hide(hide);
		m_lashide = hide;
	}
	
		private void AutoToggleDoublePrizePopup()
		{
			if(doublePrizePanel != null){
				doublePrizePanel.transform.parent.SendMessage("ToggleVisibility", true, SendMessageOptions.DontRequireReceiver);
			}
		}

		IEnumerator EverySecondUpdate() {
			while (true) {
				Hide(hide);
				yield return new WaitForSeconds(1);
			}
		}

		private bool m_lashide = false;

		private bool fade_out_started = false;
		
		
	// Update is called once per frame
	void Update () {
		if(hide != m_lashide){
			Hide(hide);
			m_lashide = hide;
		}

		if(back_pressed && hide) {
			if(Registry.levelFinished && ((Registry.tutorialState == 2 || Registry.tutorialState == 3 || Registry.tutorialState == 4))){
			} else {
				ShowOptions(false);
				ShowSettings(false);
				hide = false;
			}
			
			UIControls.back_pressed = false;
			return;
		}

		if(BabyGameSettings.gameFinished && miniGame) {
			FillBabySettings();
			hide = true;
			if(!BabyGameSettings.finishScreenReady)
			{
				ShowOptions(false);
				BabyGameSettings.finishScreenReady = true;
				MiniGameManager.GetInstance().GetNextLevel();
				MiniGame.ShowFinishScreen();
			}
		}

		var pauseButton = VCButtonBase.GetInstance("Pause");
		if (pauseButton) {
			if (pauseButton.PressBeganThisFrame || (back_pressed && !hide && !Registry.levelFinished)){
				hide = true;
				ShowOptions(true);
				back_pressed = false;

				if(miniGame)
				{
					FillBabySettings();
				}

				if(Sounds._Instance) Sounds._Instance.PlayButtonPressedAudio();
			}
		}

		if(Registry.introIsPlaying || Registry.levelFinished) {
			if(showOptions)
			ShowOptions(false);
		}

		var choseMenuButton = VCButtonBase.GetInstance("Menu");
		
		if (choseMenuButton && choseMenuButton.PressBeganThisFrame)
		{
			FlurryStats.Instance.LogEvent("Levels", "Exit_to_Map", Registry.currentLevel.ToString(), false);
			FlurryStats.Instance.EndTimedEvent("Level_"+Registry.currentLevel+"_Duration");
			
			if((Registry.levelStars[Registry.currentLevel-1] % 10) == -1){
				Registry.levelStars[Registry.currentLevel-1] = 0;
				SaveManager.SaveData();
			}
			
			Registry.scene.GetComponent<BaseScene>().SetLoadingBarFill();
			
			choseMenuButton.PressBeganThisFrame = false;

			fade_out_started = true;

			if(OnExitToMenu != null) {
				OnExitToMenu(Registry.levelTime);
			}

			ShowOptions(false);
			if(RegistryHasScene()) {
                ReturnToMap.GetInstance().ShowMapOnStart = true;
                Registry.scene.GetComponent<BaseScene>().LoadMenu();
            } else {
                Application.LoadLevel("menu");
            }	

			Registry.levelFinished = true;
			
			if(miniGame){
				if(PlayerPrefs.HasKey("numOfMiniGameRetryPlays"))
					PlayerPrefs.SetInt("numOfMiniGameRetryPlays", 0);
				ResetBabyGameSettings();
			}
			
			if(Sounds._Instance) Sounds._Instance.PlayButtonPressedAudio();
		}
		
		if (Input.GetKeyDown(KeyCode.M))
		{
            ShowOptions(false);

            if(RegistryHasScene()) {
                Registry.scene.GetComponent<BaseScene>().LoadMenu();
            } else {
                Application.LoadLevel("menu");
            }		
		}
		
		var continueButton = VCButtonBase.GetInstance("Continue");
		
		if (continueButton){
			if (continueButton.PressBeganThisFrame || (back_pressed && hide)){
				continueButton.PressBeganThisFrame = false;
				hide = false;
				ShowOptions(false);
				back_pressed = false;

					if(Sounds._Instance) Sounds._Instance.PlayButtonPressedAudio();
			}
		}
		
		var close = VCButtonBase.GetInstance("CloseB");
		if (close){
			if (close.PressBeganThisFrame || (back_pressed && hide)){
				close.PressBeganThisFrame = false;
				hide = false;
				ShowOptions(false);
				back_pressed = false;
					if(Sounds._Instance) Sounds._Instance.PlayCloseButtonAudio();
			}
		}
		
		if(showSettings)
		{
			var audio = VCButtonBase.GetInstance("Audio");
            if (audio && audio.PressBeganThisFrame && audioOff)
			{
				Registry.audioOn = !Registry.audioOn;
				audioOff.SetActive(!Registry.audioOn);
				AudioListener.pause = !Registry.audioOn;
                AudioListener.volume = Registry.audioOn ? 1 : 0;
			}
			
			var controls = VCButtonBase.GetInstance("Controls");
            if (controls && controls.PressBeganThisFrame && controlsOff)
			{
				Registry.showControls = !Registry.showControls;
				controlsOff.SetActive(!Registry.showControls);
				if(Registry.showControls){
					if(fireB)
					fireB.transform.localPosition = new Vector3(fireBPosX, fireB.transform.localPosition.y, fireB.transform.localPosition.z);
					if(useB)
					useB.transform.localPosition = new Vector3(useBPosX, useB.transform.localPosition.y, useB.transform.localPosition.z);
				}else{
					if(fireB)
					fireB.transform.localPosition = new Vector3(-Screen.width*0.5f, fireB.transform.localPosition.y, fireB.transform.localPosition.z);
					if(useB)
					useB.transform.localPosition = new Vector3(-Screen.width*0.5f, useB.transform.localPosition.y, useB.transform.localPosition.z);
				}
			}
			
			var back = VCButtonBase.GetInstance("Back");
			if (back)
			{
				if (back.PressBeganThisFrame )
				{
					back.PressBeganThisFrame = false;
					
					ShowSettings(false);
					ShowOptions(true);
					
					if(lastQualitySettings != currentQuality) {
						Registry.currentQuality = currentQuality;
						QualitySettings.SetQualityLevel(Registry.currentQuality, true);
						lastQualitySettings = currentQuality;
					}
					
					SaveManager.SaveData();
				}
			}
			
			var low = VCButtonBase.GetInstance("LowQ");
            if (low && low.PressBeganThisFrame && qualityOn)
			{
				Vector3 pos = qualityOn.transform.localPosition;
				qualityOn.transform.localPosition = new Vector3(LOW_QUALITY_POS_X, pos.y, pos.z);
				
				currentQuality = Registry.LOW_QUALITY;
			}
			
			var med = VCButtonBase.GetInstance("MediumQ");
            if (med && med.PressBeganThisFrame && qualityOn)
			{
				Vector3 pos = qualityOn.transform.localPosition;
				qualityOn.transform.localPosition = new Vector3(MEDIUM_QUALITY_POS_X, pos.y, pos.z);
				
				currentQuality = Registry.MEDIUM_QUALITY;
			}
			
			var high = VCButtonBase.GetInstance("HighQ");
            if (high && high.PressBeganThisFrame && qualityOn)
			{
				Vector3 pos = qualityOn.transform.localPosition;
				qualityOn.transform.localPosition = new Vector3(HIGH_QUALITY_POS_X, pos.y, pos.z);
				
				currentQuality = Registry.HIGH_QUALITY;
			}
		}
		
		percent = ((float)Registry.score) / ((float)Registry.totalScore);
		
		timeleft -= Time.deltaTime;
		
		if(Registry.showFpsCounter){
			accum += Time.timeScale / Time.deltaTime;
			++frames;
			
			if( timeleft <= 0.0 ) {
				fps = accum / frames;
				fps_string = string.Format("FPS: {0:F0}", fps);
				timeleft = updateInterval;
				accum = 0.0F;
				frames = 0;
			}
		}
		
		countTime = sceneCountsTime && !Registry.introIsPlaying;
		
		if(countTime)
		{
			if(timeLeft > 0)
			{
				timeElapsed = Time.time - startTime;
				if(!hide)
				{
					timeLeft -= Time.deltaTime;
				}
				if(timeLeft < 0)
				{
					timeLeft = 0;
				}
			}else{
				timeLeft = 0;
			}
		}
		
		if(timeLeft == 0){
			Registry.timeBonus = false;
		}
		
		if(timeLabel)
		{
			if(Registry.showFpsCounter)
			{
				timeLabel.GetComponent<UILabel>().text = fps_string;
			}else{
				timeLabel.gameObject.SetActive(false);
			}
		}
		
		if(miniGame)
		{
			timeLabel.GetComponent<UILabel>().text = BabyGameSettings.score.ToString();
			
			var addP = VCButtonBase.GetInstance("AddPlatformsBtn");
			if (addP && addP.PressBeganThisFrame)
			{	if(BabyGameSettings.platformsCount < 4)
				BabyGameSettings.platformsCount++;
				
				platformsLabel.GetComponent<UILabel>().text = BabyGameSettings.platformsCount.ToString();
			}
			
			var subP = VCButtonBase.GetInstance("SubPlatformsBtn");
			if (subP && subP.PressBeganThisFrame)
			{	if(BabyGameSettings.platformsCount > 1)
				BabyGameSettings.platformsCount--;
				
				platformsLabel.GetComponent<UILabel>().text = BabyGameSettings.platformsCount.ToString();
			}
		
		
			var addOranges = VCButtonBase.GetInstance("AddOrangesBtn");
			if (addOranges && addOranges.PressBeganThisFrame)
			{	BabyGameSettings.totalOranges++;
				
				orangesLabel.GetComponent<UILabel>().text = BabyGameSettings.totalOranges.ToString();
			}
			
			var subOranges = VCButtonBase.GetInstance("SubOrangesBtn");
			if (subOranges && subOranges.PressBeganThisFrame)
			{	if(BabyGameSettings.totalOranges > 1)
				BabyGameSettings.totalOranges--;
				
				orangesLabel.GetComponent<UILabel>().text = BabyGameSettings.totalOranges.ToString();
			}
			
			
			
			var addPercentage = VCButtonBase.GetInstance("AddPercentageBtn");
			if (addPercentage && addPercentage.PressBeganThisFrame)
			{	if(BabyGameSettings.starsPercentage < 100)
				BabyGameSettings.starsPercentage++;
				
				percentageLabel.GetComponent<UILabel>().text = BabyGameSettings.starsPercentage.ToString();
			}
			
			var subPercentage = VCButtonBase.GetInstance("SubPercentageBtn");
			if (subPercentage && subPercentage.PressBeganThisFrame)
			{	if(BabyGameSettings.starsPercentage > 1)
				BabyGameSettings.starsPercentage--;
				
				percentageLabel.GetComponent<UILabel>().text = BabyGameSettings.starsPercentage.ToString();
			}
			
			ControlBabyInput();
		}
		
		UpdateStuff();
	}
	
	void OnEnable()
	{
	}
	
	void OnDisable()
	{
	}
	
	void Hide(bool hide_obj)
	{
		if(leftB){
			if(stickControl){
				NGUITools.SetActive(leftB, false);
			}else{
				NGUITools.SetActive(leftB, !hide_obj && Registry.showControls);
			}
		}

		if(rightB){
			if(stickControl){
                NGUITools.SetActive(rightB, false);
            } else{
                NGUITools.SetActive(rightB, !hide_obj && Registry.showControls);
            }
		} 

		if(useB){
			NGUITools.SetActive(useB, !hide_obj && useButtonIsActive && !disableUseButton);
		} 
		
		if(fireB){
			NGUITools.SetActive(fireB, !hide_obj && !useButtonIsActive && !disableFireButton);
		}

		if(jumpB){
			if(stickControl){
                NGUITools.SetActive(jumpB, false);
            } else{
                NGUITools.SetActive(jumpB, !hide_obj && Registry.showControls);
            }
		} 
		
		if(pauseB){
			NGUITools.SetActive(pauseB, !hide_obj);
		}

		if(clockPanel){
			NGUITools.SetActive(clockPanel, !hide_obj);
		} 
		
		if(scorePanel){
			NGUITools.SetActive(scorePanel, !hide_obj);
		}
		
		if(videoPanel){
			NGUITools.SetActive(videoPanel, !hide_obj && (!Settings.inGameVideoIsWatched && !Settings.hideInGameVideoBanner) );
		}

        if(doublePrizePanel){
			NGUITools.SetActive(doublePrizePanel, !hide_obj && PSDKSetup.Instance.RewardedAds.IsAdReady());
		}

		if(iconsBalloon){
			iconsBalloon.GetComponent<UIAnchor>().relativeOffset.y = BoolToInt(!(!hide_obj && Registry.showIconsBalloon));
		}

		if(joyStick){
			if(stickControl){
                NGUITools.SetActive(joyStick, !hide_obj && Registry.showControls);
            } else{
                NGUITools.SetActive(joyStick, false);
            }
		}
	}

	public void ActivateUseButton(bool active){
		useButtonIsActive = active;

		m_lashide = !m_lashide;
	}

	public void ShowOptions(bool show)
	{

		showOptions = show;

		if(OnShowPause != null && show)
		OnShowPause();

		if(OnHidePause != null && !show)
		OnHidePause();
		
		Registry.pausePopup = show;
		
		if(show)
		{	
			Registry.player.GetComponent<BotCtrl>().DisableControls(0.1f);
		}
	}

	public void ShowSettings(bool show)
	{
		showSettings = show;
		
		if(settingsPanel){
			NGUITools.SetActive(settingsPanel, show);
		}
		
		Registry.pausePopup = show;
		
		if(show)
		{	
			Registry.player.GetComponent<BotCtrl>().DisableControls(0.1f);
		}
	}

	public void ShowLoadingLabel(bool show)
	{
		if(loadingLabel){
			NGUITools.SetActive(loadingLabel, show);
		}
	}
	
	bool RegistryHasScene(){
		if(Registry.scene){
			if(Registry.scene.GetComponent<BaseScene>()){
				return true;
			}else{
				return false;
			}
		}else{
			return false;
		}
	}
	
	void GetInitialTime()
	{
		switch(Registry.sceneIndex)
		{	case MIESTAS_INDEX: // miestas
			{
				INITIAL_TIME = Registry.MIESTAS_TIME;
				countTime = false;
			} break;
			case SACHTA_INDEX: // sachta
			{
				INITIAL_TIME = Registry.SACHTA_TIME;
			} break;
			case MISKAS_INDEX: // miskas
			{
				INITIAL_TIME = Registry.MISKAS_TIME;
			} break;
			case FABRIKAS_INDEX: // fabrikas
			{
				INITIAL_TIME = Registry.FABRIKAS_TIME;
			} break;
			case FABRIKAS_2_INDEX: // fabrikas 2
			{
				INITIAL_TIME = Registry.FABRIKAS_2_TIME;
			} break;
			case PELKE_INDEX: // pelke
			{
				INITIAL_TIME = Registry.PELKE_TIME;
			} break;
			case OLA_INDEX: // ola
			{
				INITIAL_TIME = Registry.OLA_TIME;
			} break;
			case NAMAS_INDEX: // namas
			{
				INITIAL_TIME = Registry.NAMAS_TIME;
			} break;
			case SAPNAS_INDEX: // sapnas
			{
				INITIAL_TIME = Registry.SAPNAS_TIME;
				countTime = false;
			} break;
			case HROTORG_INDEX: // hrotorg
			{
				INITIAL_TIME = Registry.HROTORG_TIME;
			} break;
		}
	}
	
	void SetQualityButton()
	{
		if(qualityOn)
		{
			Vector3 pos = qualityOn.transform.localPosition;
			switch(Registry.currentQuality)
			{
			case LOW_QUALITY:
				qualityOn.transform.localPosition = new Vector3(LOW_QUALITY_POS_X, pos.y, pos.z);
				break;
			case MEDIUM_QUALITY:
				qualityOn.transform.localPosition = new Vector3(MEDIUM_QUALITY_POS_X, pos.y, pos.z);
				break;
			case HIGH_QUALITY:
				qualityOn.transform.localPosition = new Vector3(HIGH_QUALITY_POS_X, pos.y, pos.z);
				break;
			}
		}
	}
	
	void SetActiveRecursively (GameObject go, bool active )
	{
	   go.SetActive (active);
	   foreach (Transform child in go.transform)
	      SetActiveRecursively(child.gameObject, active);
	}
	
	string formatTime(float time, uint detailLevel = HOURS)
	{
	  uint totalSecs = (uint)Mathf.Floor(time);

	  uint hours = (uint)Mathf.Floor(totalSecs / 3600);
	  uint minutes = (totalSecs - (hours * 3600)) / 60;
	  uint seconds = totalSecs - (hours * 3600) - (minutes * 60);

	  string Hrs = detailLevel == HOURS ? hours + ":" : "";
	  string Mins = detailLevel >= MINUTES ? (detailLevel == HOURS && minutes < 10 ? "0" : "0") + minutes + ":" : "";
	  string Secs = ((seconds < 10 && detailLevel >= MINUTES) ? "0" : "") + seconds;

	  return Hrs + Mins + Secs;
	}
	
	private int BoolToInt(bool param)
	{
		return (param) ? 1 : 0;
	}

	void FillBabySettings(){
		
		if(platformsLabel){
			platformsLabel.GetComponent<UILabel>().text = BabyGameSettings.platformsCount.ToString();
		}
		
		if(orangesLabel){
			orangesLabel.GetComponent<UILabel>().text = BabyGameSettings.totalOranges.ToString();
		}
		
		if(percentageLabel){
			percentageLabel.GetComponent<UILabel>().text = BabyGameSettings.starsPercentage.ToString();
		}
		
		if(accuracyLabel){
			accuracyLabel.GetComponent<UILabel>().text = BabyGameSettings.accuracyPercentage.ToString();
		}
		
		for (int i = 0; i < typeLabel.Length; i++) {
			if(typeLabel[i]){
				typeLabel[i].GetComponent<UILabel>().text = BGSettings.GetComponent<BabyGameInit>().platformTypes[i].ToString();
			}
		}
		
		for (int i = 0; i < speedLabel.Length; i++) {
			if(speedLabel[i]){
				speedLabel[i].GetComponent<UILabel>().text = ((BGSettings.GetComponent<BabyGameInit>().platformSpeed[i] < 0)?"/":string.Empty) + BGSettings.GetComponent<BabyGameInit>().platformSpeed[i].ToString();
			}
		}
		
		for (int i = 0; i < sizeLabel.Length; i++) {
			if(sizeLabel[i]){ 
				sizeLabel[i].GetComponent<UILabel>().text = BGSettings.GetComponent<BabyGameInit>().platformTarget[i].ToString();
			}
		}
		
		if(stars[0]){
			stars[0].SetActive(BabyGameSettings.accuracyPercentage > 0);
		}
		
		if(stars[1]){
			stars[1].SetActive(BabyGameSettings.accuracyPercentage >= BabyGameSettings.starsPercentage/2);
		}
		
		if(stars[2]){
			stars[2].SetActive(BabyGameSettings.accuracyPercentage >= BabyGameSettings.starsPercentage);
		}
	}
	
	void ResetBabyGameSettings(){
		BabyGameSettings.gameFinished = false;
		BabyGameSettings.finishScreenReady = false;
		BabyGameSettings.usedOranges = 0;
		BabyGameSettings.score = 0;
		BabyGameSettings.accuracyPercentage = 0;
		BabyGameSettings.goodTargetsHitCount = 0;
	}
	
	void ControlBabyInput(){
		for (int i = 0; i < 4; i++) {
			
			int j = i+1;
			
			var addType = VCButtonBase.GetInstance("AddType"+j+"Btn");
			if (addType && addType.PressBeganThisFrame)
			{	
				if(BGSettings.GetComponent<BabyGameInit>().platformTypes[i] < 5)
					BGSettings.GetComponent<BabyGameInit>().platformTypes[i]++;
				typeLabel[i].GetComponent<UILabel>().text = BGSettings.GetComponent<BabyGameInit>().platformTypes[i].ToString();
			}
			
			var subType = VCButtonBase.GetInstance("SubType"+j+"Btn");
			if (subType && subType.PressBeganThisFrame)
			{
					if(BGSettings.GetComponent<BabyGameInit>().platformTypes[i] > 1)
						BGSettings.GetComponent<BabyGameInit>().platformTypes[i]--;
					typeLabel[i].GetComponent<UILabel>().text = BGSettings.GetComponent<BabyGameInit>().platformTypes[i].ToString();
			}
			
			var addSpeed = VCButtonBase.GetInstance("AddSpeed"+j+"Btn");
			if (addSpeed && addSpeed.PressBeganThisFrame)
			{	BGSettings.GetComponent<BabyGameInit>().platformSpeed[i]++;
				speedLabel[i].GetComponent<UILabel>().text = ((BGSettings.GetComponent<BabyGameInit>().platformSpeed[i] < 0)?"/":string.Empty) + BGSettings.GetComponent<BabyGameInit>().platformSpeed[i].ToString();
			}
			
			var subSpeed = VCButtonBase.GetInstance("SubSpeed"+j+"Btn");
			if (subSpeed && subSpeed.PressBeganThisFrame)
			{
				BGSettings.GetComponent<BabyGameInit>().platformSpeed[i]--;
				speedLabel[i].GetComponent<UILabel>().text = ((BGSettings.GetComponent<BabyGameInit>().platformSpeed[i] < 0)?"/":string.Empty) + BGSettings.GetComponent<BabyGameInit>().platformSpeed[i].ToString();
			}
			
			var addSize = VCButtonBase.GetInstance("AddSize"+j+"Btn");
			if (addSize && addSize.PressBeganThisFrame)
			{	if(BGSettings.GetComponent<BabyGameInit>().platformTarget[i] < 2)
				BGSettings.GetComponent<BabyGameInit>().platformTarget[i]++;
				sizeLabel[i].GetComponent<UILabel>().text = BGSettings.GetComponent<BabyGameInit>().platformTarget[i].ToString();
			}
			
			var subSize = VCButtonBase.GetInstance("SubSize"+j+"Btn");
			if (subSize && subSize.PressBeganThisFrame)
			{	if(BGSettings.GetComponent<BabyGameInit>().platformTarget[i] > 1)
				BGSettings.GetComponent<BabyGameInit>().platformTarget[i]--;
				sizeLabel[i].GetComponent<UILabel>().text = BGSettings.GetComponent<BabyGameInit>().platformTarget[i].ToString();
			}
		}
	}
	
	void FindUIElements(){
		
		if(!loadingLine){
			loadingLine = blackFader.transform.GetChild(0).transform.GetChild(0).transform.GetChild(1).transform.GetChild(0).GetComponent<UISprite>();
		}
		
		greenBar = GameObject.Find("green_bar");
		yellowBar = GameObject.Find("yellow_bar");

		if(greenBar){ NGUITools.SetActive(greenBar, false);
		}
		
		collectiblesCheck = GameObject.Find("collectibles_check");
		if(collectiblesCheck){ NGUITools.SetActive(collectiblesCheck, false);
		}
		
		diamondCheck = GameObject.Find("diamond_check");
		if(diamondCheck){ NGUITools.SetActive(diamondCheck, false);
		}
		
		if(!orbIndicator){orbIndicator = GameObject.Find("Sprite (diamond) new");}

		orangesProgress = GameObject.Find("oranges-progress");
		if(orangesProgress){ orangesProgress.GetComponent<UISprite>().fillAmount = 1.0f;
		}
		
		orangesCountLabel = GameObject.Find("oranges-lbl");
		
		balloon = GameObject.Find("Balloon");
		if(balloon){
			balloonInitPos = new Vector2(balloon.transform.localPosition.x, balloon.transform.localPosition.y);
		}
		
		icons = GameObject.Find("Icons");
		if(icons){
			iconsInitPos = new Vector2(icons.transform.localPosition.x, icons.transform.localPosition.y);
		}
		
		GameObject balloonIcon = GameObject.Find("Jump_Balloon");
		
		if(balloonIcon){
			balloonIcon.transform.localScale = new Vector3(170, 140, 1);
			balloonIcon.transform.localPosition = new Vector3(0, 0, 0);
		}


		if(fireB){
			fireB.GetComponent<VCButtonNgui>().touchMustBeginOnCollider = true;
		}
		
		if(!doublePrizePanel){
			doublePrizePanel = GameObject.Find("DoublePrizePanel");
		}
	}
	
	void UpdateStuff()
	{
		float score_percentage = (float)Registry.score/(float)Registry.totalScore;
		score_percentage = Mathf.Clamp(score_percentage, 0, 1);
		
		if(greenBar){
			NGUITools.SetActive(greenBar, Registry.score != 0);
			
			yellowBar.GetComponent<UISprite>().fillAmount = score_percentage;
			
			if(score_percentage == 1 && !collectiblesCollected)
			{
				collectiblesCollected = true;
				ShowCollectiblesCheck();
				
				
				Color tempC = Color.white;
				
				TweenParms tempTween = new TweenParms();
				tempTween.Prop("color", tempC);
				
				HOTween.To(greenBar.GetComponent<UISprite>(), 0.5f, tempTween);
				
				tempC.a = 0;
				tempTween.Prop("color", tempC);
				
				HOTween.To(yellowBar.GetComponent<UISprite>(), 0.5f, tempTween);
			}
		}
		
		if(Registry.score2 > 0 && !diamondCollected){
			diamondCollected = true;
			ShowDiamondCheck();
		}

		if(orangesProgress){
			
			float oranges_percentage = 1 - (float)BabyGameSettings.usedOranges/(float)BabyGameSettings.totalOranges;
			
			orangesProgress.GetComponent<UISprite>().fillAmount = oranges_percentage;
		}
		
		if(orangesCountLabel){
			int coinCounter = BabyGameSettings.totalOranges-BabyGameSettings.usedOranges;

			orangesCountLabel.GetComponent<UILabel>().text = coinCounter.ToString();
		}
		
		if(balloon){
				balloon.transform.SetLocalPositionX(balloonInitPos.x+Settings.balloonDeltaPos.x);
				balloon.transform.SetLocalPositionY(balloonInitPos.y+Settings.balloonDeltaPos.y);
		}
		
		if(icons){
				icons.transform.SetLocalPositionX(iconsInitPos.x+Settings.balloonDeltaPos.x);
				icons.transform.SetLocalPositionY(iconsInitPos.y+Settings.balloonDeltaPos.y);
		}
	}

	void ShowDiamondCheck()
	{
		orbIndicator.GetComponent<UISprite>().spriteName = "HUD_Orb";
		
		if(diamondCheck){
			float _time = 0.75f;
			
			NGUITools.SetActive(diamondCheck, true);
			diamondCheck.GetComponent<UISprite>().alpha = 0.4f;
			
			Vector3 tempScale = diamondCheck.transform.localScale;
			diamondCheck.transform.localScale *= 3;
			
			TweenParms alphaTween = new TweenParms();
			alphaTween.Prop("alpha", 1);
			
			HOTween.To(diamondCheck.GetComponent<UISprite>(), _time, alphaTween);
			
			HOTween.To(diamondCheck.transform, _time, new TweenParms().Prop("localScale", tempScale).Ease(EaseType.EaseOutQuad));
		}
		
		if(Sounds._Instance) Sounds._Instance.PlayGemCollectedAudio();
	}
	
	void ShowCollectiblesCheck()
	{
		if(collectiblesCheck){
			float _time = 0.75f;
			
			NGUITools.SetActive(collectiblesCheck, true);
			collectiblesCheck.GetComponent<UISprite>().alpha = 0.4f;
			
			Vector3 tempScale = collectiblesCheck.transform.localScale;
			collectiblesCheck.transform.localScale *= 3;
			
			TweenParms alphaTween = new TweenParms();
			alphaTween.Prop("alpha", 1);
			
			HOTween.To(collectiblesCheck.GetComponent<UISprite>(), _time, alphaTween);
			
			HOTween.To(collectiblesCheck.transform, _time, new TweenParms().Prop("localScale", tempScale).Ease(EaseType.EaseOutQuad));
		}
		
		if(Sounds._Instance) Sounds._Instance.PlayCollectiblesCollectedAudio();
	}
	
	void SetFireAndUseButtons()
	{
		if(Registry.currentLevel < 4){
			disableFireButton = true;
		}else{
			disableFireButton = false;
		}
        
		if(Registry.currentLevel < 3){
			disableUseButton = true;
		}else{
			disableUseButton = false;
		}
	}
}
