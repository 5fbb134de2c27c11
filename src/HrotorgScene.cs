/*
 * Sets up the boss scene and drives its screen fades and its exit to the menu. Start moves the
 * boss five units right of where it was placed, disables it through its command component, and
 * fades the screen out. LoadMenu sets the menu flag, so the fade-end handler shows the loading
 * label and, after 0.1 seconds, resets the alpha and calls the base LoadMenu. ShowIntro activates
 * the intro object and marks the intro as playing, a flag that Awake clears.
 */
using UnityEngine;
using Holoville.HOTween;

public class HrotorgScene : BaseScene
{
	public GameObject hrothorg;
	
	private Vector3 initBossPosition;
	
	public GameObject frontBg;
	
	public GameObject intro;
	
	public GameObject cam;
	
	private string flag = string.Empty;

	
	
	#region Initialization
	
	void Awake()
	{
	
		if(Registry.sceneIndex == -1){
			SaveManager.LoadData();
		}
		
		Registry.sceneIndex = Registry.HROTORG_INDEX;
	
		Registry.introIsPlaying = false;
	}
	
	// Use this for initialization
	void Start ()
	{
		if(hrothorg){
			
			// The position is stored before the shift below, so a boss placed at x = 2 stores 2
			// and ends at x = 7.
			initBossPosition = hrothorg.transform.position;
			
			hrothorg.GetComponent<CallaNixObject>().ExecuteCommand("Disable", null);
			
			hrothorg.transform.position +=  new Vector3(  5 , 0 , 0 );
			
			// deltaX grows by the same 5 as the position, keeping the controller's offset in step
			// with the move.
			hrothorg.GetComponent<HrothorgCtrl>().deltaX += 5;
		}
		
		Init();
		
		
		
		FadeOut();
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
		ScreenFade.CurrentAlpha = 0;
		
		base.LoadMenu();
	}

	public override void LoadMenu ()
	{
		flag = "menu";
		
		FadeIn();
	}
	
	public void ShowIntro()
	{
		if(intro){
			intro.SetActive(true);
		}

		Registry.introIsPlaying = true;
	}
}
