// Stand-in for the TabTale PSDK plug-in (TabTale.Plugins.PSDK): PSDKMgr, the entry point that sets the SDK up
// and hands out its services. Nothing is contacted; see PsdkStandIn for what the services answer. Not TabTale's code.
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public class PSDKMgr
    {
        private static PSDKMgr instance;

        static PSDKMgr()
        {
            PsdkStandIn.Init();
        }

        private PSDKMgr()
        {
        }

        public static PSDKMgr Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PSDKMgr();
                }
                return instance;
            }
        }

        /// <summary>Answers true. The first call after start (or after EngineHost.Reset) makes the SDK report
        /// ready through PsdkEventSystem.onPsdkReady on a later frame.</summary>
        public bool Setup(string configJson = null, string language = null)
        {
            PsdkStandIn.Setup();
            return true;
        }

        public void AppIsReady()
        {
            Debug.Log("[PSDK stand-in] AppIsReady");
        }

        /// <summary>False: the stand-in never shows anything that Back would close.</summary>
        public bool OnBackPressed()
        {
            return false;
        }

        public IPsdkAppLifeCycleManager GetAppLifecycleManager()
        {
            return PsdkStandIn.AppLifeCycle;
        }

        public IPsdkBanners GetBannersService()
        {
            return PsdkStandIn.Banners;
        }

        public IPsdkRewardedAds GetRewardedAdsService()
        {
            return PsdkStandIn.RewardedAds;
        }

        public IPsdkLocationManagerService GetLocationManagerService()
        {
            return PsdkStandIn.Locations;
        }

        public IPsdkGameLevelData GetGameLevelDataService()
        {
            return PsdkStandIn.GameLevelData;
        }

        public IPsdkAnalytics GetAnalyticsService(bool create)
        {
            return PsdkStandIn.Analytics;
        }
    }
}
