/*
 * Drives the in-game pause panel. UIControls show and hide events, subscribed only while this
 * component is enabled, slide the options panel in, fade in the black background and freeze time,
 * and the hide path reverses this. At start it finds the level labels and the fire button by name,
 * fades out the top level title and reapplies the saved quality level. Every frame it polls the
 * audio button to toggle music and saves the choice in PlayerPrefs. While paused with the debug
 * flag set, it draws IMGUI buttons that change the quality level and toggle endless run.
 */
using UnityEngine;
using Holoville.HOTween;

public class PauseUI : MonoBehaviour 
{
	private const float POPUP_SHOW_DURATION = 1f;

    // Variables controlling the view animation.
    public GameObject pausePanel;
    public GameObject blackBg;

	// Audio elements
    public GameObject musicDisabled;
    public GameObject titleNr;
    public GameObject fireB;

    private void Awake()
    {
        // Replaces any inspector value with a deep search under the 2D UI root. Start then
        // activates the panel.
        pausePanel = GameObject.Find("UI Root (2D)").transform.FindDeepChild("Options (C)").gameObject;
    }

    // Use this for initialization
    void Start()
    {
        if (pausePanel)
        {
            NGUITools.SetActive(pausePanel, true);
        }

        FindUIElements();
        LoadQualityOption();
    }

    // Update is called once per frame
    void Update()
    {
        // The shared "AudioB" button is polled rather than clicked, so music toggles once per
        // press end. The disabled-music icon then mirrors Settings.musicEnabled.
        AudioBtnPressed();

        if (musicDisabled)
        {
            NGUITools.SetActive(musicDisabled, !Settings.musicEnabled);
        }
    }

    private void OnGUI()
    {
        if (Settings.gameIsPaused && Registry.m_DebugGUI)
        {
            string[] names = QualitySettings.names;
            GUILayout.BeginVertical();
            for (int i = 0; i < names.Length; i++)
            {
                // The saved level is kept as a string, so the current entry is found by comparing
                // against i.ToString() and is marked with an asterisk.
                string stringToAppend = (Settings.QualitySettingsOption == i.ToString()) ? " *" : " ";
                if (GUILayout.Button("\n\t" + names[i] + stringToAppend + "\t\n"))
                {
                    // Applies the level with expensive changes and records it in both Settings and
                    // PlayerPrefs, so LoadQualityOption restores it on the next Start.
                    QualitySettings.SetQualityLevel(i, true);
                    SaveQualityOption(i);
                }
            }
            string runStringToAppend = (Settings.endlessRun) ? " *" : " ";
            if (GUILayout.Button("\n\tRun " + runStringToAppend + "\t\n"))
            {
                Settings.endlessRun = !Settings.endlessRun;
            }
            GUILayout.EndVertical();
        }
    }

    // Subscribe to events.
    void OnEnable ()
    {
        UIControls.OnShowPause += HandleShowPause;
        UIControls.OnHidePause += HandleHidePause;
    }
    
    // Unsubscribe to events.
    void OnDisable ()
    {
        UIControls.OnShowPause -= HandleShowPause;
        UIControls.OnHidePause -= HandleHidePause;
    }
    
    void AudioBtnPressed()
    {
        VCButtonBase vcb = VCButtonBase.GetInstance("AudioB");
        if (vcb && vcb.PressEndedThisFrame)
        {
            Debug.LogWarning("AudioB pressed at > " + Time.time);
            Settings.musicEnabled = !Settings.musicEnabled;
            // Persists the new music state under the "audio" key.
            PlayerPrefs.SetInt("audio", Settings.musicEnabled.ToInt());

            if (Sounds._Instance)
            {
                Sounds._Instance.PlayButtonPressedAudio();
            }
        }
    }
    
    // Do the animation.
    void HandleShowPause ()
    {
        if (pausePanel)
        {
            if (Sounds._Instance)
            {
                Sounds._Instance.PlayButtonPressedAudio();
            }
            
            // The panel starts one screen-height up at offset (0,1) and slides to (0,0) over one
            // second. Both tweens use TimeScaleIndependentUpdate because timeScale is set to 0 at
            // the end of this method.
            pausePanel.GetComponent<UIAnchor>().relativeOffset = new Vector2(0, 1f);
            TweenParms tp = new TweenParms();
            tp.Prop("relativeOffset", new Vector2(0f, 0f));
            tp.UpdateType(UpdateType.TimeScaleIndependentUpdate);
            HOTween.To(pausePanel.GetComponent<UIAnchor>(), POPUP_SHOW_DURATION, tp);
        }
        if (blackBg)
        {
            NGUITools.SetActive(blackBg, true);
            blackBg.GetComponent<UIPanel>().alpha = 0f;
            TweenParms tp = new TweenParms();
            // The background fades from transparent to Settings.BLACK_BG_ALPHA over half a second.
            tp.Prop("alpha", Settings.BLACK_BG_ALPHA);
            tp.UpdateType(UpdateType.TimeScaleIndependentUpdate);
            HOTween.To(blackBg.GetComponent<UIPanel>(), 0.5f, tp);
        }

        if (fireB)
        {
            // The fire button stops taking touches while paused. EnableFireBtnCollider turns it
            // back on after a hide.
            fireB.collider.enabled = false;
        }
        Time.timeScale = 0f;
        Settings.gameIsPaused = true;
    }
    
    void HandleHidePause()
    {
        if (pausePanel)
        {
            // Running tweens are killed first, so a half-finished slide or fade cannot overwrite
            // the reset. Offset (0,2) parks the panel off screen.
            HOTween.Kill(pausePanel.GetComponent<UIAnchor>());
            pausePanel.GetComponent<UIAnchor>().relativeOffset = new Vector2(0, 2f);
        }
        if (blackBg)
        {
            HOTween.Kill(blackBg.GetComponent<UIPanel>());
            NGUITools.SetActive(blackBg, false);
        }

        // Invoke counts scaled time. timeScale returns to 1 just below in this same call, so the
        // collider comes back 0.2 s after play resumes.
        Invoke("EnableFireBtnCollider", 0.2f);

        Time.timeScale = 1f;
        Settings.gameIsPaused = false;
    }

    void EnableFireBtnCollider()
    {
        if (fireB)
        {
            fireB.collider.enabled = true;
        }
    }

    private void FindUIElements()
    {
        GameObject _titleActiveLevel = GameObject.Find("Title (top)/top-lvl-lbl");
        if (_titleActiveLevel)
        {
            // Both the top title and the in-panel title show Registry.currentLevel.
            _titleActiveLevel.GetComponent<UILabel>().text = Registry.currentLevel.ToString();
        }

        titleNr = GameObject.Find("Title (top)");
        if (titleNr)
        {
            // The top title fades to transparent over 2 s after a 4 s delay. This tween uses the
            // default scaled-time update, so it stalls while the game is paused.
            TweenParms tp = new TweenParms();
            tp.Prop("alpha", 0);
            tp.Delay(4f);
            HOTween.To(titleNr.GetComponent<UIPanel>(), 2f, tp);
        }
        
        GameObject _titleLevel = GameObject.Find("Title/lvl-lbl");
        if (_titleLevel)
        {
            _titleLevel.GetComponent<UILabel>().text = Registry.currentLevel.ToString();
        }

        // Replaces any inspector-assigned fire button. The result is null when no such object
        // exists, and every use checks for that.
        fireB = GameObject.Find("Fire Button");
    }

    private void LoadQualityOption()
    {
        if (PlayerPrefs.HasKey("QualitySettingsOption"))
        {
            // Register static option.
            Settings.QualitySettingsOption = PlayerPrefs.GetInt("QualitySettingsOption").ToString();
            // And also enable it.
            QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("QualitySettingsOption"), true);
        }
    }

    private void SaveQualityOption(int value)
    {
        // Save in static.
        Settings.QualitySettingsOption = value.ToString();
        // Save in prefs.
        PlayerPrefs.SetInt("QualitySettingsOption", value);
    }
}
