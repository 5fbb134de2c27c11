/*
 * Runs the intro scene's presentation. Public methods set flags, targets or start times, and
 * Update advances them each frame: ambient light and the ground material's "_ambient" value blend
 * between two endpoints, the rainbow texture offset slides toward a target, and two fairy animator
 * layer weights ramp toward targets. Other methods slide canvas buttons with 0.6-second tweens,
 * pause and resume the intro animator, and fade the sky and audio. Start hides the more-apps
 * button until its location reports ready, either through the load event or a delayed check.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Holoville.HOTween;

public class IntroLighting : MonoBehaviour
{
	public GameObject[] Objects;
	/// <summary>
	/// Taken from RenderSettings.ambientLight in Start, and used as one endpoint of both ambient
	/// transitions.
	/// </summary>
	private Color m_StartColor;
	public Color m_EndColor;
	/// <summary>
	/// Set by DecreaseAmbient and IncreaseAmbient and cleared by Update once progress passes 1.
	/// Both flags share m_StartTime.
	/// </summary>
	private bool m_DecreaseAmbient = false;
	private bool m_IncreaseAmbient = false;
	private float m_StartTime;
	/// <summary>
	/// Progress per second of the ambient transitions: a value of 0.5 finishes one in two seconds.
	/// </summary>
	public float m_Speed;
	public GameObject m_GroundObject;
	[Range(0, 1)]
	public float m_StartAmbient;
	[Range(0, 1)]
	public float m_EndAmbient;
	
	/// <summary>
	/// While true, Update moves m_StartOffset.x toward m_RainbowTargetValue and writes it to the
	/// rainbow material. Nothing here clears it.
	/// </summary>
	private bool m_EnableRainbowFade = false;
	private Vector2 m_StartOffset;
	public GameObject m_Rainbow;
	public GameObject m_PlayButton;
	
	/// <summary>
	/// Update moves each layer value toward its target at one unit per second and writes it as that
	/// layer's weight.
	/// </summary>
	public float m_Layer1TargetValue;
	public float m_Layer2TargetValue;
	public float m_Layer1Value;
	public float m_Layer2Value;
	
	public GameObject m_SkyObject;

	public float m_FullRainbowValue;
	public float m_HalfRainbowValue = -0.28f;
	private float m_RainbowTargetValue;

	private GameObject m_Canvas;
	// Use this for initialization
	void Start () {
		Invoke("OnLoadedPlistAndPrices", 2f);
		
		if(!PSDKSetup.Instance.PSDKMoreApps.IsLocationReady("moreApps"))
		{
			Debug.Log(" MORE APPS LOCATION NOT READY. WAIT.");
			// m_moreApps is assigned only here and in CheckIfMoreAppsNowEnabled, and
			// moreAppsLoaded reads it.
			m_moreApps = GameObject.Find("Canvas/MoreApps");
			for(int i = 0; i < m_moreApps.transform.childCount; i++)
			{
				m_moreApps.transform.GetChild(i).gameObject.SetActive(false);
			}
			m_moreApps.GetComponent<Button>().enabled = false;
			// The handler is unsubscribed in the delayed check once the location is ready, or when
			// this object is destroyed.
			TabTale.Plugins.PSDK.PsdkSingleton<TabTale.Plugins.PSDK.PsdkEventSystem>.Instance.onLocationLoadedEvent += moreAppsLoaded;
			// A single check after four seconds. If the location is still not ready then, only the
			// load event re-enables the button.
			Invoke("CheckIfMoreAppsNowEnabled", 4f);
			
		}
		m_Canvas = GameObject.Find("Canvas");
		// Captured once, so both ambient transitions use the ambient light the scene started with.
		m_StartColor = RenderSettings.ambientLight;
		Registry.player = GameObject.Find("Pony");
	}
	private void OnDestroy()
	{
		// Removing a handler that is not subscribed leaves the event unchanged, so this also runs
		// when the location was ready at start.
		TabTale.Plugins.PSDK.PsdkSingleton<TabTale.Plugins.PSDK.PsdkEventSystem>.Instance.onLocationLoadedEvent -= moreAppsLoaded;
	}
	private void CheckIfMoreAppsNowEnabled()
	{
		if(PSDKSetup.Instance.PSDKMoreApps.IsLocationReady("moreApps"))
		{
			m_moreApps = GameObject.Find("Canvas/MoreApps");
			for(int i = 0; i < m_moreApps.transform.childCount; i++)
			{
				m_moreApps.transform.GetChild(i).gameObject.SetActive(true);
			}
			m_moreApps.GetComponent<Button>().enabled = true;
			TabTale.Plugins.PSDK.PsdkSingleton<TabTale.Plugins.PSDK.PsdkEventSystem>.Instance.onLocationLoadedEvent -= moreAppsLoaded;
		}
	}
	private void moreAppsLoaded(string location, long atributes)
	{
		Debug.Log("LOCATION LOADED: " + location + " " + atributes);
		if(location == "moreApps")
		{
			for(int i = 0; i < m_moreApps.transform.childCount; i++)
			{
				m_moreApps.transform.GetChild(i).gameObject.SetActive(true);
			}
			m_moreApps.GetComponent<Button>().enabled = true;
		}
	}
	public void ShowMoreApps()
	{
		PSDKSetup.Instance.PSDKMoreApps.Show("moreApps");
		if(Application.loadedLevelName == "intro")
			FlurryStats.Instance.LogEvent("Cover_Page_Clicks", "Clicks", "More_Apps", false);
	}
	/// <summary>
	/// Offsets are relative to the current anchored position, so RemoveButtons undoes this:
	/// MoreApps goes +500 then -500, and Store -500 then +500.
	/// </summary>
	public void AddShopButtons()
	{
		RectTransform r = m_Canvas.transform.Find("MoreApps").GetComponent<RectTransform>();
		TweenParms p = new TweenParms();
		p.Prop("anchoredPosition", r.anchoredPosition + new Vector2(500, 0));
		p.Ease(EaseType.EaseInSine);
		HOTween.To(r, 0.6f, p);
		
		r = m_Canvas.transform.Find("Store").GetComponent<RectTransform>();
		p = new TweenParms();
		p.Prop("anchoredPosition", r.anchoredPosition - new Vector2(500, 0));
		p.Ease(EaseType.EaseInSine);
		HOTween.To(r, 0.6f, p);
	}
	public void RemoveButtons()
	{
		RectTransform r = m_Canvas.transform.Find("Parents").GetComponent<RectTransform>();
		TweenParms p = new TweenParms();
		p.Prop("anchoredPosition", r.anchoredPosition + new Vector2(500, 0));
		p.Ease(EaseType.EaseInSine);
		HOTween.To(r, 0.6f, p);
		
		r = m_Canvas.transform.Find("SoundsEnable").GetComponent<RectTransform>();
		p = new TweenParms();
		p.Prop("anchoredPosition", r.anchoredPosition - new Vector2(500, 0));
		p.Ease(EaseType.EaseInSine);
		HOTween.To(r, 0.6f, p);
		
		r = m_Canvas.transform.Find("MoreApps").GetComponent<RectTransform>();
		p = new TweenParms();
		p.Prop("anchoredPosition", r.anchoredPosition - new Vector2(500, 0));
		p.Ease(EaseType.EaseInSine);
		HOTween.To(r, 0.6f, p);
		
		r = m_Canvas.transform.Find("Store").GetComponent<RectTransform>();
		p = new TweenParms();
		p.Prop("anchoredPosition", r.anchoredPosition + new Vector2(500, 0));
		p.Ease(EaseType.EaseInSine);
		HOTween.To(r, 0.6f, p);
	}
	
	public void RemoveSkipButton()
	{
		RectTransform r = m_Canvas.transform.Find("ButtonSkip").GetComponent<RectTransform>();
		TweenParms p = new TweenParms();
		p.Prop("anchoredPosition", r.anchoredPosition + new Vector2(500, 0));
		p.Ease(EaseType.EaseInSine);
		HOTween.To(r, 0.6f, p);
	}
	public void AddSkipButton()
	{
		// The skip button is shown only when tutorialState is not 1.
		if(Registry.tutorialState != 1)
			m_Canvas.transform.Find("ButtonSkip").gameObject.SetActive(true);
	}
	/// <summary>
	/// i must be a valid index into Objects.
	/// </summary>
	public void ActivateObject(int i)
	{
		Objects[i].SetActive(true);
	}
	public void DeactivateObject(int i)
	{
		Objects[i].SetActive(false);
	}
	public void DecreaseAmbient()
	{
		m_DecreaseAmbient = true;
		m_StartTime = Time.time;
	}
	public void ForceAmbient()
	{
		// sharedMaterial changes the material used by every renderer that shares it.
		m_GroundObject.renderer.sharedMaterial.SetFloat("_ambient", m_EndAmbient);
		// Neither flag is cleared here, so a running transition keeps writing over these values.
		RenderSettings.ambientLight = m_EndColor;
	}
	public void IncreaseAmbient()
	{
		m_IncreaseAmbient = true;
		m_StartTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_DecreaseAmbient)
		{
			// t = elapsed × m_Speed, and Lerp clamps t to 0..1. With m_Speed 0.5, one second in
			// gives the midpoint. The frame where t passes 1 writes the end value and then clears
			// the flag.
			float amb = Mathf.Lerp(m_StartAmbient, m_EndAmbient, (Time.time - m_StartTime) * m_Speed);
			m_GroundObject.renderer.sharedMaterial.SetFloat("_ambient", amb);
			RenderSettings.ambientLight = Color.Lerp(m_StartColor, m_EndColor, (Time.time - m_StartTime) * m_Speed);
			if((Time.time - m_StartTime) * m_Speed > 1)
			{
				m_DecreaseAmbient = false;
			}
		}
		// If both flags are set, this block runs second and its values win for that frame.
		if(m_IncreaseAmbient)
		{
			float amb = Mathf.Lerp(m_EndAmbient, m_StartAmbient, (Time.time - m_StartTime) * m_Speed);
			m_GroundObject.renderer.sharedMaterial.SetFloat("_ambient", amb);
			RenderSettings.ambientLight = Color.Lerp(m_EndColor, m_StartColor, (Time.time - m_StartTime) * m_Speed);
			if((Time.time - m_StartTime) * m_Speed > 1)
			{
				m_IncreaseAmbient = false;
			}
		}
		if(m_EnableRainbowFade)
		{
			// Moves x by 1/9 unit per second. From 0 to the default half value of -0.28, that
			// takes about 2.5 seconds.
			m_StartOffset = Vector2.MoveTowards(m_StartOffset,
			                                       new Vector2(m_RainbowTargetValue, m_StartOffset.y), Time.deltaTime / 9);
			m_Rainbow.renderer.material.SetTextureOffset("_DiffuseTex", m_StartOffset);
		}
		// A change from weight 0 to 1 takes one second. fairy01 is looked up again on each frame.
		m_Layer1Value = Mathf.MoveTowards(m_Layer1Value, m_Layer1TargetValue, Time.deltaTime);
		if(m_Layer1Value != m_Layer1TargetValue)
		{
			transform.Find("Fairy/fairy01").GetComponent<Animator>().SetLayerWeight(1, m_Layer1Value);
		}
		m_Layer2Value = Mathf.MoveTowards(m_Layer2Value, m_Layer2TargetValue, Time.deltaTime);
		if(m_Layer2Value != m_Layer2TargetValue)
		{
			transform.Find("Fairy/fairy01").GetComponent<Animator>().SetLayerWeight(2, m_Layer2Value);
		}
	}
	public void LoadNextScene()
	{
		StartCoroutine(FadeOutSounds());
		// The fade coroutine runs on this object and carries on only while this object stays alive
		// through the level load.
		GameObject.Find("Scene Control").GetComponent<BaseScene>().LoadLevelFromMenu("select",false);
	}
	public void ReloadScene()
	{
		Application.LoadLevel(Application.loadedLevel);
		    
	}
	public void SetAnimatorLayer1(float value)
	{
		m_Layer1TargetValue = value;
		// The ramp starts from the animator's actual current weight, not from the last stored
		// value.
		m_Layer1Value = transform.Find("Fairy/fairy01").GetComponent<Animator>().GetLayerWeight(1);
	}
	public void SetAnimatorLayer2(float value)
	{
		m_Layer2TargetValue = value;
		m_Layer2Value = transform.Find("Fairy/fairy01").GetComponent<Animator>().GetLayerWeight(2);
	}
	public void EnableHalfRainbow()
	{
		m_StartOffset = m_Rainbow.renderer.material.GetTextureOffset("_DiffuseTex");
		m_EnableRainbowFade = true;
		
		m_RainbowTargetValue = m_HalfRainbowValue;
	}
	public void ForceHalfRainbow()
	{
		// Jumps straight to the half offset. Any running fade continues toward its own target.
		m_StartOffset = new Vector2(m_HalfRainbowValue, m_StartOffset.y);
		m_Rainbow.renderer.material.SetTextureOffset("_DiffuseTex", m_StartOffset);
	}
	public void EnableFullRainbow()
	{
		m_StartOffset = m_Rainbow.renderer.material.GetTextureOffset("_DiffuseTex");
		m_EnableRainbowFade = true;
		m_RainbowTargetValue = m_FullRainbowValue;
	}
	public void SetAnimatorSilent(int value)
	{
		// Only 1 sets the bool to true. Any other value sets it to false.
		transform.Find("Fairy/fairy01").GetComponent<Animator>().SetBool("silent01", value == 1 ? true : false);
	}
	public void SetAnimatorBorint(int value)
	{
		transform.Find("Fairy/fairy01").GetComponent<Animator>().SetBool("boring01", value == 1 ? true : false);
	}
	public void SetPause()
	{
		OnFairyClick clickCont = FindObjectOfType<OnFairyClick>();
		m_PlayButton.SetActive(true);
		// When an OnFairyClick exists, layer 0 restarts "intro" at normalised time 0.065 and
		// clicks are re-enabled. An interstitial is shown only in "intro" and only while the
		// adsRemoved preference is 0.
		if(clickCont != null)
		{
			GetComponent<Animator>().Play("intro", 0, 0.065f);
			clickCont.m_DisabledAnimation = false;
			if(PlayerPrefs.GetInt("adsRemoved", 0) == 0 && Application.loadedLevelName == "intro")
				ShowInterstitialStart();
		}
		// The animator is frozen whether or not an OnFairyClick was found. Play sets the speed
		// back to 1.
		GetComponent<Animator>().speed = 0;
	}
	private void ShowInterstitialStart()
	{
		ShopScene shopScene = FindObjectOfType<ShopScene>();
		shopScene.ShowInterstitialStart();
	}
	public void Play()
	{
		// Play expects an OnFairyClick in the scene.
		FindObjectOfType<OnFairyClick>().m_DisabledAnimation = true;
		GetComponent<Animator>().speed = 1;
		Sounds._Instance.PlayButtonPressedAudio();
		if(Application.loadedLevelName == "intro")
		{
			m_IntroAnimationStarted = true;
			FlurryStats.Instance.LogEvent("Cover_Page_Clicks", "Clicks", "Play", false);
		}
	}
	public void DeactivateSky()
	{
		Material material = m_SkyObject.renderer.material;
		
		// renderer.material gives this renderer its own material instance, so only the sky fades.
		StartCoroutine(FadeOutMaterial(material));
	}
	public void PlayExitLogoAnimation()
	{
		m_PlayButton.transform.parent.Find("Logo").animation.CrossFade("Intro_Logo2");
	}
	IEnumerator FadeOutMaterial(Material mat)
	{	
		while(true)
		{
			// Alpha drops 0.01 per frame, so starting from 1 it reaches 0 after 100 frames. The
			// loop runs for as long as the coroutine does.
			Color c = mat.GetColor("_DiffuseColor");
			c.a -= 0.01f;
			mat.SetColor("_DiffuseColor", c);
			yield return null;
		}
	}
	public bool m_IntroAnimationStarted;
	private GameObject m_moreApps;
	IEnumerator FadeOutSounds()
	{
		AudioSource[] audios = FindObjectsOfType<AudioSource>();	
		// One volume value is shared across all sources. Each live source lowers it by 0.04 and
		// then receives it. With two sources, the first gets 0.96 and the second gets 0.92.
		float volume = 1;
		while(volume >= 0)
		{
			bool anyAlive = false;
			for(int i = 0; i < audios.Length; i++)
			{
				// A destroyed Unity object tests false here, so sources removed by the level load
				// are skipped.
				if(audios[i])
				{
					anyAlive = true;
					volume-=0.04f;
					audios[i].volume = volume;
				}
				// Yields after each source, so one source is processed per frame.
				yield return null;
			}
			if(!anyAlive)
				break;
		}
		yield return null;
	}
}
