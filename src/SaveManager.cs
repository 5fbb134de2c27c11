// The game's own save manager (missing from the sources, written for this build from its callers).
using UnityEngine;

/// <summary>
/// Keeps the player's progress in PlayerPrefs: the stars and unlocked flag of every level, the full version
/// (Registry.pilnas, nupirkta) and the audio, controls and quality settings of the in-level options. Gems, strawberries
/// and the tutorial state are kept by Registry itself.
/// </summary>
public static class SaveManager
{
    const string LevelStarsKey = "levelStars_";
    const string LevelUnlockedKey = "levelUnlocked_";
    const string FullVersionKey = "pilnas";
    const string BoughtKey = "nupirkta";
    const string AudioKey = "audioOn";
    const string ControlsKey = "showControls";
    const string QualityKey = "currentQuality";

    /// <summary>Reads back what SaveData stored; a value never saved keeps its current one.</summary>
    public static void LoadData()
    {
        for (int i = 0; i < Registry.levelStars.Length; i++)
        {
            if (PlayerPrefs.HasKey(LevelStarsKey + i))
                Registry.levelStars[i] = PlayerPrefs.GetInt(LevelStarsKey + i);
        }
        for (int i = 0; i < Registry.levelUnlocked.Length; i++)
        {
            if (PlayerPrefs.HasKey(LevelUnlockedKey + i))
                Registry.levelUnlocked[i] = PlayerPrefs.GetInt(LevelUnlockedKey + i);
        }
        if (PlayerPrefs.HasKey(FullVersionKey))
            Registry.pilnas = PlayerPrefs.GetString(FullVersionKey);
        if (PlayerPrefs.HasKey(BoughtKey))
            Registry.nupirkta = PlayerPrefs.GetString(BoughtKey);
        if (PlayerPrefs.HasKey(AudioKey))
        {
            Registry.audioOn = PlayerPrefs.GetInt(AudioKey).ToBool();
            AudioListener.pause = !Registry.audioOn;
        }
        if (PlayerPrefs.HasKey(ControlsKey))
            Registry.showControls = PlayerPrefs.GetInt(ControlsKey).ToBool();
        if (PlayerPrefs.HasKey(QualityKey))
        {
            Registry.currentQuality = PlayerPrefs.GetInt(QualityKey);
            QualitySettings.SetQualityLevel(Registry.currentQuality, true);
        }
    }

    public static void SaveData()
    {
        for (int i = 0; i < Registry.levelStars.Length; i++)
            PlayerPrefs.SetInt(LevelStarsKey + i, Registry.levelStars[i]);
        for (int i = 0; i < Registry.levelUnlocked.Length; i++)
            PlayerPrefs.SetInt(LevelUnlockedKey + i, Registry.levelUnlocked[i]);
        PlayerPrefs.SetString(FullVersionKey, Registry.pilnas);
        PlayerPrefs.SetString(BoughtKey, Registry.nupirkta);
        PlayerPrefs.SetInt(AudioKey, Registry.audioOn.ToInt());
        PlayerPrefs.SetInt(ControlsKey, Registry.showControls.ToInt());
        PlayerPrefs.SetInt(QualityKey, Registry.currentQuality);
        PlayerPrefs.Save();
    }
}
