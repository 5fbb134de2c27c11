/*
 * Checks the game's settings behaviour by building just enough of each scene, setting PlayerPrefs
 * and Registry state, running EngineHost frames and asserting on stored values and object
 * activity. The abstract SettingsTest base writes and reads wall-clock stamps in one fixed
 * invariant format and loads level 5 with an inert pony. SettingsLevelTest adds the level's NGUI
 * options panel and UIControls, and Tap drives its named VC buttons. Each test writes its stored
 * state before it adds the components under test and runs any frames, so the first frames it runs
 * already see that state.
 */
using System;
using System.Globalization;
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Scene building for the settings jobs (lives, pause, sound, double prize, quality).</summary>
    public abstract class SettingsTest : GameTest
    {
        /// <summary>A wall-clock stamp as a device (en-US) writes it, offset from now.</summary>
        protected static void Stamp(string key, TimeSpan fromNow)
        {
            // InvariantCulture fixes the month-first order and the AM/PM designator whatever
            // CurrentCulture is, so a 14:05 time is written with hour 2 and "PM". Fractions of a
            // second are dropped, so a stamp is up to a second earlier than the TimeSpan asked
            // for.
            PlayerPrefs.SetString(key, DateTime.Now.Add(fromNow).ToString("M/d/yyyy h:mm:ss tt", CultureInfo.InvariantCulture));
        }

        /// <summary>How far from now a stored stamp lies, in whole minutes.</summary>
        protected static double MinutesFromNow(string key)
        {
            // Parses with the same InvariantCulture that Stamp writes with, so a test that
            // switches CurrentCulture still reads its stamps back correctly.
            DateTime stamp = DateTime.Parse(PlayerPrefs.GetString(key), CultureInfo.InvariantCulture);
            // Rounding absorbs the dropped fractions and the time spent running frames: a stamp
            // written 5 minutes ago and read 0.4 s later gives -5.0067 minutes, which rounds to
            // -5.
            return Math.Round((stamp - DateTime.Now).TotalMinutes);
        }

        /// <summary>
        /// Fires the Button on the given transform through its pointer-click handler instead of an
        /// event system; the transform must carry a Button.
        /// </summary>
        protected static void Click(Transform button)
        {
            button.GetComponent<Button>().OnPointerClick(null);
        }

        /// <summary>Level 5 with its pony (BotCtrl, not running); returns the level's new NGUI root.</summary>
        protected static Transform Level5()
        {
            EngineHost.LoadLevel("05lvl_pony");
            // Tutorial state 0 is set before Psdk() and before any frame runs.
            Registry.tutorialState = 0;
            Psdk();
            GameObject pony = new GameObject("Pony");
            // Deactivated before BotCtrl is added, so Unity defers the controller's Awake and the
            // pony never runs, while Registry.player still refers to it.
            pony.SetActive(false);
            pony.AddComponent<BotCtrl>();
            Registry.player = pony;
            // The root's name is what later lookups such as GameObject.Find("UI Root (2D)") rely
            // on; callers hang their NGUI panels under it.
            return new GameObject("UI Root (2D)").transform;
        }
    }

    /// <summary>Lives are lost, refill over time, and a clock set back costs lives.</summary>
    public class SettingsLivesTests : SettingsTest
    {
        /// <summary>The map's lives HUD (Canvas/LivesHud) with the LivesController; returns the HUD's Button.</summary>
        static Transform LivesHud()
        {
            // Every test that calls LivesHud gets a "Sounds" object before the LivesController is
            // added.
            Place<Sounds>("Sounds");
            Transform canvas = new GameObject("Canvas").transform;
            // The HUD node gets a RectTransform as a uGUI element would have; its "Button" child
            // holds the texts and buttons the tests find by name.
            Transform hud = Make(canvas, "LivesHud").gameObject.AddComponent<RectTransform>();
            Transform button = Make(hud, "Button");
            Ui<Text>(button, "TimeLeft");
            Ui<Text>(button, "LivesLeft");
            Ui<Button>(button, "ButtonPlus");
            Make(button, "Button");
            Make(button, "ParticlesExplosion").gameObject.SetActive(false);
            // Added last, after all the child objects under the HUD button exist.
            Place<LivesController>("LivesController");
            return button;
        }

        /// <summary>With the default 30 minutes, and with an interval over an hour, whose hours the timer shows as minutes.</summary>
        [Theory]
        [InlineData("30", -65, 4, -5, "24:")]
        [InlineData("100", -5, 2, -5, "94:")]
        public void HudRefillsOneLifePerIntervalPassed(string interval, int stampMinutes, int lives, int timerMinutes, string timeLeft)
        {
            // A day-first culture on the device while the stamp stays month-first: the row passes
            // only if the timer is read independently of CurrentCulture.
            CultureInfo.CurrentCulture = new CultureInfo("en-GB"); // a day-first device
            // The interval is stored as a string in gameData. Row 1: 65 minutes at 30 per interval
            // is two whole intervals, so 2 lives become 4 and the timer moves 60 minutes on, from
            // -65 to -5. That leaves just under 25 minutes, shown as "24:". Row 2: 5 of 100
            // minutes passed, so no life is added and just under 95 minutes are left, shown as
            // "94:" in minutes, not hours.
            Settings.gameData["LivesRecoveryTimeMinutes"] = interval;
            PlayerPrefs.SetInt("LivesCount", 2);
            Stamp("LivesTimer", TimeSpan.FromMinutes(stampMinutes));
            Transform hud = LivesHud();

            // Five frames give the controller time to start, apply the refill and write the HUD
            // texts.
            EngineHost.Frames(5);

            Assert.Equal(lives, PlayerPrefs.GetInt("LivesCount"));
            Assert.Equal(timerMinutes, MinutesFromNow("LivesTimer"));
            Assert.Equal(lives.ToString(), hud.Find("LivesLeft").GetComponent<Text>().text);
            Assert.StartsWith(timeLeft, hud.Find("TimeLeft").GetComponent<Text>().text);
            Assert.Empty(EngineHost.Errors);
        }

        /// <summary>The map (LevelSelection) with the level 1 button, and the lives dialog on the map's Canvas.</summary>
        static Transform MapWithLivesDialog(out Transform level1)
        {
            // The map's scroll-rect tree is built under LevelSelection before the component is
            // added, with the level 1 button at "level-buttons/lvl1".
            Transform map = new GameObject("LevelSelection").transform;
            Ui<ScrollRect>(map, "Panel/Scroll Rect");
            Ui<Scrollbar>(map, "Panel/Scroll Rect/Scrollbar");
            Transform content = Make(map, "Panel/Scroll Rect/scrollable-map-content");
            Make(content, "map-chests");
            Make(content, "pony-pin");
            level1 = Ui<Button>(content, "level-buttons/lvl1").transform;
            map.gameObject.AddComponent<LevelSelection>();

            // GameObject.Find returns null when no "Canvas" exists, so LivesHud must be called
            // before this method or the .transform access throws.
            Transform dialog = Make(GameObject.Find("Canvas").transform, "LivesDialog");
            foreach (string button in new[] { "ButtonRV", "ButtonDIAMONDS", "ButtonFULL", "Exit" })
                Ui<Button>(dialog, "Dialog/" + button);
            foreach (string text in new[] { "ButtonDIAMONDS/Lives", "ButtonFULL/txt-gems", "Lives/LivesLeft", "Timeleft", "DIAMONDS/Price" })
                Ui<Text>(dialog, "Dialog/" + text);
            // The "RV" and "ButtonRVDisabled" nodes sit alongside the dialog's buttons and texts;
            // ButtonRV's activity is what the tests assert.
            Make(dialog, "Dialog/RV");
            Make(dialog, "Dialog/ButtonRVDisabled");
            Ui<Image>(dialog, "black-bg");
            dialog.gameObject.AddComponent<LivesDialog>();
            return dialog;
        }

        [Fact]
        public void OutOfLivesLevelOpensLivesDialogWhereGemsRefillAllLives()
        {
            // Zero lives with a stamp 10 minutes old, well short of the 30-minute default
            // interval, so no life comes back while the test runs.
            EngineHost.LoadLevel("select");
            Registry.tutorialState = 0;
            Registry.totalGems = 60;
            PlayerPrefs.SetInt("LivesCount", 0);
            Stamp("LivesTimer", TimeSpan.FromMinutes(-10));
            Psdk();
            LivesHud();
            Transform level1;
            Transform dialog = MapWithLivesDialog(out level1);
            EngineHost.Frames(2);

            Click(level1);
            EngineHost.Frames(2);
            // With no lives the level click opens the dialog; the rewarded video button stays
            // hidden because RewardedAdReady is never set in this test.
            Assert.True(dialog.gameObject.activeSelf);
            Assert.False(dialog.Find("Dialog/ButtonRV").gameObject.activeSelf);

            Click(dialog.Find("Dialog/ButtonDIAMONDS"));
            // Thirty frames let the purchase finish and the dialog close.
            EngineHost.Frames(30);

            Assert.Equal(5, PlayerPrefs.GetInt("LivesCount"));
            // 60 - 10 = 50 gems spent for the full refill to 5 lives.
            Assert.Equal(10, Registry.totalGems);
            Assert.False(dialog.gameObject.activeSelf);
            // Only the initial "select" was loaded, so the level 1 click never started the level.
            Assert.Equal(new[] { "select" }, EngineHost.LoadedLevels);
            Assert.Empty(EngineHost.Errors);
        }

        /// <summary>A fully watched video gives one life, also after a video skipped before it.</summary>
        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        public void OutOfLivesVideoGivesOneLife(int skipped)
        {
            EngineHost.LoadLevel("select");
            Registry.tutorialState = 0;
            // With a rewarded ad ready, the dialog opened from ButtonPlus shows ButtonRV.
            PsdkStandIn.RewardedAdReady = true;
            PlayerPrefs.SetInt("LivesCount", 0);
            Stamp("LivesTimer", TimeSpan.FromMinutes(-10));
            Psdk();
            Transform hud = LivesHud();
            Transform dialog = MapWithLivesDialog(out _);
            EngineHost.Frames(2);

            Click(hud.Find("ButtonPlus"));
            Assert.True(dialog.Find("Dialog/ButtonRV").gameObject.activeSelf);
            // RewardedAdRewards false makes each video in the loop end without a reward; with
            // skipped = 1, one such video runs before the rewarded one.
            PsdkStandIn.RewardedAdRewards = false;
            for (int i = 0; i < skipped; i++)
            {
                Click(dialog.Find("Dialog/ButtonRV"));
                EngineHost.Frames(30);
            }
            PsdkStandIn.RewardedAdRewards = true;
            Click(dialog.Find("Dialog/ButtonRV"));
            EngineHost.Frames(30);

            // One life from the rewarded video, none from a skipped one.
            Assert.Equal(1, PlayerPrefs.GetInt("LivesCount"));
            Assert.False(dialog.gameObject.activeSelf);
            // The timer stamp stays at -10: the video life does not restart the refill timer.
            Assert.Equal(-10, MinutesFromNow("LivesTimer"));
        }

        /// <summary>A penalty stamp (LivesPenalty) in the future, more than 5 s, means the clock was set back
        /// since the last start: two lives go and the refill timer moves two intervals later.</summary>
        [Theory]
        [InlineData(3, -10, 3600, 1, 50)]
        [InlineData(5, -1440, 3600, 3, 60)]
        [InlineData(3, -10, 3, 3, -10)]
        public void ClockSetBackSinceLastStartCostsTwoLives(int lives, int timerMinutes, int penaltySeconds, int livesLeft, int timerLeftMinutes)
        {
            // Row 1: a penalty stamp an hour ahead takes 2 of 3 lives and moves the timer two
            // 30-minute intervals on, from -10 to +50. Row 2: from 5 lives the row expects 3 and a
            // timer at now plus 60, not -1440 + 60. Row 3: a penalty stamp 3 s ahead is within the
            // 5 s allowed, so nothing changes.
            PlayerPrefs.SetInt("LivesCount", lives);
            Stamp("LivesTimer", TimeSpan.FromMinutes(timerMinutes));
            Stamp("LivesPenalty", TimeSpan.FromSeconds(penaltySeconds));
            LivesHud();

            EngineHost.Frames(3);

            Assert.Equal(livesLeft, PlayerPrefs.GetInt("LivesCount"));
            Assert.Equal(timerLeftMinutes, MinutesFromNow("LivesTimer"));
            // After the check the penalty stamp is rewritten to the current time.
            Assert.Equal(0, MinutesFromNow("LivesPenalty"));
        }

        /// <summary>AppTimeChecker: resumed before the time it was paused at, each interval of the rollback
        /// (begun) costs a life; the part of the last interval not rolled back comes off the refill timer.</summary>
        [Theory]
        [InlineData(3, -10, 45, 1, -25)]
        [InlineData(5, -1440, 45, 3, -15)]
        [InlineData(1, -10, 45, 0, -10)]
        [InlineData(3, -10, 0, 3, -10)]
        public void ResumingWithTheClockSetBackCostsLives(int lives, int timerMinutes, int rollbackMinutes, int livesLeft, int timerLeftMinutes)
        {
            // Row 1: a 45-minute rollback begins two 30-minute intervals, so 3 lives become 1, and
            // the 15 minutes of the second interval not rolled back come off the timer: -10 - 15 =
            // -25. Row 2 expects 3 lives and a timer at now minus 15. Row 3: 1 life drops to 0 and
            // the timer stays at -10. Row 4: no rollback, no change.
            PlayerPrefs.SetInt("LivesCount", lives);
            Stamp("LivesTimer", TimeSpan.FromMinutes(timerMinutes));
            LivesHud();
            Place<AppTimeChecker>("AppTimeChecker");
            // One frame starts AppTimeChecker before the pause.
            EngineHost.Frame();

            EngineHost.Pause(true);
            // Written after the pause and before the resume, so on resume the stored pause time
            // lies rollbackMinutes ahead of now.
            Stamp("appPaused", TimeSpan.FromMinutes(rollbackMinutes));
            EngineHost.Pause(false);
            EngineHost.Frames(3);

            Assert.Equal(livesLeft, PlayerPrefs.GetInt("LivesCount"));
            Assert.Equal(timerLeftMinutes, MinutesFromNow("LivesTimer"));
        }
    }

    /// <summary>A pony level's HUD: the level's scene object (MiestasScene), the pony (BotCtrl), the NGUI root
    /// with the options panel and the VC buttons, and the Controls object with UIControls.</summary>
    public abstract class SettingsLevelTest : SettingsTest
    {
        /// <summary>
        /// The optional fill callback runs while the Controls object is still inactive, so fields
        /// it sets are in place before UIControls is enabled.
        /// </summary>
        protected static UIControls LevelHud(Action<UIControls> fill = null)
        {
            Transform root = Level5();
            Ui<UIAnchor>(root, "Panel/Options (C)");
            // Tap finds each of these buttons by the name given here through
            // VCButtonBase.GetInstance.
            foreach (string name in new[] { "Pause", "Continue", "Menu", "AudioB", "Audio", "Controls", "LowQ", "MediumQ", "HighQ", "Back" })
                Ui<VCButtonBase>(root, "Panel/" + name);

            GameObject scene = new GameObject("Scene");
            // The scene object is tagged "Scene" and the Controls object "Controls", tags the game
            // can look them up by.
            scene.tag = "Scene";
            scene.AddComponent<AudioSource>();
            scene.AddComponent<MiestasScene>();
            Registry.scene = scene;

            GameObject controls = new GameObject("Controls");
            controls.tag = "Controls";
            // Kept inactive until the loading line, the three indicator objects and the fill
            // callback are set, because Unity defers Awake on an inactive object.
            controls.SetActive(false);
            UIControls ui = controls.AddComponent<UIControls>();
            ui.loadingLine = Ui<UISprite>(root, "Panel/loading-line");
            ui.audioOff = Make(root, "Panel/audio-off").gameObject;
            ui.controlsOff = Make(root, "Panel/controls-off").gameObject;
            ui.qualityOn = Make(root, "Panel/quality-on").gameObject;
            if (fill != null) fill(ui);
            controls.SetActive(true);
            // PauseUI is added after UIControls is active; its muted-music icon is the object the
            // audio test checks.
            root.gameObject.AddComponent<PauseUI>().musicDisabled = Make(root, "Panel/music-disabled").gameObject;
            EngineHost.Frames(2);
            return ui;
        }

        /// <summary>
        /// Three frames by default; tests pass more when an animation or a load has to finish, and
        /// 0 to watch progress from the first frame.
        /// </summary>
        protected static void Tap(string button, int frames = 3)
        {
            VCButtonBase.GetInstance(button).Tap();
            EngineHost.Frames(frames);
        }
    }

    /// <summary>The in-level options: pause, continue, exit to map, and the settings panel.</summary>
    public class SettingsPauseTests : SettingsLevelTest
    {
        [Fact]
        public void PauseButtonStopsTimeUntilContinue()
        {
            LevelHud();
            UIAnchor panel = GameObject.Find("Options (C)").GetComponent<UIAnchor>();

            // Forty frames let the options panel slide fully to a zero offset.
            Tap("Pause", 40);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(Settings.gameIsPaused);
            Assert.Equal(Vector2.zero, panel.relativeOffset);

            Tap("Continue");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(Settings.gameIsPaused);
            // Continue moves the panel's relative offset back to a y of 2.
            Assert.Equal(2f, panel.relativeOffset.y);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void MenuButtonWhilePausedLeavesForTheMap()
        {
            LevelHud();
            Tap("Pause");

            // 150 frames leave room for the loading bar and the map load.
            Tap("Menu", 150);

            Assert.Equal("select", Application.loadedLevelName);
            Assert.Equal(1f, Time.timeScale);
            Assert.Empty(EngineHost.Errors);
        }
    
        /// <summary>On the way to the map the loading bar fills in steps until the map loads.</summary>
        [Fact]
        public void TheLoadingBarFillsInStepsBeforeTheMapLoads()
        {
            UISprite bar = LevelHud().loadingLine;
            Tap("Pause");
            Tap("Menu", 0);
            string fills = "";
            // Frames run until the map loads, at most 100; a fill value is appended only when it
            // differs from the last one, so the string lists each distinct step once.
            for (int i = 0; i < 100 && Application.loadedLevelName != "select"; i++)
            {
                EngineHost.Frame();
                if (!fills.EndsWith(" " + bar.fillAmount)) fills += " " + bar.fillAmount;
            }
            Assert.Equal(" 0 0.3 0.6 1", fills);
        }

        /// <summary>The settings panel (open from the scene): audio and controls switch at once; a quality
        /// chosen is applied on Back, which stores all three. The saved quality here is Low.</summary>
        [Fact]
        public void SettingsPanelSwitchesAudioControlsAndQualityAndBackStoresThem()
        {
            // Stored quality 1; the panel starts open because the fill sets showSettings before
            // UIControls is enabled.
            PlayerPrefs.SetInt("currentQuality", 1);
            UIControls ui = LevelHud(u => u.showSettings = true);

            Tap("Audio");
            Tap("Controls");
            Tap("MediumQ");
            // Audio and controls switch on their tap, before Back.
            Assert.False(Registry.audioOn);
            Assert.True(AudioListener.pause);
            Assert.True(ui.audioOff.activeSelf);
            Assert.True(ui.controlsOff.activeSelf);

            Tap("Back");
            // After Back, quality 0 is applied and stored, audio and controls are stored as 0, and
            // the options stay shown with time still stopped.
            Assert.Equal(0, QualitySettings.GetQualityLevel());
            Assert.Equal(0, PlayerPrefs.GetInt("currentQuality"));
            Assert.Equal(0, PlayerPrefs.GetInt("audioOn"));
            Assert.Equal(0, PlayerPrefs.GetInt("showControls"));
            Assert.True(ui.showOptions);
            Assert.Equal(0f, Time.timeScale);
        }

        /// <summary>A restart reads back what Back stored and applies it as the panel's buttons do.</summary>
        [Fact]
        public void ARestartAppliesTheStoredQualityAndSoundSwitch()
        {
            PlayerPrefs.SetInt("currentQuality", 2);
            PlayerPrefs.SetInt("audioOn", 0);
            LevelHud();
            // Two seconds of running give the level time to read the stored values back.
            EngineHost.RunFor(2f);
            Assert.Equal(2, QualitySettings.GetQualityLevel());
            Assert.True(AudioListener.pause);
        }

        /// <summary>A tap on the Audio button of the closed settings panel is dropped: opening the panel later
        /// switches nothing.</summary>
        [Fact]
        public void ATapOnTheClosedSettingsPanelIsDropped()
        {
            // The fill makes a new "Settings" object the settings panel and moves the Audio button
            // under it; with showSettings left false the panel is not shown when Audio is tapped.
            UIControls ui = LevelHud(u => GameObject.Find("Audio").transform.parent =
                (u.settingsPanel = Make(GameObject.Find("Panel").transform, "Settings").gameObject).transform);
            Tap("Audio");

            // Opening the panel after the dropped tap leaves audio on.
            ui.ShowSettings(true);
            EngineHost.Frames(3);
            Assert.True(Registry.audioOn);
        }
    }

    /// <summary>A restart in tutorial states 4 to 7 skips the cover page to the map.</summary>
    public class SettingsTutorialRestartTests : FlowTest
    {
        [Fact]
        public void ARestartInALaterTutorialStateOpensTheMapWithSound()
        {
            // State 5 lies in the 4..7 range that skips the cover page.
            Tutorial(5);
            EnterScene<ShopScene>("intro");
            EngineHost.RunFor(1f);
            // After a second on the cover page the map is entered again; the test then expects the
            // map loaded and the listener not paused.
            EnterScene<ShopScene>("select", load: false);
            EngineHost.Frames(2);
            Assert.Equal("select", Application.loadedLevelName);
            Assert.False(AudioListener.pause);
        }
    }

    /// <summary>The music switch (Settings.musicEnabled, PlayerPrefs "audio") on the cover page and in a level.</summary>
    public class SettingsSoundTests : SettingsLevelTest
    {
        [Theory]
        [InlineData(1, 0)]
        [InlineData(0, 1)]
        public void CoverPageSoundButtonSwitchesMusicAndListener(int stored, int switched)
        {
            EngineHost.LoadLevel("intro");
            PlayerPrefs.SetInt("audio", stored);
            AudioListener listener = Place<AudioListener>("Main Camera");
            GameObject toggle = new GameObject("sound-toggle");
            // The toggle stays inactive until its on/off icons and both audio sources are set.
            toggle.SetActive(false);
            toggle.AddComponent<Button>();
            ToggleSoundsIntro sound = toggle.AddComponent<ToggleSoundsIntro>();
            sound.m_On = Make(toggle.transform, "on").gameObject;
            sound.m_Off = Make(toggle.transform, "off").gameObject;
            sound.m_Backgroundmusic = Place<AudioSource>("music");
            sound.m_AllSounds = Place<AudioSource>("sounds");
            toggle.SetActive(true);
            EngineHost.Frames(2);

            Click(toggle.transform);
            EngineHost.Frames(2);

            bool on = switched == 1;
            Assert.Equal(switched, PlayerPrefs.GetInt("audio"));
            Assert.Equal(on, listener.enabled);
            // Music counts as on only when the source is both enabled and active in the hierarchy.
            Assert.Equal(on, sound.m_Backgroundmusic.enabled && sound.m_Backgroundmusic.gameObject.activeInHierarchy);
            Assert.Equal(on, sound.m_On.activeSelf);
            Assert.Equal(!on, sound.m_Off.activeSelf);
        }

        /// <summary>The map's sound button (set up by SpinUIController on the map canvas).</summary>
        [Fact]
        public void MapSoundButtonSwitchesTheMusicSetting()
        {
            EngineHost.LoadLevel("select");
            Transform canvas = new GameObject("Canvas").transform;
            GameObject spin = new GameObject("CanvasSpin");
            // Inactive until every field SpinUIController reads is assigned.
            spin.SetActive(false);
            SpinUIController ui = spin.AddComponent<SpinUIController>();
            ui.blackBg = Ui<Image>(canvas, "black-bg");
            ui.storeBtn = Ui<Button>(canvas, "store-btn");
            ui.strawberriesCounterBtn = Ui<Button>(canvas, "berries-btn");
            ui.gemsBtn = Ui<Button>(canvas, "gems-btn");
            ui.soundToggleBtn = Ui<Button>(canvas, "sound-btn");
            ui.soundToggleBtn.gameObject.AddComponent<Image>();
            Make(ui.soundToggleBtn.transform, "soundOn");
            Make(ui.soundToggleBtn.transform, "soundOff");
            ui.spinCircleCanvas = Make(canvas, "daily-spin-panel").gameObject;
            ui.cardsContainer = Make(canvas, "Cards").gameObject;
            ui.albumCoverPage = Make(canvas, "album-cover").gameObject;
            // Each tweened panel gets two TweenScale components and the album cover two
            // TweenRotation components.
            foreach (GameObject tweened in new[] { ui.spinCircleCanvas, ui.cardsContainer })
                for (int i = 0; i < 2; i++) tweened.AddComponent<TweenScale>();
            for (int i = 0; i < 2; i++) ui.albumCoverPage.AddComponent<TweenRotation>();
            Ui<ScrollRect>(ui.cardsContainer.transform, "Images");
            // Make returns the "mark-new-card" node; its parent, "cards-btn", is the collection
            // button.
            ui.collectionCardsBtn = Make(canvas, "cards-btn/mark-new-card").parent;
            spin.SetActive(true);
            EngineHost.Frame();

            Click(ui.soundToggleBtn.transform);

            // A single click leaves "audio" stored as 0 and swaps the soundOn and soundOff icons.
            Assert.Equal(0, PlayerPrefs.GetInt("audio"));
            Assert.False(ui.soundToggleBtn.transform.Find("soundOn").gameObject.activeSelf);
            Assert.True(ui.soundToggleBtn.transform.Find("soundOff").gameObject.activeSelf);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void PauseMenuAudioButtonMutesTheLevelMusic()
        {
            LevelHud();
            AudioSource music = Registry.scene.GetComponent<AudioSource>();
            GameObject mutedIcon = GameObject.Find("UI Root (2D)").GetComponent<PauseUI>().musicDisabled;

            // Each AudioB tap flips the stored switch, the muted icon and the level music's volume
            // between 0 and 1; two taps restore the start.
            Tap("AudioB");
            Assert.Equal(0, PlayerPrefs.GetInt("audio"));
            Assert.True(mutedIcon.activeSelf);
            Assert.Equal(0f, music.volume);

            Tap("AudioB");
            Assert.Equal(1, PlayerPrefs.GetInt("audio"));
            Assert.False(mutedIcon.activeSelf);
            Assert.Equal(1f, music.volume);
        }
    }

    /// <summary>The finish popup's double prize: a rewarded video adds the berries earned once more.</summary>
    public class SettingsDoublePrizeTests : SettingsTest
    {
        /// <summary>Level 5 with its finish popup (FinishUI on the NGUI root) and finish trigger; 5 of 10 coins
        /// collected (2 stars).</summary>
        static FinishTrigger LevelWithFinishPopup()
        {
            // 5 of 10 coins gives the 2 stars of the summary; 100 berries before the finish.
            Transform root = Level5();
            Registry.currentLevel = 5;
            Registry.score = 5;
            Registry.totalScore = 10;
            Registry.totalStrawberies = 100;
            Place<Sounds>("Sounds");
            Ui<UIAnchor>(root, "Finish (C)");
            foreach (string name in new[] { "Envelope-flying", "envelope-notification", "CollectionCardB", "CoinsEarned", "star-1", "star-2", "star-3" })
                Make(root, "Finish (C)/" + name);
            Ui<UILabel>(root, "Finish (C)/coins-lbl");
            Ui<UILabel>(root, "Finish (C)/total-coins-lbl");
            Ui<VCButtonBase>(root, "Finish (C)/DoublePrizeB");
            foreach (string name in new[] { "bg-l", "bg-r", "star1", "star2", "star3" })
                Ui<UISprite>(root, "Finish (C)/envelope-bg/" + name);
            // The root is deactivated around adding FinishUI so its test hook is set before the
            // component's Awake runs.
            root.gameObject.SetActive(false);
            root.gameObject.AddComponent<FinishUI>().test = new FinishUI.Test();
            root.gameObject.SetActive(true);
            return Place<FinishTrigger>("Finish");
        }

        [Fact]
        public void VideoDoublesTheBerriesEarnedInTheLevel()
        {
            PsdkStandIn.RewardedAdReady = true;
            FinishTrigger finish = LevelWithFinishPopup();
            EngineHost.Frames(2);

            // Executing the trigger finishes the level; four seconds let the popup count the
            // berries in.
            finish.Execute();
            EngineHost.RunFor(4f);
            // 125 - 100 = 25 berries earned in the level.
            Assert.Equal(125, Registry.totalStrawberies);
            Assert.Equal("+25", GameObject.Find("coins-lbl").GetComponent<UILabel>().text);

            VCButtonBase.GetInstance("DoublePrizeB").Tap();
            EngineHost.RunFor(1f);

            // The video adds the 25 again: 125 + 25 = 150, and the label shows the doubled "+50".
            Assert.Equal(150, Registry.totalStrawberies);
            Assert.Equal("+50", GameObject.Find("coins-lbl").GetComponent<UILabel>().text);
            // GameObject.Find returns null for inactive or destroyed objects, so the button is
            // gone after use.
            Assert.True(GameObject.Find("DoublePrizeB") == null);
            Assert.Empty(EngineHost.Errors);
        }
    
        /// <summary>No video ready: the button is hidden; a video closed before its end: nothing is added.</summary>
        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void WithoutAFullVideoThePrizeStaysSingle(bool adReady, bool adRewards)
        {
            // Row (false, true): no video ready, the button is hidden. Row (true, false): the
            // video ends without reward. Both leave 125.
            PsdkStandIn.RewardedAdReady = adReady;
            PsdkStandIn.RewardedAdRewards = adRewards;
            FinishTrigger finish = LevelWithFinishPopup();
            EngineHost.Frames(2);
            finish.Execute();
            EngineHost.RunFor(4f);

            // The tap is sent in both rows, also when the button is hidden.
            VCButtonBase.GetInstance("DoublePrizeB").Tap();
            EngineHost.RunFor(1f);

            Assert.Equal(125, Registry.totalStrawberies);
            Assert.Equal(adReady, GameObject.Find("DoublePrizeB") != null);
        }

        /// <summary>The in-level double prize banner (DoublePrizePopUp, shown by UIControls): its video marks the
        /// level's video as watched, which adds the video bonus (20 %) to the coins at the finish, and the finish
        /// popup then offers no second video.</summary>
        [Fact]
        public void InLevelBannerVideoAddsTheVideoBonusAtTheFinish()
        {
            PsdkStandIn.RewardedAdReady = true;
            FinishTrigger finish = LevelWithFinishPopup();
            GameObject banner = new GameObject("DoublePrize");
            banner.SetActive(false);
            DoublePrizePopUp popUp = banner.AddComponent<DoublePrizePopUp>();
            // The banner stays inactive until its panel, arrows and out position are set; the
            // watch button is linked back to it.
            popUp.doublePrizePanel = Make(banner.transform, "DoublePrizePanel").gameObject;
            popUp.arrowUp = Make(popUp.doublePrizePanel.transform, "arrow-up").gameObject;
            popUp.arrowDown = Make(popUp.doublePrizePanel.transform, "arrow-down").gameObject;
            popUp.pstOutPopUp = new Vector3(0, 100, 0);
            NguiButton watch = Make(popUp.doublePrizePanel.transform, "watch").gameObject.AddComponent<NguiButton>();
            watch.myType = NguiButton.ButtonType.DoublePrizeAdvBtn;
            watch.doublePrizePopUp = popUp;
            banner.SetActive(true);
            // A Controls object with only a loading line, built with no parent for the line.
            new GameObject("Controls").AddComponent<UIControls>().loadingLine = Ui<UISprite>(null, "loading-line");
            Registry.currentLevel = 5;
            Registry.score = 5;
            // Running past the auto popup delay plus 1.5 s moves the panel to the y of 100 set in
            // pstOutPopUp.
            EngineHost.RunFor(Registry.doublePrizeAutoPopupShowDelay + 1.5f);
            Assert.Equal(100f, popUp.doublePrizePanel.transform.localPosition.y);

            // SendMessage delivers the NGUI "OnClick" to the watch button.
            watch.gameObject.SendMessage("OnClick");
            EngineHost.Frames(3);
            Assert.True(Settings.inGameVideoIsWatched);
            Assert.False(banner.activeSelf);

            finish.Execute();
            EngineHost.RunFor(4f);
            // 126 berries against the 125 of the tests above without the banner video; the finish
            // popup's DoublePrizeB is left inactive.
            Assert.Equal(126, Registry.totalStrawberies);
            Assert.False(GameObject.Find("UI Root (2D)").transform.Find("Finish (C)/DoublePrizeB").gameObject.activeSelf);
        }
    }

    /// <summary>The graphics quality level, set by the first scene and adjusted to the frame rate.</summary>
    public class SettingsQualityTests : SettingsLevelTest
    {
        [Fact]
        public void PauseMenuAppliesTheStoredQualityOption()
        {
            // Stored as an int, read back through Settings.QualitySettingsOption as the string
            // "1".
            PlayerPrefs.SetInt("QualitySettingsOption", 1);
            LevelHud();
            Assert.Equal(1, QualitySettings.GetQualityLevel());
            Assert.Equal("1", Settings.QualitySettingsOption);
        }

        [Theory]
        [InlineData(InitScene.Quality.Low, true, 1)]
        [InlineData(InitScene.Quality.High, true, 2)]
        [InlineData(InitScene.Quality.High, false, 3)]
        public void FirstSceneSetsTheConfiguredQuality(InitScene.Quality quality, bool change, int level)
        {
            // Graphics quality and the change flag are set before the first frame runs InitScene;
            // each row gives the quality level expected.
            InitScene init = Place<InitScene>("SceneControl");
            init.graphicsQuality = quality;
            init.changeQuality = change;
            EngineHost.Frame();
            Assert.Equal(level, QualitySettings.GetQualityLevel());
        }

        /// <summary>Back applies the level chosen, also when it is the one the panel started at, and each time the
        /// panel is opened again.</summary>
        [Fact]
        public void SettingsPanelAppliesAQualityChosenBackToTheStartingOne()
        {
            // The fill makes a new "Settings" object the settings panel and moves the three
            // quality buttons and Back under it, with the panel shown.
            UIControls ui = LevelHud(u =>
            {
                u.showSettings = true;
                Transform panel = Make(GameObject.Find("Back").transform.parent, "Settings");
                foreach (string name in new[] { "LowQ", "MediumQ", "HighQ", "Back" })
                    GameObject.Find(name).transform.parent = panel;
                u.settingsPanel = panel.gameObject;
            });
            Tap("LowQ");
            Tap("Back");
            ui.ShowSettings(true);
            Tap("MediumQ");
            // MediumQ after the earlier LowQ and Back: the row expects level 0 applied and stored.
            Tap("Back");
            Assert.Equal(0, QualitySettings.GetQualityLevel());
            Assert.Equal(0, PlayerPrefs.GetInt("currentQuality"));
            ui.ShowSettings(true);
            Tap("HighQ");
            Tap("Back");
            // Choosing High closes the panel, applies level 2 and stores it.
            Assert.False(ui.showSettings);
            Assert.Equal(2, QualitySettings.GetQualityLevel());
            Assert.Equal(2, PlayerPrefs.GetInt("currentQuality"));
        }

        /// <summary>Every 3 s the average frame rate decides: below 20 one level down, above 55 one up, within 0..2.</summary>
        [Theory]
        [InlineData(1, 10, 0)]
        [InlineData(1, 60, 2)]
        [InlineData(1, 30, 1)]
        [InlineData(3, 60, 3)]
        public void AutoQualityFollowsTheFrameRate(int start, int fps, int level)
        {
            QualitySettings.SetQualityLevel(start, true);
            Place<AutoQualitySettings>("AutoQuality");
            // A fixed frame time of 1/fps gives a constant frame rate; nine seconds allow three
            // 3-second checks. From 1, 10 fps ends at 0 and 60 fps at 2, 30 fps stays at 1, and
            // the row starting at 3 with 60 fps stays at 3.
            EngineHost.RunFor(9f, 1f / fps);
            Assert.Equal(level, QualitySettings.GetQualityLevel());
        }
    }
}
