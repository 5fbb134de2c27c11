/*
 * Implements the analytics interface by writing each call to the Unity console as a warning, so
 * nothing is sent anywhere. GetInstance creates one shared instance lazily, and the key arguments
 * are ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using MDFlurry;

public class FlurryEditor : MDFlurry.IFlurry
{
    /// <summary>
    /// Shared by every GetInstance call, whatever key is passed.
    /// </summary>
    private static FlurryEditor instance = null;

    public FlurryEditor (string flurryKey)
    {
        Debug.LogWarning("Flurry > Init");
    }

    public static FlurryEditor GetInstance (string flurryKey)
    {
        if (instance == null) {
            instance = new FlurryEditor(flurryKey);
        }
        return instance;
    }

    public void StartSession (string apiKey)
    {
        Debug.LogWarning("Flurry > Session start");
    }

    public void SetLogEnabled (bool enabled)
    {
        Debug.LogWarning("Flurry > Log enabled: " + enabled);
    }

    public void LogEvent (string eventName, bool isTimed = false)
    {
        Debug.LogWarning("Flurry.logEvent > " + eventName + ", " + isTimed);
    }

    public void LogEvent (string eventName, string key, string value, bool isTimed = false)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add(key, value);
        // The event name, key and value appear in the message; the key and value are not checked.
        Debug.LogWarning("Flurry.logEventWithParameters > " + eventName + ", , " + key + ", " + value);
    }

    public void EndTimedEvent (string eventName)
    {
        Debug.LogWarning("Flurry.endTimedEvent > " + eventName);
    }
}
