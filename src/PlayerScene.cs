/*
 * Runs the player-selection scene. It records which player the camera's Swap component has in
 * view, keeps the music volume in step with the music setting, and drives a chain of full-screen
 * fades through the static ScreenFade events. The string fadeAction names the current fade stage,
 * and HandleFadeEnd uses it to start the next one. On scene start, "start_in" is followed by
 * "start_out". LoadMap sets off "end_in", then "end_out", and finally loads the "map" scene, while
 * also starting the ball, camera and dog animations and tweening the music to silence.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class PlayerScene : MonoBehaviour
{
	public GameObject frontBg;
	public GameObject loadingLabel;
	public GameObject loading;
	public GameObject dog;
	public GameObject dogShell;
	public GameObject ball;
	public float loadingDelay = 0;
	public GameObject blackFader;
	[HideInInspector]
	public string selectPressed;
	
	/// <summary>
	/// Current fade stage; HandleFadeUpdate and HandleFadeEnd compare it against fixed strings, so
	/// a new stage name has to be matched there as well.
	/// </summary>
	private string fadeAction = string.Empty;
	private bool fadeInStarted = false;
	private bool fadeOutStarted = false;
	/// <summary>
	/// Seconds accumulated from fade updates, only while the stage is "end_out"; it is not reset
	/// anywhere in this class.
	/// </summary>
	private float endFadeOutTimer = 0;
	public GameObject[] players = new GameObject[3];

    public float initalMusicVolume = 0;

	public static event Action OnPlayerSelected;

	private void Awake()
	{
		if(Registry.firstTimeInMenu)
		{
			SaveManager.LoadData();
		}

		Registry.scene=gameObject;

		// Captured before the mute below so Update can restore the real level when music is
		// switched back on; reading it after the mute would store 0.
		initalMusicVolume=audio.volume;

		if(PlayerPrefs.HasKey("audio")) {
			Settings.musicEnabled = PlayerPrefs.GetInt("audio").ToBool();
		}

		if(!Settings.musicEnabled) {
			audio.volume=0;
		}

		ScreenFade.CurrentAlpha = 0;

		PSDKSetup.init();
    }
	
	private void Start ()
	{
		if(blackFader) NGUITools.SetActive(blackFader,true);
		
		// Keeps the two size branches exclusive: a height of 1600 halves the label and doubles the
		// loading object only, while 1000 scales them by 0.75 and 1.5.
		bool scaleHasBeenCalulated=true;
		
		if(Screen.currentResolution.height>1500) 
		{
			if(loadingLabel) loadingLabel.transform.localScale = new Vector3(loadingLabel.transform.localScale.x*.5f, loadingLabel.transform.localScale.y*.5f, 1);
			
			if(loading) loading.transform.localScale = new Vector3(loading.transform.localScale.x*2f, loading.transform.localScale.y*2f, 1f);
			scaleHasBeenCalulated=false;
		}
		
		if(Screen.currentResolution.height>700 && scaleHasBeenCalulated) 
		{
			if(loadingLabel) loadingLabel.transform.localScale = new Vector3(loadingLabel.transform.localScale.x*.75f, loadingLabel.transform.localScale.y*.75f, 1);
			
			if(loading) loading.transform.localScale = new Vector3(loading.transform.localScale.x*1.5f, loading.transform.localScale.y*1.5f, 1f);
		}
		
		if(loading) 
		{
		}
		
		fadeInStarted = false;
		fadeOutStarted = false;
		Registry.levelTime = 0f;
		
		FindObjects();
		
		StoreService.GetInstance();
		
		FadeIn("start_in");
		
		gameObject.AddComponent("IdleSceneLoader");
		
		gameObject.AddComponent("CheckInternet");
    }
	
	private void Update ()
	{

        // Counted in seconds since Start, which sets it back to 0.
        Registry.levelTime += Time.deltaTime;

		VCButtonBase button = VCButtonBase.GetInstance("Choose");
		
		// fadeOutStarted turns true when "end_in" finishes, so the chosen player can no longer
		// change after that point.
		if(button && !fadeOutStarted)
		{
			if(button.PressEndedThisFrame || Input.GetKeyDown(KeyCode.Return))
			{
				Registry.active_player_id = Camera.main.GetComponent <Swap>().curObjNum;
			}
		}

        // Skipped once LoadMap sets levelFinished, so this per-frame write does not undo the
        // volume tween started there.
        if (!Registry.levelFinished)
            audio.volume = Settings.musicEnabled ? initalMusicVolume : 0;
    }
	/// <summary>
	/// Fades the screen from clear (alpha 0) to black (alpha 1) over 0.5 s and records the stage
	/// name for the end handler.
	/// </summary>
	public void FadeIn(string act)
	{
		fadeAction = act;
		
		// The "start_in" stage uses a fixed 0.2 s delay; any other stage waits loadingDelay plus
		// 0.1 s, e.g. 0.5 gives 0.6 s.
		float _delay = loadingDelay + 0.1f;
		
		if(fadeAction=="start_in") _delay=0.2f;
		
		ScreenFade.Fade(Color.black, 0f, 1f, .5f, _delay, false);
	}
	
	public void FadeOut(string act)
	{
		fadeAction = act;
		
		float _delay = 0.1f;
		
		// Starts from the current alpha rather than 1, so a partly finished fade carries on to
		// clear over 0.75 s without a jump.
		ScreenFade.Fade(Color.black, ScreenFade.CurrentAlpha, 0f, .75f, _delay, false);
    }
	
	public void ShowBg(bool show)
	{
		if(frontBg)
		{
			NGUITools.SetActive(frontBg, show);
		}
	}
	
	public void ShowLoadingLabel(bool show)
	{
		if(loadingLabel)
		{
			NGUITools.SetActive(loadingLabel, show);
		}
		if(loading)
		{
			NGUITools.SetActive(loading, show);
		}
	}
	
	private void OnEnable()
	{
		// The events are static, so the handlers are removed again in OnDisable; otherwise they
		// would keep firing for this object after it is disabled.
		ScreenFade.OnFadeBegin += HandleFadeBegin;
		ScreenFade.OnFadeUpdate += HandleFadeUpdate;
		ScreenFade.OnFadeEnd += HandleFadeEnd;
	}
	
	private void OnDisable()
	{
		ScreenFade.OnFadeBegin -= HandleFadeBegin;
		ScreenFade.OnFadeUpdate -= HandleFadeUpdate;
		ScreenFade.OnFadeEnd -= HandleFadeEnd;
	}
	
	private void HandleFadeBegin()
	{
		if (Registry._debug) Debug.Log("Fade begin: " + fadeAction);
	}
	
	private void HandleFadeUpdate(float percentage)
	{
		// Only the final stage counts time, and HandleFadeEnd needs more than 0.1 s of it before
		// loading the map.
		if(fadeAction=="end_out")
		{
			endFadeOutTimer += Time.deltaTime;
		}
	}
	
	private void HandleFadeEnd()
	{
		if (Registry._debug) Debug.Log("Fade end: " + fadeAction);
		
		if(fadeAction=="start_in")
		{
			ShowBg(false);
			
			ShowLoadingLabel(false);
			
			// The background and label are hidden while the screen is black, then the screen is
			// faded back to clear to reveal the scene.
			FadeOut("start_out");
		}
		
		if(fadeAction=="start_out")
		{
		}
		
		if(fadeAction=="end_in")
		{
			// Set here so Update stops accepting a new player choice once the exit sequence has
			// begun.
			fadeOutStarted = true;
			
			ShowBg(true);
			
			ShowLoadingLabel(true);

			FadeOut("end_out");
		}
		
		if(fadeAction=="end_out")
		{
			// If this fade ended before 0.1 s of updates were counted, the map is not loaded.
			if(endFadeOutTimer>0.1f)
			{
				DoLoading();
			}
		}
	}
	
	private void DoLoading()
	{
		//fix for forwarded returnig brom bonus scene
		//when screenFade is still 1 but clientFrame is 0, so it does not work
		Invoke("ResetScreenAlphaAndLoadScene", 0.1f);
	}
	
	private void ResetScreenAlphaAndLoadScene()
	{
		// Clears the shared fade alpha before the level change.
		ScreenFade.CurrentAlpha = 0;
		Application.LoadLevel("map");
    }
	
	private void FadeInBg()
	{
		frontBg.GetComponent<UISprite>().alpha = 0.0f;
		ScreenFade.CurrentAlpha = 0f;
		
		TweenParms _parms = new TweenParms();
		_parms.Prop("alpha", 1);
		_parms.OnComplete(ResetScreenAlphaAndLoadScene);
		
		HOTween.To(frontBg.GetComponent<UISprite>(), 0.5f, _parms);
	}
	
	public void LoadMap ()
	{
		// Set first so Update stops rewriting the music volume before the 1.5 s tween starts.
		Registry.levelFinished = true;
		
		if(Registry.scene.audio) FadeOutSound(Registry.scene.audio, 1.5f);
		RunAway();
		FadeIn("end_in");
	}

	private void FindObjects()
	{
		dog = GameObject.Find("dog");
		Debug.LogWarning("dog=" + dog);
		
		dogShell = GameObject.Find("dog_shell");
		
		if(dogShell)
		{
			Animator _anim = dogShell.GetComponent<Animator>();
			
			if(_anim)
			{
				// Freezes the shell animation until RunDog sets its speed back to 1.
				_anim.speed = 0f;
			}
		}
		
		ball = GameObject.Find("ball");
		
		Animator _anim2 = Camera.main.GetComponent<Animator>();
		
		if(_anim2)
		{
		}
	}
	
	private void RunAway()
	{
		// The dog starts one second after the ball and camera animations.
		Invoke("RunDog", 1f);
		
		if(ball)
		{
			Animator _anim = ball.GetComponent<Animator>();
			
			if(_anim)
			{
				_anim.SetBool("away", true);
			}
		}

		Animator _anim2 = Camera.main.GetComponent<Animator>();

		if(_anim2)
		{
			_anim2.SetBool("back", true);
		}
	}
	
	private void RunDog()
	{
		if(dog)
		{
			Animator _anim = dog.GetComponent<Animator>();

			Debug.LogWarning("dogAnim=" + _anim);
			
			if(_anim)
			{
				_anim.SetBool("away", true);
			}
		}
		
		if(dogShell)
		{
			Animator _anim2 = dogShell.GetComponent<Animator>();
			
			if(_anim2)
			{
				_anim2.speed = 1f;
			}
		}
	}
	
	private void FadeOutSound(AudioSource snd, float duration)
	{
		TweenParms _parms = new TweenParms();

		TweenParms _fadeParms = new TweenParms();
		_fadeParms.Prop("volume", 0);
		// Tweens the source's volume to 0 over the given duration without stopping playback.
		HOTween.To(snd, duration, _fadeParms);
	}
}
