/*
 * Builds the select scene's shop by hand, object by object under the names the game looks up, and
 * checks purchases end to end. A tap on a ministore or unlock-page button goes through the app
 * store, whose outcome a test fixes beforehand with PayForTests or OwnForTests. The engine host
 * then runs simulated time until Registry, PlayerPrefs and the labels settle. StoreTest holds the
 * builders; the four test classes share its SelectScene, Ministore and InfoPopup setup and differ
 * in the state they seed and the buttons they tap.
 */
using System;
using Billing;
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The select scene's shop objects, as the scene holds them: the ministore page, the shared gems label.</summary>
    public abstract class StoreTest : GameTest
    {
        /// <summary>
        /// Takes the object Make returns for path under parent and adds each listed component type
        /// in order, so passing TweenScale twice gives the object two separate TweenScale
        /// components.
        /// </summary>
        protected static GameObject Child(Transform parent, string path, params Type[] components)
        {
            GameObject go = Make(parent, path).gameObject;
            foreach (Type c in components) go.AddComponent(c);
            return go;
        }

        /// <summary>
        /// Every listed child path gets a Text, so the labels the page writes into, such as a
        /// price, exist before the page wakes.
        /// </summary>
        static Button Btn(Transform parent, string path, params string[] texts)
        {
            Button b = Child(parent, path, typeof(Button)).GetComponent<Button>();
            foreach (string t in texts) Child(b.transform, t, typeof(Text));
            return b;
        }

        /// <summary>
        /// A gem-pack button is built with price, amount and sale texts, the rays and ribbon
        /// decorations, a video icon that starts hidden, and an Image background.
        /// </summary>
        static Button GemButton(Transform panel, string name)
        {
            Button b = Btn(panel, name, "price-rectangle/text-price", "txt-amount", "500-off-sale/text-50%");
            foreach (string c in new[] { "rays", "most-popular-green-ribbon", "sale-yellow-ribbon" }) Child(b.transform, c);
            Child(b.transform, "video-adv-icon").SetActive(false);
            Child(b.transform, "btn-bg", typeof(Image));
            return b;
        }

        /// <summary>The first scene's PSDKSetup (kept across loads), then the select scene with its sounds and shop controller.</summary>
        protected static void SelectScene()
        {
            // Two frames after Psdk let the SDK become ready, as the first-scene test shows,
            // before the level changes; PSDKSetup is expected to outlive the load.
            Psdk();
            EngineHost.Frames(2);
            EngineHost.LoadLevel("select");
            EngineHost.NetworkReachable = true;
            // Five gems is the baseline the store tests compare against: a bought 10 pack turns it
            // into 15, a refused one leaves 5.
            Registry.totalGems = 5;
            Place<Sounds>("Sounds");
            Place<DressUpCategoriesRemake>("ShopController");
        }

        /// <summary>The ministore page (ministore-page2 on its canvas) with its buttons, and the HUD gems label.</summary>
        protected static MinistorePageUI Ministore()
        {
            Transform canvas = new GameObject("Canvas").transform;
            GameObject gemsLabel = Child(canvas, "gems-lbl", typeof(Text));
            // The label is inactive while MenuElementController is added, so Unity holds back the
            // component's Awake until reactivation; by then labelData is GemsCount and the label
            // starts up as a gems counter.
            gemsLabel.SetActive(false);
            gemsLabel.AddComponent<MenuElementController>().labelData = MenuElementController.LabelDataType.GemsCount;
            gemsLabel.SetActive(true);
            GameObject page = Child(canvas, "ministore-page2");
            // The page stays inactive while every reference is assigned, so MinistorePageUI wakes
            // only at the SetActive(true) below, with its panel, buttons and counter text already
            // present.
            page.SetActive(false);
            MinistorePageUI m = page.AddComponent<MinistorePageUI>();
            Transform panel = Child(page.transform, "main-panel", typeof(TweenScale), typeof(TweenScale)).transform;
            m.ministorePageMainPanel = panel.gameObject;
            m.blackBg = Child(page.transform, "bg", typeof(Image)).GetComponent<Image>();
            m.closeBtn = Btn(panel, "close");
            m.shop5Btn = GemButton(panel, "s5"); m.shop10Btn = GemButton(panel, "s10");
            m.shop25Btn = GemButton(panel, "s25"); m.shop50Btn = GemButton(panel, "s50");
            m.removeAdsBtn = Btn(panel, "noads", "text-price");
            m.restorePurchases = Btn(panel, "restore-purchases-btn");
            m.unlockFull = Btn(panel, "unlock-full-game", "price-ribbon/txt-price", "txt-gems");
            Child(panel, "title-gems-counter/gems-amount", typeof(Text));
            page.SetActive(true);
            return m;
        }

        /// <summary>The select scene with the ministore page open.</summary>
        protected static MinistorePageUI OpenMinistore()
        {
            SelectScene();
            MinistorePageUI store = Ministore();
            // One frame lets the page and the gems label run their start-up before ShowPopUp opens
            // the page.
            EngineHost.Frame();
            store.ShowPopUp();
            return store;
        }

        /// <summary>The shared info popup (no-rv-info-popup) that tells of no video or no connection.</summary>
        protected static Text InfoPopup()
        {
            GameObject go = new GameObject("no-rv-info-popup");
            // Same inactive-then-activate order as the ministore: the popup's type, background,
            // panel and buttons are set before AlbumPopUpUI wakes.
            go.SetActive(false);
            AlbumPopUpUI popup = go.AddComponent<AlbumPopUpUI>();
            popup.myType = AlbumPopUpUI.MiniPopupSubType.NoRV;
            popup.blackBg = Child(go.transform, "bg", typeof(Image)).GetComponent<Image>();
            popup.popupMainPanel = Child(go.transform, "panel", typeof(TweenScale), typeof(TweenScale));
            popup.closeBtn = Btn(go.transform, "panel/close");
            popup.playNowBtn = Btn(go.transform, "panel/ok");
            go.SetActive(true);
            // The title Text is added after activation; the tests read the popup's message from
            // it.
            return Child(go.transform, "panel/title", typeof(Text)).GetComponent<Text>();
        }

        /// <summary>
        /// Reads the Text at a path relative to c; a missing path makes Find return null and the
        /// GetComponent call throw.
        /// </summary>
        protected static string Label(Component c, string path) { return c.transform.Find(path).GetComponent<Text>().text; }

        /// <summary>
        /// Raises the button's click handler directly, without the event system or a raycast.
        /// </summary>
        protected static void Tap(Button b) { b.OnPointerClick(null); }
    }

    /// <summary>The ministore sells gem packs through StoreService and the app store, or gives one for a rewarded video.</summary>
    public class StoreGemTests : StoreTest
    {
        /// <summary>
        /// With the store refusing, the 10 pack leaves the five starting gems; paying adds ten for
        /// 15, shown on the page counter and the HUD label alike. The price reads $0.99 either way,
        /// and popupEnabled stays set only when the purchase failed.
        /// </summary>
        [Theory]
        [InlineData(false, 5)]
        [InlineData(true, 15)]
        public void GemPackBoughtThroughTheMinistore(bool paid, int gems)
        {
            MinistorePageUI store = OpenMinistore();
            AppStore.PayForTests(paid);

            Tap(store.shop10Btn);
            EngineHost.RunFor(2f);

            Assert.Equal(gems, Registry.totalGems);
            Assert.Equal(gems.ToString(), Label(store.ministorePageMainPanel.transform, "title-gems-counter/gems-amount"));
            Assert.Equal(gems.ToString(), GameObject.Find("gems-lbl").GetComponent<Text>().text);
            Assert.Equal("$0.99", Label(store.shop10Btn, "price-rectangle/text-price"));
            Assert.Equal(!paid, MinistorePageUI.popupEnabled);
        }

        /// <summary>
        /// The 5 pack is free through a rewarded video: with an ad ready the balance goes from 5 to
        /// 11, six gems, and the info popup's title stays empty; with none, gems stay 5 and the
        /// popup says Try again later.
        /// </summary>
        [Theory]
        [InlineData(false, 5, "Try again later")]
        [InlineData(true, 11, "")]
        public void FreePackThroughARewardedVideo(bool adReady, int gems, string info)
        {
            PsdkStandIn.RewardedAdReady = adReady;
            MinistorePageUI store = OpenMinistore();
            Text infoTitle = InfoPopup();
            Assert.Equal("Free!", Label(store.shop5Btn.transform, "price-rectangle/text-price"));

            Tap(store.shop5Btn);
            EngineHost.RunFor(2f);

            Assert.Equal(gems, Registry.totalGems);
            Assert.Equal(gems.ToString(), GameObject.Find("gems-lbl").GetComponent<Text>().text);
            Assert.Equal(info, infoTitle.text);
        }

        [Fact]
        public void WithoutConnectionNothingIsBought()
        {
            AppStore.PayForTests(true);
            MinistorePageUI store = OpenMinistore();
            // The connection is cut after the store opens, so it is the taps that meet the missing
            // network: the store would pay, yet neither the 25 pack nor the full unlock goes
            // through and the popup asks to check the connection.
            EngineHost.NetworkReachable = false;
            Text infoTitle = InfoPopup();

            Tap(store.shop25Btn);
            Tap(store.unlockFull);
            EngineHost.RunFor(2f);

            Assert.Equal(5, Registry.totalGems);
            Assert.Equal("ne", Registry.pilnas);
            Assert.Equal("Check internet\nconnection", infoTitle.text);
        }

    }

    /// <summary>Remove-ads, the full version and restore through the ministore.</summary>
    public class StorePurchaseTests : StoreTest
    {
        [Fact]
        public void RemoveAds()
        {
            AppStore.PayForTests(true);
            MinistorePageUI store = OpenMinistore();

            // A paid remove-ads purchase is stored as adsRemoved = 1 in PlayerPrefs and hides its
            // own button.
            Tap(store.removeAdsBtn);
            EngineHost.RunFor(2f);

            Assert.Equal(1, PlayerPrefs.GetInt("adsRemoved", 0));
            Assert.False(store.removeAdsBtn.gameObject.activeSelf);
        }

        [Fact]
        public void UnlockAllGivesTheFullVersion()
        {
            // Starting levelStars[4] at 2 lets the result 12 show ten stars added on top of stars
            // the level already had.
            Registry.levelStars[4] = 2;
            AppStore.PayForTests(true);
            MinistorePageUI store = OpenMinistore();

            Tap(store.unlockFull);
            EngineHost.RunFor(2f);

            Assert.Equal("taip", Registry.pilnas);
            // The unlock takes the balance from 5 to 106; the HUD label shows the same, and the
            // full-version flag lands in both Registry and PlayerPrefs.
            Assert.Equal(106, Registry.totalGems);
            Assert.Equal("106", GameObject.Find("gems-lbl").GetComponent<Text>().text);
            Assert.Equal(1, Registry.levelUnlocked[99]);
            Assert.Equal(12, Registry.levelStars[4]);
            Assert.Equal(1, PlayerPrefs.GetInt("allUnlocked", 0));
            Assert.Equal("taip", PlayerPrefs.GetString("pilnas", null));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RestoreGivesBackWhatTheAccountOwns(bool owned)
        {
            // The owned account holds three products; restore brings back the full version, ad
            // removal and index 99 unlocked, but the 50 gems pack gives no gems back, so the
            // balance stays 5 in both cases.
            if (owned) AppStore.OwnForTests(StoreService.GetProduct("UNLOCK_ALL"), StoreService.GetProduct("REMOVE_ADS"), StoreService.GetProduct("UNLOCK_GEMS_50"));
            MinistorePageUI store = OpenMinistore();

            Tap(store.restorePurchases);
            EngineHost.RunFor(2f);

            Assert.Equal(owned ? "taip" : "ne", Registry.pilnas);
            Assert.Equal(owned ? 1 : 0, PlayerPrefs.GetInt("adsRemoved", 0));
            Assert.Equal(5, Registry.totalGems);
            Assert.Equal(owned ? 1 : 0, Registry.levelUnlocked[99]);
        }
    }

    /// <summary>A locked level on the map opens the unlock page; the full version bought there unlocks and loads it.</summary>
    public class StoreUnlockPageTests : StoreTest
    {
        /// <summary>The select scene's map (LevelSelection with lvl1..lvl3) and its scene control.</summary>
        static LevelSelection Map()
        {
            // Find needs the Canvas that Ministore creates, so Ministore must run before Map.
            Child(GameObject.Find("Canvas").transform, "arrow-right-to-map-levels").SetActive(false);
            GameObject control = new GameObject("Scene Control");
            // The scene control is tagged Scene and stored in Registry.scene; the camera is tagged
            // MainCamera so Camera.main finds it.
            control.tag = "Scene";
            Registry.scene = control;
            control.AddComponent<ShopScene>();
            new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
            GameObject root = new GameObject("LevelSelection");
            // The LevelSelection root is inactive until its scroll rect, level buttons, pin and
            // chests exist, so the component wakes with all of them in place.
            root.SetActive(false);
            Child(root.transform, "Panel/Scroll Rect", typeof(ScrollRect));
            Child(root.transform, "Panel/Scroll Rect/Scrollbar", typeof(Scrollbar));
            Transform content = Child(root.transform, "Panel/Scroll Rect/scrollable-map-content").transform;
            // Three buttons lvl1..lvl3, each with Button and RectTransform; the tests find lvl3 by
            // name.
            for (int i = 1; i <= 3; i++) Child(content, "level-buttons/lvl" + i, typeof(Button), typeof(RectTransform));
            Child(content, "pony-pin");
            LevelsMapChests chests = Child(content, "map-chests", typeof(LevelsMapChests)).GetComponent<LevelsMapChests>();
            chests.myDefaultChestObj = Child(chests.transform, "chest");
            chests.lotteryPopupsCntr = new GameObject("lottery-popups-prefab");
            LevelSelection map = root.AddComponent<LevelSelection>();
            root.SetActive(true);
            return map;
        }

        static Button PageButton(Transform panel, string name, params string[] images)
        {
            Button b = Child(panel, name, typeof(Button)).GetComponent<Button>();
            foreach (string i in images) Child(b.transform, i, typeof(Image));
            Child(b.transform, "txt", typeof(Text));
            return b;
        }

        static UnlockPageUI UnlockPage()
        {
            GameObject go = new GameObject("unlock-page");
            // Same order as the other pages: UnlockPageUI wakes only at the SetActive(true) below,
            // after every field is filled.
            go.SetActive(false);
            UnlockPageUI page = go.AddComponent<UnlockPageUI>();
            page.selectSceneUICntr = Child(go.transform, "select-ui", typeof(RectTransform), typeof(SelectSceneUI)).GetComponent<SelectSceneUI>();
            // Both slide lists share one empty array, so SelectSceneUI has nothing to slide.
            page.selectSceneUICntr.verticalElementsToSlide = page.selectSceneUICntr.horizontalElementsToSlide = new RectTransform[0];
            page.blackBg = Child(go.transform, "bg", typeof(Image)).GetComponent<Image>();
            Transform panel = Child(go.transform, "main-panel", typeof(RectTransform), typeof(TweenScale), typeof(TweenScale)).transform;
            page.unlockPageMainPanel = panel.gameObject;
            page.close = PageButton(panel, "close");
            page.unlockVideoAdv = PageButton(panel, "video", "rays", "adv-icon");
            page.unlockStrawberries = PageButton(panel, "berries", "rays", "shadow", "strawberry");
            Child(page.unlockStrawberries.transform, "price-ribbon");
            page.unlockFull = PageButton(panel, "full");
            Child(page.unlockFull.transform, "price-ribbon/txt-price", typeof(Text));
            Child(page.unlockFull.transform, "txt-gems", typeof(Text));
            page.lvlNo = Child(panel, "lvl-no", typeof(Text)).GetComponent<Text>();
            page.valPlayerStrawberries = Child(panel, "berries-val", typeof(Text)).GetComponent<Text>();
            page.priceUnlockWithStrawberries = Child(panel, "berries/price-ribbon/price", typeof(Text)).GetComponent<Text>();
            page.priceUnlockWithStrawberries.text = "500";
            go.SetActive(true);
            return page;
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void LockedLevelIsUnlockedAndLoaded(bool paid)
        {
            PlayerPrefs.SetInt("tutorial-state", 0);
            // Index 1 is unlocked and the tutorial state zeroed before the scene is built; lvl3
            // stays locked, so its tap opens the unlock page.
            Registry.levelUnlocked[1] = 1;
            SelectScene();
            Ministore();
            Map();
            UnlockPageUI page = UnlockPage();
            // Two frames let the store, map and unlock page wake before the tap.
            EngineHost.Frames(2);

            Tap(GameObject.Find("lvl3").GetComponent<Button>());
            EngineHost.RunFor(1f);
            Assert.Equal("3", page.lvlNo.text);
            Assert.True(page.unlockPageMainPanel.activeSelf);
            AppStore.PayForTests(paid);
            Tap(page.unlockFull);
            EngineHost.RunFor(5f);

            // A paid full unlock sets index 2 for level 3, loads 03lvl_pony and makes 3 the
            // current level; a refused one stays on select with the current level at 1.
            Assert.Equal(paid ? 1 : 0, Registry.levelUnlocked[2]);
            Assert.Equal(paid ? "03lvl_pony" : "select", Application.loadedLevelName);
            Assert.Equal(paid ? 3 : 1, Registry.currentLevel);
        }

        /// <summary>The gem store opened and closed before does not take the unlock page's purchase from it.</summary>
        [Fact]
        public void AClosedGemStoreLeavesTheUnlockToThePage()
        {
            PlayerPrefs.SetInt("tutorial-state", 0);
            Registry.levelUnlocked[1] = 1;
            SelectScene();
            MinistorePageUI store = Ministore();
            Map();
            UnlockPageUI page = UnlockPage();
            EngineHost.Frames(2);
            // The ministore is opened and closed before the level is tapped; the store must not
            // keep hold of the later purchase.
            store.ShowPopUp();
            EngineHost.RunFor(1f);
            Tap(store.closeBtn);
            EngineHost.RunFor(1f);

            Tap(GameObject.Find("lvl3").GetComponent<Button>());
            EngineHost.RunFor(1f);
            // Payment is allowed only after the store is closed, so the one purchase made is the
            // unlock page's.
            AppStore.PayForTests(true);
            Tap(page.unlockFull);
            EngineHost.RunFor(5f);

            Assert.Equal("03lvl_pony", Application.loadedLevelName);
        }
    }

    /// <summary>SaveManager keeps the progress in PlayerPrefs; the first scene of the next run reads it back.</summary>
    public class StoreSaveTests : StoreTest
    {
        /// <summary>A new run: the game's statics at their initial values (PlayerPrefs kept), then the cover page.</summary>
        static void Relaunch()
        {
            // Fresh arrays and default values give the statics a new run would start with, while
            // PlayerPrefs keeps what was saved; whatever the test then finds restored after the
            // intro scene's two frames must come from PlayerPrefs.
            Registry.levelStars = new int[100];
            Registry.levelUnlocked = new int[100];
            Registry.pilnas = "ne";
            Registry.audioOn = true;
            Registry.showControls = true;
            Registry.currentQuality = Registry.MEDIUM_QUALITY;
            EngineHost.LoadLevel("intro");
            Place<ShopScene>("Scene Control").tag = "Scene";
            EngineHost.Frames(2);
        }

        [Fact]
        public void SavedProgressComesBackInTheNextRun()
        {
            // Each value differs from its default so every restored field can be told apart; the
            // unset indexes 6 and 7 below show that only saved entries come back.
            Registry.levelStars[0] = 13; Registry.levelStars[5] = 2;
            Registry.levelUnlocked[6] = 1;
            Registry.pilnas = "taip"; Registry.audioOn = false; Registry.showControls = false;
            Registry.currentQuality = Registry.HIGH_QUALITY;
            SaveManager.SaveData();

            Relaunch();

            Assert.Equal(13, Registry.levelStars[0]); Assert.Equal(2, Registry.levelStars[5]); Assert.Equal(0, Registry.levelStars[6]);
            Assert.Equal(1, Registry.levelUnlocked[6]); Assert.Equal(0, Registry.levelUnlocked[7]);
            Assert.Equal("taip", Registry.pilnas);
            Assert.False(Registry.audioOn); Assert.False(Registry.showControls);
            Assert.Equal(Registry.HIGH_QUALITY, Registry.currentQuality);
            // With audio off, the loaded progress also pauses the AudioListener.
            Assert.True(AudioListener.pause);
        }

        [Fact]
        public void FirstRunWithoutASaveKeepsTheDefaults()
        {
            // No SaveData call runs in this test, so the defaults Relaunch sets are expected to
            // survive the load.
            Relaunch();

            Assert.Equal(0, Registry.levelUnlocked[1]);
            Assert.Equal("ne", Registry.pilnas);
            Assert.True(Registry.audioOn);
            Assert.Equal(Registry.MEDIUM_QUALITY, Registry.currentQuality);
        }
    }
}
