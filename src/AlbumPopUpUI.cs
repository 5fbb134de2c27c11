/*
 * Drives a small modal popup whose text and button actions depend on myType. It fades in dark
 * backdrops and tweens the main panel from a start position to its resting position, then reverses
 * both on close. ShowPopUp fills in the content, and for the rainbow-pieces gate it also works out
 * an orb count and a gem price, then calls TogglePageVisibility(true). The buttons wired in
 * InitBtnListeners close the popup and may start GoToLevel or BuyOrbsForGems. Awake must run
 * first: it records the panel's resting localPosition and its two TweenScale components, and
 * claims an inactive child of CanvasBlackBg as a second backdrop.
 */
using System;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;
using UnityEngine.UI;

public class AlbumPopUpUI : MonoBehaviour
{
	/// <summary>
	/// Chooses which text ShowPopUp sets and what the play button does; ShowPopUp switches to
	/// NoInternetConnection itself and turns it into NoRV on the next online call.
	/// </summary>
	public enum MiniPopupSubType
	{
		AlbumLevelCard,
		ExitGame,
		NoRV,
		CollectRainbowPieces,
		NoInternetConnection
	}

	public MiniPopupSubType myType;

	public Image blackBg;

	public Image blackBg2;

	public GameObject popupMainPanel;

	public Button closeBtn;

	public Button playNowBtn;

	public Text win3Stars;

	public SelectSceneUI selectSceneUICntr;

	/// <summary>
	/// Resting localPosition recorded in Awake; the open tween moves the panel back here.
	/// </summary>
	private Vector3 panelDestinationPst;

	/// <summary>
	/// Position the panel appears from and returns to on close; ShowPopUp sets it on each call, and
	/// the rainbow-pieces type replaces it with this object's position.
	/// </summary>
	private Vector3 panelStartPst;

	/// <summary>
	/// Awake takes the panel's first TweenScale as scale-in and its second as scale-out, so the
	/// panel needs at least two.
	/// </summary>
	private TweenScale tweenScaleIn;

	private TweenScale tweenScaleOut;

	private int myLevelId;

	/// <summary>
	/// Gem price for the missing orbs, computed in ShowPopUp and charged in BuyOrbsForGems.
	/// </summary>
	private int m_myOrbsPrice;

	private int m_countOrbsObtained;

	/// <summary>
	/// True for the first tower gate (50 levels) and false for the second; it picks the analytics
	/// event name and how many levels a purchase unlocks.
	/// </summary>
	private bool m_allrainbowPiecesToUnlock50Lvl;

	private string m_titleTemplate;

	public float time1 = 2f;

	public float time2 = 0.7f;

	public float time3 = 2.7f;

	public float time4 = 1f;

	private void Awake()
	{
		blackBg.enabled = false;
		GameObject blackBgCanvas = GameObject.Find("CanvasBlackBg");
		if (blackBgCanvas != null)
		{
			int childCount = blackBgCanvas.transform.childCount;
			// If every child is active, index 0 is reused; with no children at all, GetChild
			// throws.
			int freeChildIndex = 0;
			for (int i = 0; i < childCount; i++)
			{
				if (!blackBgCanvas.transform.GetChild(i).gameObject.activeSelf)
				{
					freeChildIndex = i;
					break;
				}
			}
			Transform child = blackBgCanvas.transform.GetChild(freeChildIndex);
			blackBg2 = child.GetComponent<Image>();
			// Activating the claimed child marks it as taken, so another popup's Awake picks a
			// different inactive child.
			blackBg2.gameObject.SetActive(true);
		}
		panelDestinationPst = popupMainPanel.transform.localPosition;
		tweenScaleIn = popupMainPanel.GetComponents<TweenScale>()[0];
		tweenScaleOut = popupMainPanel.GetComponents<TweenScale>()[1];
		blackBg.enabled = false;
		// The panel starts hidden; ShowPopUp relies on activeSelf to tell whether it is already
		// open.
		popupMainPanel.SetActive(false);
		InitBtnListeners();
	}

	private void OnDisable()
	{
		if (blackBg2)
		{
			Transform parent = blackBg2.transform.parent;
			// Destroys the claimed backdrop only when siblings remain, so the canvas keeps a child
			// for a later popup's Awake to claim.
			if (parent.childCount > 1)
			{
				UnityEngine.Object.Destroy(blackBg2.gameObject);
			}
		}
	}

	private void OnApplicationQuit()
	{
		// Logs a quit event only while the gate popup is open, and sets the shared flag so no
		// further such event is sent.
		if (myType == MiniPopupSubType.CollectRainbowPieces && popupMainPanel.activeSelf && !ShopScene.noMoreAppBgEvents)
		{
			UnityEngine.Debug.Log("Cover_Page: " + Application.loadedLevelName);
			FlurryStats.Instance.LogEvent("App_Closed", "Gate_Popup_Level", myLevelId.ToString());
			ShopScene.noMoreAppBgEvents = true;
		}
	}

	private void InitBtnListeners()
	{
		// Clearing listeners first keeps repeated calls from stacking handlers.
		closeBtn.onClick.RemoveAllListeners();
		closeBtn.onClick.AddListener(delegate
		{
			if (myType == MiniPopupSubType.CollectRainbowPieces)
			{
				string message = "Reached_Tower_Gate_2_Opens_PopUp_for_Missing_Orbs";
				if (m_allrainbowPiecesToUnlock50Lvl)
				{
					message = "Reached_Tower_Gate_1_Opens_PopUp_for_Missing_Orbs";
				}
				FlurryStats.Instance.LogEvent(message, "Clicks", "Close");
			}
			// Album cards skip the select-scene UI push on both open and close, so the two calls
			// match.
			bool dontPushUI = myType == MiniPopupSubType.AlbumLevelCard;
			TogglePageVisibility(false, dontPushUI);
		});
		playNowBtn.onClick.RemoveAllListeners();
		playNowBtn.onClick.AddListener(delegate
		{
			switch (myType)
			{
			case MiniPopupSubType.AlbumLevelCard:
				// In a level scene with the level unlocked, the album's Cards group scales out
				// too, using the second TweenScale on Cards.
				if (Application.loadedLevelName != "select" && Registry.scene.GetComponent<BaseScene>() && Registry.levelUnlocked[myLevelId - 1] == 1)
				{
					GameObject cardAlbumCanvas = GameObject.Find("CanvasCardAlbumInLevels");
					TweenScale cardsScaleOut = cardAlbumCanvas.transform.Find("Cards").GetComponents<TweenScale>()[1];
					cardsScaleOut.enabled = true;
				}
				TogglePageVisibility(false, true);
				StartCoroutine(GoToLevel());
				break;
			case MiniPopupSubType.ExitGame:
				Debug.Log("Ok, I quit app");
				Application.Quit();
				break;
			case MiniPopupSubType.NoRV:
			case MiniPopupSubType.CollectRainbowPieces:
			{
				string message = "Reached_Tower_Gate_2_Opens_PopUp_for_Missing_Orbs";
				if (m_allrainbowPiecesToUnlock50Lvl)
				{
					message = "Reached_Tower_Gate_1_Opens_PopUp_for_Missing_Orbs";
				}
				FlurryStats.Instance.LogEvent(message, "Clicks", "Go_Back_To_Play");
				TogglePageVisibility(false);
				time1 = (time2 = (time3 = (time4 = 0f)));
				StartCoroutine(GoToLevel());
				break;
			}
			case MiniPopupSubType.NoInternetConnection:
				TogglePageVisibility(false);
				break;
			}
		});
		// Only the rainbow-pieces panel has the buy button, so myType must already be set when
		// Awake runs.
		if (myType == MiniPopupSubType.CollectRainbowPieces)
		{
			Transform buyOrbsBtn = popupMainPanel.transform.FindChild("buy-orbs-btn");
			buyOrbsBtn.GetComponent<Button>().onClick.RemoveAllListeners();
			buyOrbsBtn.GetComponent<Button>().onClick.AddListener(BuyOrbsForGems);
		}
	}

	private void BuyOrbsForGems()
	{
		string message = "Reached_Tower_Gate_2_Opens_PopUp_for_Missing_Orbs";
		if (m_allrainbowPiecesToUnlock50Lvl)
		{
			message = "Reached_Tower_Gate_1_Opens_PopUp_for_Missing_Orbs";
		}
		FlurryStats.Instance.LogEvent(message, "Clicks", "Pay_Gems");
		// Charges the price from the last ShowPopUp; if gems fall short, the mini store opens
		// instead.
		if (Registry.totalGems >= m_myOrbsPrice)
		{
			Registry.totalGems -= m_myOrbsPrice;
			// Re-running the gem label's Awake makes it show the new total.
			GameObject.Find("gems-lbl").GetComponent<MenuElementController>().Awake();
			int num = Registry.levelStars.Length;
			// Gate 1 repairs the first 50 levels and gate 2 every entry of levelStars;
			// levelUnlocked must be at least that long.
			if (m_allrainbowPiecesToUnlock50Lvl)
			{
				num = 50;
			}
			FlurryStats.Instance.LogEvent(message, "Clicks", "Pay_Gems");
			FlurryStats.Instance.LogEvent("Tower_Click_On_Pay_Gems", (!m_allrainbowPiecesToUnlock50Lvl) ? "Tower_2_Action" : "Tower_1_Action", "Successfully_executed");
			for (int i = 0; i < num; i++)
			{
				Registry.levelUnlocked[i] = 1;
				// levelStars keeps the orb flag in the tens digit and the stars in the units, so
				// this clamps to 0..99, keeps the stars and adds 10. For example, 3 becomes 13 and
				// 13 stays 13.
				Registry.levelStars[i] = Mathf.Clamp(Registry.levelStars[i], 0, 99) % 10 + 10;
				Debug.Log("i: " + i + " stars: " + Registry.levelStars[i]);
			}
			// Saves the unlocks and gems, then rebuilds the level map, plays the repair particles,
			// closes the popup and refreshes the chests.
			SaveManager.SaveData();
			LevelSelection.instance.Start(false);
			LevelSelection.instance.StartCoroutine(LevelSelection.instance.PlayTowerRepairParticles());
			TogglePageVisibility(false);
			LevelSelection.instance.transform.FindDeepChild("map-chests").GetComponent<LevelsMapChests>().InitChests();
			// Invoke calls MoveOrbsCounter by name after one second of scaled time; it re-runs the
			// map orb counter's Start so the new count shows.
			Invoke("MoveOrbsCounter", 1f);
		}
		else
		{
			FlurryStats.Instance.LogEvent("Tower_Click_On_Pay_Gems", (!m_allrainbowPiecesToUnlock50Lvl) ? "Tower_2_Action" : "Tower_1_Action", "Not_enough_gems_and_open_store");
			MinistorePageUI.instance.ShowPopUp(Vector3.zero);
		}
	}

	private void MoveOrbsCounter()
	{
		LevelSelection.instance.transform.FindDeepChild("Panel/Scroll Rect/scrollable-map-content/orbs-counter").GetComponent<MapOrbCounter>().Start();
	}

	private IEnumerator GoToLevel()
	{
		// With no lives left the lives dialog opens; an unlocked level inside a BaseScene loads;
		// otherwise the mini store opens.
		if (!LivesController.HasHealth())
		{
			LivesDialog.Show(true, myLevelId);
		}
		else if (Registry.scene.GetComponent<BaseScene>() && Registry.levelUnlocked[myLevelId - 1] == 1)
		{
			// Scene names use a two-digit id; for example, 7 gives "07lvl_pony".
			string levelName = myLevelId.ToString("00") + "lvl_pony";
			Registry.scene.GetComponent<BaseScene>().LoadLevelFromMenu(levelName, false);
		}
		else
		{
			MinistorePageUI.instance.ShowPopUp(Vector3.zero);
		}
		// All the work happens before the first yield, and the coroutine ends one frame later.
		yield return null;
	}

	/// <summary>
	/// Returns false when the panel is already open, after myType and panelStartPst have been
	/// updated; otherwise it fills in the content, opens the panel and returns true.
	/// </summary>
	public bool ShowPopUp(Vector3 startPst, int levelId, bool allrainbowPiecesToUnlock50Lvl = false, bool noInternetConnection = false)
	{
		if (noInternetConnection)
		{
			myType = MiniPopupSubType.NoInternetConnection;
		}
		else if (myType == MiniPopupSubType.NoInternetConnection)
		{
			myType = MiniPopupSubType.NoRV;
		}
		panelStartPst = startPst;
		if (popupMainPanel.activeSelf)
		{
			return false;
		}
		if (myType == MiniPopupSubType.AlbumLevelCard)
		{
			myLevelId = levelId;
			win3Stars.text = "Win 3 stars in level " + levelId;
		}
		else if (myType == MiniPopupSubType.CollectRainbowPieces)
		{
			m_allrainbowPiecesToUnlock50Lvl = allrainbowPiecesToUnlock50Lvl;
			int num = 0;
			for (int i = 0; i < Registry.levelStars.Length; i++)
			{
				// A value of 10 or more means that level's orb has been collected.
				if (Registry.levelStars[i] >= 10)
				{
					num++;
				}
			}
			int num2 = 0;
			// Missing orbs are 50 minus collected for gate 1 and 100 minus collected for gate 2;
			// for example, 42 collected at gate 1 gives 8.
			num2 = ((!allrainbowPiecesToUnlock50Lvl) ? (100 - num) : (50 - num));
			string message = "Reached_Tower_Gate_2_Opens_PopUp_for_Missing_Orbs";
			if (m_allrainbowPiecesToUnlock50Lvl)
			{
				message = "Reached_Tower_Gate_1_Opens_PopUp_for_Missing_Orbs";
			}
			FlurryStats.Instance.LogEvent(message, "Orbs_Stock_when_reaching_popup", num2.ToString());
			int lastUnlockedIndex = 0;
			// Stops at the first locked level, so lastUnlockedIndex is the last index of the unlocked run from
			// the start.
			for (int j = 0; j < Registry.levelUnlocked.Length && Registry.levelUnlocked[j] == 1; j++)
			{
				lastUnlockedIndex = j;
			}
			FlurryStats.Instance.LogEvent(message, "Max_Level_reached", (lastUnlockedIndex + 1).ToString());
			m_countOrbsObtained = num;
			// Price is missing orbs times the orb price from game data (default "7"), so 8 missing
			// costs 56; int.Parse throws on non-numeric data.
			m_myOrbsPrice = num2 * int.Parse(Settings.getGameData("megastoreOrbPriceInGems", "7"));
			Transform priceLabel = popupMainPanel.transform.FindChild("buy-orbs-btn/text-price");
			priceLabel.GetComponent<Text>().text = m_myOrbsPrice.ToString();
			// A negative levelId asks for a search: the first 1-based level with orb digit 0 is
			// used, and the value stays -1 if every level has its orb.
			if (levelId < 0)
			{
				levelId = -1;
				for (int k = 0; k < Registry.numbOfLevels; k++)
				{
					int orbDigit = Mathf.Clamp(Registry.levelStars[k], 0, 99) / 10;
					if (orbDigit == 0)
					{
						levelId = k + 1;
						break;
					}
				}
			}
			myLevelId = levelId;
			win3Stars.text = levelId.ToString();
			Text title = popupMainPanel.transform.FindChild("title").GetComponent<Text>();
			// Keeps the title's original text on the first call, because the next lines overwrite
			// it; later calls substitute into this kept copy.
			if (m_titleTemplate == null)
			{
				m_titleTemplate = title.text;
			}
			string titleText = m_titleTemplate;
			// Every '1' in the template becomes the orb count, less 50 once it reaches 50; for
			// example, 63 collected shows 13.
			titleText = titleText.Replace("1", ((m_countOrbsObtained < 50) ? m_countOrbsObtained : (m_countOrbsObtained - 50)).ToString());
			title.text = titleText;
			panelStartPst = transform.position;
		}
		else if (myType == MiniPopupSubType.NoInternetConnection)
		{
			Transform title = popupMainPanel.transform.FindChild("title");
			title.GetComponent<Text>().text = "Check internet" + '\n' + "connection";
		}
		else if (myType == MiniPopupSubType.NoRV)
		{
			Transform title = popupMainPanel.transform.FindChild("title");
			title.GetComponent<Text>().text = "Try again later";
		}
		bool dontPushUI = myType == MiniPopupSubType.AlbumLevelCard;
		TogglePageVisibility(true, dontPushUI);
		return true;
	}

	/// <summary>
	/// Single-bool overload, so the back-button event can subscribe and unsubscribe with this
	/// method.
	/// </summary>
	public void TogglePageVisibility(bool visible) { TogglePageVisibility(visible, false); }
	/// <summary>
	/// Opening fades the backdrops to about 70% black and moves the panel to its resting spot;
	/// closing fades them clear and moves it back to panelStartPst. Every tween ignores time scale,
	/// so it still runs while the game is paused.
	/// </summary>
	public void TogglePageVisibility(bool visible, bool dontPushUI = false)
	{
		TweenParms tweenParms = new TweenParms();
		// The select-scene UI push is set to the opposite of visibility unless dontPushUI
		// suppresses it.
		if (selectSceneUICntr && !dontPushUI)
		{
			Debug.Log("ToogleFunctionPushUI " + visible);
			selectSceneUICntr.ToogleFunctionPushUI(!visible);
		}
		if (!visible)
		{
			// Unsubscribing on every close undoes the subscription made on open.
			BackButtonListener.OnBackPressed2 -= TogglePageVisibility;
			tweenScaleIn.enabled = false;
			tweenScaleOut.enabled = true;
			tweenScaleOut.Reset();
			Color c = Color.black;
			c.a = 0f;
			// Both backdrop fades share these params, so HideBlackBackgrounds can run once for
			// each fade.
			tweenParms.UpdateType(UpdateType.TimeScaleIndependentUpdate).NewProp("color", c).OnComplete(HideBlackBackgrounds);
			if (blackBg2)
			{
				HOTween.To(blackBg2, 0.25f, tweenParms);
			}
			HOTween.To(blackBg, 0.25f, tweenParms);
			tweenParms = new TweenParms();
			tweenParms.UpdateType(UpdateType.TimeScaleIndependentUpdate).NewProp("position", panelStartPst).OnComplete(HideMainPanel);
			// The move lasts 0.2 s longer than the scale-out, and HideMainPanel deactivates the
			// panel when it ends.
			HOTween.To(popupMainPanel.transform, tweenScaleOut.duration + 0.2f, tweenParms.UpdateType(UpdateType.TimeScaleIndependentUpdate));
		}
		else if (visible)
		{
			// Covers every type except ExitGame.
			if (myType == MiniPopupSubType.AlbumLevelCard || myType == MiniPopupSubType.NoInternetConnection || myType == MiniPopupSubType.NoRV || myType == MiniPopupSubType.CollectRainbowPieces)
			{
				BackButtonListener.OnBackPressed2 += TogglePageVisibility;
			}
			popupMainPanel.SetActive(true);
			tweenScaleOut.enabled = false;
			tweenScaleIn.enabled = true;
			tweenScaleIn.Reset();
			blackBg.enabled = true;
			Color color = blackBg.color;
			color.a = 0f;
			blackBg.color = color;
			Color cOut = Color.black;
			cOut.a = 0.7019608f;
			tweenParms.UpdateType(UpdateType.TimeScaleIndependentUpdate).NewProp("color", cOut);
			HOTween.To(blackBg, 0.25f, tweenParms);
			// blackBg2 fades in from transparent only when it is disabled; if already enabled it
			// is left as it is.
			if (blackBg2 && !blackBg2.enabled)
			{
				cOut.a = 0.7019608f;
				tweenParms.NewProp("color", cOut);
				blackBg2.enabled = true;
				blackBg2.color = color;
				HOTween.To(blackBg2, 0.25f, tweenParms);
			}
			// Sets the world position but tweens localPosition, because panelDestinationPst was
			// recorded as a localPosition.
			popupMainPanel.transform.position = panelStartPst;
			tweenParms = new TweenParms();
			tweenParms.UpdateType(UpdateType.TimeScaleIndependentUpdate).NewProp("localPosition", panelDestinationPst);
			HOTween.To(popupMainPanel.transform, tweenScaleIn.duration, tweenParms);
		}
	}

	private void HideBlackBackgrounds()
	{
		blackBg.enabled = false;
		if (blackBg2)
		{
			blackBg2.enabled = false;
		}
	}

	private void HideMainPanel()
	{
		popupMainPanel.SetActive(false);
	}
}
