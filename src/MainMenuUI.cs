/*
 * Keeps the main menu's buttons, filling any unassigned ones by scene object name, and exposes the
 * last awakened instance as a static singleton. If the PSDK "moreApps" location isn't ready at
 * Awake, the more-apps button's children and Button component are disabled. moreAppsLoaded,
 * subscribed to the location-loaded event, turns them back on when that location reports as
 * loaded, and OnDestroy unsubscribes.
 */
using UnityEngine;
using TabTale.Plugins.PSDK;

/// <summary>
/// Main menu UI.
/// </summary>
public class MainMenuUI : MonoBehaviour
{	
	public GameObject spinBtn;
	public GameObject cardsCollectionBtn;
	public GameObject moreAppsBtn;
	public GameObject storeBtn;
	public GameObject navigationBtn;
	
	public static MainMenuUI instance;
	void Awake(){
		instance = this;
        // Must run before the readiness check, which uses moreAppsBtn.
        TryFindUI();

        if (!PSDKSetup.Instance.PSDKMoreApps.IsLocationReady("moreApps")) {

			Debug.Log (" MORE APPS LOCATION NOT READY. WAIT.");
			for (int i = 0; i < moreAppsBtn.transform.childCount; i++) {
				moreAppsBtn.transform.GetChild (i).gameObject.SetActive (false);
			}
			moreAppsBtn.GetComponent<UnityEngine.UI.Button> ().enabled = false; 

			PsdkEventSystem.Instance.onLocationLoadedEvent += moreAppsLoaded;
		}
	}

	/// <summary>
	/// Ignores load events for any location other than "moreApps".
	/// </summary>
	private void moreAppsLoaded(string location, long atributes) {
		Debug.Log ("MORE APPS LOADED." + location + " " + atributes);
		if (location == "moreApps") {
			for (int i = 0; i < moreAppsBtn.transform.childCount; i++) {
				moreAppsBtn.transform.GetChild (i).gameObject.SetActive (true);
			}
			moreAppsBtn.GetComponent<UnityEngine.UI.Button> ().enabled = true; 
		}
	}

	void OnDestroy(){
		PsdkEventSystem.Instance.onLocationLoadedEvent -= moreAppsLoaded;
	}

	void TryFindUI(){
		if(!spinBtn) 
			spinBtn = GameObject.Find("daily-spin-btn");
		if(!cardsCollectionBtn) 
			cardsCollectionBtn = GameObject.Find("cards-collection-btn");
		if(!moreAppsBtn) 
			moreAppsBtn = GameObject.Find("more-apps-btn");
		if(!storeBtn) 
			storeBtn = GameObject.Find("store-btn");
		if(!navigationBtn) 
			navigationBtn = GameObject.Find("Nav-collection-btn");
	}
	
	public void ToggleUIControlsVisibility(bool visible){
		spinBtn.SetActive(visible);
		cardsCollectionBtn.SetActive(visible);
		moreAppsBtn.SetActive(visible);
		navigationBtn.SetActive(visible);
        // The store button shows only while "allUnlocked" is 0, which is also its value when the
        // key is absent.
        storeBtn.SetActive(visible && PlayerPrefs.GetInt("allUnlocked",0) == 0);
	}
	
	#region Buttons
	public void ShowMoreApps(){
		PSDKSetup.Instance.PSDKMoreApps.Show("moreApps");
		// The analytics event is sent only from the "select" scene.
		if(Application.loadedLevelName=="select") FlurryStats.Instance.LogEvent("Map_Clicks", "General_Clicks", "More_Apps", false);
	}
	#endregion
}
