/*
 * Fades the scene in from black on Start. When LoadMenu is called, it fades to black, shows the
 * cover and loading label, and after 0.1 s loads the menu through the base class. HandleFadeEnd
 * acts only once flag is menu, so the end of the opening fade does nothing.
 */
using UnityEngine;

public class OlaScene : BaseScene 
{	
	public GameObject frontBg;
	
	private string flag;
	
	void Awake() 
	{
		if (Registry.sceneIndex == -1) SaveManager.LoadData();
		Registry.sceneIndex = Registry.OLA_INDEX;
	}
	
	// Use this for initialization
	void Start () 
	{
		Init();
		FadeOut();
	}
	
	// Update is called once per frame
	void Update () 
	{	
	}
	
	#region SIGNAL HANDLERS
	
	void OnEnable()
	{
		ScreenFade.OnFadeBegin += HandleFadeBegin; // Add the event
		ScreenFade.OnFadeUpdate += HandleFadeUpdate;
		ScreenFade.OnFadeEnd += HandleFadeEnd;
	}
	
	void OnDisable()
	{
		ScreenFade.OnFadeBegin -= HandleFadeBegin; // Remove the event
		ScreenFade.OnFadeUpdate -= HandleFadeUpdate;
		ScreenFade.OnFadeEnd -= HandleFadeEnd;
	}
	
	void HandleFadeBegin()
	{
		if (frontBg) NGUITools.SetActive(frontBg, false);
	}
	
	void HandleFadeUpdate(float percentage)
	{
	}
	
	void HandleFadeEnd()
	{
		if (flag == "menu")
		{
			if (frontBg) NGUITools.SetActive(frontBg, true);
			if (controls) controls.GetComponent<UIControls>().ShowLoadingLabel(true);
			
			Invoke ("ResetScreenAlphaAndLoadMenu", 0.1f);
		}
	}
	
	#endregion

	public void FadeIn()
	{
		ScreenFade.Fade(Color.black, 0f, 1f, 1f, 0f);
	}

	public void FadeOut()
	{
		ScreenFade.Fade(Color.black, 1f, 0f, 2f, 0.5f);
	}
	
	void ResetScreenAlphaAndLoadMenu()
	{
		ScreenFade.CurrentAlpha = 0f;
		// Calls base.LoadMenu rather than the override, which would start the fade again.
		base.LoadMenu();
	}

	public override void LoadMenu()
	{
		flag = "menu";
		FadeIn();
	}
}
