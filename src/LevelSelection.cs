// The game's own level map (missing from the sources, written for this build from its callers).
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// The level map of the select scene (also laid over the level scenes by FinishUI): draws the
/// level buttons from Registry, places the pony pin and loads the chosen level.
/// </summary>
public class LevelSelection : MonoBehaviour
{
    // Children: Panel/Scroll Rect (ScrollRect) with Scrollbar (Scrollbar) and scrollable-map-content, which holds
    // level-buttons/lvl1..lvl100 (Button; optional lock, star1..star3, orb), map-chests (LevelsMapChests), pony-pin,
    // optional tower1-particles and tower2-particles.
    const string contentPath = "Panel/Scroll Rect/scrollable-map-content";

    public static LevelSelection instance;
    /// <summary>
    /// False: rewarded videos go through the ad service; true fakes them (PSDKRewardedAds).
    /// </summary>
    public static bool debugModeRV = false;
    /// <summary>
    /// Bottom of the UI cameras while the banner is on, as a share of the screen height.
    /// </summary>
    public static float camValue = Registry.bannerSizeScreen;
    public static bool pinFocusNextLvl = false;
    public static bool movePonyPin = true;

    public LevelsMapChests levelsMapChests;
    public GameObject ponyPin;
    public ScrollRect myScrollRect;
    public Scrollbar myScrollbar;
    public bool passLvlBtn = true;
    public Coroutine levelCoroutine;

    Transform content;
    float contentStartX;
    Vector3 pinOffset = new Vector3(0, 1.2f, 0);

    void Awake()
    {
        instance = this;
        content = transform.Find(contentPath);
        contentStartX = content.localPosition.x;
        myScrollRect = transform.Find("Panel/Scroll Rect").GetComponent<ScrollRect>();
        myScrollbar = transform.Find("Panel/Scroll Rect/Scrollbar").GetComponent<Scrollbar>();
        levelsMapChests = content.Find("map-chests").GetComponent<LevelsMapChests>();
        ponyPin = content.Find("pony-pin").gameObject;
    }

    public void Start()
    {
        Start(true);
    }

    /// <summary>
    /// Redraws every level button, puts the pin on the current level (the next one after the
    /// finish screen's Map button) and, with focusPin, scrolls the map to it.
    /// </summary>
    public void Start(bool focusPin)
    {
        int level = Mathf.Clamp(Registry.currentLevel, 1, Registry.numbOfLevels);
        if (pinFocusNextLvl)
        {
            pinFocusNextLvl = false;
            if (level < Registry.numbOfLevels && IsUnlocked(level + 1))
            {
                level++;
                Registry.currentLevel = level;
            }
        }

        for (int i = 1; i <= Registry.numbOfLevels; i++)
        {
            DrawLevel(i);
        }

        Transform btn = LevelButton(level);
        if (btn)
        {
            PlacePin(btn, false);
            if (focusPin && LevelButton(1))
            {
                Vector3 p = content.localPosition;
                p.x = contentStartX - (btn.localPosition.x - LevelButton(1).localPosition.x);
                content.localPosition = p;
            }
        }
    }

    /// <summary>
    /// A level above 50 with fewer than 50 orbs: the tower gate 1 popup. No lives: the lives dialog,
    /// which clears levelCoroutine when it closes. A locked level: the unlock page. An unlocked one:
    /// loaded as "NNlvl_pony" through the scene's BaseScene.
    /// </summary>
    public IEnumerator LoadLevel(int level, float delay = 0f, bool force = false)
    {
        // Always resumes on a later frame, after the caller has stored this coroutine in levelCoroutine.
        yield return new WaitForSeconds(delay);

        if (level > 50 && OrbCount() < 50)
        {
            levelCoroutine = null;
            foreach (AlbumPopUpUI popup in FindObjectsOfType<AlbumPopUpUI>())
            {
                if (popup.myType == AlbumPopUpUI.MiniPopupSubType.CollectRainbowPieces)
                {
                    popup.ShowPopUp(Vector3.zero, -1, true);
                }
            }
        }
        else if (!LivesController.HasHealth())
        {
            LivesDialog.Show(true, level);
        }
        else if (!IsUnlocked(level))
        {
            levelCoroutine = null;
            UnlockPageUI.instance.ShowUnlockPage(level);
        }
        else
        {
            Registry.currentLevel = level;
            if (Registry.levelStars[level - 1] == 0)
            {
                Registry.levelStars[level - 1] = -1;
            }
            Registry.scene.GetComponent<BaseScene>().LoadLevelFromMenu(level.ToString("00") + "lvl_pony", force);
        }
    }

    public bool TryPinPonyToNextLevelAndLoad(float delay = 0.5f, bool force = false)
    {
        int next = Registry.currentLevel + 1;
        if (!IsUnlocked(next))
        {
            return false;
        }

        if (movePonyPin && LevelButton(next))
        {
            PlacePin(LevelButton(next), true);
        }
        levelCoroutine = StartCoroutine(LoadLevel(next, delay, force));
        return true;
    }

    public void RefreshLevelUnlocked(int level)
    {
        DrawLevel(level);
        if (movePonyPin && IsUnlocked(level) && LevelButton(level))
        {
            PlacePin(LevelButton(level), false);
        }
    }

    public void DisplayLevelUnlockedAndPlay(int level)
    {
        RefreshLevelUnlocked(level);
        Registry.currentLevel = level;
        levelCoroutine = StartCoroutine(LoadLevel(level, 0.5f));
    }

    /// <summary>
    /// Tower 2 is repaired with all the orbs (or after the outro, "tower2-repaired"), else tower 1.
    /// </summary>
    public IEnumerator PlayTowerRepairParticles()
    {
        bool tower2 = OrbCount() >= Registry.numbOfLevels || PlayerPrefs.GetInt("tower2-repaired", 0) == 1;
        Transform particles = content.Find(tower2 ? "tower2-particles" : "tower1-particles");
        if (!particles)
        {
            yield break;
        }

        particles.gameObject.SetActive(true);
        foreach (ParticleSystem ps in particles.GetComponentsInChildren<ParticleSystem>())
        {
            ps.Play();
        }
        yield return new WaitForSeconds(3f);
        particles.gameObject.SetActive(false);
    }

    /// <summary>
    /// The intro scene has no banner; the next scene's ShopScene shows it again.
    /// </summary>
    public void TempBannerHide()
    {
        PSDKSetup.Instance.PSDKBanners.Hide();
    }

    public void EnableMapAnimators(bool enable)
    {
        foreach (Animator animator in GetComponentsInChildren<Animator>())
        {
            animator.enabled = enable;
        }
    }

    // Level 1 is always open; the unlock page cannot show it.
    bool IsUnlocked(int level)
    {
        return level == 1 || (level > 1 && level <= Registry.levelUnlocked.Length && Registry.levelUnlocked[level - 1] == 1);
    }

    int OrbCount()
    {
        int orbs = 0;
        for (int i = 0; i < Registry.numbOfLevels; i++)
        {
            if (Registry.levelStars[i] >= 10)
            {
                orbs++;
            }
        }
        return orbs;
    }

    Transform LevelButton(int level)
    {
        return content.Find("level-buttons/lvl" + level);
    }

    void DrawLevel(int level)
    {
        Transform btn = LevelButton(level);
        if (!btn)
        {
            return;
        }

        bool unlocked = IsUnlocked(level);
        // The low digit holds the stars; 10 or more means the level's orb is taken.
        int stars = Mathf.Clamp(Registry.levelStars[level - 1], 0, 99);
        ShowChild(btn, "lock", !unlocked);
        for (int k = 1; k <= 3; k++)
        {
            ShowChild(btn, "star" + k, unlocked && stars % 10 >= k);
        }
        ShowChild(btn, "orb", stars >= 10);

        Button button = btn.GetComponent<Button>();
        if (button)
        {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() => OnLevelButton(level));
        }
    }

    void ShowChild(Transform parent, string name, bool show)
    {
        Transform child = parent.Find(name);
        if (child)
        {
            child.gameObject.SetActive(show);
        }
    }

    // Buttons work once the tutorial is over, not while the help finger holds the map, and one load at a time.
    void OnLevelButton(int level)
    {
        if (passLvlBtn && levelCoroutine == null && Registry.tutorialState == PlayerTutorial.TutorialState.Over)
        {
            levelCoroutine = StartCoroutine(LoadLevel(level));
        }
    }

    void PlacePin(Transform levelButton, bool animate)
    {
        Vector3 target = levelButton.position + pinOffset;
        PonyPin pin = ponyPin.GetComponent<PonyPin>();
        HOTween.Kill(ponyPin.transform);
        if (animate)
        {
            TweenParms parms = new TweenParms().Prop("position", target);
            parms.OnComplete(() => RestartPinBob(pin));
            HOTween.To(ponyPin.transform, 0.5f, parms);
        }
        else
        {
            ponyPin.transform.position = target;
            RestartPinBob(pin);
        }
    }

    void RestartPinBob(PonyPin pin)
    {
        if (pin && pin == PonyPin.instance)
        {
            pin.TryMovePinHorizontal(true);
        }
    }
}
