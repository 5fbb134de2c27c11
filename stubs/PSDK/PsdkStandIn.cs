// Stand-in for the TabTale PSDK plug-in (TabTale.Plugins.PSDK): the stand-in's own settings, records and frame
// updater (stand-in only, not PSDK API). Nothing is ready unless a setting here makes it ready; every setting and
// record goes back to its default on EngineHost.Reset. Not TabTale's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    /// <summary>Settings and records of the PSDK stand-in, for hosts and tests.</summary>
    public static class PsdkStandIn
    {
        // ---- settings (defaults: nothing ready, no remote data) ----

        /// <summary>Interstitial locations (sessionStart, sceneTransitions, interstitial, ...) are ready.</summary>
        public static bool InterstitialReady;
        /// <summary>A rewarded ad is ready.</summary>
        public static bool RewardedAdReady;
        /// <summary>What a shown rewarded ad reports when it closes (shouldReward). Default true.</summary>
        public static bool RewardedAdRewards = true;
        /// <summary>The more-apps shelf (moreApps / PsdkLocation.AppShelfLive) is ready.</summary>
        public static bool MoreAppsReady;
        /// <summary>Banners are active and a shown banner appears.</summary>
        public static bool BannersReady;
        /// <summary>Path of a JSON file holding the game level data that GetData("Info") answers (a JSON object).
        /// Null: GetData answers an empty dictionary. Strings stay strings, whole numbers become long, other
        /// numbers double, true/false bool, arrays List&lt;object&gt;, objects Dictionary&lt;string, object&gt;.</summary>
        public static string GameDataFile;

        // ---- records ----

        /// <summary>PSDKMgr.Setup was called.</summary>
        public static bool SetupCalled { get; private set; }
        /// <summary>The SDK has reported ready (onPsdkReady was raised).</summary>
        public static bool PsdkReady { get; private set; }
        /// <summary>Locations shown (interstitials and the more-apps shelf), by the name they were shown with.</summary>
        public static readonly List<string> ShownLocations = new List<string>();
        /// <summary>Rewarded ads shown.</summary>
        public static int RewardedAdsShown { get; internal set; }
        /// <summary>A rewarded ad is playing (from ShowAd until its close on a later frame).</summary>
        public static bool RewardedAdPlaying { get; internal set; }
        /// <summary>Analytics events, in order: LogEvent and EndLogEvent calls.</summary>
        public static readonly List<AnalyticsEvent> AnalyticsEvents = new List<AnalyticsEvent>();

        /// <summary>One analytics call.</summary>
        public class AnalyticsEvent
        {
            public string Name;
            public Dictionary<string, string> Parameters;
            public bool Timed;
            /// <summary>True for EndLogEvent.</summary>
            public bool Ended;

            public override string ToString()
            {
                List<string> parts = new List<string>();
                foreach (KeyValuePair<string, string> kv in Parameters)
                {
                    parts.Add(kv.Key + "=" + kv.Value);
                }
                return (Ended ? "end " : "") + Name + " {" + string.Join(", ", parts.ToArray()) + "}" + (Timed ? " timed" : "");
            }
        }

        /// <summary>Raises PsdkAnalyticsListnerService.endSessionEvent (the stand-in never ends a session by itself).</summary>
        public static void EndSession()
        {
            PsdkAnalyticsListnerService.RaiseEndSession();
        }

        /// <summary>Puts every setting and record back to its default (EngineHost.Reset does this too).</summary>
        public static void Reset()
        {
            InterstitialReady = false;
            RewardedAdReady = false;
            RewardedAdRewards = true;
            MoreAppsReady = false;
            BannersReady = false;
            GameDataFile = null;

            SetupCalled = false;
            PsdkReady = false;
            ShownLocations.Clear();
            RewardedAdsShown = 0;
            RewardedAdPlaying = false;
            AnalyticsEvents.Clear();

            pending.Clear();
            seenInterstitial = false;
            seenRewarded = false;
            seenMoreApps = false;
            paused = false;
            lastShowId = 0;
            PsdkEventSystem.ClearStaticEvents();
            PsdkAnalyticsListnerService.ClearEvents();
        }

        // ---- internals ----

        internal static readonly AppLifeCycleStandIn AppLifeCycle = new AppLifeCycleStandIn();
        internal static readonly BannersStandIn Banners = new BannersStandIn();
        internal static readonly RewardedAdsStandIn RewardedAds = new RewardedAdsStandIn();
        internal static readonly LocationsStandIn Locations = new LocationsStandIn();
        internal static readonly GameLevelDataStandIn GameLevelData = new GameLevelDataStandIn();
        internal static readonly AnalyticsStandIn Analytics = new AnalyticsStandIn();

        /// <summary>Seconds in the background after which a resume counts as a new session.</summary>
        private const float NewSessionSeconds = 300f;

        private struct Pending
        {
            public int frame;
            public Action action;
        }

        private static readonly List<Pending> pending = new List<Pending>();
        private static PsdkStandInUpdater updater;
        private static bool seenInterstitial;
        private static bool seenRewarded;
        private static bool seenMoreApps;
        private static bool paused;
        private static float pausedAt;
        private static long lastShowId;

        static PsdkStandIn()
        {
            EngineHost.OnReset += Reset;
            EngineHost.OnPause += OnPause;
        }

        /// <summary>Makes sure the hooks above are in place.</summary>
        internal static void Init()
        {
        }

        internal static long NextShowId()
        {
            return ++lastShowId;
        }

        internal static void Setup()
        {
            if (SetupCalled)
            {
                return;
            }
            SetupCalled = true;
            Debug.Log("[PSDK stand-in] Setup");
            Later(delegate
            {
                PsdkReady = true;
                Debug.Log("[PSDK stand-in] ready");
                PsdkEventSystem.Instance.RaisePsdkReady();
                PsdkEventSystem.Instance.RaiseConfigurationLoaded();
                CheckReadiness();
            });
        }

        /// <summary>Runs the action on a later frame (through the hidden updater).</summary>
        internal static void Later(Action action)
        {
            if (updater == null)
            {
                GameObject go = new GameObject("PSDK stand-in updater");
                UnityEngine.Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<PsdkStandInUpdater>();
            }
            Pending p;
            p.frame = Time.frameCount;
            p.action = action;
            pending.Add(p);
        }

        internal static void Tick()
        {
            int now = Time.frameCount;
            List<Action> due = new List<Action>();
            for (int i = 0; i < pending.Count; i++)
            {
                if (pending[i].frame < now)
                {
                    due.Add(pending[i].action);
                    pending.RemoveAt(i);
                    i--;
                }
            }
            foreach (Action action in due)
            {
                action();
            }
            if (PsdkReady)
            {
                CheckReadiness();
            }
        }

        /// <summary>Reports settings that became ready (or a rewarded ad that stopped being ready).</summary>
        private static void CheckReadiness()
        {
            PsdkEventSystem events = PsdkEventSystem.Instance;
            if (InterstitialReady != seenInterstitial)
            {
                seenInterstitial = InterstitialReady;
                if (InterstitialReady)
                {
                    events.RaiseLocationLoaded("sessionStart", 0L);
                    events.RaiseLocationLoaded("sceneTransitions", 0L);
                    events.RaiseLocationLoaded("interstitial", 0L);
                }
            }
            if (MoreAppsReady != seenMoreApps)
            {
                seenMoreApps = MoreAppsReady;
                if (MoreAppsReady)
                {
                    events.RaiseLocationLoaded("moreApps", 0L);
                }
            }
            if (RewardedAdReady != seenRewarded)
            {
                seenRewarded = RewardedAdReady;
                if (RewardedAdReady)
                {
                    events.RaiseRewardedAdIsReady();
                }
                else
                {
                    events.RaiseRewardedAdIsNotReady();
                }
            }
        }

        private static void OnPause(bool pause)
        {
            if (pause == paused)
            {
                return;
            }
            paused = pause;
            if (pause)
            {
                pausedAt = Time.realtimeSinceStartup;
                Debug.Log("[PSDK stand-in] app paused");
                PsdkEventSystem.RaiseAppPaused();
                return;
            }
            bool newSession = Time.realtimeSinceStartup - pausedAt >= NewSessionSeconds;
            Debug.Log("[PSDK stand-in] app resumed" + (newSession ? " after 5 minutes or more" : ""));
            PsdkEventSystem.RaiseAppResumed();
            if (newSession)
            {
                PsdkEventSystem.RaiseAppResumedAfter5Mins();
            }
            PsdkEventSystem.Instance.RaiseResume(newSession ? AppLifeCycleResumeState.NewSession : AppLifeCycleResumeState.Resume);
        }

        internal static bool IsMoreAppsName(string location)
        {
            string name = location == null ? "" : location.ToLowerInvariant();
            return name == "moreapps" || name == "appshelf" || name == "appshelflive";
        }

        internal static string LocationName(PsdkLocation location)
        {
            switch (location)
            {
                case PsdkLocation.SessionStart: return "sessionStart";
                case PsdkLocation.SceneTransitions: return "sceneTransitions";
                case PsdkLocation.AppShelfLive: return "moreApps";
                default: return "interstitial";
            }
        }
    }

    /// <summary>Hidden updater: runs the stand-in's later-frame work. Kept across scene loads.</summary>
    internal class PsdkStandInUpdater : MonoBehaviour
    {
        void Update()
        {
            PsdkStandIn.Tick();
        }
    }
}
