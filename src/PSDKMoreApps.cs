/*
 * Opens the PSDK app shelf when GameMap or MainUI raise OnShowApps, listening only while enabled.
 * Start fetches the location manager service, which Show needs, and Awake attaches handlers to the
 * location events. OnShown and OnClosed track the shelf's state in _appShelfVisible.
 */
using System;
using UnityEngine;
using TabTale.Plugins.PSDK;

public class PSDKMoreApps : MonoBehaviour
{

#region PSDK interface
	
	private IPsdkLocationManagerService _locationMgrService;
	
#endregion

#region delegate to android
	
	public static event Action OnShowApps;
	
#endregion
	
	private bool _appShelfVisible = false;
	
	// Use this for initialization
	void Start()
	{
		Debug.LogWarning("PSDKAdMob:: starts");
		
		_locationMgrService = PSDKMgr.Instance.GetLocationManagerService();
	}
	
	public void Awake()
	{
		// These handlers do not check the location, so _appShelfVisible changes for any shown or
		// closed location the event system reports.
		PsdkSingleton<PsdkEventSystem>.Instance.onLocationLoadedEvent += OnLocationLoaded;
		PsdkSingleton<PsdkEventSystem>.Instance.onLocationFailedEvent += OnLocationFailed;
		PsdkSingleton<PsdkEventSystem>.Instance.onShownEvent += OnShown;
		PsdkSingleton<PsdkEventSystem>.Instance.onClosedEvent += OnClosed;
		PsdkSingleton<PsdkEventSystem>.Instance.onConfigurationLoadedEvent += OnConfigurationLoaded;
	}
	
	void OnEnable()
	{
		GameMap.OnShowApps += HandleShowApps;
		MainUI.OnShowApps += HandleShowApps;
	}
	
	void OnDisable()
	{
		GameMap.OnShowApps -= HandleShowApps;
		MainUI.OnShowApps -= HandleShowApps;
	}
	
	private void HandleShowApps()
	{
			Show("MoreApps");
	}
	
	public bool IsLocationReady(string location)
	{
		// Returns false instead of throwing when Start has not fetched the service yet.
		return (null != _locationMgrService && _locationMgrService.IsLocationReady(location));
	}
	
	public void Show(string location)
	{
		// The AppShelfLive location is always shown, and the location argument appears only in the
		// log messages.
		PsdkLocation myLoc = PsdkLocation.AppShelfLive;
		// A zero result means the shelf was not shown.
		if (_locationMgrService.Show(myLoc) == 0L)
		{
			Debug.Log("AppShelf location " + location + " not ready !!");
		}
		else
		{
			Debug.Log("AppShelf location " + location + " shown");
		}
	}
	
	#region AppShelf delegate
	
	public void OnLocationLoaded (string location, long attributes) 
	{
		Debug.Log("AppShelf : UnityLocationMgrDelegate::OnLocationLoaded " + location);
	}
	
	public void OnLocationFailed (string location, string message)
	{
		Debug.Log("AppShelf : UnityLocationMgrDelegate::OnLocationFailed " + location +", msg:"+message);
	}
	
	public void OnShown(string location, long attributes)
	{
		Debug.Log("AppShelf : UnityLocationMgrDelegate::OnShown " + location);

		_appShelfVisible = true;
	}
	
	public void OnClosed (string location, long attributes) 
	{
		Debug.Log("AppShelf : UnityLocationMgrDelegate::OnClosed " + location);
		_appShelfVisible = false;
	}
	
	public void OnConfigurationLoaded() 
	{
		Debug.Log("AppShelf : UnityLocationMgrDelegate::OnConfigurationLoaded ");
	}
	
	#endregion
}
