/*
 * Xunit tests that drive the game's scene flow (cover page, level map, scene changes with ads,
 * tutorial, tower gate and back button). Each test builds the objects a scene holds, by name and
 * parent, then steps the engine host frame by frame or for spans of seconds. It then checks which
 * level ended up loaded and what Registry, PlayerPrefs and the ad flags hold. FlowTest's helpers
 * create plain or component-carrying objects, store a tutorial state, register a Scene-tagged
 * control object in Registry.scene, and assemble the level map and popups. A typical test stores
 * its preconditions (tutorial state, unlocked levels, ad readiness), enters the scene, builds the
 * map, runs a few frames, and then acts through a button's onClick, a public method or a simulated
 * Escape key. Every test starts from GameTest's reset engine and statics, so nothing set here
 * reaches the next test.
 */
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Scene set-ups shared by the flow tests: what the scenes hold, not what src/ should.</summary>
    public abstract class FlowTest : GameTest
    {
        /// <summary>
        /// The object comes back inactive when active is false, and it stays at the root when
        /// parent is null, because Unity's bool conversion of a Transform is false for null.
        /// </summary>
        protected static Transform Obj(string name, Transform parent = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            go.SetActive(active);
            if (parent) go.transform.SetParent(parent);
            return go.transform;
        }

        /// <summary>
        /// The object is always created active. In Unity, an added component's Awake runs at once
        /// only when the object is active in the hierarchy; under an inactive parent it waits for
        /// activation, which is the case inside both popup builders.
        /// </summary>
        protected static T Obj<T>(string name, Transform parent = null) where T : Component
        {
            return Obj(name, parent).gameObject.AddComponent<T>();
        }

        /// <summary>Stored tutorial state, as a player who reached it has it.</summary>
        protected static void Tutorial(int state)
        {
            // Tests that skip this call, such as the new-player tutorial test, start with the
            // empty PlayerPrefs left by GameTest's reset.
            PlayerPrefs.SetInt("tutorial-state", state);
        }

        /// <summary>Loads the scene and puts its scene control ("Scene Control", tag Scene, with its music) in it.</summary>
        protected static T EnterScene<T>(string level, bool load = true) where T : BaseScene
        {
            // Passing load: false keeps the level the host already has loaded. The mid-tutorial
            // restart and the state-seven test use this to enter a scene that an earlier step
            // loaded.
            if (load) EngineHost.LoadLevel(level);
            // The tag, AudioSource, Registry.scene and the Sounds object are all in place before
            // the scene component is added at the end, so that component meets them already
            // present.
            GameObject control = new GameObject("Scene Control");
            control.tag = "Scene";
            control.AddComponent<AudioSource>();
            Registry.scene = control;
            Place<Sounds>("Sounds");
            // Only select gets the map arrow and the loading-screen camera path, both created
            // inactive. Any other level gets just the control object and Sounds.
            if (level == "select")
            {
                Obj("arrow-right-to-map-levels", Obj<Canvas>("Canvas").transform, false);
                Obj("loading", Obj("Camera", Obj("UI Root (2D) loading screen")), false);
            }
            return control.AddComponent<T>();
        }

        /// <summary>The select scene's level map (children as LevelSelection's top comment lists them).</summary>
        protected static LevelSelection BuildMap(int levels)
        {
            // This builds the path CanvasLevelSelect2/Panel/Scroll Rect/scrollable-map-content,
            // which FlowTowerTests later looks up with Transform.Find. The chests, pony pin, orb
            // counter and level buttons all hang under the scroll content.
            Transform root = Obj<Canvas>("CanvasLevelSelect2").transform;
            Transform scroll = Obj<ScrollRect>("Scroll Rect", Obj("Panel", root)).transform;
            Obj<Scrollbar>("Scrollbar", scroll);
            Transform content = Obj("scrollable-map-content", scroll);
            LevelsMapChests chests = Obj<LevelsMapChests>("map-chests", content);
            chests.popups = BuildChestPopup();
            // The default chest object is created inactive.
            chests.myDefaultChestObj = Obj("chest", chests.transform, false).gameObject;
            Transform pin = Obj("pony-pin", content);
            Obj("3d_sprite", Obj<TweenRotation>("pin-img", pin).transform);
            Obj("3d_sprite", Obj("pin-head", pin));
            Transform orbs = Obj("orbs-counter", content);
            // The counter object gets a RectTransform before MapOrbCounter is added, and its
            // container and button are then created under counter.transform.
            orbs.gameObject.AddComponent<RectTransform>();
            MapOrbCounter counter = orbs.gameObject.AddComponent<MapOrbCounter>();
            counter.scrollableMapContent = content;
            counter.objContainer = Obj("container", counter.transform);
            counter.orbsCounterBtn = Obj<Button>("orbs-btn", counter.transform);
            Transform buttons = Obj("level-buttons", content);
            // Buttons are named lvl1 to lvlN. Click finds them by that name, so the map must be
            // built with at least the level to tap. Example: BuildMap(6) makes lvl1..lvl6, and
            // Click("lvl7") would get null from GameObject.Find and throw.
            for (int i = 1; i <= levels; i++) Obj<Button>("lvl" + i, buttons);
            // PonyPin and then LevelSelection are added only after every child of the map exists.
            pin.gameObject.AddComponent<PonyPin>().scrollableContent = content.gameObject;
            return root.gameObject.AddComponent<LevelSelection>();
        }

        /// <summary>The map's treasure-chest popup (LevelsMapChests.popups).</summary>
        static PopUpsController BuildChestPopup()
        {
            // The UICamera object sits at the root, outside the popup.
            Obj<Camera>("UICamera");
            Transform root = Obj<Canvas>("lottery-popups").transform;
            // The popup root is deactivated before its parts and components are added, and it is
            // reactivated at the end.
            root.gameObject.SetActive(false);
            PopUpsController p = root.gameObject.AddComponent<PopUpsController>();
            p.mainMenuCanvas = Obj("Canvas-main-menu").gameObject;
            p.envelopeOutcome = Obj("envelope", root).gameObject;
            p.strawberriesOutcome = Obj("berries", root).gameObject;
            p.gemsOutcome = Obj("gems", root).gameObject;
            // Five Berry objects are placed under the gems outcome.
            for (int i = 1; i <= 5; i++) Obj("Berry" + i, p.gemsOutcome.transform);
            p.dressupOutcome = Obj("dressup", root).gameObject;
            p.collectionCardTreasureOutcome = Obj("card", root).gameObject;
            p.treasureGroup = Obj("treasure", root).gameObject;
            p.envelopeGroup = Obj("envelope-group", root).gameObject;
            p.envelopeCardHolderToDisable = Obj("card-holder", root).gameObject;
            p.tapToOpenText = Obj<Text>("tap-to-open", root);
            p.strawberriesAmountLbl = Obj<Text>("berries-lbl", root);
            p.gemsAmountLbl = Obj<Text>("gems-amount-lbl", root);
            p.panelPopUp = Obj("panel", root).gameObject;
            Obj("tap-to-open-free", p.panelPopUp.transform);
            Obj<Button>("x-btn", p.panelPopUp.transform);
            p.panelDressUpPopUp = Obj("dressup-panel", root).gameObject;
            Obj<Image>("black-bg", p.panelDressUpPopUp.transform);
            p.tresureChestBox = Obj("chest", root).gameObject;
            Obj("rv-for-free-icon", p.tresureChestBox.transform);
            // The chest carries one Animation plus two each of TweenScale and TweenRotation.
            p.tresureChestBox.AddComponent<Animation>();
            p.tresureChestBox.AddComponent<TweenScale>();
            p.tresureChestBox.AddComponent<TweenScale>();
            p.tresureChestBox.AddComponent<TweenRotation>();
            p.tresureChestBox.AddComponent<TweenRotation>();
            root.gameObject.SetActive(true);
            return p;
        }

        /// <summary>A mini popup (AlbumPopUpUI) of the given kind, as the select/intro canvases hold them.</summary>
        protected static AlbumPopUpUI BuildMiniPopup(string name, AlbumPopUpUI.MiniPopupSubType type)
        {
            // The root starts inactive, and all its parts are added before it is activated at the
            // end.
            Transform root = Obj(name, null, false);
            AlbumPopUpUI popup = root.gameObject.AddComponent<AlbumPopUpUI>();
            popup.myType = type;
            popup.blackBg = Obj<Image>("black-bg", root);
            popup.popupMainPanel = Obj("main-panel", root).gameObject;
            popup.popupMainPanel.AddComponent<TweenScale>();
            popup.popupMainPanel.AddComponent<TweenScale>();
            // The title text is preset to "1 orbs" before activation.
            Obj<Text>("title", popup.popupMainPanel.transform).text = "1 orbs";
            Obj<Text>("text-price", Obj<Button>("buy-orbs-btn", popup.popupMainPanel.transform).transform);
            popup.closeBtn = Obj<Button>("close-btn", root);
            popup.playNowBtn = Obj<Button>("play-btn", root);
            popup.win3Stars = Obj<Text>("win3stars", root);
            // GameObject.Find only finds active objects, so buy-orbs-btn, text-price, play-btn and
            // close-btn become findable by name only from here on.
            root.gameObject.SetActive(true);
            return popup;
        }

        protected static void Back()
        {
            // Escape is held down for one frame and released over the next, so the game sees a
            // key-down frame followed by a key-up frame.
            EngineHost.KeyDown(KeyCode.Escape);
            EngineHost.Frame();
            EngineHost.KeyUp(KeyCode.Escape);
            EngineHost.Frame();
        }

        protected static void Click(string path)
        {
            // The name must match an active object in the scene. Invoking onClick calls its
            // listeners directly, bypassing the Button's own press handling.
            GameObject.Find(path).GetComponent<Button>().onClick.Invoke();
        }
    }

    /// <summary>The cover page's Play leads to select through BaseScene.LoadLevelFromMenu.</summary>
    public class FlowCoverPageTests : FlowTest
    {
        [Fact]
        public void PlayThenIntroEndLoadsSelect()
        {
            Tutorial(0);
            // The tutorial is finished (state 0), and five frames pass before Play.
            EnterScene<ShopScene>("intro");
            Obj<Button>("MoreApps", Obj<Canvas>("Canvas").transform);
            Place<OnFairyClick>("fairy01");
            IntroLighting intro = Place<IntroLighting>("Intro");
            Animator animator = intro.gameObject.AddComponent<Animator>();
            EngineHost.Frames(5);

            intro.Play();                       // the Play button
            Assert.Equal(1f, animator.speed);
            intro.LoadNextScene();              // the intro animation's last event
            EngineHost.RunFor(3f);

            Assert.Equal("select", Application.loadedLevelName);
        }
    }

    /// <summary>The level map loads an unlocked level by name; a locked one is not loaded.</summary>
    public class FlowLevelMapTests : FlowTest
    {
        /// <summary>
        /// Rows: unlocked level 2 loads 02lvl_pony; unlocked level 30 loads Generated, not a
        /// numbered scene; locked level 3 stays on select. currentLevel must equal the tapped level
        /// exactly when that level was unlocked.
        /// </summary>
        [Theory]
        [InlineData(2, 1, "02lvl_pony")]
        [InlineData(30, 1, "Generated")]
        [InlineData(3, 0, "select")]
        public void LevelButtonLoadsItsSceneOnlyWhenUnlocked(int level, int unlocked, string scene)
        {
            Tutorial(0);
            EnterScene<ShopScene>("select");
            BuildMap(level);
            // levelUnlocked is zero-based: level N is index N-1, so level 2 is index 1 and level 3
            // is index 2.
            Registry.levelUnlocked[level - 1] = unlocked;
            EngineHost.Frames(3);

            Click("lvl" + level);
            EngineHost.RunFor(4f);

            Assert.Equal(scene, Application.loadedLevelName);
            Assert.Equal(unlocked == 1, Registry.currentLevel == level);
        }

        [Fact]
        public void ASecondLevelTappedDuringTheSceneChangeIsIgnored()
        {
            Tutorial(0);
            EnterScene<ShopScene>("select");
            BuildMap(6);
            // Indexes 4 and 5 are levels 5 and 6.
            Registry.levelUnlocked[4] = Registry.levelUnlocked[5] = 1;
            EngineHost.Frames(3);

            Click("lvl5");
            // The second tap comes 0.4 s after the first, and the assert expects the first tapped
            // level's scene.
            EngineHost.RunFor(0.4f);
            Click("lvl6");
            EngineHost.RunFor(4f);

            Assert.Equal("05lvl_pony", Application.loadedLevelName);
        }

        [Fact]
        public void ALevelLoadedForTheFirstTimeIsMarkedOpenedNotFinished()
        {
            Tutorial(0);
            EnterScene<ShopScene>("select");
            BuildMap(2);
            Registry.levelUnlocked[1] = 1;
            EngineHost.Frames(3);

            Click("lvl2");
            EngineHost.RunFor(4f);

            Assert.Equal("02lvl_pony", Application.loadedLevelName);
            // levelStars is zero-based too: -1 at index 1 marks level 2 as opened but not
            // finished.
            Assert.Equal(-1, Registry.levelStars[1]);
        }
    }

    /// <summary>A scene change ends in its scene load whether or not an ad shows.</summary>
    public class FlowSceneChangeTests : FlowTest
    {
        /// <summary>With a rewarded ad ready, a scene without a level number (the generated level) gets no chest and loads.</summary>
        [Theory]
        [InlineData(false, false, "02lvl_pony")]
        [InlineData(true, false, "02lvl_pony")]
        [InlineData(false, true, "Generated")]
        public void LevelLoadsWithOrWithoutInterstitial(bool adReady, bool rewardedReady, string scene)
        {
            // Ad readiness is set before the scene is entered. The interstitial location
            // sceneTransitions must be shown exactly when an interstitial was ready.
            PsdkStandIn.InterstitialReady = adReady;
            PsdkStandIn.RewardedAdReady = rewardedReady;
            Tutorial(0);
            EnterScene<ShopScene>("select");
            BuildMap(2);
            Registry.levelUnlocked[1] = 1;
            EngineHost.Frames(3);

            // LoadLevelFromMenu is called directly on the control object's scene component, with
            // no map button involved.
            Registry.scene.GetComponent<BaseScene>().LoadLevelFromMenu(scene);
            EngineHost.RunFor(5f);

            Assert.Equal(adReady, PsdkStandIn.ShownLocations.Contains("sceneTransitions"));
            Assert.Equal(scene, Application.loadedLevelName);
        }

        [Fact]
        public void ChestLevelOffersItsChestOnceThenLoads()
        {
            PsdkStandIn.RewardedAdReady = true;
            Tutorial(0);
            EnterScene<ShopScene>("select");
            BuildMap(8);
            Registry.levelUnlocked[7] = 1;
            EngineHost.Frames(3);

            Click("lvl8");
            EngineHost.RunFor(2f);
            // The stored value is a comma-separated list of level ids. After the tap it holds -1
            // and no longer holds 8.
            string[] chests = PlayerPrefs.GetString("levelIdToShowRVChest").Split(',');
            Assert.Contains("-1", chests);
            Assert.DoesNotContain("8", chests);
            Assert.Equal("select", Application.loadedLevelName);   // the chest offer is up

            // Ten more seconds without any input end with level 8 loaded.
            EngineHost.RunFor(10f);                                 // declined: it closes by itself
            Assert.Equal("08lvl_pony", Application.loadedLevelName);
        }
    }

    /// <summary>The tutorial runs 1 (cover page) → 2 (level 1) → 3 (level 2) → 4..7 (map) → 0.</summary>
    public class FlowTutorialTests : FlowTest
    {
        [Fact]
        public void AfterTheCoverPageTheMapSendsANewPlayerToLevelOneInStateTwo()
        {
            // With no stored state, two frames on select load level 1 and write state 2 to both
            // Registry.tutorialState and PlayerPrefs.
            EnterScene<ShopScene>("select");                 // no stored state: 1
            EngineHost.Frames(2);

            Assert.Equal("01lvl_pony", Application.loadedLevelName);
            Assert.Equal(2, Registry.tutorialState);
            Assert.Equal(2, PlayerPrefs.GetInt("tutorial-state"));
        }

        [Theory]
        [InlineData(2, "01lvl_pony")]
        [InlineData(3, "02lvl_pony")]
        public void ARestartMidTutorialSkipsTheCoverPageToItsLevel(int state, string level)
        {
            // For stored states 2 and 3, intro goes to select within 1 s. Select is then entered
            // without reloading, and within two frames it loads that state's tutorial level.
            Tutorial(state);
            EnterScene<ShopScene>("intro");
            EngineHost.RunFor(1f);
            Assert.Equal("select", Application.loadedLevelName);

            EnterScene<ShopScene>("select", load: false);
            EngineHost.Frames(2);
            Assert.Equal(level, Application.loadedLevelName);
        }

        [Fact]
        public void InStateSevenThePinOpensLevelThreeWhichEndsTheTutorial()
        {
            Tutorial(7);
            EnterScene<ShopScene>("select");
            BuildMap(3);
            Registry.levelUnlocked[2] = 1;
            EngineHost.Frames(3);

            // In state 7, with level 3 (index 2) unlocked, scrolling the map to the pin loads
            // 03lvl_pony within 4 s.
            PonyPin.instance.ScrollMapToPin();
            EngineHost.RunFor(4f);
            Assert.Equal("03lvl_pony", Application.loadedLevelName);

            // No frame runs between entering the level scene and the check, so tutorialState must
            // already be 0 after the component is added.
            EnterScene<MiestasScene>("03lvl_pony", load: false);
            Assert.Equal(0, Registry.tutorialState);
        }
    }

    /// <summary>Buying the missing orbs at the tower gate unlocks the levels; the outro scene loads.</summary>
    public class FlowTowerTests : FlowTest
    {
        [Fact]
        public void BuyingTheMissingOrbsUnlocksEveryLevelAndRepairsTheTower()
        {
            Tutorial(0);
            // The player starts with 1000 gems.
            PlayerPrefs.SetInt("totalGems", 1000);
            EnterScene<ShopScene>("select");
            LevelSelection map = BuildMap(3);
            // The tower particles object is created inactive under the map content, which is found
            // by its path from the map root.
            Transform tower = Obj("tower2-particles", map.transform.Find("Panel/Scroll Rect/scrollable-map-content"), false);
            // A gems label carries a MenuElementController set to show the gem count.
            Obj<Text>("gems-lbl").gameObject.AddComponent<MenuElementController>().labelData = MenuElementController.LabelDataType.GemsCount;
            AlbumPopUpUI gate = BuildMiniPopup("rainbow-pieces-popup", AlbumPopUpUI.MiniPopupSubType.CollectRainbowPieces);
            EngineHost.Frames(3);

            // Showing the gate at the origin with -1 must return true before the buy button is
            // clicked.
            Assert.True(gate.ShowPopUp(Vector3.zero, -1));
            Click("buy-orbs-btn");
            EngineHost.RunFor(1f);

            // Expects 1000 − 100 × 7 = 300 gems left, at the same seven-per-unit rate as the 350 =
            // 50 × 7 price checked in the next test.
            Assert.Equal(1000 - 100 * 7, Registry.totalGems);
            // Every levelUnlocked entry must be 1, every levelStars entry at least 10, and the
            // tower particles, created inactive, must now be active.
            Assert.All(Registry.levelUnlocked, u => Assert.Equal(1, u));
            Assert.All(Registry.levelStars, s => Assert.True(s >= 10));
            Assert.True(tower.gameObject.activeSelf);
        }

        [Fact]
        public void ALevelAfterFiftyTappedWithFewerThanFiftyOrbsOpensTheFirstGate()
        {
            Tutorial(0);
            EnterScene<ShopScene>("select");
            BuildMap(51);
            // Index 50 is level 51.
            Registry.levelUnlocked[50] = 1;     // as after level 50's finish
            AlbumPopUpUI gate = BuildMiniPopup("rainbow-pieces-popup", AlbumPopUpUI.MiniPopupSubType.CollectRainbowPieces);
            EngineHost.Frames(3);

            Click("lvl51");
            EngineHost.RunFor(4f);

            Assert.Equal("select", Application.loadedLevelName);
            Assert.True(gate.popupMainPanel.activeSelf);
            Assert.Equal("350", GameObject.Find("text-price").GetComponent<Text>().text);   // gate 1: 50 orbs × 7
        }

        [Fact]
        public void LoadGameEndLoadsTheOutro()
        {
            // currentLevel 100 is set before the Generated scene is entered. LoadGameEnd is called
            // after 2 s and must load final within 2 more.
            Registry.currentLevel = 100;
            MiestasScene level = EnterScene<MiestasScene>("Generated");
            EngineHost.RunFor(2f);

            level.LoadGameEnd();
            EngineHost.RunFor(2f);
            Assert.Equal("final", Application.loadedLevelName);
        }
    }

    /// <summary>Back goes select → intro, opens the exit popup on intro, and hands over to the pause in a level.</summary>
    public class FlowBackButtonTests : FlowTest
    {
        [Fact]
        public void BackOnTheMapGoesToTheCoverPage()
        {
            Tutorial(0);
            EnterScene<ShopScene>("select");
            BuildMap(1);
            // Here exit-game-popup is a bare active object with no popup script, and Back on the
            // map still leads to intro within 4 s.
            Obj("exit-game-popup");
            Place<BackButtonListener>("BackButton");
            EngineHost.Frames(3);

            Back();
            EngineHost.RunFor(4f);
            Assert.Equal("intro", Application.loadedLevelName);
        }

        [Fact]
        public void BackOnTheCoverPageOpensTheExitPopupWhoseOkQuits()
        {
            Tutorial(0);
            EnterScene<ShopScene>("intro");
            AlbumPopUpUI exit = BuildMiniPopup("exit-game-popup", AlbumPopUpUI.MiniPopupSubType.ExitGame);
            Place<BackButtonListener>("BackButton");
            EngineHost.Frames(3);

            Back();
            // The exit popup's main panel is open after Back's two frames. play-btn acts as its
            // confirm, and clicking it sets QuitCalled with no further frame.
            Assert.True(exit.popupMainPanel.activeSelf);
            Click("play-btn");
            Assert.True(EngineHost.QuitCalled);
        }

        [Theory]
        [InlineData(0, true)]
        [InlineData(4, false)]  // from the tutorial's spin wheel step on, back is ignored
        public void BackInALevelAsksForThePause(int tutorial, bool pause)
        {
            // Rows: tutorial state 0 must set UIControls.back_pressed, while state 4 must leave it
            // false.
            Tutorial(tutorial);
            Registry.currentLevel = 5;
            EnterScene<MiestasScene>("05lvl_pony");
            Place<BackButtonListener>("BackButton");
            EngineHost.Frames(3);

            Back();
            Assert.Equal(pause, UIControls.back_pressed);
        }
    }
}
