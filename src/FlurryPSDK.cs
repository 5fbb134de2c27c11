/*
 * Forwards analytics events to the service from PSDKMgr and echoes each call to the console.
 * GetInstance creates one shared instance and fetches the service at the same time. The logging
 * methods therefore need GetInstance to have run, and StartSession and SetLogEnabled do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using MDFlurry;
using TabTale.Plugins.PSDK;

public class FlurryPSDK : MDFlurry.IFlurry
{
    private static IPsdkAnalytics analyticsService;
    private static FlurryPSDK instance = null;

    public FlurryPSDK (string flurryKey)
    {
        Debug.LogWarning("Flurry > Init");
    }

    public static FlurryPSDK GetInstance (string flurryKey)
    {
        if (instance == null) {
            instance = new FlurryPSDK(flurryKey);
            // The service is static and fetched only alongside the first instance, so every later
            // call reuses it.
            if (analyticsService == null) {
                analyticsService = PSDKMgr.Instance.GetAnalyticsService(true);
            }
        }
        return instance;
    }

    public void StartSession (string apiKey)
    {
    }

    public void SetLogEnabled (bool enabled)
    {
    }

    public void LogEvent (string eventName, bool isTimed = false)
    {
        Debug.LogWarning("Flurry.logEvent > " + eventName + ", " + isTimed);
        // The parameterless overload sends an empty dictionary instead of none.
        analyticsService.LogEvent(eventName, new Dictionary<string, string>(), isTimed);
    }

    public void LogEvent (string eventName, string key, string value, bool isTimed = false)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        // Dictionary.Add throws on a null key, so callers must pass a non-null key.
        parameters.Add(key, value);
        Debug.LogWarning("Flurry.logEventWithParameters > " + eventName + ", , " + key + ", " + value);
        analyticsService.LogEvent(eventName, parameters, isTimed);
    }

    public void EndTimedEvent (string eventName)
    {
        Debug.LogWarning("Flurry.endTimedEvent > " + eventName);
        // Ends the timed event with an empty parameter set.
        analyticsService.EndLogEvent(eventName, new Dictionary<string, string>());
    }
}
