/*
 * Runs the in-game rewarded-video panel: it scales the panel for the screen height, turns a
 * virtual button press into the static OnVideoShow event, and shows a rewarded ad with sound
 * muted. When the ad closes at this location, a reward grants the video bonus and sound is
 * restored. The panel slides between a shown and a minimized position, and Invoke timers alternate
 * it on and off until the minimize button is pressed or a bonus is earned.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class VideoUI : MonoBehaviour
{
	public static event Action OnVideoShow;
    
    public GameObject videoPanel;
	public GameObject videoBonusIcon;
    public GameObject percentLabel;

    /// <summary>
    /// Flipped before each MinimizePanel call; true moves the video button to y -38 and false to y
    /// 70.
    /// </summary>
    private bool minimizeVideoPanel  = false;
    /// <summary>
    /// Once set, the show/hide timer cycle stops rescheduling itself; nothing here sets it back.
    /// </summary>
    private bool minimizeButtonPressed = false;
    public float currentVolume;

	VCButtonBase video_btn;
	bool video_btn_initialized = false;

    public float scaleFactor = 1f;
    private GameObject videoButton;
    private bool showVideoButton = true;
    int sW;
    int sH;

	void Awake()
	{
		bool isHighRes = true;

		sW = MDUtils.GetResolution()["width"];
		sH = MDUtils.GetResolution()["height"];

		// Scale depends on screen height. For 1600 the first branch gives 2, and the last branch
		// gives 1600/800 = 2. For 750 the result is 1, and for 1000 it is 1.25. Below 700 the
		// field keeps its serialized value.
		if(sH > 1500 && isHighRes)
		{
			scaleFactor = 2f;
			isHighRes = false;
		}

		if(sH > 700 && isHighRes)
		{
			scaleFactor = 1f;
		}
		
		if(sH > 800)
		{
			scaleFactor = 1f * (float)sH/800f;
		}

		if(videoPanel) {
			videoPanel.transform.localScale *= scaleFactor;
		}

        Settings.inGameVideoIsWatched = false;
		Settings.hideInGameVideoBanner = false;
        
        videoButton = GameObject.Find("Video Button");
	}

	// Use this for initialization
	void Start () 
    {
		FindUIElements();
		// Flips false to true, so the panel starts minimized.
		minimizeVideoPanel = !minimizeVideoPanel;
		MinimizePanel();
	}

	void OnEnable() 
	{
		// OnVideoShow is static, so each enabled instance adds its handler here and removes it in
		// OnDisable.
		OnVideoShow += ShowVideo;
		PSDKRewardedAds.AdDidClose += HandleAdDidClose;
	}

	void OnDisable() 
	{
		OnVideoShow -= ShowVideo;
		PSDKRewardedAds.AdDidClose -= HandleAdDidClose;
	}

	void Update()
    {
        if(PlayerPrefs.HasKey("disableInGameVideoButton")) {
            // A stored nonzero flag hides the video button; it also requires an internet
            // connection.
            showVideoButton = !PlayerPrefs.GetInt("disableInGameVideoButton").ToBool();
		}

        if(videoButton) {
            videoButton.SetActive(showVideoButton && Settings.connectedToInternet);
		}

		MinimizeVideoPanelBtnPressed();

		// The virtual button may appear after this object, so it is looked up every frame until
		// found.
		if (!video_btn_initialized)
		{
			video_btn = VCButtonBase.GetInstance ("VideoB");
			Debug.LogWarning("######### " + video_btn);

			if (video_btn)
			{
				video_btn.touchMustBeginOnCollider = true;
				video_btn_initialized = true;
			}
		}

		if (video_btn && video_btn.PressBeganThisFrame)
		{
			// Clears the flag so a single press raises OnVideoShow only once.
			video_btn.PressBeganThisFrame = false;

			Debug.LogWarning ("Video button pressed at > " + Time.time);

			if(OnVideoShow != null)
				OnVideoShow ();

			if(Sounds._Instance)
				Sounds._Instance.PlayButtonPressedAudio();
		}
    }

	void ShowInGameVideoButton ()
	{
		Debug.LogWarning ("Showing video button for s: " + float.Parse (Settings.getGameData ("N2", "10")));
		
		// Alternates with HideInGameVideoButton on delays from settings keys N2 and N3, each
		// defaulting to 10 seconds.
		if (!minimizeButtonPressed) {
			minimizeVideoPanel = !minimizeVideoPanel;
			MinimizePanel();
		}
		Invoke ("HideInGameVideoButton", float.Parse (Settings.getGameData ("N2", "10")));
	}

	void HideInGameVideoButton ()
    {
		Debug.LogWarning ("Hiding video button after s: " + float.Parse (Settings.getGameData ("N3", "10")));
    	
        minimizeVideoPanel = !minimizeVideoPanel;
        MinimizePanel();
        if (!minimizeButtonPressed) {
            Invoke ("ShowInGameVideoButton", float.Parse (Settings.getGameData ("N3", "10")));
		}      
	}

    void MinimizeVideoPanelBtnPressed()
    {
        VCButtonBase minimize_btn = VCButtonBase.GetInstance ("MinimizeVideoB");
        
        if (minimize_btn && minimize_btn.PressBeganThisFrame)
        {
            minimize_btn.PressBeganThisFrame = false;
            minimizeButtonPressed = true;
            // Cancels both pending timers, which ends the automatic show/hide cycle.
            CancelInvoke("HideInGameVideoButton");
			CancelInvoke("ShowInGameVideoButton");

			Debug.LogWarning ("Minimize Video Panel button pressed at > " + Time.time);
            
			minimizeVideoPanel = !minimizeVideoPanel;
            MinimizePanel();
            
            if(Sounds._Instance)
                Sounds._Instance.PlayButtonPressedAudio();
        }
    }

	void MinimizePanel()
	{
		GameObject obj = GameObject.Find("Video Button");
		if (obj) {

			Vector3 moveDest = minimizeVideoPanel ? new Vector3(obj.transform.localPosition.x, -38, obj.transform.localPosition.z) : 
													new Vector3(obj.transform.localPosition.x, 70, obj.transform.localPosition.z);

			TweenParms tp = new TweenParms();
			tp.Prop("localPosition", moveDest);
			tp.OnComplete(this.TweenComplete);
			tp.PixelPerfect();
			HOTween.To(obj.transform, 0.5f, tp);			

		}
	}

	/// <summary>
	/// Runs after each slide and sets both hide-button sprites to match the new state.
	/// </summary>
	void TweenComplete(TweenEvent e)
	{
		GameObject obj = GameObject.Find("Hide Button/up");
		if (obj) {
			if(minimizeVideoPanel)
			{
				obj.GetComponent<UISprite>().spriteName = "video-panel-show";
			}
			else
			{
				obj.GetComponent<UISprite>().spriteName = "video-panel-hide";
			}
			
			
		}
		
		GameObject pressedObj = GameObject.Find("Hide Button/press");
		if (pressedObj) {
			pressedObj.GetComponent<UISprite>().spriteName = minimizeVideoPanel ? "video-panel-show" : "video-panel-hide";
		}
	}

	void Show(bool show) {
		Settings.popupActive = show;
	}

	void UnlockLevelAfterVideo()
	{
	}

    void HandleAddVideoBonus()
    {
		Settings.inGameVideoIsWatched = true;
		// Counts down the videos still needed for the in-game bonus.
		Settings.videoCountForInGameBonus--;

        CancelInvoke("HideInGameVideoButton");
        CancelInvoke("ShowInGameVideoButton");

        // Stops the cycle and shows the bonus icon after half a second.
        Invoke("ShowVideoBonusIcon", 0.5f);
    }

	void ShowVideo()
	{
		MuteSound();
		PSDKSetup.Instance.RewardedAds.Show("inGameVideo");
	}

	void HandleAdDidClose(string location, bool shouldReward)
	{
		if (location != "inGameVideo")
			return;
		if (shouldReward)
			HandleAddVideoBonus();
		// Sound is restored whether or not the ad earned a reward.
		UnMuteSound();
	}

	void MuteSound()
	{
		AudioListener.volume = 0;
	}

	void UnMuteSound()
	{
		// Restores full volume rather than currentVolume.
		AudioListener.volume = 1;
	}

	void FindUIElements()
	{
		videoBonusIcon = GameObject.Find("video-bonus");
		if (videoBonusIcon) {
			NGUITools.SetActive(videoBonusIcon, false);
		}

		percentLabel = GameObject.Find("percent-lbl");
		if (percentLabel) {
			percentLabel.transform.SetLocalPositionZ(-1);
		}

		Invoke("FillPercentLabel", 0.1f);
	}

	void FillPercentLabel()
	{
		int levelId = Registry.currentLevel;
		// Per-level bonus percentage, defaulting to "20", shown on the label as, for example,
		// "20%".
		int videoBonusPercent = int.Parse(Settings.getGameData("videoBonusPercentageForLevel_" + levelId, "20"));

		Debug.LogWarning (">>>>> videoBonusPercentageForLevel_" + levelId + "=" + videoBonusPercent);

		Settings.hideInGameVideoBanner = true;

		if (percentLabel) {
			percentLabel.GetComponent<UILabel>().text = "" + videoBonusPercent + "%";
		}

		if (!Settings.hideInGameVideoBanner) {
			Invoke ("ShowInGameVideoButton", float.Parse (Settings.getGameData ("N1", "10")));		
		}
	}

	void ShowVideoBonusIcon()
	{
		if (videoBonusIcon)
		{
			float scaleTime = 0.75f;
            NGUITools.SetActive(videoBonusIcon, true);
			videoBonusIcon.GetComponent<UISprite>().alpha = .4f;
			// The icon starts at three times its final 192 by 120 scale and 0.4 alpha, then
			// shrinks and fades in over 0.75 seconds.
			Vector3 fScale = new Vector3(192, 120, 1);
			videoBonusIcon.transform.localScale = fScale*3;

			TweenParms parmsAlpha = new TweenParms();
			parmsAlpha.Prop("alpha", 1);
			
			HOTween.To(videoBonusIcon.GetComponent<UISprite>(), scaleTime
			           , parmsAlpha);

			HOTween.To(videoBonusIcon.transform, scaleTime
			           , new TweenParms()
			           .Prop("localScale", fScale)
			           .Ease(EaseType.EaseOutQuad));
		}

		if (Sounds._Instance)
			Sounds._Instance.PlayCollectiblesCollectedAudio();
	}
}
