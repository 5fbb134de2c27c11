/*
 * A reset popup whose buttons wipe saved progress: stars, coins, gates, players, purchase flags,
 * or unlocking every level. The GameMap.OnResetPopup event shows it by sliding an NGUI anchor
 * offset from 1 to 0. Hiding it sets the offset to 2, and Settings.popupActive follows the visible
 * state. Update polls each named virtual button every frame. Each handler acts on a release that
 * ends over its button, then refreshes the map or the chooser and hides the popup.
 */
using UnityEngine;
using Holoville.HOTween;

public class ResetUI : MonoBehaviour
{
	private const float POPUP_SHOW_DURATION = 0.7f;

	public GameObject popupPanel;
	public GameObject map;
	public GameObject choose;
	public float scaleFactor = 0.8f;

	// Mono behaviour
	void Awake()
	{
		// Any platform other than the macOS editor, the macOS player or the Windows editor counts
		// as mobile.
		bool isMobile = true;
		
		if(Application.platform == RuntimePlatform.OSXEditor ||
		   Application.platform == RuntimePlatform.OSXPlayer ||
		   Application.platform == RuntimePlatform.WindowsEditor)
		{
			isMobile = false;
		}
		
		if (Screen.currentResolution.height > 1500 && isMobile)
		{
			scaleFactor = 1.9f;
			// Clearing isMobile skips the next check, so a height of 1920 gives 1.9. A height of
			// 1080 gives 1.2, and a desktop keeps the inspector value.
			isMobile = false;
		}

		if (Screen.currentResolution.height > 700 && isMobile)
		{
			scaleFactor = 1.20f;
		}

		if (popupPanel)
		{
			// Only a popup assigned in the inspector is scaled here; one found by name is scaled
			// in FindUIElements instead, so each popup is scaled once.
			popupPanel.transform.localScale *= scaleFactor;
		}
	}

    void Start()
	{
        if (popupPanel)
            NGUITools.SetActive(popupPanel, true);

		FindUIElements();
		Show(false);
	}

	void OnEnable()
	{
		// Subscribing while enabled and unsubscribing in OnDisable keeps a disabled popup from
		// reacting to the event.
		GameMap.OnResetPopup += HandResetPopup;
	}
	
	void OnDisable()
	{
		GameMap.OnResetPopup -= HandResetPopup;
	}

	void Update()
	{
		// Each handler checks its own button, so several buttons released in the same frame are
		// all handled.
		CloseBtnPressed();
		ResetStarsBtnPressed();
		ResetCoinsBtnPressed();
		ResetGatesBtnPressed();
		ResetPlayersBtnPressed();
		UnlockAllBtnPressed();
		ResetIAPBtnPressed();
	}

	// PRIVATE

	void Show(bool show)
	{
		if (popupPanel)
		{
			// An offset of 0 places the panel on screen, and 2 moves it off screen.
			popupPanel.GetComponent<UIAnchor>().relativeOffset = new Vector2(0, show ? 0 : 2);
		}

		Settings.popupActive = show;
	}

	void CloseBtnPressed()
	{
		VCButtonBase b = VCButtonBase.GetInstance("ResetCloseB");
		if (b != null)
		{
			if (b.PressEndedThisFrame)
			{
				// The release must end over the button, so dragging off cancels the press; in
				// editor mode this check is skipped.
				if (b.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode())
				{
					Debug.LogWarning("ResetCloseB pressed at > " + Time.time + ", touch=" + b.TouchWasCollidingWhenPressEnded);
					Show(false);
					
					if(Sounds._Instance)
					{
						Sounds._Instance.PlayButtonPressedAudio();
					}
				}
			}
		}
	}

	void ResetStarsBtnPressed()
	{
		VCButtonBase b = VCButtonBase.GetInstance("ResetStarsB");
		if (b != null)
		{
			if (b.PressEndedThisFrame)
			{
				if (b.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode())
				{
					Debug.LogWarning("ResetStarsB pressed at > " + Time.time);
					// The map's stars are redrawn after the stored data is reset, so the map shows
					// the cleared state.
					LevelManager.GetInstance().Reset();

					if (map && map.GetComponent<GameMap>())
					{
						map.GetComponent<GameMap>().ResetAllStars();
					}

					Show(false);
					
					if(Sounds._Instance)
					{
						Sounds._Instance.PlayButtonPressedAudio();
					}
				}
			}
		}
	}

	void ResetCoinsBtnPressed()
	{
		VCButtonBase b = VCButtonBase.GetInstance("ResetCoinsB");
		if (b != null)
		{
			if (b.PressEndedThisFrame)
			{
				if (b.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode())
				{
					Debug.LogWarning("ResetCoinsB pressed at > " + Time.time);
					CoinManager.GetInstance().ResetCoins();
					Show(false);
					
					if(Sounds._Instance)
					{
						Sounds._Instance.PlayButtonPressedAudio();
					}
				}
			}
		}
	}

	void ResetGatesBtnPressed()
	{
		VCButtonBase b = VCButtonBase.GetInstance("ResetGatesB");
		if (b != null)
		{
			if (b.PressEndedThisFrame)
			{
				if (b.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode())
				{
					Debug.LogWarning("ResetGatesB pressed at > " + Time.time);
					GateManager.GetInstance().Reset();
					
					if(map)
					{
						map.GetComponent<GameMap>().ResetAllGates();
					}
					Show(false);
					
					if(Sounds._Instance)
					{
						Sounds._Instance.PlayButtonPressedAudio();
					}
				}

			}
		}
	}

	void ResetPlayersBtnPressed()
	{
		VCButtonBase b = VCButtonBase.GetInstance("ResetPlayersB");
		if (b != null)
		{
			if (b.PressEndedThisFrame)
			{
				if (b.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode())
				{
					Debug.LogWarning("ResetPlayersB pressed at > " + Time.time);
					PlayerManager.GetInstance().Reset();

					if(choose)
					{
						choose.GetComponent<ChooseUI>().ResetPlayers();
					}

					Show(false);
					
					if(Sounds._Instance)
					{
						Sounds._Instance.PlayButtonPressedAudio();
					}
				}
			}
		}
	}

	void UnlockAllBtnPressed()
	{
		VCButtonBase b = VCButtonBase.GetInstance("UnlockAllB");
		if (b != null)
		{
			if (b.PressEndedThisFrame)
			{
				if (b.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode())
				{
					Debug.LogWarning("UnlockAllB pressed at > " + Time.time);
					// The star refresh also updates the map after all levels are unlocked.
					LevelManager.GetInstance().UnlockAll();
					
					if (map && map.GetComponent<GameMap>())
					{
						map.GetComponent<GameMap>().ResetAllStars();
					}

					Show(false);
					
					if(Sounds._Instance)
					{
						Sounds._Instance.PlayButtonPressedAudio();
					}
				}
			}
		}
	}

	void ResetIAPBtnPressed()
	{
		VCButtonBase b = VCButtonBase.GetInstance("ResetIAPB");
		if (b != null)
		{
			if (b.PressEndedThisFrame)
			{
				if (b.TouchWasCollidingWhenPressEnded || DRUtils.EditorMode())
				{
					Debug.LogWarning("ResetIAP pressed at > " + Time.time);

					// Every purchase-related flag is set back to 0.
					PlayerPrefs.SetInt("disableClickOnStrawberries", 0);
					PlayerPrefs.SetInt("hideCartButton", 0);
					PlayerPrefs.SetInt("disableInGameVideoButton", 0);
					PlayerPrefs.SetInt("disableUnlockAllButton", 0);
					PlayerPrefs.SetInt("adsRemoved", 0);
					PlayerPrefs.SetInt("allUnlocked", 0);
					PlayerPrefs.SetInt("restoredPurchases", 0);


					// Purchased players are cleared as well, and the chooser is refreshed.
					PlayerManager.GetInstance().Reset();

					if(choose)
					{
						choose.GetComponent<ChooseUI>().ResetPlayers();
					}

					Show(false);
					
					if(Sounds._Instance)
					{
						Sounds._Instance.PlayButtonPressedAudio();
					}
				}
			}
		}
	}

	void HandResetPopup()
	{
		Settings.popupActive = true;
		popupPanel.GetComponent<UIAnchor>().relativeOffset = new Vector2(0, 1); // Start above the screen
		
		TweenParms tweenParms = new TweenParms();
		// Slides to 0 over POPUP_SHOW_DURATION; the offset set above is the starting point.
		tweenParms.Prop("relativeOffset", new Vector2(0, 0));
		
		HOTween.To(popupPanel.GetComponent<UIAnchor>(), POPUP_SHOW_DURATION, tweenParms);
	}
	
	void FindUIElements()
	{
		// If the popup wasn't assigned, we're looking it up in the scene
		if (!popupPanel)
		{
			popupPanel = GameObject.Find("Reset (C)");
			
			if (popupPanel)
			{
				popupPanel.transform.localScale *= scaleFactor;
			}
		}
		
		// Looked up in every case, so these replace any references assigned in the inspector.
		map = GameObject.Find("Map");
		choose = GameObject.Find("ChooseUI");
	}
}
