/*
 * Handles scene changes. LoadLevelFromMenu may first show a rewarded chest popup and a transition
 * interstitial. LoadLevelFromMenuResumeAfterAdv then records the target scene and starts a
 * ShopScene or MiestasScene fade. ContinueLoading later runs LoadLevel, which loads the scene
 * asynchronously while filling the loading bar. Audio fades out when a load begins, and
 * FadeInSounds raises it again when no ad is showing. Init must run first so controls is set
 * before the bar is touched, and the chest list is static, so every instance shares it after the
 * first read.
 */
using UnityEngine;
using System.Collections;
using System;

public class BaseScene : MonoBehaviour {


	protected GameObject controls;
	private string sceneToLoad;
	private string m_sceneName;
	private AsyncOperation async;
	private int sameValCounter = 0;

	private static string[] levelIdToShowRVChest = null;
	
	/// <summary>
	/// Looks up the object tagged Controls; SetLoadingBarFill and LogProgress use the UIControls on
	/// it.
	/// </summary>
	public virtual void Init() {
		controls = GameObject.FindWithTag("Controls");
	}
	
	public void SetLoadingBarFill() {
		if(controls && controls.GetComponent<UIControls>()) {
			controls.GetComponent<UIControls>().loadingLine.fillAmount = 0;
		}
	}
	
	/// <summary>
	/// With force, ads and the audio fade are skipped: from the intro scene the load goes through
	/// LoadLevel with no delay so the bar fills, and from other scenes it is synchronous.
	/// </summary>
	public void LoadLevelFromMenu(string sceneName, bool force=false) {
		if(force) {
			if(Application.loadedLevelName == "intro") {
				StartCoroutine(LoadLevel(sceneName, 0));
			}
			else {
				Application.LoadLevel(sceneName);
			}
		}
		else {

			// While tutorialState is 0, pony levels and generated levels take the ad path even
			// when the current scene is not select.
			bool showWithoutWaiting = (Registry.tutorialState == 0 && (sceneName.Contains("lvl_pony") || sceneName.Contains("Generated")));
			StartCoroutine( FadeOutSounds() ); // to avoid any sounds issue when adv appears

			m_sceneName = sceneName;

			// On the ad path both interstitial events are subscribed so loading resumes when an ad
			// closes or fails. For example, going from select to lvl_pony05 with ads not removed
			// takes this branch.
			if ((Registry.tutorialState == 0 && Application.loadedLevelName == "select" && PlayerPrefs.GetInt("adsRemoved", 0) != 1 && sceneName != "select") || showWithoutWaiting)
			{
				PSDKAdMob.OnClosedInterstitial += LoadLevelFromMenuResumeAfterAdv;
				PSDKAdMob.OnFailedInterstitial += LoadLevelFromMenuResumeAfterAdv;
				// The finish scene skips the chest and the interstitial and resumes at once, which
				// also removes the subscriptions just added.
				if (sceneName != "finish")
				{
					var isRvChestEnabled = Settings.getGameData("rvSurpriseChests_Enabled", "1");

					if (isRvChestEnabled == "1" && (PSDKSetup.Instance.RewardedAds.IsAdReady() || LevelSelection.debugModeRV))
					{
						// The interstitial is tried only from the chest popup's callback, or at
						// once when this level is not on the chest list.
						CheckAndTryToLoadRvChestPopup(() => TryLoadInterstitialSceneTransition());
					}
					else
					{
						Debug.Log("SCENE RV CHEST ADV IS NOT READY!  Application.loadedLevelName: " + Application.loadedLevelName + " now loading: " + sceneName);
						TryLoadInterstitialSceneTransition();
					}
				}
				else
				{
					LoadLevelFromMenuResumeAfterAdv();
				}
			}
			else
			{
				LoadLevelFromMenuResumeAfterAdv();
			}
		}
	}


	private void CheckAndTryToLoadRvChestPopup(System.Action doAfter)
	{
		// Non-intro scene names that are not "lvl_pony" followed by a number give an empty levelId; e.g.
		// "lvl_pony08" gives "8", matching the list entries.
		int parsedLevelId;
		var levelId = string.Empty;
		if (m_sceneName != "intro" && int.TryParse(m_sceneName.Replace("lvl_pony", string.Empty), out parsedLevelId))
		{
			levelId = parsedLevelId.ToString();
		}

		// The list is read once per process, and a list saved in PlayerPrefs wins over the
		// settings default.
		if (levelIdToShowRVChest == null)
		{
			string levelIdToShowRVChest_str = PlayerPrefs.GetString("levelIdToShowRVChest", string.Empty);
			string chestsForLevel = string.Empty;

			if (levelIdToShowRVChest_str.Length > 0)
			{
				chestsForLevel = levelIdToShowRVChest_str;
			}
			else
			{
				chestsForLevel = Settings.getGameData("rvSurpriseChests_AfterLevels", "8,10, 14,16, 20,22, 26,28, 32,34, 38,40,42, 45,47,49, 52,54, 58,60, 64,66,68,");
				chestsForLevel = chestsForLevel.Replace(" ", string.Empty);
			}

			// The default ends with a comma, so the last array entry is empty; the levelId.Length
			// check below stops an empty levelId from matching it.
			levelIdToShowRVChest = chestsForLevel.Split(',');
			Debug.Log(chestsForLevel.Split(',').Length);
		}

		var chestIndex = Array.IndexOf<string>(levelIdToShowRVChest, levelId, 0);
		if (levelId.Length > 0 && chestIndex >= 0)
		{
			// Setting the entry to -1 and saving the list makes each listed level show the chest
			// only once, across sessions too.
			levelIdToShowRVChest[chestIndex] = "-1";
			PlayerPrefs.SetString("levelIdToShowRVChest", string.Join(",", levelIdToShowRVChest));

			// The popup controller is made from the lottery popup prefab the first time it is
			// needed, and doAfter is then run by the popup, not here.
			if (!LevelSelection.instance.levelsMapChests.popups)
			{
				LevelSelection.instance.levelsMapChests.popups = (Instantiate(LevelSelection.instance.levelsMapChests.lotteryPopupsCntr) as GameObject).GetComponent<PopUpsController>();
			}
			LevelSelection.instance.levelsMapChests.popups.EnableRVChestPopup(doAfter);
		}
		else
		{
			doAfter.Invoke();
		}
	}


	private void TryLoadInterstitialSceneTransition()
	{
		if (PlayerPrefs.GetInt("adsRemoved", 0) == 1)
		{
			LoadLevelFromMenuResumeAfterAdv();
		}
		else if (!PSDKSetup.Instance.PSDKAdmob.ShowInterstitialSceneTransition())
		{
			// When the interstitial is not ready, loading resumes now; when it does show, loading
			// waits for the closed or failed event.
			Debug.Log("SCENE TRANSITION INTERSTITIAL IS NOT READY!  Application.loadedLevelName: " + Application.loadedLevelName + " now loading: " + m_sceneName);
			LoadLevelFromMenuResumeAfterAdv();
		}
	}

	void LoadLevelFromMenuResumeAfterAdv()
	{
		// Unsubscribing first lets this method run either directly or as an event handler without
		// firing again on later ads.
		PSDKAdMob.OnClosedInterstitial -= LoadLevelFromMenuResumeAfterAdv;
		PSDKAdMob.OnFailedInterstitial -= LoadLevelFromMenuResumeAfterAdv;

		sceneToLoad = m_sceneName;
		SetLoadingBarFill();
		
		// Leaving select ends the timed analytics event that is running: dress-up when the map
		// arrow is visible, otherwise the map timer once, and also the card album timer.
		if(Application.loadedLevelName == "select") {
			if(GameObject.Find("Canvas").transform.FindChild("arrow-right-to-map-levels").gameObject.activeSelf) {
				FlurryStats.Instance.EndTimedEvent("Dress_Up_Duration");
				Registry.dressupDurationActive = false;
				Registry.ignoreDressupDurationStart = false;
			}
			else if(Registry.mapDurationActive) {								
				if(!Registry.ignoreMapDurationEnd) {
					FlurryStats.Instance.EndTimedEvent("Map_Duration");
					Registry.ignoreMapDurationEnd = true;
				}
				Registry.mapDurationActive = false;
			}			
			if(CardAlbum.cardAlbumIsOpen){
				FlurryStats.Instance.EndTimedEvent("Card_Album_Duration");
				CardAlbum.cardAlbumIsOpen = false;
			}
		}
		
		// No scene loads here: this only stores sceneToLoad and starts a fade, and ContinueLoading
		// starts the actual load.
		if(gameObject.GetComponent<ShopScene>()) {
			gameObject.GetComponent<ShopScene>().FadeIn( "end_in" );
		}
		else if(gameObject.GetComponent<MiestasScene>()) {
			gameObject.GetComponent<MiestasScene>().sceneToLoad = sceneToLoad;
			gameObject.GetComponent<MiestasScene>().FadeIn( "end_in" );
		}
	}
	
	/// <summary>
	/// Loads the scene stored by LoadLevelFromMenuResumeAfterAdv after a 0.9 second delay.
	/// </summary>
	public void ContinueLoading() {
		StartCoroutine(LoadLevel(sceneToLoad, 0.9f) );
	}

	/// <summary>
	/// Uses the given name and leaves the sceneToLoad field unchanged.
	/// </summary>
	public void ContinueLoading(string sceneToLoad) {
		StartCoroutine(LoadLevel(sceneToLoad, 0.9f) );
	}

	public virtual void LoadMenu() {
		StartCoroutine(LoadLevel("select", 0.5f) );
	}

	public virtual void LoadGameEnd() {
		StartCoroutine(LoadLevel("final", 0.5f) );
	}

	System.Collections.IEnumerator FadeOutSounds() {
		// Lowers the volume by 0.03 each frame, so from full volume it reaches zero in about 34
		// frames.
		while(AudioListener.volume > 0) {
			AudioListener.volume -= 0.03f;
			yield return null;
		}
		yield return null;
	}
	
	protected System.Collections.IEnumerator FadeInSounds() {

		// Returns while an interstitial or rewarded ad is on screen and leaves the volume as it
		// is.
		if( PSDKSetup.Instance.PSDKAdmob.isVisible || PSDKSetup.Instance.RewardedAds.IsAdPlaying())
		{
			yield break;
		}

		AudioListener.volume = 0;
		
		// wait for cam to appear to avoid sounds playing and blinking above adv
		yield return new WaitForSeconds(0.2f);
		AudioListener g = FindObjectOfType(typeof(AudioListener)) as AudioListener;

		// Checks every frame until an AudioListener exists, then enables it before raising the
		// volume.
		while (g == null)
		{
			g = FindObjectOfType(typeof(AudioListener)) as AudioListener;
			yield return new WaitForEndOfFrame();
		}
		
		g.enabled = true;
		
		while(AudioListener.volume < 1) 
		{
			// Stops raising the volume if an ad appears during the fade.
			if (PSDKSetup.Instance.PSDKAdmob.isVisible || PSDKSetup.Instance.RewardedAds.IsAdPlaying())
			{
				break;
			}

			AudioListener.volume += 0.03f;
			yield return new WaitForEndOfFrame();
		}
		yield return null;
	}


	private IEnumerator LoadLevel(string levelName, float delay) 
	{
		if(levelName == null) {
			yield break;
		}
		
		yield return new WaitForSeconds(delay);
		
		// For generated levels the name is stored in StaticComponents.m_LevelName and the shared
		// Generated scene is loaded; for other scenes the stored name is cleared.
		if(isGeneratedLevel(levelName)) {
				
			UpdateGenerationValues(levelName);
			levelName = "Generated";
		}
		else {
			StaticComponents.m_LevelName = null;	
		}
		
		async = Application.LoadLevelAsync(levelName);

		while(!async.isDone) {
			// Progress of 0.8 or more is shown as a full bar.
			if(async.progress >= 0.8f) {
				LogProgress(1);
			}
			else {
				LogProgress(async.progress);
			}
			yield return null;
		}
	}
	
	
	/// <summary>
	/// Holds the last value written to the bar, and -1 makes sure the first call writes.
	/// </summary>
	float progressBefore = -1;
	bool LogProgress(float val) {
		// The bar is written only when the value has changed; a repeated value only increases
		// sameValCounter.
		if(val != progressBefore) {
			controls.GetComponent<UIControls>().loadingLine.fillAmount = val;
		}
		else {
			sameValCounter++;
			if(sameValCounter > 10) {
				if(val > 0.5f) {
					
					return true;
				}
			}
		}
		
		
		progressBefore = val;
		return false;
	}
	
	/// <summary>
	/// Reads the first two characters as a number, or the first three when the name has 11 or more
	/// characters, and counts ids above 24 as generated. For example, a name starting with 31 gives
	/// true, and a name starting with letters parses to 0 and gives false.
	/// </summary>
	bool isGeneratedLevel(string levelName) {
		if(levelName == null) {
			return false;
		}
		
		int id = 0;
		int.TryParse(levelName.Remove(2), out id);
		if(levelName.Length >= 11) {
			int.TryParse(levelName.Remove(3), out id);
		}
		
		if(id == 0) {
			return false;
		}
				
		return id > 24;
	}
	
	void UpdateGenerationValues(string levelName) {
		StaticComponents.m_LevelName = levelName;
	}
}
