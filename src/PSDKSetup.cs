/*
 * Keeps a single PSDKSetup component on a scene object named PSDKSetup, which survives scene loads
 * and holds the PSDK helper components. The Instance getter finds or creates that object on first
 * access and attaches whichever of the five helpers are still unassigned. Awake runs PSDK setup,
 * applies the lifecycle parameters only when setup succeeds, and subscribes to resume events. Both
 * the resume and ready callbacks report AppIsReady to PSDKMgr.
 */
using UnityEngine;
using UnityEngine.UI;
using TabTale.Plugins.PSDK;


public class PSDKSetup : MonoBehaviour
{
	private static GameObject psdkSetup = null;

	#region Singleton Initialization
	public static PSDKSetup _Instance;
	private bool alreadyLoaded;
	public bool psdkReady = false;

	void Awake()
	{
		// Setup psdk
		if (PSDKMgr.Instance.Setup ()) {
			
			// Setup time to show ads
			IPsdkAppLifeCycleManager lifeCycleMgr = PSDKMgr.Instance.GetAppLifecycleManager();
			lifeCycleMgr.SetConfigParams(300, 3600, 30);
		}
			
		// On resume: Inform psdk that app is ready
		PsdkEventSystem.Instance.onResumeEvent += onPsdkResume;

		// Keeps this object, and its event subscriptions, alive across scene changes.
		DontDestroyOnLoad (this.gameObject);
	}

	//-------------------------------------
	private void onPsdkResume(AppLifeCycleResumeState rs)
	{
		Debug.Log("Psdk resumed with state: " + rs);
		PSDKMgr.Instance.AppIsReady ();
	}

	//-------------------------------------
	public static PSDKSetup Instance
	{
		get
		{
			// init runs only while _Instance is null; later calls return the cached component.
			if (_Instance == null)
			{
				init();
			}

			return _Instance;
		}
	}
	//-------------------------------------
	public static void init()
	{
		psdkSetup = GameObject.Find("PSDKSetup");
		
		if (psdkSetup == null)
		{
			Debug.LogWarning("PSDKSetup object not found, creating new");
			psdkSetup = new GameObject("PSDKSetup");
			// AddComponent runs Awake at once, so PSDK setup happens before the helpers below are
			// attached.
			_Instance = psdkSetup.AddComponent<PSDKSetup>();
		}
		else
		{
			// A pre-existing PSDKSetup object is expected to already carry this component.
			_Instance = psdkSetup.GetComponent<PSDKSetup>();
		}

		// Each helper is added only when its field is empty, so a repeated init does not duplicate
		// assigned components.
		if (_Instance.PSDKGameLevelData == null)
		{
			_Instance.PSDKGameLevelData = psdkSetup.AddComponent<PSDKGameLevelData>();
		}

		if (_Instance.PSDKBanners == null)
		{
			_Instance.PSDKBanners = psdkSetup.AddComponent<PSDKBanners>();
		}
		
		if (_Instance.RewardedAds == null)
		{
			_Instance.RewardedAds = psdkSetup.AddComponent<PSDKRewardedAds>();
		}
		

		if (_Instance.PSDKAdmob == null)
		{
			_Instance.PSDKAdmob = psdkSetup.AddComponent<PSDKAdMob>();
		}
		
		if (_Instance.PSDKMoreApps == null)
		{
			_Instance.PSDKMoreApps = psdkSetup.AddComponent<PSDKMoreApps>();
		}
		
	}
	#endregion Singleton Initialization

	#region Sync for Soomla
	public PSDKRewardedAds 			RewardedAds;
	public PSDKBanners          	PSDKBanners;
	public PSDKAdMob                PSDKAdmob;
	public PSDKMoreApps             PSDKMoreApps;
	public PSDKGameLevelData 		PSDKGameLevelData;
	#endregion

	#region PSDK Ready Callback
	void OnEnable()
	{
		PsdkEventSystem.Instance.onPsdkReady += OnPsdkReady;
	}
	
	void OnDisable()
	{
		PsdkEventSystem.Instance.onPsdkReady -= OnPsdkReady;
	}

	void OnPsdkReady()
	{
		// Once set, psdkReady stays true; nothing here resets it.
		psdkReady = true;
		PSDKMgr.Instance.AppIsReady ();
	}
	#endregion PSDK Ready Callback

}
