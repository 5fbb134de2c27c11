/*
 * Wraps the PSDK banner service. Start subscribes to the banner events and, when PSDK setup
 * succeeds, fetches the service and stores "banner-on" as 0 if the service is inactive. Show and
 * Hide forward to the service, and the shown and failed events update the banner visibility and
 * height kept in Settings.
 */
using UnityEngine;
using TabTale.Plugins.PSDK;

public class PSDKBanners : MonoBehaviour {

	public TabTale.Plugins.PSDK.IPsdkBanners banner = null;

	// Use this for initialization
	void Start () {
		PsdkSingleton<PsdkEventSystem>.Instance.onBannerConfigurationUpdateEvent += this.onBannerConfigurationUpdateEvent;
		PsdkSingleton<PsdkEventSystem>.Instance.onBannerFailedEvent += this.onBannerFailedEvent;
		PsdkSingleton<PsdkEventSystem>.Instance.onBannerShownEvent += this.onBannerShownEvent;
		PsdkSingleton<PsdkEventSystem>.Instance.onPsdkReady += onPsdkReady;

		if (PSDKMgr.Instance.Setup (null, null) == true) {		
			banner = PSDKMgr.Instance.GetBannersService ();
			if (banner.IsActive () == false) {
				PlayerPrefs.SetInt ("banner-on",0);
			}
		}
	}
	public void Show()
	{
		// A banner shows only when the "showBanners" game-data value, default "1", converts to
		// true and "adsRemoved" is 0, and int.Parse throws on a non-numeric value.
		bool banners = Extensions.ToBool(int.Parse(Settings.getGameData("showBanners","1"))) && PlayerPrefs.GetInt("adsRemoved", 0)==0;
		if(banner != null && banners == true)
		{
				banner.Show();

				return;
		}
	}

	public float GetHeight()
	{
		return banner.GetAdHeight();
	}

	public void Hide()
	{
		if(banner != null)
		{
			banner.Hide();
		}
	}

	void onPsdkReady ()
	{

	}

	private void onBannerConfigurationUpdateEvent()
	{
		Debug.Log("Banners - onBannerConfigurationUpdateEvent");
	}

	private void onBannerFailedEvent()
	{
		Debug.Log("Banners - onBannerFailedEvent");
		Settings.bannersAreVisible = false;
	}
	
	private void onBannerShownEvent()
	{
		Debug.Log("Banners - onBannerShownEvent");
		Settings.bannersAreVisible = true;
		Settings.bannersHeight = banner.GetAdHeight();
	}

	void OnEnable() 
	{
	}
	
	void OnDisable() 
	{
	}
}
