// The game's own analytics interface (missing from the sources, written for this build from its callers).
namespace MDFlurry
{
    /// <summary>
    /// The game's analytics back-end: FlurryEditor (editor) and FlurryPSDK (device) implement it, and
    /// FlurryStats.Instance hands out the one for the running platform.
    /// </summary>
    public interface IFlurry
    {
        void StartSession(string apiKey);

        void SetLogEnabled(bool enabled);

        void LogEvent(string eventName, bool isTimed = false);

        void LogEvent(string eventName, string key, string value, bool isTimed = false);

        void EndTimedEvent(string eventName);
    }
}
