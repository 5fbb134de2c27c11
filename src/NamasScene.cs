/*
 * Runs a level scene that is reset when the player is caught. ScreenFade end events drive a fade
 * to black, then a reset of the key, the creature and the player, then a fade back. Once LoadMenu
 * sets flag, HandleFadeEnd switches to the menu-exit path. fade_in_complete makes each FadeIn
 * trigger exactly one reset, and Start records the key's world position and parent so ResetKey can
 * restore them.
 */
using UnityEngine;

public class NamasScene : BaseScene 
{
	public GameObject benas;
	public GameObject keyPart;
	private Vector3 initKeyPosition = new Vector3();
	private Transform initKeyParent = null;
	public GameObject frontBg;
	private bool fade_in_complete = false;
	
	private string flag;
	[HideInInspector]
	public bool playerWasCaught = false;
	
	void Awake() 
	{
		if (Registry.sceneIndex == -1) SaveManager.LoadData();
		Registry.sceneIndex = Registry.NAMAS_INDEX;
	}
	
	// Use this for initialization
	void Start () 
	{
		if (keyPart) {initKeyPosition = keyPart.transform.position; initKeyParent = keyPart.transform.parent;}
		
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
		Debug.Log("Fade End.");
		if (flag == "menu")
		{
			if (frontBg) NGUITools.SetActive(frontBg, true);
			if (controls) controls.GetComponent<UIControls>().ShowLoadingLabel(true);
			
			Invoke ("ResetScreenAlphaAndLoadMenu", 0.1f);
		}
		else
		{
			// fade_in_complete starts false, so the end of the opening FadeOut from Start also
			// takes this branch and runs Reset once.
			if (!fade_in_complete)
			{
				fade_in_complete = true;
				ScreenFade.Fade(Color.black, ScreenFade.CurrentAlpha, 0f, 2f, 0f);
				
				Reset();
			}
		}
	}
	
	#endregion
	
	public void Reset()
	{
		Debug.Log (">>>>>>>>>> NamasScene.Reset() > " + Time.time);
		ResetKey();
		if (benas) benas.GetComponent<Benas>().Reset();
		
		// A caught player to the left of x 163.2402 is moved forward to this spot. playerWasCaught
		// is set elsewhere and is not cleared here.
		if (Registry.player.transform.position.x < 163.2402f && playerWasCaught)
		{
			Registry.player.transform.position = new Vector3(163.2402f, 21.65751f, -52.04575f);
		}

		Registry.player.GetComponent<CallaNixObject>().ExecuteCommand("DizzyOff");
	}
	
	public void FadeIn()
	{
		fade_in_complete = false;
		ScreenFade.Fade(Color.black, ScreenFade.CurrentAlpha, 1f, 2f, 3f);
	}
	
	public void FadeInFinish()
	{
		ScreenFade.Fade(Color.black, 0f, 1f, 1f, 0f);
	}
	
	public void HideKey()
	{
		if (keyPart)
		{			
			if (Registry.player.GetComponent<Inventory>().ItemExists(keyPart))
			{
				keyPart.SetActive(false);
			}
		}
	}
	
	public void ResetKey()
	{
		if (keyPart)
		{			
			Registry.player.GetComponent<Inventory>().RemoveItem (keyPart);
			// Reparents first and then sets the recorded world position, so any movement of the
			// parent since Start does not shift the key.
			keyPart.transform.parent = initKeyParent;
			keyPart.transform.position = initKeyPosition;
			keyPart.SetActive(true);
		}
	}
	
	void ResetScreenAlphaAndLoadMenu()
	{
		ScreenFade.CurrentAlpha = 0f;
		// Calls base.LoadMenu rather than the override, which would restart the fade.
		base.LoadMenu();
	}

	public override void LoadMenu()
	{
		flag = "menu";
		FadeInFinish();
	}

	public void FadeOut()
	{
		ScreenFade.Fade(Color.black, 1f, 0f, 2f, 0.5f);
	}
}
