/*
 * Drives this scene's screen fades and its exit to the menu. A fade started by LoadMenu sets the
 * menu flag, so the fade-end handler shows the front background and loading label. Then, 0.1
 * seconds later, it resets the fade alpha and calls the base class's LoadMenu.
 */
using UnityEngine;
using Holoville.HOTween;

public class FabrikasScene : BaseScene
{
	public GameObject frontBg;
	
	private string flag = string.Empty;

	
	#region Initialization
	
	void Awake()
	{
	
		// A scene index of -1 means no scene has recorded itself yet, so saved data is loaded
		// before this scene's index replaces it.
		if(Registry.sceneIndex == -1){
			SaveManager.LoadData();
		}
		
		Registry.sceneIndex = Registry.FABRIKAS_INDEX;
	}
	
	// Use this for initialization
	void Start ()
	{
		controls = GameObject.FindWithTag("Controls");
		
		FadeOut();
	}
	#endregion
	// Update is called once per frame
	void Update ()
	{	
	}
	
	void OnEnable()
	{
		// ScreenFade's events are static, so each handler added here is removed again in
		// OnDisable.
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
		ScreenFade.CurrentAlpha = 0;
		
		base.LoadMenu();
	}

	public override void LoadMenu ()
	{
		flag = "menu";
		
		FadeIn();
	}
}
