/*
 * Holds game-wide state as static members only. This covers UI and gameplay flags that other
 * classes set, such as wardrobeIsActive set by the dress-up actions, along with coin and unlock
 * tables, button labels and a key/value store of game data. setGameData fills that store, and
 * getGameData reads entries back as strings with a fallback. loadGameDataToRegistry parses
 * selected entries into Registry fields, writes the banner preference, then raises onPlistLoaded.
 * The music setting lives in PlayerPrefs rather than in a field.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class Settings : MonoBehaviour {
    //siame sarase saugom visus aktyvius panelus (PopUp'us)
    public static List<string> activePopups = new List<string>();

    public static bool popupActive;
    //dialogo langas
    public static bool dialogActive;
    //tevu langas
    public static bool forParentsActive;

    //Ar pries mapa nejudinti
    public static bool allowDragMap = true;
    public static bool waitForDragMap = false;

    public static bool mapStarted;
    public static bool wardrobeIsActive;
    public static bool connectedToInternet;

    public static Vector2 playerHeadPos;
    public static Vector2 balloonDeltaPos;
    public static bool dialogUILocked;

    public static int nextLevelNr;

    public static bool avatarInUnlockedPosition;

    //narsyklei
    public static bool continueLevelLoading;

    public static bool miniGameIsOn;
    public static bool exitButtonPressed;

    public static bool gameIsPaused;


    //Nuostatos, kokio quality naudosim
    public static string QualitySettingsOption;//=low/medium/high

    public static int generatedPlatforms;

    //balionelis padidintas x kartu
    public static float balloonScale = 0.5f;

    public static bool endlessRun;

    //Ar baneriai ant lygmens rodomi
    public static bool bannersAreVisible;
    //banerio aukstis
    public static float bannersHeight;

    public static float goLeftSpeed;
    public static float goRightSpeed;
    public static float goSpeed;

    public static bool isInPonySwap;

    //Store

    public static bool plistLoaded;

    /// <summary>
    /// Raised last by loadGameDataToRegistry, after the Registry fields and banner preference are
    /// written, and only when something has subscribed.
    /// </summary>
    public static event Action onPlistLoaded;

    public static int DAYLY_BONUS_SKIP_DAYS = 1;

    public static int LEVEL_STAR_COINS = 10;
    public static int MINIGAME_STAR_COINS = 10;
    public static int MINIGAME_HIT_COINS = 10;
    public static int MINIGAME_HIT_ENEMY_COINS = 1;

    public static int DAY_1_COINS = 10;
    public static int DAY_2_COINS = 25;
    public static int DAY_3_COINS = 50;
    public static int DAY_4_COINS = 100;
    public static int DAY_5_COINS = 250;
    public static int DAY_6_COINS = 400;
    public static int DAY_7_COINS = 500;

    public static float BLACK_BG_ALPHA = 0.75f;

    public static float FOOTSTEPS_MAX_VOLUME = 0.8f;
    public static float FOOTSTEPS_PITCH = 1;

    public static int gameMode = 0;

    public static bool inGameVideoIsWatched;
    public static bool hideInGameVideoBanner;
    public static string failedFrom;

    /// <summary>
    /// Values are stored as objects and read back through ToString, so a stored boxed 25 reads as
    /// "25".
    /// </summary>
    public static Dictionary<string, object> gameData = new Dictionary<string, object>();
    public static int STORE_MODE = 1;

    public static bool showAdsBetweenLevels = true;

    public static bool adsRemoved = false;

    public static bool allUnlocked = false;

    public static bool remoteGameLevelDataLoaded = true;

    /// <summary>
    /// Has 30 entries, so any index used with it must fall between 0 and 29.
    /// </summary>
    public static int[] unlockCount = new[] {
        0,5
        ,200,10,10,15,15,15,15,15
        ,20,20,20,20,20,25,25,25,25,25
        ,30,30,30,30,30,35,35,35,35,35
    };

    public static int[] videoBonusPercentage = new[] {
        20,0,
        10, 10, 10, 15, 15, 15, 15,
        20, 20, 20, 20, 20, 25, 25, 25, 25, 25,
        30, 30, 30, 30, 30, 35, 35, 35, 35, 35
    };

    /// <summary>
    /// Has four entries, the same count as playerNames.
    /// </summary>
    public static int[] playerUnlockCount = new[] {
        0, 10, 20
        , 300
    };

    public static string[] playerNames = new[] {
        "Emma", "Kim", "Sophia"
        , "Michael"
    };

    public static int videoCountForLevelUnlock = 2;
    public static int videoCountForFreeStrawberries = 2;
    public static int videoCountForInGameBonus = 4;
    public static int strawberriesCountForVideo = 50;

    /// <summary>
    /// The \n in these labels splits the button text onto a second line.
    /// </summary>
    public static string unlockAllButtonLabel = "Unlock All LEVELS\n+ remove ads";
    public static string removeAdsButtonLabel = "Remove ads";
    public static string unlockWithVideoButtonLabel = "Unlock FOR FREE";
    public static string unlockWithStrawberriesButtonLabel = "Unlock with strawberries";
    public static string getFreeStrawberriesButtonLabel = "Get strawberries\nfor FREE!";

    public static string unlockWithVideoDisabledButtonLabel = "Come back later\nfor free level unlock";
    public static string unlockWithStrawberriesDisabledButtonLabel = "Not enough strawberries";
    public static string getFreeStrawberriesDisabledButtonLabel = "Come back later\nfor strawberries";

    public static int FLURRY_AGE = 12;
    public static string FLURRY_GENDER = "M";
    public static string FLURRY_KEY = "YOUR_FLURRY_API_KEY";

    /// <summary>
    /// Stored in PlayerPrefs under "audio". The getter defaults to 1, so music counts as on until
    /// it is first turned off.
    /// </summary>
    public static bool musicEnabled {
        get {
            return PlayerPrefs.GetInt("audio", 1) == 1;
        }
        set {
            PlayerPrefs.SetInt("audio", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Any existing entry is removed first because Dictionary.Add throws on a duplicate key; the
    /// net effect is insert-or-replace.
    /// </summary>
    public static void setGameData(string key, object value) {
        if (gameData.ContainsKey(key))
            gameData.Remove(key);

        gameData.Add(key, value);
    }

    /// <summary>
    /// Each value is read as a string with a fallback. The int.Parse calls throw FormatException on
    /// a non-integer value, which ends the method before onPlistLoaded is raised.
    /// </summary>
    public static void loadGameDataToRegistry() {
        // True only when the value is exactly "1"; a missing key falls back to "0", giving false.
        Registry.enemiesKill = Settings.getGameData("enemiesKill", "0") == "1" ? true : false;

        Registry.oneGemForStylingContainsBerries = int.Parse(Settings.getGameData("inDailySpinProbabilities1CrystalContainsStrawberies", "5"));
        //kaip dažnai Fėja kalba (tutorial'o metu)
        Registry.tutorialFairyTalkingInterval = int.Parse(Settings.getGameData("tutorialFairyTalkingInterval", "15"));
        //Pradinis braškių kiekis žaidimo pradžioj
        Registry.strawberriesOnGameBeginning = int.Parse(Settings.getGameData("strawberriesOnGameBeginning", "2"));
        //Pradinis gemų kiekis žaidimo pradžioj
        Registry.crystalsOnGameBeginning = int.Parse(Settings.getGameData("crystalsOnGameBeginning", "5"));
        //Delsos trukmė, po kurios automatiškai atidaromas Double prizo langas
        Registry.doublePrizeAutoPopupShowDelay = int.Parse(Settings.getGameData("doublePrizeAutoPopupShowDelay", "1"));
        //Trukmė, per kurią galima gauti Double prizą
        Registry.doublePrizeAutoPopupShowDuration = int.Parse(Settings.getGameData("doublePrizeAutoPopupShowDuration", "1"));
        //Spin loterijos kaina gemomis
        Registry.spinPriceGems = int.Parse(Settings.getGameData("spinPriceGems", "25"));
        // Any value other than "0", including a missing key through the "1" fallback, turns the
        // banner preference on.
        string bannerOn = Settings.getGameData("bannerOn", "1");
        if (bannerOn == "0")
            PlayerPrefs.SetInt("banner-on", 0);
        else
            PlayerPrefs.SetInt("banner-on", 1);

        if (Settings.onPlistLoaded != null) {
            Settings.onPlistLoaded();
        }
    }

    /// <summary>
    /// Returns gameMode minus one, so the default 0 yields -1 and a gameMode of 2 yields 1.
    /// </summary>
    public static int getGameMode() {
        return gameMode - 1;
    }

    /// <summary>
    /// Falls back to defaultValue when the key is missing or its stored value is null. For example,
    /// getGameData("spinPriceGems", "25") returns "25" until setGameData has stored that key.
    /// </summary>
    public static string getGameData(string key, string defaultValue = "0") {
        object value;

        if (gameData.TryGetValue(key, out value)) {
            if (value == null)
                return defaultValue;

            return gameData[key].ToString();
        }

        return defaultValue;
    }
}
