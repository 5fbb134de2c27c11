/*
 * Drives a shop popup. Text comes from Settings game data, and each show refreshes the purchase
 * and rewarded-video buttons. Every show and hide rechecks saved purchases and ad readiness and
 * logs an analytics event tagged with where the popup was opened. The dark backgrounds fade with
 * HOTween while the panel moves between a start point and the position it had in Awake. Showing
 * subscribes to the back-button event, and hiding unsubscribes.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine.UI;

public class ShopPageUI : MonoBehaviour {

	public Image blackBg, blackBg2;
	public Transform mainPanelPstIdle, mainPanelPstActive;
	public GameObject unlockPageMainPanel;
	public Button closeBtn, videoAdvBtn, unlockFullBtn, removeAdsBtn;
	public Text	txtGet500BtnLbl_Get, txtGet500BtnLbl_500, txtGet500BtnLbl_Coins, txtGet500BtnLbl_ForFREE, txtUnlockFullPrice, txtRemoveAdsPrice, txtUnlockFullReward, valUnlockFullStrawberriesReward, txtRemoveAdsBtnLbl;
	public Button restorePurchasesBtn;
	public SelectSceneUI selectSceneUICntr;

	private int videoAdvRewardStrawberriesAmount = 500;
	private int fullPurchaseStrawberriesAmount;
	private Vector3 panelDestinationPst;
	private Vector3 panelStartPst;
	private TweenScale tweenScaleIn, tweenScaleOut;

	/// <summary>
	/// Set in Awake to the most recent instance.
	/// </summary>
	public static ShopPageUI instance;

	private string popupLocation;

	private void Awake() {
		instance = this;
		// Read before the panel is deactivated. This editor-placed position is where every show
		// tween ends.
		panelDestinationPst = unlockPageMainPanel.transform.localPosition;
		// Needs at least two TweenScale components on the panel: the first scales in and the
		// second scales out.
		tweenScaleIn = unlockPageMainPanel.GetComponents<TweenScale>()[0];
		tweenScaleOut = unlockPageMainPanel.GetComponents<TweenScale>()[1];
		blackBg.enabled = false;
		blackBg.enabled = false;
		unlockPageMainPanel.SetActive(false);
		InitBtnListeners();
	}

	private void Start() {
		// int.Parse throws if the setting is not a plain integer.
		fullPurchaseStrawberriesAmount = int.Parse(Settings.getGameData("unlockFullGameGivesStrawberries", "500"));
		SetTextValuesFromPlist();
		CheckPurchases();
	}

	private void OnEnable() {

	}

	private void OnDisable() {

	}

	private void InitBtnListeners() {
	}

	private void HandleOnPurchaseDone() {
		TogglePageVisibility(false);
	}

	private void CheckPurchases() {
		if (removeAdsBtn != null) {
			// A stored 0 means not bought, so the button is shown only then.
			removeAdsBtn.gameObject.SetActive(PlayerPrefs.GetInt("adsRemoved", 0) == 0);
		}
		if (unlockFullBtn != null) {
			unlockFullBtn.gameObject.SetActive(PlayerPrefs.GetInt("allUnlocked",0) == 0);
		}
	}

	private void CheckRV() {
		 // The button appears only when an ad is ready. Each check logs either an impression event
		 // or a not-available event.
		 bool rvAvailable = PSDKSetup.Instance.RewardedAds.IsAdReady();
		LogRVEvents(rvAvailable);
		if (videoAdvBtn != null) {
			videoAdvBtn.gameObject.SetActive(rvAvailable);
		}
	}
	
	private void LogRVEvents(bool rvAvailable) {
		if (rvAvailable) {
			FlurryStats.Instance.LogEvent("Videos_Impressions", "Videos_Impressions", GetPopupLocationForRVEvent(), false);
		} else {
			FlurryStats.Instance.LogEvent("Videos_Not_Available_Impressions", "Videos_Not_Available_Impressions", GetPopupLocationForRVEvent(), false);
		}
	}

	private string GetPopupLocationForRVEvent() {
		// A null or unknown location falls back to "Map_Store_Button". ShowPopUp and ShowFromCover
		// both subscribe, and ShowPopUp leaves the location from the previous open unchanged.
		switch (popupLocation) {
		case "bar": 
			return "Strawberry_Bar";
		case "cover": 
			return "Cover_Store_Button";
		case "map": 
			return "Map_Store_Button";
		case "minishop": 
			return "Mini_Store_Button";
		default: 
			return "Map_Store_Button";
		}
	}

	private void HandleOnUnlockAll(bool isNewPurchase = true) {
	}
	
	private void SetTextValuesFromPlist() {
		string vidAdvText = Settings.getGameData("getFreeStrawberriesForVideoAdvButtonLabel", "Get 500 Berries\\nfor FREE!");
		string vidAdvReward = Settings.getGameData("getFreeStrawberriesForVideoAdvReward", "500");
		videoAdvRewardStrawberriesAmount = int.Parse(vidAdvReward);	
		// The label is split around the reward number, and "\\n" is a literal backslash-n. With
		// the default text, the reward "500" sits at index 4, so this yields "Get". The next lines
		// give "500", then Substring(8, 15-8) = "Berries", then Substring(17) = "for FREE!".
		txtGet500BtnLbl_Get.text = vidAdvText.Substring(0, vidAdvText.IndexOf(vidAdvReward) - 1);
		txtGet500BtnLbl_500.text = vidAdvReward;
		txtGet500BtnLbl_Coins.text = vidAdvText.Substring(vidAdvText.IndexOf(vidAdvReward) + vidAdvReward.Length + 1, vidAdvText.IndexOf("\\n") - 8);
		txtGet500BtnLbl_ForFREE.text = vidAdvText.Substring(vidAdvText.IndexOf("\\n") - 1 + 3);

		// Unlock Full
		string unlockFullButtonText = Settings.getGameData("unlockAllButtonRewardText", "+ 500 Berries + No Ads");
		string unlockFullStrawberriesReward = Settings.getGameData("unlockAllGemsReward", "500");
		// Keeps only what follows the number. The default gives " Berries + No Ads".
		unlockFullButtonText = unlockFullButtonText.Substring(unlockFullButtonText.IndexOf(unlockFullStrawberriesReward) + unlockFullStrawberriesReward.Length);
		txtUnlockFullReward.text = unlockFullButtonText;
		valUnlockFullStrawberriesReward.text = "+ " + unlockFullStrawberriesReward;

		// Remove Ads
		string removeAdsBtnText = Settings.getGameData("removeAdsButtonLabel", "Remove\\nAds");
		// Turns the stored backslash-n into a real line break.
		removeAdsBtnText = removeAdsBtnText.Replace("\\n", "\n");
		txtRemoveAdsBtnLbl.text = removeAdsBtnText;
	}

	public void ShowPopUp(Vector3 startPst) {
		BackButtonListener.OnBackPressed2 += TogglePageVisibility;
		panelStartPst = startPst;
		TogglePageVisibility(true);
	}

	public void ShowFromCover() {
		BackButtonListener.OnBackPressed2 += TogglePageVisibility;
		popupLocation = "cover";
		// A cover open has no source point, so the panel travels in from local zero.
		panelStartPst = Vector3.zero;
		TogglePageVisibility(true);
	}

	public void ShowFromBar(Vector3 startPst) {
		popupLocation = "bar";
		ShowPopUp(startPst);

	}

	public void ShowFromMiniStore(Vector3 startPst)
	{
		popupLocation = "minishop";
		ShowPopUp (startPst);
	}

	public void ShowFromMap(Vector3 startPst)
	{
		popupLocation = "map";
		ShowPopUp (startPst);
	}

	public void TogglePageVisibility(bool visible) {
		Debug.Log("TogglePageVisibility " + visible + "; Location: " + popupLocation);
		CheckPurchases();
		CheckRV();
		if (selectSceneUICntr != null) {
			// Gets the same visibility flag so the select-scene UI can react to the popup.
			selectSceneUICntr.ToogleFunctionPushUI(visible);
		}
		TweenParms parms = new TweenParms();
		switch (visible) { 
		case false:
			// Removes the handler that the show methods added.
			BackButtonListener.OnBackPressed2 -= TogglePageVisibility;
			tweenScaleIn.enabled = false;
			tweenScaleOut.enabled = true;
			tweenScaleOut.Reset();
			Color c = Color.black;
			c.a = 0;
			parms.NewProp("color", c);
			// Both backgrounds are switched off only after they have faded to transparent over
			// 0.25 s.
			parms.OnComplete(() => 
			                 {
				blackBg.enabled = false;
				if (blackBg2) {
					blackBg2.enabled = false;
				}
			});
			if (blackBg2) {
				HOTween.To(blackBg2, 0.25f, parms);
			}
			HOTween.To(blackBg, 0.25f, parms);
			// The same parms object is reused for the panel. It now also moves the panel back to
			// its start point and has its completion callback replaced.
			parms.NewProp("localPosition", panelStartPst);
			// A show that starts before this hide finishes disables tweenScaleOut, so the panel is
			// not deactivated underneath it.
			parms.OnComplete(() => { if (tweenScaleOut.enabled) {  unlockPageMainPanel.SetActive(false); } });
			HOTween.To(unlockPageMainPanel.transform, tweenScaleOut.duration + 0.2f, parms);
			break;
		case true:
			unlockPageMainPanel.SetActive(true);
			tweenScaleOut.enabled = false;
			tweenScaleIn.enabled = true;
			tweenScaleIn.Reset();
			blackBg.enabled = true;
			Color cc = blackBg.color;
			cc.a = 0;
			// Fading starts from fully transparent. blackBg reaches alpha 209/255, and blackBg2
			// below reaches 189/255 starting from the same transparent color.
			blackBg.color = cc;
			c = Color.black;
			c.a = 209f / 255f;
			parms.NewProp("color", c);
			HOTween.To(blackBg, 0.25f, parms);
			if (blackBg2) {
				c.a = 189f / 255f;
				parms.NewProp("color", c);
				blackBg2.enabled = true;
				blackBg2.color = cc;
				HOTween.To(blackBg2, 0.25f, parms);
			}
			unlockPageMainPanel.transform.localPosition = panelStartPst;
			// Fresh parms so the panel tween carries no color property. The panel snaps to the
			// start point and then moves to its rest position over the scale-in duration.
			parms = new TweenParms();
			parms.NewProp("localPosition", panelDestinationPst);
			HOTween.To(unlockPageMainPanel.transform, tweenScaleIn.duration, parms);
			break;
		}
	}
}
