// Stand-in for the TabTale PSDK plug-in (TabTale.Plugins.PSDK): the service interfaces, PsdkLocation and
// AppLifeCycleResumeState, with only the members the game calls. Not TabTale's code.
using System.Collections.Generic;

namespace TabTale.Plugins.PSDK
{
    /// <summary>Ad locations the game names. Their location names are sessionStart, sceneTransitions,
    /// moreApps (the app shelf) and interstitial.</summary>
    public enum PsdkLocation
    {
        SessionStart,
        SceneTransitions,
        AppShelfLive,
        AdLocationInterstitial
    }

    /// <summary>How the app came back from the background (passed to PsdkEventSystem.onResumeEvent).</summary>
    public enum AppLifeCycleResumeState
    {
        /// <summary>Back within the same session.</summary>
        Resume,
        /// <summary>Back after five minutes or more in the background.</summary>
        NewSession
    }

    public interface IPsdkAppLifeCycleManager
    {
        void SetConfigParams(int first, int second, int third);
    }

    public interface IPsdkBanners
    {
        bool IsActive();
        void Show();
        void Hide();
        float GetAdHeight();
    }

    public interface IPsdkRewardedAds
    {
        bool IsAdReady();
        bool IsAdPlaying();
        bool ShowAd();
    }

    public interface IPsdkLocationManagerService
    {
        /// <summary>Answers 0 when nothing was shown, else a non-zero id.</summary>
        long Show(string location);
        long Show(PsdkLocation location);
        bool IsLocationReady(string location);
        bool IsLocationReady(PsdkLocation location);
    }

    public interface IPsdkGameLevelData
    {
        IDictionary<string, object> GetData(string key);
    }

    public interface IPsdkAnalytics
    {
        void LogEvent(string eventName, Dictionary<string, string> parameters, bool timed);
        void EndLogEvent(string eventName, Dictionary<string, string> parameters);
    }
}
