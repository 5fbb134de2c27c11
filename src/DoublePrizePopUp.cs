/*
 * Drives a panel that slides between two local positions to offer a rewarded video for a doubled
 * prize. Toggling flips the state, starts a HOTween slide and swaps the arrow icons, and input
 * stays locked until the slide finishes. Clicking the offer shows a rewarded ad at a fixed
 * location. The ad-close event, subscribed only while enabled, sets a global watched flag on
 * reward, plays the bonus icon animation and hides the popup.
 */
using Holoville.HOTween;
using System;
using UnityEngine;

public class DoublePrizePopUp : MonoBehaviour
{
	public GameObject doublePrizePanel;

	public DoublePrizePopUp.PopUpState myCurrentState = DoublePrizePopUp.PopUpState.Closed;

	public EaseType tweenType;

	public Vector3 pstOutPopUp;

	public Vector3 pstInPopUp;

	public GameObject arrowUp;

	public GameObject arrowDown;

	public UISprite videoBonusIcon;

	/// <summary>
	/// True while a slide tween runs; only the tween's completion callback clears it.
	/// </summary>
	private bool ignoreInput;

	/// <summary>
	/// Set by the first direct (non-message) toggle and never cleared, so message-driven toggles
	/// are ignored from then on.
	/// </summary>
	private bool ignoreMsg;

	public float tweenDuration = 1f;

	private string rewardedVideoLocation = "doublePrizePopup";

	private void Awake()
	{
		if (Registry.tutorialState != 0)
		{
			base.gameObject.SetActive(false);
		}
		switch (this.myCurrentState)
		{
		case DoublePrizePopUp.PopUpState.Closed:
			// Closed maps to the inside position and Opened to the outside one, the same targets
			// ToggleVisibility tweens toward.
			this.doublePrizePanel.transform.localPosition = this.pstInPopUp;
			break;
		case DoublePrizePopUp.PopUpState.Opened:
			this.doublePrizePanel.transform.localPosition = this.pstOutPopUp;
			break;
		}
		this.SetPopUpArrows();
	}

	public void ToggleVisibility(bool msg = false)
	{
		// For example, ToggleVisibility(true) after any earlier ToggleVisibility() returns here
		// without moving, as does any call made mid-slide.
		if (this.ignoreInput || (msg && this.ignoreMsg))
		{
			return;
		}
		if (!msg)
		{
			this.ignoreMsg = true;
		}
		this.ignoreInput = true;
		switch (this.myCurrentState)
		{
		case DoublePrizePopUp.PopUpState.Closed:
			this.myCurrentState = DoublePrizePopUp.PopUpState.Opened;
			this.TweenPopUp(this.pstOutPopUp);
			break;
		case DoublePrizePopUp.PopUpState.Opened:
			this.myCurrentState = DoublePrizePopUp.PopUpState.Closed;
			this.TweenPopUp(this.pstInPopUp);
			break;
		}
		this.SetPopUpArrows();
	}

	public void ShowAdvForDoublePrize()
	{
		Debug.Log("ADV FOR DOUBLE PRIZE");
		FlurryStats.Instance.LogEvent("Videos_Watch", "Videos_Available_Clicks", "Level_" + Registry.currentLevel + "_BannerRV", false);
		PSDKSetup.Instance.RewardedAds.Show(this.rewardedVideoLocation);
	}

	private void TweenPopUp(Vector3 pstToTween)
	{
		HOTween.To(this.doublePrizePanel.transform, this.tweenDuration, (new TweenParms()).Prop("localPosition", pstToTween).Ease(this.tweenType).OnComplete(delegate
		{
			this.ignoreInput = false;
		}));
	}

	private void SetPopUpArrows()
	{
		switch (this.myCurrentState)
		{
		case DoublePrizePopUp.PopUpState.Closed:
			this.arrowUp.SetActive(true);
			this.arrowDown.SetActive(false);
			break;
		case DoublePrizePopUp.PopUpState.Opened:
			this.arrowUp.SetActive(false);
			this.arrowDown.SetActive(true);
			break;
		}
	}

	private void ShowVideoBonusIcon()
	{
		if (this.videoBonusIcon)
		{
			float iconTweenDuration = 0.75f;
			NGUITools.SetActive(this.videoBonusIcon.gameObject, true);
			this.videoBonusIcon.alpha = 0.4f;
			Vector3 localScale = this.videoBonusIcon.transform.localScale;
			// The icon starts at three times its saved scale and 0.4 alpha, then two parallel 0.75
			// s tweens bring it back to the saved scale and full alpha.
			this.videoBonusIcon.transform.localScale = localScale * 3f;
			TweenParms tweenParm = new TweenParms();
			tweenParm.Prop("alpha", 1);
			HOTween.To(this.videoBonusIcon, iconTweenDuration, tweenParm);
			HOTween.To(this.videoBonusIcon.transform, iconTweenDuration, (new TweenParms()).Prop("localScale", localScale).Ease(EaseType.EaseOutQuad));
		}
		Sounds._Instance.PlayCollectiblesCollectedAudio();
	}

	private void HandleAdDidClose(string location, bool shouldReward)
	{
		Debug.LogWarning("Rewarded ad is closed, should reward: " + shouldReward);
		// Every listener receives this static event, so only closes for this popup's location are
		// acted on.
		if (location == this.rewardedVideoLocation)
		{
			if (shouldReward)
			{
				Debug.LogWarning("Settings.inGameVideoIsWatched");
				FlurryStats.Instance.LogEvent("Video_Completed_Watch", "Video_Completed_Watch", "Level_" + Registry.currentLevel + "_BannerRV", false);
				Settings.inGameVideoIsWatched = true;
				this.ShowVideoBonusIcon();
			}
			// Hides the popup whether or not the ad rewarded, which runs OnDisable and
			// unsubscribes the handler.
			base.gameObject.SetActive(false);
		}
	}

	private void OnEnable()
	{
		// The handler is attached only while enabled, so a popup deactivated in Awake never
		// receives ad-close events.
		PSDKRewardedAds.AdDidClose += new Action<string, bool>(this.HandleAdDidClose);
	}

	private void OnDisable()
	{
		PSDKRewardedAds.AdDidClose -= new Action<string, bool>(this.HandleAdDidClose);
	}

	public enum PopUpState
	{
		Opened,
		Closed
	}
}
