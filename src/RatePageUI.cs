/*
 * Shows and hides a rate-the-game popup over the level-select screen. It fades one or two dark
 * backgrounds and slides a panel between an idle anchor and an active anchor. Opening is refused
 * during the tutorial, after the player has opted out, before a configured level is unlocked, or
 * within a configured number of minutes since the popup was last shown. While the popup is open,
 * SelectSceneUI pushes the surrounding HUD out, and the back button closes the popup. The opt-out
 * is kept in PlayerPrefs. The last-shown time is static, so it lasts for the whole session.
 */
using UnityEngine;
using Holoville.HOTween;
using UnityEngine.UI;
using UnityEngine.Events;

public class RatePageUI : MonoBehaviour {

	public Image blackBg;
	public Image blackBg2;

	public Transform mainPanelPstIdle;
	public Transform mainPanelPstActive;
	public GameObject unlockPageMainPanel;

    public Button closeBtn;
	public Button rateNowBtn;
    public Button laterBtn;

    public Text txtAfterTitle;
    public Text txtDontShowToggle;

    public Toggle dontShow;

    public SelectSceneUI selectSceneUICntr;

    /// <summary>
    /// -1 marks the value as not yet set. Start replaces it with a negative offset, so the first
    /// check passes at once.
    /// </summary>
    public static float timeRatePopUpShown = -1;
    static UnityAction<bool> ir = null;

    static bool dontShowRateAnymore
    {
        get
        {
            // Stored as an int, where 1 means opted out; the default of 0 means the popup may be
            // shown.
            return PlayerPrefs.GetInt("dontShowRateAnymore", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("dontShowRateAnymore", value ? 1 : 0);
        }
    }
    #region Lifecycle

    void Awake()
    {
        
        blackBg.enabled = false;

		GameObject blackBgCanva = GameObject.Find ("CanvasBlackBg");
		if (blackBgCanva)
		{
			// If every child is active, the loop finds none and child 0 is used.
			int indexForBlackBgThatIsDestroyed = 0;
			for (int i = 0; i < blackBgCanva.transform.childCount; i++)
			{
				if (!blackBgCanva.transform.GetChild(i).gameObject.activeSelf)
				{
					indexForBlackBgThatIsDestroyed = i;
					break;
				}
			}
			Transform blackBgRatePage = blackBgCanva.transform.GetChild(indexForBlackBgThatIsDestroyed);
			blackBg2 = blackBgRatePage.GetComponent<Image>();
			blackBg2.gameObject.SetActive(true);



		}

        unlockPageMainPanel.transform.localPosition = mainPanelPstIdle.localPosition;
		
		
		blackBg.enabled = false;
        unlockPageMainPanel.SetActive(false);
        InitListeners();

        Camera cam = transform.parent.GetComponent<Camera>();
		if (cam)
		{
			// The camera's bottom edge is raised by LevelSelection.camValue when the banner-on
			// preference is 1, which is also its default.
			cam.rect = new Rect(0, PlayerPrefs.GetInt("banner-on", 1) == 1 ? LevelSelection.camValue : 0.0f, 1, 1);         // set rect here!
        }
	}
	
    void Start()
    {

        if (timeRatePopUpShown == -1)
            timeRatePopUpShown = -1 * int.Parse(Settings.getGameData("showRateUsAfterMin", "0")) * 60;

        // Config text holds a literal backslash-n, which is turned into a real line break.
        txtAfterTitle.text = Settings.getGameData("rateGameText", "Rate this game so we can\\nkeep more updates coming!").Replace("\\n", "\n");
    }
	
    void InitListeners()
    {
        // Each button is cleared before adding, so calling InitListeners again does not stack
        // duplicate handlers.
        this.closeBtn.onClick.RemoveAllListeners();
        this.closeBtn.onClick.AddListener(delegate
        {
            FlurryStats.Instance.LogEvent("Rate_Us_PopUp_Opened", "Clicks", "Close", false);
            TogglePageVisibility(false);
        });

        this.laterBtn.onClick.RemoveAllListeners();
        this.laterBtn.onClick.AddListener(delegate
        {
            FlurryStats.Instance.LogEvent("Rate_Us_PopUp_Opened", "Clicks", "Later", false);
            TogglePageVisibility(false);
        });

        this.rateNowBtn.onClick.RemoveAllListeners();
        this.rateNowBtn.onClick.AddListener(delegate
        {
           
            FlurryStats.Instance.LogEvent("Rate_Us_PopUp_Opened", "Clicks", "Rate_Now", false);
        	TogglePageVisibility(false);
            // Rating counts as opting out, so the popup is not offered again.
            dontShowRateAnymore = true;
            RatePageUI.ShowRateSystemDialog();
        });

        this.dontShow.onValueChanged.RemoveAllListeners();
        this.dontShow.onValueChanged.AddListener(delegate(bool on)
        {
            dontShowRateAnymore = on;

            if (dontShowRateAnymore)
            {
                FlurryStats.Instance.LogEvent("Rate_Us_PopUp_Opened", "Clicks", "Do_not_show_again", false);
            }
        });
    }

    public static void ShowRateSystemDialog()
    {
        Application.OpenURL("market://details?id=com.example.ponyexplorer");
    }
    void ClosePage()
	{
		TogglePageVisibility(false);
	}

    public static bool CanIShowRate()
    {
        if (Registry.tutorialState != 0)
            return false;

        Debug.Log("Going to display rate popup");

        if (dontShowRateAnymore)
            return false;

        // The config gives a level count; subtracting 1 turns it into a zero-based index. For
        // example, "5" checks levelUnlocked[4], and "0" gives -1, which is clamped to 0.
        int levelToSendFlurry = int.Parse(Settings.getGameData("showRateUsAfterLevels", "0")) - 1;
        levelToSendFlurry = Mathf.Clamp(levelToSendFlurry, 0, 100);

        if (Registry.levelUnlocked[levelToSendFlurry] == 0)
        {
            Debug.Log("bad rate level");
            return false;
        }

        // Runs the same checks as opening the popup, but without playing sound or updating the
        // timestamp.
        if (Time.time - timeRatePopUpShown < int.Parse(Settings.getGameData("showRateUsAfterMin", "0")) * 60)
        {
            Debug.Log("bad rate interval" + (Time.time - timeRatePopUpShown) + " waiting for: " + int.Parse(Settings.getGameData("showRateUsAfterMin", "0")) * 60);
            return false;
        }

        return true;
    }

    public bool TogglePageVisibility(bool visible)
    {

        if (Registry.tutorialState != 0)
            return false;

        Debug.Log("Going to display rate popup");

        if (visible)
        {
            if (dontShowRateAnymore)
                return false;

            int levelToSendFlurry = int.Parse(Settings.getGameData("showRateUsAfterLevels", "0")) - 1;
            // This path clamps the index to 0..29.
            levelToSendFlurry = Mathf.Clamp(levelToSendFlurry, 0, 29);

            if (Registry.levelUnlocked[levelToSendFlurry] == 0)
            {
                return false;
            }

            if (Time.time - timeRatePopUpShown < int.Parse(Settings.getGameData("showRateUsAfterMin", "0")) * 60)
            {
                return false;
            }
            Sounds._Instance.PlayRatePopupAudio();
            // Opening restarts the interval that the next attempt is measured against.
            timeRatePopUpShown = Time.time;
        }

        if (selectSceneUICntr)
            selectSceneUICntr.ToogleFunctionPushUI(visible);
        
        // One TweenParms is reused. Each HOTween.To call is made before NewProp and OnComplete
        // change the settings for the next tween.
        TweenParms hp = new TweenParms();
        const bool active = true;
        const bool blocked = false;
        Color normalColor;
        Color visibleColor;

        if (visible == blocked)
        {

            // Unsubscribing keeps the back button from closing a popup that is already hidden.
            BackButtonListener.OnBackPressed -= ClosePage;
				
				visibleColor = Color.black;
			visibleColor.a = 0;
			hp.NewProp("color", visibleColor);
			hp.OnComplete(delegate()
            {
				// The backgrounds are disabled only after the fade to transparent ends.
				blackBg.enabled = blocked;
				if(this.blackBg2)
					this.blackBg2.enabled = blocked;
			});

			if(this.blackBg2)
				HOTween.To (blackBg2, 0.25f, hp);
			
			HOTween.To (blackBg, 0.25f, hp);
			
			hp.NewProp ("localPosition", mainPanelPstIdle.localPosition);
			hp.OnComplete(delegate()
			              {unlockPageMainPanel.SetActive(false); 
				GameObject fUI = GameObject.Find("FinishUI");
				if(fUI)
					fUI.GetComponent<FinishUI>().IgnoreCloseBtnSet(false);
			});
			HOTween.To(unlockPageMainPanel.transform, 0.5f, hp);

        }
        else
        {
            if (visible == active)
            {

                FlurryStats.Instance.LogEvent("Rate_Us_PopUp_Opened", "Clicks", "RateUs_PopUp_Opened", false);

                BackButtonListener.OnBackPressed += ClosePage;
                unlockPageMainPanel.SetActive(true);

                blackBg.enabled = active;
                normalColor = blackBg.color;
                // Alpha starts at 0 so the fade-in runs from transparent each time.
                normalColor.a = 0;
                blackBg.color = normalColor;
                visibleColor = Color.black;
                visibleColor.a = 179.0f / 255.0f;
                hp.NewProp("color", visibleColor);
                HOTween.To(blackBg, 0.25f, hp);
				// The shared background is faded in only if it is not already showing.
				if(this.blackBg2 && !this.blackBg2.enabled)
				{
					visibleColor = Color.black;
					visibleColor.a = 179.0f / 255.0f;
					hp.NewProp("color", visibleColor);
                    this.blackBg2.enabled = active;
					this.blackBg2.color = normalColor;
					HOTween.To (blackBg2, 0.25f, hp);
				}
				
				hp.NewProp ("localPosition", mainPanelPstActive.localPosition);
                HOTween.To(unlockPageMainPanel.transform, 0.5f, hp);

            }
        }

        return true;
    }
    #endregion

	void OnDisable(){
		// The Image component is destroyed only when its parent canvas still has other children.
		if (this.blackBg2 && blackBg2.transform.parent.childCount > 1)
		{
			Destroy(this.blackBg2);
		}
	}
	
}
