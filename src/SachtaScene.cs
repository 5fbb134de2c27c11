/*
 * Fades the scene in from black over 2 s after a 0.5 s delay once BaseScene setup has run. When
 * LoadMenu is called, it fades to black over 1 s, shows the loading label, and after 0.1 s hands
 * over to BaseScene.LoadMenu. The flag field tells the fade-end handler which of the two fades has
 * finished.
 */
using UnityEngine;

public class SachtaScene : BaseScene
{
	public GameObject frontBg;
	public GameObject intro;
	public GameObject cam;
	
	private string flag;
	
	private void Awake()
	{
		// Save data is loaded only while sceneIndex is still -1; the index is then replaced with
		// this scene's index.
		if(Registry.sceneIndex==-1) SaveManager.LoadData();
		Registry.sceneIndex=Registry.SACHTA_INDEX;
	}
	
	private void Start ()
	{
		base.Init();
		FadeOut();
	}
	
	private void Update ()
	{
	}
	
	private void OnEnable()
	{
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
		if(frontBg)
		{
			NGUITools.SetActive(frontBg, false);
		}
	}
	
	private void HandleFadeUpdate(float percentage)
	{
	}
	
	private void HandleFadeEnd()
	{
		// flag is still null after the opening fade, so that fade's end does nothing here.
		if(flag=="menu")
		{
			if(frontBg)
			{
				NGUITools.SetActive(frontBg, true);
			}
			
			if(controls)
			{
				controls.GetComponent<UIControls>().ShowLoadingLabel(true);
			}
			
			//fix for forwarded returnig brom bonus scene
			//when screenFade is still 1 but clientFrame is 0, so it does not work
			Invoke("ResetScreenAlphaAndLoadMenu", 0.1f);
		}
	}
	
	public void FadeIn()
	{
		ScreenFade.Fade(Color.black, 0f, 1f, 1f, 0, false);
	}
	
	public void FadeOut()
	{
		ScreenFade.Fade(Color.black, 1f, 0f, 2f, 0.5f, false);
	}
	
	private void ResetScreenAlphaAndLoadMenu()
	{
		ScreenFade.CurrentAlpha = 0;
		base.LoadMenu();
	}
	
	public override void LoadMenu()
	{
		// Must be set before the fade starts, because the end handler checks it.
		flag = "menu";
		FadeIn();
	}
}
