using UnityEngine;

/// <summary>
/// Store flags with built-in defaults. The first GetInstance call overrides them from PlayerPrefs.
/// </summary>
public class MDStoreSettings {
    public static bool canClickOnStrawberries = true;
    public static bool showCartButton = true;
    public static bool showInGameVideoButton = true;
    public static bool showUnlockAllButton = true;
    public static bool adsRemoved;
    public static bool allUnlocked;

    static MDStoreSettings instance;

    public static MDStoreSettings GetInstance() {
        if (instance == null) {
            instance = new MDStoreSettings();
            // Runs only on first access. Later PlayerPrefs changes are not re-read.
            setValues();
        }
        return instance;
    }

    static void setValues() {
        //Need to check if these exist
        if (PlayerPrefs.HasKey("canClickOnStrawberries"))
            canClickOnStrawberries = PlayerPrefs.GetInt("canClickOnStrawberries").ToBool();
        if (PlayerPrefs.HasKey("showCartButton"))
            showCartButton = PlayerPrefs.GetInt("showCartButton").ToBool();
        if (PlayerPrefs.HasKey("showInGameVideoButton"))
            showInGameVideoButton = PlayerPrefs.GetInt("showInGameVideoButton").ToBool();
        if (PlayerPrefs.HasKey("showUnlockAllButton"))
            showUnlockAllButton = PlayerPrefs.GetInt("showUnlockAllButton").ToBool();
        if (PlayerPrefs.HasKey("adsRemoved"))
            adsRemoved = PlayerPrefs.GetInt("adsRemoved").ToBool();
        if (PlayerPrefs.HasKey("allUnlocked"))
            allUnlocked = PlayerPrefs.GetInt("allUnlocked").ToBool();
    }
}
