/*
 * Plays the intro scene. After startDelay seconds the screen fades out. LoadMenu fades in with the
 * menu flag set, so the fade-end handler shows the loading label and, 0.1 seconds later, loads the
 * menu02 scene.
 */
using UnityEngine;
using Holoville.HOTween;

public class IntroScene : BaseScene
{
	public GameObject frontBg;
	
	public GameObject intro;
	
	public GameObject cam;
	
	public GameObject enemies;
	
	public float startDelay;
	
	/// <summary>
	/// Public but hidden in the Inspector; only the value "menu" triggers the exit in
	/// HandleFadeEnd.
	/// </summary>
	[HideInInspector]
	public string flag = string.Empty;
	
	private bool audioChecked;
	
	#region Initialization
	
	void Awake()
	{
		Registry.sceneIndex = Registry.INTRO_INDEX;
	}
	
	// Use this for initialization
	void Start ()
	{
		Init();
		
		Invoke("FadeOut", startDelay);
	}
	#endregion
	
	// Update is called once per frame
	void Update ()
	{
		
	}	
	
	void OnEnable()
	{
		ScreenFade.OnFadeBegin += HandleFadeBegin;
		ScreenFade.OnFadeUpdate += HandleFadeUpdate;
		ScreenFade.OnFadeEnd += HandleFadeEnd;
	}
	
	void OnDisable()
	{
		ScreenFade.OnFadeBegin -= HandleFadeBegin;
		ScreenFade.OnFadeUpdate -= HandleFadeUpdate;
		ScreenFade.OnFadeEnd -= HandleFadeEnd;
	}
	
	private void HandleFadeBegin()
	{		
		if(frontBg){
			NGUITools.SetActive(frontBg, false);
		}
	}
	
	private void HandleFadeUpdate(float percentage)
	{
	}
	
	private void HandleFadeEnd()
	{			
		if(flag == "menu")
		{
			
			if(frontBg){
				NGUITools.SetActive(frontBg, true);
			}
			if(controls){
				controls.GetComponent<UIControls>().ShowLoadingLabel(true);
			}
			Invoke("ResetScreenAlphaAndLoadMenu", 0.1f);
		}
	}
	
	public void FadeIn()
	{
		ScreenFade.Fade(Color.black, 0, 1, 1f, 0);
	}
	
	public void FadeOut()
	{
		ScreenFade.Fade(Color.black, 1, 0, 2, 0.5f);
	}
	
	private void ResetScreenAlphaAndLoadMenu()
	{
		
		// Setting -1 makes scene scripts that test for it in Awake treat the game as freshly
		// started: MenuScene then loads saved data and sets its own index instead of saving.
		Registry.sceneIndex = -1;
		
		ScreenFade.CurrentAlpha = 0;
		
		
		Application.LoadLevel("menu02");
	}

	public override void LoadMenu ()
	{
		flag = "menu";
		
		FadeIn();
	}
}
