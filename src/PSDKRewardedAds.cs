/*
 * Drives PSDK rewarded video ads and reports each close, with its reward decision, through
 * AdDidClose. Show(location) records the location, then either asks the service for an ad or, when
 * LevelSelection.debugModeRV is set, draws REWARD and DONT REWARD buttons in OnGUI that simulate
 * the close. adDidClose passes the location and the result to listeners and restores audio.
 */
using UnityEngine;

using TabTale.Plugins.PSDK;
using System;

public class PSDKRewardedAds : MonoBehaviour
{
	private IPsdkRewardedAds _rewardedAdsService;

	public bool myAdShouldReward = false;
	
	/// <summary>
	/// Listeners receive the location last given to Show(location), which may be null, and whether
	/// to reward.
	/// </summary>
	public static event Action<string, bool> AdDidClose;
	public PSDKRewardedAds ()
	{
	}

	//event system
	public void Awake ()
	{
		PsdkSingleton<PsdkEventSystem>.Instance.onRewardedAdWillShowEvent += adWillShow;
		PsdkSingleton<PsdkEventSystem>.Instance.onRewardedAdDidClosedWithResultEvent += adDidClose;
		PsdkSingleton<PsdkEventSystem>.Instance.onRewardedAdIsNotReadyEvent += adIsNotReady;
		PsdkSingleton<PsdkEventSystem>.Instance.onRewardedAdIsReadyEvent += adIsReady;
	}

	private string videoLocation;

	/// <summary>
	/// Holds 1 while the debug buttons wait for a choice and 0 otherwise.
	/// </summary>
	private int debugState;

	void OnGUI()
	{
		if (LevelSelection.debugModeRV && debugState == 1) {
			if (GUI.Button(
				new Rect (Screen.width*0.1f, Screen.height*0.2f, Screen.width*0.2f, Screen.height*0.1f), 
				"REWARD"))
			{
				debugState = 0;
				adDidClose (true);
			}
			if (GUI.Button(
				new Rect (Screen.width*0.5f, Screen.height*0.2f, Screen.width*0.2f, Screen.height*0.1f), 
				"DONT REWARD"))
			{
				debugState = 0;
				adDidClose (false);
			}
		}
	}

	// Use this for initialization
	public void Start () {
		
		_rewardedAdsService = PSDKMgr.Instance.GetRewardedAdsService ();
		
	}
	
	public void Show()
	{
		// The service is fetched again here in case Show runs before Start or the first fetch
		// returned null.
		if (null == _rewardedAdsService) {
			_rewardedAdsService = PSDKMgr.Instance.GetRewardedAdsService ();
		}

		if (null == _rewardedAdsService) {
			Debug.LogError ("Null --- rewardedAds service");
			return;
		}
		
		Debug.Log ("1) Is Rewarded Ad playing before show : " + _rewardedAdsService.IsAdPlaying ());
		
		// Nothing is shown when no ad is ready, and the caller is not told because Show returns
		// nothing.
		if (_rewardedAdsService.IsAdReady ())
		{
			Debug.Log ("Show Rewarded Ad");
			
			bool showResult = _rewardedAdsService.ShowAd ();
			
			Debug.Log ("2) Is Rewarded Ad playing after show : " + _rewardedAdsService.IsAdPlaying ());
		}
		else
		{
			Debug.Log ("RewardedAd  not ready !!");
		}
	}

	public void Show(string location)
	{
		videoLocation = location;
		if (!LevelSelection.debugModeRV) {
			Show ();
		}
		else if(LevelSelection.debugModeRV) {
			debugState = 1;
		}
	}
	
	public bool IsAdReady()
	{
		if (_rewardedAdsService == null) {
			Debug.LogError ("Null -- appShelf");
			return false;
		}
		return _rewardedAdsService.IsAdReady();
	}

	public bool IsAdPlaying()
	{
		if (_rewardedAdsService == null) {
			return false;
		}
		return _rewardedAdsService.IsAdPlaying();
	}
		
	// Events
	void adIsReady()
	{
		Debug.Log ("RewardedAds::adIsReady !");
	}
	
	void adIsNotReady()
	{
		Debug.Log ("RewardedAds::adIsNotReady !");
	}
	
	void adWillShow()
	{
		Debug.Log ("RewardedAds::adWillShow !");
	}

	void adDidClose(bool shouldReward = false)
	{
		Debug.Log ("RewardedAds::adDidClose ! shouldReward:"+shouldReward);
		// myAdShouldReward is true only while the AdDidClose listeners run and is reset right
		// after, so only those listeners see it set.
		myAdShouldReward = shouldReward;
		if (AdDidClose != null) {
			AdDidClose (videoLocation, shouldReward);
		}
		
		myAdShouldReward = false;

		// Audio returns to Registry.audioOn after every close, whether rewarded or not.
		AudioListener.volume = Registry.audioOn ? 1 : 0;
	}
	
	void adShouldReward()
	{
		Debug.Log ("RewardedAds::adShouldReward !");
		myAdShouldReward = true;
	}
	
	void adShouldNotReward()
	{
		Debug.Log ("RewardedAds::adShouldNotReward !");
		myAdShouldReward = false;
	}	
}
