/*
 * Shows interstitial ads through the location manager service and relays their lifecycle as static
 * events. Awake subscribes to the location events, and Start hooks the end-of-session and
 * resume-after-five-minutes signals, which try the "sessionStart" location a second later. Show
 * reports whether the service showed anything. OnShown sets isVisible, OnClosed clears it and
 * restores audio, and Update lets the Android back key close a visible ad.
 */
using System;
using UnityEngine;
using TabTale.Plugins.PSDK;
using TabTale;

public class PSDKAdMob : MonoBehaviour
{
#region PSDK interface
	
	private IPsdkLocationManagerService _locationMgrService;
	public bool _locationReady;
	private string locationOk = string.Empty;
	
#endregion


#region public members
	
	public static event Action OnClosedInterstitial;
	public static event Action OnClosedForBanners;
	public static event Action OnFailedInterstitial;
	public static event Action didDisplayInterstitial;
	public static event Action ShowingInterstitial;
	
#endregion

#region public interface
	
	// Use this for initialization
	void Start()
	{
		Debug.LogWarning("PSDKAdMob:: starts");
		
		_locationMgrService = PSDKMgr.Instance.GetLocationManagerService();
		
		// Unsubscribing first keeps newSession attached at most once for this instance even if
		// Start runs again.
		PsdkAnalyticsListnerService.endSessionEvent -= newSession;
		PsdkEventSystem.onAppResumedAfter5Mins -= newSession;
		
		PsdkAnalyticsListnerService.endSessionEvent += newSession;
		PsdkEventSystem.onAppResumedAfter5Mins += newSession;
	}

	void newSession()
	{
		// Runs LoadCBRightAfterNewSession one second later through Unity's Invoke, by method name.
		Invoke("LoadCBRightAfterNewSession", 1f);
	}

	void LoadCBRightAfterNewSession()
	{
		// Skipped when "adsRemoved" holds anything but 0, and the ad goes through PSDKSetup's
		// instance rather than necessarily this one.
		if (PlayerPrefs.GetInt("adsRemoved", 0) == 0) {
			if (PSDKSetup.Instance.PSDKAdmob.IsLocationReady (PsdkLocation.SessionStart)) {
				PSDKSetup.Instance.PSDKAdmob.Show ("sessionStart");
			}	
		}
	}
	
	public bool Show(string interstitial = "interstitial")
	{
		locationOk = string.Empty;
		Debug.LogWarning("PSDKAdMob:: location ready, showing Ad for loc: "+interstitial);
		
		// A return of 0 from the service means nothing was shown, so neither the analytics event
		// nor ShowingInterstitial fires.
		if (_locationMgrService.Show(interstitial) == 0L)
		{
			Debug.Log("SHOW ADV, but: LOCATION_MGR_ATTR_NO_SOURCE");
			return false;
		}

		FlurryStats.Instance.LogEvent("Interstitials_views_psdk","views","views",false);

		//fire events
		if(null != ShowingInterstitial)
		{
			ShowingInterstitial();
		}
		return true;
	}
	
	public bool ShowInterstitialSceneTransition()
	{
			if (IsLocationReady (PsdkLocation.SceneTransitions)) {
				bool isShow = Show ("sceneTransitions");
				if (isShow) {
					// Audio stays muted while a transition ad shows, and OnClosed and
					// OnApplicationPause restore it from Registry.audioOn.
					AudioListener.volume = 0;
				}
				return isShow;
			} else {
				return false;
			}
	}
	
	public bool IsLocationReady(PsdkLocation location)
	{
		//for test
		Debug.Log(" ========> ADV IS READY:" + PSDKMgr.Instance.GetLocationManagerService().IsLocationReady(location));
		return PSDKMgr.Instance.GetLocationManagerService().IsLocationReady(location);
	}
	
#endregion
	
	
	
#region GAD delegate
	
	private void OnLocationLoaded(string location, long attributes)
	{
		_locationReady = true;
	}
	
	public void OnLocationFailed(string location, string psdkError)
	{
		Debug.LogWarning("AdMod:: location failed: ================> "+location+" error: " + psdkError+" locationOk: "+locationOk);
	}
	
	private void OnShown(string location, long attributes)
	{
		Debug.LogWarning("AdMob:: shown interstitial "+location);
		if(null != didDisplayInterstitial)
		{
			didDisplayInterstitial();
		}

		locationOk = location;
		isVisible = true;
	}
	
	public void OnClosed (string location, long attributes) {
		Debug.LogWarning("Closed ================> "+location);

		// Banner listeners hear every close except "sessionstart" and "moreapps", compared
		// case-insensitively, while interstitial listeners hear every close except "moreapps".
		if( location.ToLower() != "sessionstart" && 
			location.ToLower() != "moreapps" && 
		   	null != OnClosedForBanners)
		{
			OnClosedForBanners();
		}

		if (null != OnClosedInterstitial && location.ToLower() != "moreapps") 
		{
			Debug.Log("OnClosedInterstitial 1");
			OnClosedInterstitial();
		}
			
		isVisible = false;
		AudioListener.volume = Registry.audioOn ? 1 : 0;
	}
	
	public void OnClosed(string location)
	{
		long attr = 0;
		OnClosed(location, attr);
	}
	
	private void OnConfigurationLoaded()
	{
	}
	
	
#endregion
	
#region events
	
	//event system
	public void Awake()
	{
		// Subscribing in Awake puts the handlers in place before Start or any Show call.
		PsdkSingleton<PsdkEventSystem>.Instance.onLocationLoadedEvent += OnLocationLoaded;
		PsdkSingleton<PsdkEventSystem>.Instance.onLocationFailedEvent += OnLocationFailed;
		PsdkSingleton<PsdkEventSystem>.Instance.onShownEvent += OnShown;
		PsdkSingleton<PsdkEventSystem>.Instance.onClosedEvent += OnClosed;
		PsdkSingleton<PsdkEventSystem>.Instance.onConfigurationLoadedEvent += OnConfigurationLoaded;
	}
	
#endregion
	
	
#region paused_handling

	public bool isVisible;
	private bool paused;
	
	void Update()
	{
		if (paused && isVisible)
		{
			paused = false;
		}
		
		if ( Application.platform == RuntimePlatform.Android )
		{
			if (Input.GetKeyDown(KeyCode.Escape) && isVisible)
			{
				// If PSDK handles the back press itself, the method returns and isVisible is left
				// set; otherwise the ad is marked not visible here.
				if(TabTale.Plugins.PSDK.PSDKMgr.Instance.OnBackPressed())
				{
					return;
				}
				isVisible = false;
			}
		}		
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		// On pause only the flag is recorded; on resume, audio stays muted while an interstitial
		// or rewarded ad is showing and otherwise follows Registry.audioOn.
		if(pauseStatus == true)
		{
			paused = pauseStatus;
		}
		else if (PSDKSetup.Instance.PSDKAdmob.isVisible
			|| PSDKSetup.Instance.RewardedAds.IsAdPlaying()) {
			AudioListener.volume = 0;
		} else {
			AudioListener.volume = Registry.audioOn ? 1 : 0;
		}
	}
#endregion
	
}
