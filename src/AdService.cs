/*
 * Wraps a single ad provider object behind a lazily created singleton, reading the minimum gap
 * between ads and the first ad level from game settings on first use. Callers ask ShouldShowAds
 * first, then call one of the show methods; both the check and the show calls reset the shared
 * last-ad timestamp. While an interstitial is showing, game audio is muted.
 */
using UnityEngine;
using System;

public class AdService {

	public static AdService instance;
	public static PSDKAdMob adMob;
	public static int timeBetweenAds;
	public const string SESSION_START_LOCATION = "sessionStart";
	public const string TRANSITION_LOCATION = "interstitial";
	private static DateTime lastTimeAd;
	private static int showAdFromLevel;

	/// <summary>
	/// Must run before any other member, since it is the only place adMob and both thresholds are
	/// set; Int32.Parse throws if a setting is not numeric.
	/// </summary>
	public static AdService Instance() {
		if (instance == null) {
			instance = new AdService();
			adMob = PSDKSetup.Instance.PSDKAdmob;
			timeBetweenAds = System.Int32.Parse(Settings.getGameData("timeBetweenAds", "10"));
			showAdFromLevel = System.Int32.Parse(Settings.getGameData("showAdFromLevel", "2"));
		}
		return instance;
	}

	public void ShowInterstitial(string location) {
		lastTimeAd = DateTime.Now;
		// Tries the transition placement, then a fallback placement; if neither shows, OnClosed is
		// called directly so close handling still runs.
		if (!adMob.Show(TRANSITION_LOCATION)) {
			if (!adMob.Show("sceneTransitions")) 
				adMob.OnClosed("sceneTransitions");
			else
				AudioListener.volume = 0f;
		}
		else
			AudioListener.volume = 0f;
	}
	
	public void ShowInterstitialOnStart(string location) {
		lastTimeAd = DateTime.Now;
		Debug.LogWarning("AdService:: show chartboost first");
		if (!adMob.Show (SESSION_START_LOCATION) && !adMob.Show (TRANSITION_LOCATION))
			adMob.OnClosed (SESSION_START_LOCATION);
	}

	public bool ShouldShowAds(string location) {
		if (!Settings.connectedToInternet)
			return false;
		
		if (adMob == null)
			return false;
		if (!adMob._locationReady)
			return false;

		// The level gate is skipped while the mini game is on.
		if (Registry.currentLevel < showAdFromLevel && !Settings.miniGameIsOn)	
			return false;

		DateTime now = DateTime.Now;
		double lastAdTime = (now - lastTimeAd).TotalSeconds;
		Debug.LogWarning("Time since last ad:: " + lastAdTime);
		// lastTimeAd starts at DateTime.MinValue, so the first check passes. With a 10-second gap,
		// 12 seconds elapsed gives true and restarts the timer; 8 seconds gives false.
		if (lastAdTime > timeBetweenAds) {
			lastTimeAd = now;
			return true;
		}
		return false;
	}
}
