// Stand-in for the TabTale PSDK plug-in (TabTale.Plugins.PSDK): PsdkSingleton<T>, PsdkEventSystem and
// PsdkAnalyticsListnerService, the events the game subscribes to. The stand-in raises them (see PsdkStandIn).
// Not TabTale's code.
using System;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    /// <summary>One shared instance of T, created on first use and dropped by EngineHost.Reset.</summary>
    public class PsdkSingleton<T> where T : class, new()
    {
        private static T instance;

        static PsdkSingleton()
        {
            EngineHost.OnReset += delegate { instance = null; };
        }

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new T();
                }
                return instance;
            }
        }
    }

    public class PsdkEventSystem : PsdkSingleton<PsdkEventSystem>
    {
        static PsdkEventSystem()
        {
            PsdkStandIn.Init();
        }

        public event Action onPsdkReady;
        public event Action<AppLifeCycleResumeState> onResumeEvent;

        public event Action<string, long> onLocationLoadedEvent;
        public event Action<string, string> onLocationFailedEvent;
        public event Action<string, long> onShownEvent;
        public event Action<string, long> onClosedEvent;
        public event Action onConfigurationLoadedEvent;

        public event Action onBannerShownEvent;
        public event Action onBannerFailedEvent;
        public event Action onBannerConfigurationUpdateEvent;

        public event Action onRewardedAdIsReadyEvent;
        public event Action onRewardedAdIsNotReadyEvent;
        public event Action onRewardedAdWillShowEvent;
        public event Action<bool> onRewardedAdDidClosedWithResultEvent;

        /// <summary>Raised when the app goes to the background.</summary>
        public static event Action onAppPaused;
        /// <summary>Raised when the app comes back.</summary>
        public static event Action onAppResumed;
        /// <summary>Raised when the app comes back after five minutes or more in the background.</summary>
        public static event Action onAppResumedAfter5Mins;

        /// <summary>Whole minutes since the app started (engine time).</summary>
        public static int CurrentTimeMinSpentInApplication()
        {
            return (int)(Time.realtimeSinceStartup / 60f);
        }

        internal void RaisePsdkReady() { if (onPsdkReady != null) onPsdkReady(); }
        internal void RaiseResume(AppLifeCycleResumeState state) { if (onResumeEvent != null) onResumeEvent(state); }
        internal void RaiseLocationLoaded(string location, long attributes) { if (onLocationLoadedEvent != null) onLocationLoadedEvent(location, attributes); }
        internal void RaiseShown(string location, long attributes) { if (onShownEvent != null) onShownEvent(location, attributes); }
        internal void RaiseClosed(string location, long attributes) { if (onClosedEvent != null) onClosedEvent(location, attributes); }
        internal void RaiseConfigurationLoaded() { if (onConfigurationLoadedEvent != null) onConfigurationLoadedEvent(); }
        internal void RaiseBannerShown() { if (onBannerShownEvent != null) onBannerShownEvent(); }
        internal void RaiseBannerFailed() { if (onBannerFailedEvent != null) onBannerFailedEvent(); }
        internal void RaiseRewardedAdIsReady() { if (onRewardedAdIsReadyEvent != null) onRewardedAdIsReadyEvent(); }
        internal void RaiseRewardedAdIsNotReady() { if (onRewardedAdIsNotReadyEvent != null) onRewardedAdIsNotReadyEvent(); }
        internal void RaiseRewardedAdWillShow() { if (onRewardedAdWillShowEvent != null) onRewardedAdWillShowEvent(); }
        internal void RaiseRewardedAdClosed(bool shouldReward) { if (onRewardedAdDidClosedWithResultEvent != null) onRewardedAdDidClosedWithResultEvent(shouldReward); }

        internal static void RaiseAppPaused() { if (onAppPaused != null) onAppPaused(); }
        internal static void RaiseAppResumed() { if (onAppResumed != null) onAppResumed(); }
        internal static void RaiseAppResumedAfter5Mins() { if (onAppResumedAfter5Mins != null) onAppResumedAfter5Mins(); }

        internal static void ClearStaticEvents()
        {
            onAppPaused = null;
            onAppResumed = null;
            onAppResumedAfter5Mins = null;
        }
    }

    public static class PsdkAnalyticsListnerService
    {
        static PsdkAnalyticsListnerService()
        {
            PsdkStandIn.Init();
        }

        /// <summary>Raised when the analytics session ends; the stand-in raises it only through
        /// PsdkStandIn.EndSession().</summary>
        public static event Action endSessionEvent;

        internal static void RaiseEndSession() { if (endSessionEvent != null) endSessionEvent(); }

        internal static void ClearEvents() { endSessionEvent = null; }
    }
}
