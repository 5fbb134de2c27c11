/*
 * Keeps store options in static fields. They start from their declared defaults and are
 * overwritten from PlayerPrefs the first time GetInstance runs. The four disable and hide keys are
 * negated into the can and show flags, while adsRemoved and allUnlocked are copied as read; a key
 * that was never saved leaves its default.
 */
using UnityEngine;

public class MDStoreSettings {
    public static bool canClickOnStrawberries = true;
    public static bool showCartButton = true;
    public static bool showInGameVideoButton = true;
    public static bool showUnlockAllButton = true;
    public static bool adsRemoved;
    public static bool allUnlocked;

    static MDStoreSettings instance;

    /// <summary>
    /// setValues runs only when the instance is created, so later PlayerPrefs changes are not
    /// reread, and fields read before the first call hold their defaults.
    /// </summary>
    public static MDStoreSettings GetInstance() {
        if (instance == null) {
            instance = new MDStoreSettings();
            setValues();
        }
        return instance;
    }

    static void setValues() {
        //Need to check if these exist
        if (PlayerPrefs.HasKey("disableClickOnStrawberries"))
            canClickOnStrawberries = !PlayerPrefs.GetInt("disableClickOnStrawberries").ToBool();
        if (PlayerPrefs.HasKey("hideCartButton"))
            showCartButton = !PlayerPrefs.GetInt("hideCartButton").ToBool();
        if (PlayerPrefs.HasKey("disableInGameVideoButton"))
            showInGameVideoButton = !PlayerPrefs.GetInt("disableInGameVideoButton").ToBool();
        if (PlayerPrefs.HasKey("disableUnlockAllButton"))
            showUnlockAllButton = !PlayerPrefs.GetInt("disableUnlockAllButton").ToBool();
        if (PlayerPrefs.HasKey("adsRemoved"))
            adsRemoved = PlayerPrefs.GetInt("adsRemoved").ToBool();
        if (PlayerPrefs.HasKey("allUnlocked"))
            allUnlocked = PlayerPrefs.GetInt("allUnlocked").ToBool();
    }
}
