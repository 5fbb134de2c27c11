/*
 * Shows a purchase screen that fades in from black. From it the user can open a buy panel, start a
 * purchase of the "UNLOCK_ALL" product, or restore earlier purchases through StoreService. The
 * close button or the Q key leaves the screen: this sets fadeOutStarted, which stops the buttons
 * from acting, and fades both background sounds and the screen to black. The ScreenFade end
 * handler then shows the loading label and loads the "menu" scene. The buy buttons set
 * showBuyPanel and the close-panel button clears it, and Update applies it to the panel and the
 * two get buttons each frame.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ReklamaScene : MonoBehaviour
{
	public GameObject frontBg;
	public GameObject loadingLabel;
	public GameObject soundBgFx;
	public GameObject soundBgMusic;
	public GameObject blackFader;
	public GameObject buyPanel;
	public GameObject getBtn;
	public GameObject getFullBtn;
	
	private bool enableBgFade = false;
	private float initBgFxVolume = 0;
	private float initBgMusicVolume = 0;
	
	private string action = string.Empty;
	private bool fadeInStarted = false;
	private bool fadeOutStarted = false;
	
	private bool buyPressed = false;
	
	private bool showBuyPanel = false;
	
	public static event Action<string> OnPurchaseStarted;
	public static event Action<string> OnRestoreStarted;
	
	private void Awake()
	{
		// Starts fully black so the first frame matches the starting alpha of the fade in FadeIn.
		ScreenFade.CurrentAlpha = 1;
	}
	
	private void Start ()
	{
		if(soundBgFx && soundBgFx.audio)
		{
			// These initial volumes set the per-second fade rate used in Update.
			initBgFxVolume = soundBgFx.audio.volume;
		}
		if(soundBgMusic && soundBgMusic.audio)
		{
			initBgMusicVolume = soundBgMusic.audio.volume;
		}
		
		if(blackFader) NGUITools.SetActive(blackFader,true);
		
		bool scaleHasBeenCalulated=true;
		
		if(Screen.currentResolution.height>1500) 
		{
			if(loadingLabel) loadingLabel.transform.localScale = new Vector3(loadingLabel.transform.localScale.x*.5f, loadingLabel.transform.localScale.y*.5f, 1);
			
			scaleHasBeenCalulated=false;
		}
		
		if(Screen.currentResolution.height>700 && scaleHasBeenCalulated) 
		{
			if(loadingLabel) loadingLabel.transform.localScale = new Vector3(loadingLabel.transform.localScale.x*.75f, loadingLabel.transform.localScale.y*.75f, 1);
		}
		
		ShowLoadingLabel(false);
		
		bool checkRestart = false;
		
		bool checkCompleteReplay = false;
		
		buyPressed = false;
		
		showBuyPanel = false;
		
		FadeIn();
	}

	private void Update ()
	{
		VCButtonBase button = VCButtonBase.GetInstance("Close");
		
		if(button && !fadeOutStarted)
		{
			if(button.PressBeganThisFrame || Input.GetKeyDown(KeyCode.Q))
			{
				// Turns on the per-frame sound fade below, which stays on from then on.
				enableBgFade = true;
				
				FadeOut();
			}
		}

		VCButtonBase buyBtn = VCButtonBase.GetInstance("Buy");

		if(buyBtn && !fadeOutStarted && !buyPressed)
		{
			if(buyBtn.PressBeganThisFrame || Input.GetKeyDown(KeyCode.Return))
			{
				// Clears the press flag once it has been handled.
				buyBtn.PressBeganThisFrame = false;
				
				showBuyPanel = true;

				Registry.purchaseBtn="Buy_Btn";
			}
		}

		VCButtonBase buyBtnFull = VCButtonBase.GetInstance("BuyFull");

		if(buyBtnFull && !fadeOutStarted && !buyPressed)
		{
			if(buyBtnFull.PressBeganThisFrame)
			{
				buyBtnFull.PressBeganThisFrame = false;
				
				showBuyPanel = true;
				Registry.purchaseBtn="BuyFull_Btn";
			}
		}

		if(enableBgFade)
		{
			if(soundBgFx.audio)
			{
				// Subtracts the initial volume once per second, so each sound reaches 0 in about
				// one second whatever its level; for example, 0.6 drops by about 0.01 per frame at
				// 60 fps.
				soundBgFx.audio.volume -= Time.deltaTime * 1f * initBgFxVolume;
				
				// The source is stopped once its volume is at or below zero.
				if(soundBgFx.audio.volume <= 0)
				{
					soundBgFx.audio.Stop();
				}
			}
			if(soundBgMusic.audio)
			{
				soundBgMusic.audio.volume -= Time.deltaTime * 1f * initBgMusicVolume;
				
				if(soundBgMusic.audio.volume <= 0)
				{
					soundBgMusic.audio.Stop();
				}
			}
		}

		// update buy panel states

		VCButtonBase closeBuyPanel=VCButtonBase.GetInstance("CloseBuyPanel");
		if(closeBuyPanel){
			if(closeBuyPanel.PressBeganThisFrame || Input.GetKeyDown(KeyCode.Q))
			{
				closeBuyPanel.PressBeganThisFrame = false;
				
				showBuyPanel = false;
			}
		}

		// Written every frame, so the panel and the get buttons always show opposite states.
		if(getBtn) {
			NGUITools.SetActive(getBtn,!showBuyPanel);
		}
		if(getFullBtn) {
			NGUITools.SetActive(getFullBtn,!showBuyPanel);
		}
		if(buyPanel) {
			NGUITools.SetActive(buyPanel,showBuyPanel);
		}

		VCButtonBase buyGame = VCButtonBase.GetInstance("BuyGame");
		
		if(buyGame && !fadeOutStarted)
		{
			if(buyGame.PressBeganThisFrame)
			{
				Buy();
			}
		}

		VCButtonBase restoreGame = VCButtonBase.GetInstance("Restore");
		
		if(restoreGame && !fadeOutStarted)
		{
			if(restoreGame.PressBeganThisFrame)
			{
				Restore();
			}
		}
	}
	
	private void FadeIn()
	{
		fadeInStarted = true;
		
		float _delay = 0.5f;
		
		// Clears the first-visit flag; the delay is 0.5 s either way.
		if(Registry.firstTimeInMenu)
		{
			_delay = 0.5f;
			
			Registry.firstTimeInMenu = false;
		}
		
		ScreenFade.Fade(Color.black, 1f, 0f, .75f, _delay, false);
	}
	
	private void FadeOut()
	{	
		fadeOutStarted = true;
		
		float _delay = 0f;

		// Fades from the current alpha, so an unfinished fade-in continues to black without a
		// jump.
		ScreenFade.Fade(Color.black, ScreenFade.CurrentAlpha, 1f, .75f, _delay, false);
	}
	
	public void ShowLoadingLabel(bool show)
	{
		if(loadingLabel)
		{
			NGUITools.SetActive(loadingLabel, show);
		}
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
		Debug.Log("Fade Begin from: " + name);
		
		// Hides the front background at the start of both the opening fade and the closing fade.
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
		Debug.Log("Fade End from: " + name);
		
		// The opening fade also ends here, but fadeOutStarted is set only on the close path, so
		// only the closing fade loads the menu.
		if(fadeOutStarted)
		{
			if(frontBg)
			{
				NGUITools.SetActive(frontBg, true);
			}
			
			ShowLoadingLabel(true);
			
			// fix for forwarded returnig brom bonus scene
			// when screenFade is still 1 but clientFrame is 0, so it does not work
			Invoke("ResetScreenAlphaAndLoadScene", 0.1f);
		}
	}

	private void ResetScreenAlphaAndLoadScene()
	{
		ScreenFade.CurrentAlpha = 0;
		Application.LoadLevel("menu");
	}
	
	private void Buy()
	{
		// Reached only from the "BuyGame" button; the "Buy" and "BuyFull" buttons just open the
		// panel.
		StoreService.GetInstance().purchaseProduct(StoreService.GetProduct("UNLOCK_ALL"));
    }
	
	private void Restore()
	{
		StoreService.GetInstance().restoreCompletedTransactions();
    }
	
}
