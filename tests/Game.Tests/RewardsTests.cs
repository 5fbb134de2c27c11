/*
 * Builds small Unity scenes in code and drives them frame by frame through EngineHost to check the
 * game's reward features: the rate page, the parents' page, map chests, dress-up purchases, the
 * daily wheel and the card album. RewardsTest holds the shared scene builders, and each test class
 * below derives from it. Each test first sets Registry fields, Settings.gameData entries or
 * PlayerPrefs keys. It then builds the objects its scripts look up and advances time with
 * EngineHost.Frame, Frames or RunFor. Finally it asserts on Registry counters, PlayerPrefs keys,
 * opened URLs, label texts and active states. The builders feed each other: Wheel calls RatePage
 * and DressUp, DressUp reuses any object named "Canvas", and the album test passes its own Cards
 * object into Wheel, so one test can assemble most of the select scene.
 */
using System;
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Scene building for the reward jobs: scripts whose Awake reads their fields are filled before
    /// their object goes live, as a scene's serialized fields are.</summary>
    public abstract class RewardsTest : GameTest
    {
        /// <summary>
        /// Fails the test with every entry of EngineHost.Errors, one per line. A test whose own
        /// asserts all hold still fails if anything was recorded there during the run.
        /// </summary>
        protected static void NoErrors()
        {
            if (EngineHost.Errors.Count > 0) Assert.Fail(string.Join("\n", EngineHost.Errors));
        }

        /// <summary>
        /// Creates the object inactive, so T's Awake does not run when it is added. The fill
        /// callback sets T's fields, and the later SetActive(true) runs Awake and OnEnable with
        /// those fields already in place. Without the inactive step, Awake would read null fields.
        /// The parent is attached before activation, so lookups through the hierarchy in Awake
        /// already see it.
        /// </summary>
        protected static T Build<T>(string name, Action<T> fill, Transform parent = null) where T : Component
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            if (parent != null) go.transform.parent = parent;
            T script = go.AddComponent<T>();
            fill(script);
            go.SetActive(true);
            return script;
        }

        /// <summary>
        /// Unlike Build, the object is active when T is added, so T's Awake runs at once with unset
        /// fields. Use it only for components that need nothing filled in before they wake, or
        /// whose fields are read later.
        /// </summary>
        protected static T Ui<T>(string name, Transform parent = null) where T : Component
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.parent = parent;
            return go.AddComponent<T>();
        }

        /// <summary>
        /// Returns the GameObject at the given slash path under parent, as made by Make. Map and
        /// Popups use it to lay out named hierarchies that scripts look up by path.
        /// </summary>
        protected static GameObject Child(Transform parent, string path)
        {
            return Make(parent, path).gameObject;
        }

        /// <summary>Adds components in order (the order matters where scripts take GetComponents()[i]).</summary>
        protected static GameObject With(GameObject go, params Type[] types)
        {
            // Repeated types, such as the two TweenScale or two TweenRotation used below, keep
            // their call order, so index 0 and index 1 land on predictable components.
            foreach (Type type in types) go.AddComponent(type);
            return go;
        }

        /// <summary>A tap: the pressed button becomes the event system's selection (as on pointer down), then clicks.</summary>
        protected static void Click(Button button)
        {
            // EventSystem.current is tested with Unity's object truth check, which is false when
            // no event system exists or it has been destroyed. Setting the selection before the
            // click means any handler that reads the current selection sees the tapped button.
            // Tests without an event system still get the click.
            if (EventSystem.current) EventSystem.current.SetSelectedGameObject(button.gameObject);
            // The click is raised with null event data, so the tap has no pointer position.
            button.OnPointerClick(null);
        }

        /// <summary>The select scene's level map (LevelSelection with its buttons lvl1..lvlN, chests and pin).</summary>
        protected static LevelSelection Map(int levels, Action<LevelsMapChests> chests = null)
        {
            // The root stays inactive while the map is assembled. LevelsMapChests, added under it
            // at 76, therefore does not wake until 82, after the chests callback has filled its
            // fields (the chest tests set popups there).
            GameObject root = new GameObject("LevelSelection");
            root.SetActive(false);
            root.AddComponent<Canvas>();
            Ui<ScrollRect>(root.transform, "Panel/Scroll Rect");
            Ui<Scrollbar>(root.transform, "Panel/Scroll Rect/Scrollbar");
            Transform content = Child(root.transform, "Panel/Scroll Rect/scrollable-map-content").transform;
            // Makes buttons lvl1..lvlN, each with an Image and a Button, spaced 4 units apart
            // along x. With levels = 6 the buttons sit at x = 4, 8, 12, 16, 20 and 24.
            for (int i = 1; i <= levels; i++)
            {
                GameObject lvl = Child(content, "level-buttons/lvl" + i);
                lvl.AddComponent<Image>();
                lvl.AddComponent<Button>();
                lvl.transform.localPosition = new Vector3(i * 4, 0, 0);
            }
            Child(content, "pony-pin");
            // The help finger exists but starts hidden.
            Ui<RectTransform>(root.transform, "Panel/help-finger").gameObject.SetActive(false);
            GameObject mapChests = Child(content, "map-chests");
            LevelsMapChests mc = mapChests.AddComponent<LevelsMapChests>();
            // The default chest gets an Image, a Button and a disabled Animator. The chest objects
            // the tests find later, such as "chest-for-3", are not created here.
            mc.myDefaultChestObj = Child(mapChests.transform, "chest");
            mc.myDefaultChestObj.AddComponent<Image>();
            mc.myDefaultChestObj.AddComponent<Button>();
            mc.myDefaultChestObj.AddComponent<Animator>().enabled = false;
            // Runs while the root is still inactive, so anything the callback assigns is in place
            // before LevelsMapChests' Awake.
            if (chests != null) chests(mc);
            root.SetActive(true);
            // LevelSelection is added only after the root is active, so its Awake runs at once
            // with every button, the pin, the help finger and the chests already present.
            return root.AddComponent<LevelSelection>();
        }

        /// <summary>The lottery popups canvas (treasure chest and envelope popup) as its prefab holds it.</summary>
        protected static PopUpsController Popups()
        {
            // A camera named "UICamera" is created before the canvas.
            new GameObject("UICamera").AddComponent<Camera>();
            PopUpsController p = With(new GameObject("CanvasLotteryPopUps"), typeof(Canvas)).AddComponent<PopUpsController>();
            Transform t = p.transform;
            p.panelPopUp = Child(t, "panel");
            p.tapToOpenText = Ui<Text>(t, "panel/tap-to-open");
            Ui<Text>(t, "panel/tap-to-open-free");
            Ui<Button>(t, "panel/x-btn");
            p.treasureGroup = Child(t, "panel/treasure");
            p.envelopeGroup = Child(t, "panel/envelope");
            // The box is the parent of "rv-for-free-icon". It gets an Animation, then two
            // TweenScale and two TweenRotation, in that order.
            p.tresureChestBox = With(Child(t, "panel/treasure/box/rv-for-free-icon").transform.parent.gameObject,
                typeof(Animation), typeof(TweenScale), typeof(TweenScale), typeof(TweenRotation), typeof(TweenRotation));
            p.envelopeCardHolderToDisable = Child(t, "panel/envelope/holder");
            p.envelopeOutcome = Child(t, "panel/envelope/outcome");
            p.strawberriesOutcome = Child(t, "panel/treasure/berries");
            p.strawberriesAmountLbl = Ui<Text>(t, "panel/treasure/berries/amount");
            p.gemsOutcome = Child(t, "panel/treasure/gems");
            // Five children, Berry1 to Berry5, are placed under the gems outcome.
            for (int i = 1; i <= 5; i++) Child(p.gemsOutcome.transform, "Berry" + i);
            p.gemsAmountLbl = Ui<Text>(t, "panel/treasure/gems/amount");
            p.dressupOutcome = Ui<Image>(t, "panel/treasure/dressup/image").gameObject;
            p.collectionCardTreasureOutcome = Child(t, "panel/treasure/card");
            p.panelDressUpPopUp = Child(t, "dressup-popup");
            Ui<Image>(t, "dressup-popup/black-bg");
            // The popup panel is switched off only after every reference has been taken, so
            // finding it by path during setup still works.
            p.panelPopUp.SetActive(false);
            return p;
        }
    }

    /// <summary>The rate page opens the store page once, and is never shown again after.</summary>
    public class RewardsRateTests : RewardsTest
    {
        /// <summary>
        /// Places the Sounds object, then builds the rate page under "CanvasRate" with every field
        /// set before its Awake. The idle position stays at the origin and the active position sits
        /// 100 units higher. The two Spin and rate tests reuse this builder.
        /// </summary>
        internal static RatePageUI RatePage()
        {
            Place<Sounds>("Sounds");
            Transform canvas = new GameObject("CanvasRate").transform;
            return Build<RatePageUI>("rate-page2", p =>
            {
                p.blackBg = Ui<Image>("black-bg", canvas);
                p.mainPanelPstIdle = new GameObject("idle").transform;
                p.mainPanelPstActive = new GameObject("active").transform;
                p.mainPanelPstActive.localPosition = new Vector3(0, 100, 0);
                p.unlockPageMainPanel = new GameObject("main-panel");
                p.closeBtn = Ui<Button>("close");
                p.rateNowBtn = Ui<Button>("rate-now");
                p.laterBtn = Ui<Button>("later");
                p.txtAfterTitle = Ui<Text>("title");
                p.txtDontShowToggle = Ui<Text>("dont-show-text");
                p.dontShow = Ui<Toggle>("dont-show");
            }, canvas);
        }

        [Fact]
        public void RateNowOpensTheStorePageOnceAndThePageNeverShowsAgain()
        {
            // A finished tutorial (0) together with level 0 unlocked (1) is the state in which the
            // page may show. RewardsRateRuleTests checks that changing either one hides it.
            Registry.tutorialState = 0;
            Registry.levelUnlocked[0] = 1;
            RatePageUI page = RatePage();
            // One frame lets the page's start-up code run before it is asked to show.
            EngineHost.Frame();

            Assert.True(page.TogglePageVisibility(true));
            // 0.6 s lets the show movement finish before the panel's state is checked.
            EngineHost.RunFor(0.6f);
            Assert.True(page.unlockPageMainPanel.activeSelf);

            Click(page.rateNowBtn);
            EngineHost.RunFor(0.6f);
            // Assert.Single also proves that Rate Now opened exactly one URL, and that URL goes to
            // the store.
            Assert.StartsWith("market://details?id=", Assert.Single(EngineHost.OpenedUrls));
            Assert.False(page.unlockPageMainPanel.activeSelf);

            // After rating, both the static check and a new show request refuse, and no second URL
            // is opened.
            Assert.False(RatePageUI.CanIShowRate());
            Assert.False(page.TogglePageVisibility(true));
            Assert.False(page.unlockPageMainPanel.activeSelf);
            Assert.Single(EngineHost.OpenedUrls);
        }
    }

    /// <summary>When the rate page may show.</summary>
    public class RewardsRateRuleTests : RewardsTest
    {
        [Theory]
        [InlineData(1, 1, false)]
        [InlineData(0, 0, false)]
        [InlineData(0, 1, true)]
        public void RatePageStaysHiddenDuringTheTutorialBeforeItsLevelOrAfterDontShow(int tutorial, int unlocked, bool dontShow)
        {
            // Each row breaks one condition. In (1, 1, false) the tutorial is still running. In
            // (0, 0, false) level 0 is not unlocked. In (0, 1, true) the toggle is on. Any one of
            // these is enough to keep the page hidden.
            Registry.tutorialState = tutorial;
            Registry.levelUnlocked[0] = unlocked;
            RatePageUI page = RewardsRateTests.RatePage();
            EngineHost.Frame();
            // The toggle is set after the first frame, so the start-up code has already run and
            // the toggle state is what the show request sees.
            page.dontShow.isOn = dontShow;

            Assert.False(page.TogglePageVisibility(true));
            Assert.False(page.unlockPageMainPanel.activeSelf);
        }

        [Fact]
        public void LaterClosesWithoutTheStoreAndThePageWaitsItsMinutesBeforeShowingAgain()
        {
            Registry.tutorialState = 0;
            Registry.levelUnlocked[0] = 1;
            // Sets the wait to "2" minutes, which is 120 s.
            Settings.gameData["showRateUsAfterMin"] = "2";
            RatePageUI page = RewardsRateTests.RatePage();
            EngineHost.Frame();
            Assert.True(page.TogglePageVisibility(true));
            Click(page.laterBtn);
            // One second later no URL has been opened, so Later never reaches the store, and the
            // panel is closed.
            EngineHost.RunFor(1f);
            Assert.Empty(EngineHost.OpenedUrls);
            Assert.False(page.unlockPageMainPanel.activeSelf);

            // About 101 s have passed since Later (1 + 100), which is still under 120 s, so the
            // page refuses to show.
            EngineHost.RunFor(100f, 1f);
            Assert.False(page.TogglePageVisibility(true));
            // Now about 131 s have passed (101 + 30), which is past the 120 s wait, so the page
            // shows again.
            EngineHost.RunFor(30f, 1f);
            Assert.True(page.TogglePageVisibility(true));
        }
    }

    /// <summary>The parents' page opens its links; more apps are shown only when the shelf is ready.</summary>
    public class RewardsForParentsTests : RewardsTest
    {
        /// <summary>
        /// ForParents is placed first and its fields are assigned afterwards, so only code that
        /// runs later (from the first frame on) can read them. The dialog starts closed. Both the
        /// iOS and the Android buttons and content roots are supplied, so the test can check which
        /// set the page keeps.
        /// </summary>
        private static ForParents ParentsPage()
        {
            ForParents page = Place<ForParents>("ForParents");
            page.m_Dialog = new GameObject("dialog");
            page.m_Dialog.SetActive(false);
            page.m_Open = Ui<Button>("open");
            page.m_Close = Ui<Button>("close");
            page.m_MoreAppsIOS = Ui<Button>("more-ios");
            page.m_RateGameIOS = Ui<Button>("rate-ios");
            page.m_TermsOfUseIOS = Ui<Button>("terms-ios");
            page.m_PrivacyPolicyIOS = Ui<Button>("privacy-ios");
            page.m_RestoreIOS = Ui<Button>("restore-ios");
            page.m_MoreAppsAndroid = Ui<Button>("more");
            page.m_RateGameAndroid = Ui<Button>("rate");
            page.m_TermsOfUseAndroid = Ui<Button>("terms");
            page.m_PrivacyPolicyAndroid = Ui<Button>("privacy");
            page.m_AndroidContent = new GameObject("android");
            page.m_IOSContent = new GameObject("ios");
            return page;
        }

        [Fact]
        public void ParentsPageOpensItsLinksAndShowsMoreAppsWhenReady()
        {
            // Psdk() runs before the page exists, so the page finds it in place when it starts.
            Psdk();
            ForParents page = ParentsPage();
            // Three frames let the page pick its platform content. The asserts expect the Android
            // root on and the iOS root off.
            EngineHost.Frames(3);
            Assert.True(page.m_AndroidContent.activeSelf);
            Assert.False(page.m_IOSContent.activeSelf);

            Click(page.m_Open);
            Assert.True(page.m_Dialog.activeSelf);
            Click(page.m_TermsOfUseAndroid);
            Click(page.m_PrivacyPolicyAndroid);
            Click(page.m_RateGameAndroid);
            // The three link clicks open three URLs in click order: terms of use, privacy policy,
            // then the store page.
            Assert.Equal(3, EngineHost.OpenedUrls.Count);
            Assert.Equal("http://publisher.example/terms-of-use/", EngineHost.OpenedUrls[0]);
            Assert.Equal("http://publisher.example/privacy-policy/", EngineHost.OpenedUrls[1]);
            Assert.StartsWith("market://details?id=", EngineHost.OpenedUrls[2]);

            // While PsdkStandIn.MoreAppsReady is false, More Apps shows no location and leaves the
            // dialog open.
            Click(page.m_MoreAppsAndroid);
            Assert.True(page.m_Dialog.activeSelf);
            Assert.Empty(PsdkStandIn.ShownLocations);

            // Once more apps is ready, the same button shows one location and closes the dialog.
            PsdkStandIn.MoreAppsReady = true;
            Click(page.m_MoreAppsAndroid);
            Assert.Single(PsdkStandIn.ShownLocations);
            Assert.False(page.m_Dialog.activeSelf);
        }
    }
}

namespace Game.Tests
{
    /// <summary>A chest on the map after a finished level gives its prize once.</summary>
    public class RewardsMapChestTests : RewardsTest
    {
        /// <summary>
        /// The select level is loaded first, then chest 1 is set to come after level 3 with the
        /// given win type. The EventSystem makes Click set a selection. Sounds and the popups
        /// canvas are created before the map, and the map's chests receive the popups through the
        /// callback before they wake. After 0.6 s of settling, the chest for level 3 is looked up
        /// by name.
        /// </summary>
        private static Button MapWithChest(string winType)
        {
            EngineHost.LoadLevel("select");
            Settings.gameData["after_level_map_chest_1"] = "3";
            Settings.gameData["win_type_map_chest_1"] = winType;
            new GameObject("EventSystem").AddComponent<EventSystem>();
            Place<Sounds>("Sounds");
            PopUpsController popups = Popups();
            Map(6, chests => chests.popups = popups);
            EngineHost.RunFor(0.6f);
            return GameObject.Find("chest-for-3").GetComponent<Button>();
        }

        [Fact]
        public void ChestAfterAFinishedLevelGivesItsBerriesOnce()
        {
            // Level 3 is marked finished and the player is on level 4, so the chest after level 3
            // can be opened.
            Registry.tutorialState = 0;
            Registry.levelUnlocked[3] = 1;
            Registry.currentLevel = 4;
            Button chest = MapWithChest("berr_20");
            int berries = Registry.totalStrawberies;
            Assert.True(chest.interactable);

            // Two quick taps must credit only one prize: berries rise by 20, not 40.
            Click(chest);
            Click(chest);
            EngineHost.RunFor(1.5f);
            NoErrors();
            Assert.Equal(berries + 20, Registry.totalStrawberies);
            // The berries amount label shows the prize, 20.
            Assert.Equal("20", GameObject.Find("amount").GetComponent<Text>().text);
            Assert.False(chest.interactable);

            // A later tap on the used chest credits nothing and records no error.
            Click(chest);
            EngineHost.RunFor(1.5f);
            Assert.Equal(berries + 20, Registry.totalStrawberies);
            NoErrors();

            // Rebuilding the map shows the chest still used, so its used state outlives the scene
            // objects.
            chest = MapWithChest("berr_20");
            Assert.False(chest.interactable);
        }

        [Fact]
        public void CrystalChestGivesItsGems()
        {
            // This test does not set the tutorial state. Level 3 is finished and the gem count
            // starts at 5.
            Registry.levelUnlocked[3] = 1;
            Registry.totalGems = 5;
            Click(MapWithChest("crys_3"));
            EngineHost.RunFor(1.5f);
            // The crystal prize of 3 gives 5 + 3 = 8 gems, and the gems amount label reads "3".
            Assert.Equal(8, Registry.totalGems);
            Assert.Equal("3", GameObject.Find("panel/treasure/gems/amount").GetComponent<Text>().text);
        }

        [Fact]
        public void TheOpenedChestsPrizeRisesThenDropsThroughItsTransform()
        {
            Registry.levelUnlocked[3] = 1;
            Click(MapWithChest("berr_20"));
            EngineHost.RunFor(1.5f);
            Transform prize = GameObject.Find("panel/treasure/berries").transform;

            // The mouse press at the origin is the tap that starts the prize movement. Each of the
            // 60 frames releases the button again.
            EngineHost.MouseDown(0, Vector3.zero);    // tap to open
            for (int i = 0; i < 60; i++)
            {
                EngineHost.Frame();
                EngineHost.MouseUp(0);
                // No HOTween tween runs on the prize in any frame, so the movement comes from code
                // moving the transform directly.
                Assert.False(Holoville.HOTween.HOTween.IsTweening(prize.gameObject));
            }
            // The expected height is 5.1 - 6.2 = -1.1, checked to 3 decimal places.
            Assert.Equal(5.1f - 6.2f, prize.localPosition.y, 3);    // up by popupUp, then down by popupDown
        }

        [Fact]
        public void ChestOfALevelNotYetFinishedIsShownDisabled()
        {
            // No level is marked finished here, so the chest after level 3 is locked.
            Button chest = MapWithChest("berr_20");
            int berries = Registry.totalStrawberies;
            // The Button component itself is disabled, not just non-interactable.
            Assert.False(chest.enabled);
            Click(chest);
            EngineHost.RunFor(1.5f);
            // A click on the disabled chest credits nothing after 1.5 s.
            Assert.Equal(berries, Registry.totalStrawberies);
            Assert.Equal("", PlayerPrefs.GetString("levels-map-used-boxes"));
        }
    }
}

namespace Game.Tests
{
    /// <summary>A dress-up item is bought with berries or gems (or a video), put on the pony and saved for that pony.</summary>
    public class RewardsDressUpTests : RewardsTest
    {
        /// <summary>
        /// Resource path prefix under which the pony's materials and horns are registered in
        /// EngineHost.Assets.
        /// </summary>
        private const string Pony = "Textures/PonyVisual/Pony/";

        /// <summary>The wardrobe art: two items a category (the list ends where the art ends), and the pony's materials.</summary>
        private static void WardrobeArt()
        {
            // For categories 0 to 5, items P0 and P1 are real icon objects whose "outline" child
            // shares the icon's sprite. Both the P2 entry and the category_c_item_2 entry are
            // registered as null, so lookups for a third item get no object.
            for (int c = 0; c < 6; c++)
            {
                for (int j = 0; j < 2; j++)
                {
                    SpriteRenderer icon = new GameObject("C" + c + "_P" + j).AddComponent<SpriteRenderer>();
                    icon.sprite = Ui<SpriteRenderer>(icon.transform, "outline").sprite = new Sprite();
                    EngineHost.Assets["Textures/Wardrobe/C" + c + "_P" + j] = icon.gameObject;
                }
                EngineHost.Assets["Textures/Wardrobe/C" + c + "_P2"] = null;
                EngineHost.Assets["Textures/Wardrobe/category_" + c + "_item_2"] = null;
            }
            // Two variants (0 and 1) of each named pony material, each with its own _DiffuseTex
            // texture. The buy test compares Skin1's texture against the body's.
            for (int j = 0; j < 2; j++)
            {
                foreach (string name in new[] { "HairTint", "Wings", "Necklace", "Shoe", "Particles", "Skin" })
                {
                    Material m = new Material { name = name + j };
                    m.SetTexture("_DiffuseTex", new Texture());
                    EngineHost.Assets[Pony + name + j] = m;
                }
                // Each horn variant is a prefab with a MeshFilter and a MeshRenderer that holds
                // its own material.
                GameObject horn = With(new GameObject("Horn" + j), typeof(MeshFilter), typeof(MeshRenderer));
                horn.GetComponent<MeshRenderer>().sharedMaterial = new Material();
                EngineHost.Assets[Pony + "Horn" + j] = horn;
            }
        }

        private static GameObject PonyModel()
        {
            // The model has four hair meshes, four tail meshes and four leg particle objects, plus
            // wings, a bracelet, a body with two material slots and a horn pivot under Head. These
            // are the parts a dress-up item can change.
            GameObject pony = new GameObject("pony_prefab_SelectMenu2");
            pony.AddComponent<Animator>();
            for (int i = 1; i <= 4; i++)
            {
                Ui<Renderer>(pony.transform, "hair0" + i + "/Mesh");
                Ui<Renderer>(pony.transform, "Tale0" + i + "/Mesh");
                With(Child(pony.transform, "Particles_legs0" + i), typeof(ParticleSystem), typeof(Renderer));
            }
            foreach (string part in new[] { "Wings01", "Wings02", "Bracelet01" }) Ui<Renderer>(pony.transform, part);
            Ui<Renderer>(pony.transform, "Pony-body").sharedMaterials = new[] { new Material(), new Material() };
            With(Child(pony.transform, "Head/HornPivot"), typeof(MeshFilter), typeof(MeshRenderer));
            return pony;
        }

        /// <summary>The select scene's dress-up: the UI under Canvas, the pony, the fairy and the effect points.</summary>
        internal static DressUpCategoriesRemake DressUp()
        {
            WardrobeArt();
            Place<Sounds>("Sounds");
            // An existing "Canvas" is reused. This lets the album test's canvas, created earlier,
            // hold the dress-up UI as well.
            Transform canvas = (GameObject.Find("Canvas") ?? new GameObject("Canvas")).transform;
            Child(canvas, "arrow-right-to-map-levels");
            Child(canvas, "DisableInputs").SetActive(false);
            Ui<RectTransform>(canvas, "ScrollRect").gameObject.AddComponent<ScrollRect>();
            foreach (string part in new[] { "DressUpCategories", "DressUpBackground", "ScrollRect/DressUpItems" }) Ui<RectTransform>(canvas, part);
            GameObject item = With(Child(canvas, "ScrollRect/DressUpItems/item"), typeof(RectTransform), typeof(Image), typeof(Button));
            foreach (string part in new[] { "Icon", "Icon_Outline" }) Ui<Image>(item.transform, part);
            foreach (string part in new[] { "SELECTED", "SELECTED2", "Price_Field/berrie", "Price_Field/video-adv", "Price_Field/gem" }) Child(item.transform, part);
            Ui<Text>(item.transform, "Text");
            // The item template is built and then switched off. The test later finds items by
            // names such as "cat_5_item_1", which this builder does not create.
            item.SetActive(false);
            // The berries label gets its MenuElementController while active, so that controller
            // wakes with its default settings. The gems label is built inactive so its labelData
            // is GemsCount before it wakes.
            new GameObject("strawberies-lbl").AddComponent<Text>().gameObject.AddComponent<MenuElementController>();
            Build<MenuElementController>("gems-lbl", m =>
            {
                m.gameObject.AddComponent<Text>();
                m.labelData = MenuElementController.LabelDataType.GemsCount;
            });

            // The model sits inside the "pony_01" wrapper, and the wrapper, not the model, is what
            // CharacterSelection holds.
            GameObject wrapper = new GameObject("pony_01");
            PonyModel().transform.parent = wrapper.transform;
            Place<CharacterSelection>("CharacterSelection").pony = wrapper;
            GameObject fairyRoot = With(new GameObject("fairy-holder"), typeof(Animator));
            // The fairy is built inside an animated holder, with its own Animator, an AudioSource
            // and two after-dress-up clips set before it wakes.
            Fairy fairy = Build<Fairy>("Fairy", f =>
            {
                f.fairyAnimator = f.gameObject.AddComponent<Animator>();
                f.gameObject.AddComponent<AudioSource>();
                f.afterApplyingDressup = new[] { new AudioClip(), new AudioClip() };
            }, fairyRoot.transform);
            Child(fairy.transform, "wand/Particles wand");
            ItemWardrobeAnimation wardrobe = Place<ItemWardrobeAnimation>("ItemWardrobeAnimation");
            wardrobe.gameObject.AddComponent<Animation>();
            wardrobe.m_Fairy = fairy.transform;
            // Six animation slots, all left null, one per category.
            wardrobe.m_Animations = new AnimationClip[6];
            Transform moves = new GameObject("MovePositions").transform, points = new GameObject("PonyDressUpPoints").transform;
            // Six move positions, all at y = -300, and six effect points, Effect1 to Effect6.
            for (int i = 1; i <= 6; i++)
            {
                Child(moves, "Move" + i).transform.position = new Vector3(0, -300, 0);
                Child(points, "Effect" + i);
            }

            GameObject slide = With(new GameObject("effect-slide"), typeof(RectTransform));
            With(Child(slide.transform, "sparks"), typeof(RectTransform), typeof(CircularGUIMovement), typeof(ParticleSystem));
            // The effect slide starts off, with its sparks child already set up.
            slide.SetActive(false);
            // Built last, so when it wakes the art, pony, fairy, wardrobe animation and labels
            // already exist. The six category buttons are the parents of "cat0" to "cat5"
            // "ActiveBtnBg" objects, each with a Button.
            return Build<DressUpCategoriesRemake>("DressUp", d =>
            {
                d.m_CategoryButtons = new GameObject[6];
                for (int i = 0; i < 6; i++)
                {
                    d.m_CategoryButtons[i] = Child(canvas, "DressUpCategories/cat" + i + "/ActiveBtnBg").transform.parent.gameObject;
                    d.m_CategoryButtons[i].AddComponent<Button>();
                }
                d.m_EffectSlideObject = slide;
                d.m_EffectObject = new GameObject("shine");
            }, canvas);
        }

        /// <summary>Once the scene has settled, the player opens the wardrobe on the body colours: item 1 of category 5.</summary>
        private static GameObject OpenSkinItem1(DressUpCategoriesRemake dressUp)
        {
            // The 3 s wait lets the scene's start-up settle before the wardrobe is enabled and
            // category 5 is clicked.
            EngineHost.RunFor(3f);
            dressUp.Enable(true);
            Click(dressUp.m_CategoryButtons[5].GetComponent<Button>());
            return GameObject.Find("cat_5_item_1");
        }

        [Theory]
        [InlineData("b50", 30, 5, 0)]
        [InlineData("g3", 80, 2, 2)]
        public void BuyingAnItemPutsItOnThePonyAndSavesItForThatPony(string price, int berriesLeft, int gemsLeft, int ponyId)
        {
            // The player starts with 80 berries and 5 gems. Row "b50" gives 80 - 50 = 30 berries
            // with gems unchanged, for pony 0. Row "g3" gives 5 - 3 = 2 gems with berries
            // unchanged, for pony 2.
            Registry.tutorialState = 0;
            Registry.totalStrawberies = 80;
            Registry.totalGems = 5;
            Settings.gameData["Shop_Category_5_Item_1"] = price;
            CharacterSelection.activePonyId = ponyId;
            GameObject skin1 = OpenSkinItem1(DressUp());
            Assert.True(skin1.activeInHierarchy);
            // The item's label shows the price without its first letter: "50" for "b50" and "3"
            // for "g3".
            Assert.Equal(price.Substring(1), skin1.transform.Find("Text").GetComponent<Text>().text);

            Click(skin1.GetComponent<Button>());
            EngineHost.RunFor(5f);

            NoErrors();
            Assert.Equal(berriesLeft, Registry.totalStrawberies);
            Assert.Equal(gemsLeft, Registry.totalGems);
            // Both counter labels must show the new totals, not only the Registry fields.
            Assert.Equal(berriesLeft.ToString(), GameObject.Find("strawberies-lbl").GetComponent<Text>().text);
            Assert.Equal(gemsLeft.ToString(), GameObject.Find("gems-lbl").GetComponent<Text>().text);
            // The saved entry is keyed by the active pony's id.
            Assert.Equal("SELECTED_1_OWNED_1_1", PlayerPrefs.GetString("Pony_" + ponyId + "_Category_5"));
            // For pony 2, the key for pony 0 must be absent, so buying writes only the active
            // pony's entry.
            Assert.Equal(ponyId == 0, PlayerPrefs.HasKey("Pony_0_Category_5"));
            Material body = GameObject.Find("Pony-body").GetComponent<Renderer>().materials[0];
            // Assert.Same requires the very Texture object from the Skin1 material registered in
            // WardrobeArt on the body's first material.
            Assert.Same(((Material)EngineHost.Assets[Pony + "Skin1"]).GetTexture("_DiffuseTex"), body.GetTexture("_DiffuseTex"));
            // Once bought, the item shows its selected mark and hides its price field.
            Assert.True(skin1.transform.Find("SELECTED2").gameObject.activeSelf);
            Assert.False(skin1.transform.Find("Price_Field").gameObject.activeSelf);
        }

        /// <summary>Reopening the wardrobe before its closing has switched the panels off keeps them on.</summary>
        [Fact]
        public void ReopeningTheWardrobeQuicklyKeepsItsPanelsOn()
        {
            Registry.tutorialState = 0;
            DressUpCategoriesRemake dressUp = DressUp();
            OpenSkinItem1(dressUp);
            // The wardrobe is closed and then reopened after 0.5 s, before the close has finished.
            dressUp.Enable(false);
            EngineHost.RunFor(0.5f);
            dressUp.Enable(true);
            // Waiting twice the slide-out time gives any leftover close step time to run before
            // the panels are checked.
            EngineHost.RunFor(dressUp.slideOutTime * 2f);

            NoErrors();
            foreach (string panel in new[] { "DressUpCategories", "ScrollRect", "DressUpBackground" })
                Assert.True(GameObject.Find("Canvas").transform.Find(panel).gameObject.activeSelf, panel);
        }

        [Fact]
        public void AVideoItemIsPutOnOnlyAfterItsOwnRewardedVideo()
        {
            Registry.tutorialState = 0;
            Registry.totalStrawberies = 80;
            // The item's price is "v0", so it is paid for with a rewarded video.
            Settings.gameData["Shop_Category_5_Item_1"] = "v0";
            // The ad is marked ready before Psdk() runs.
            PsdkStandIn.RewardedAdReady = true;
            Psdk();
            Button item = OpenSkinItem1(DressUp()).GetComponent<Button>();
            // The first video is set not to reward, and after 5 s nothing has been saved for pony
            // 0.
            PsdkStandIn.RewardedAdRewards = false;
            Click(item);
            EngineHost.RunFor(5f);
            NoErrors();
            Assert.False(PlayerPrefs.HasKey("Pony_0_Category_5"));

            // With the reward on, the second video saves the item, and berries stay at 80, so the
            // video replaced payment.
            PsdkStandIn.RewardedAdRewards = true;
            Click(item);
            EngineHost.RunFor(5f);
            NoErrors();
            Assert.Equal("SELECTED_1_OWNED_1_1", PlayerPrefs.GetString("Pony_0_Category_5"));
            Assert.Equal(80, Registry.totalStrawberies);
        }
    }
}

namespace Game.Tests
{
    /// <summary>The daily wheel spins free once a day, then for gems (or a video); its prize is credited.</summary>
    public class RewardsSpinTests : RewardsTest
    {
        internal static SpinUIController Wheel(GameObject cards = null)
        {
            // Psdk, the rate page and the dress-up scene are built first. The wheel reuses the
            // dress-up's Canvas and berries label. That label also becomes the store's berries
            // counter button and, through its MenuElementController, the circle's counter.
            Psdk();
            RewardsRateTests.RatePage();
            RewardsDressUpTests.DressUp();
            Transform canvas = GameObject.Find("Canvas").transform;
            Text berries = GameObject.Find("strawberies-lbl").GetComponent<Text>();
            GameObject panel = Child(canvas, "daily-spin-panel");
            // The panel gets two TweenScale in order. The spin button's ad image becomes the
            // shop's video mark, and the gems price counter starts hidden.
            With(panel, typeof(TweenScale), typeof(TweenScale));
            GameObject adImg = Child(panel.transform, "spin-btn/ad-img");
            Ui<Text>(panel.transform, "spin-btn-gems-counter/txt-spin-gems-price");
            Child(panel.transform, "spin-btn-gems-counter").SetActive(false);
            Ui<ParticleSystem>(panel.transform, "ParticlesExplosionUI");
            ShopScene shop = Place<ShopScene>("Scene Control");
            shop.videoAdMark = adImg;
            shop.dailySpinBtnMark = Child(canvas, "daily-spin-btn/mark");

            // SpinUIController is built with every field set before it wakes. The cards container
            // is the given object, or a new "Cards" under Canvas when none is passed. Either way
            // it gains two TweenScale and a "Images" ScrollRect.
            SpinUIController ui = Build<SpinUIController>("CanvasSpin", s =>
            {
                s.blackBg = Ui<Image>("black-bg");
                s.spinCircleCanvas = panel;
                s.storeBtn = Ui<Button>("store-btn");
                s.strawberriesCounterBtn = berries.gameObject.AddComponent<Button>();
                s.gemsBtn = With(new GameObject("gems-btn"), typeof(RectTransform), typeof(Button)).GetComponent<Button>();
                s.dailySpinBtn = Ui<Button>(canvas, "daily-spin-btn");
                s.soundToggleBtn = With(Child(canvas, "sound-btn/soundOn").transform.parent.gameObject, typeof(Image), typeof(Button)).GetComponent<Button>();
                Child(s.soundToggleBtn.transform, "soundOff");
                s.albumCoverPage = With(new GameObject("album-cover"), typeof(TweenRotation), typeof(TweenRotation));
                s.cardsContainer = With(cards ?? Child(canvas, "Cards"), typeof(TweenScale), typeof(TweenScale));
                Ui<ScrollRect>(s.cardsContainer.transform, "Images");
                s.helperAlbumOutOfScreen = Ui<RectTransform>(canvas, "album-out-screen");
                s.collectionCardsBtn = Child(canvas, "cards-btn/mark-new-card").transform.parent;
                s.berriesCounterHolder = Child(canvas, "berries-holder").transform;
                s.flyingStrawberriesContainer = Child(canvas, "flying-strawberries-container");
                s.selectSceneUICntr = Build<SelectSceneUI>("SelectSceneUI", u =>
                {
                    u.verticalElementsToSlide = new RectTransform[0];
                    u.horizontalElementsToSlide = new RectTransform[0];
                });
            });
            // The circle is added to the active panel, so it wakes before these fields are
            // assigned. Its references are set afterwards, and the controller and the circle are
            // then linked in both directions through spinCntr.
            ShopSpinCircle circle = Ui<ShopSpinCircle>(panel.transform, "circle");
            circle.flyStrawberries = Child(canvas, "flying-strawberries-container/berries");
            circle.flyGems = Child(canvas, "flying-strawberries-container/gems");
            circle.closeButton = Ui<Button>("close-btn");
            circle.strawberiesCounter = berries.GetComponent<MenuElementController>();
            circle.spinCntr = ui;
            circle.shopScene = shop;
            circle.spinBtnAnimator = Ui<Animator>(panel.transform, "spin-btn");
            circle.megaPrizeText = Ui<Text>("mega");
            circle.diamondsPrizeText = Ui<Text>("diamonds");
            circle.dressupItem = Ui<Image>("dressup-item");
            circle.circleLight = new Image[0];
            circle.activeWinLight = new Image[0];
            circle.celebrationEffects = new GameObject("celebration");
            ui.spinCntr = circle;
            // The panel is switched off only after the circle is set up inside it.
            panel.SetActive(false);
            return ui;
        }

        /// <summary>On the map, the player opens the wheel (the daily spin button); its only prize is 100 berries.</summary>
        private static SpinUIController OpenWheel()
        {
            // The player starts with 10 berries and 30 gems. Giving the 100-berry prize a
            // probability of "1" makes it the only prize the wheel can land on.
            Registry.tutorialState = 0;
            Registry.totalStrawberies = 10;
            Registry.totalGems = 30;
            Settings.gameData["dailySpinProbability_Strawberies_100"] = "1";
            EngineHost.LoadLevel("select");
            SpinUIController wheel = Wheel();
            // Two frames let start-up run before the wheel window is shown, and two more before it
            // is used.
            EngineHost.Frames(2);
            wheel.ToggleSpinWindowVisibility(true);
            EngineHost.Frames(2);
            return wheel;
        }

        static void LastSpin(int daysAgo)
        {
            // Stores the date of the last spin as year, month and day, counted back from the local
            // clock. With daysAgo 0 it is today.
            System.DateTime spun = System.DateTime.Now.AddDays(-daysAgo);
            PlayerPrefs.SetInt("cons_last_time_year", spun.Year);
            PlayerPrefs.SetInt("cons_last_time_month", spun.Month);
            PlayerPrefs.SetInt("cons_last_time_day", spun.Day);
        }

        [Fact]
        public void FreeSpinOnceADayThenASpinForGemsEachCreditsItsPrize()
        {
            SpinUIController wheel = OpenWheel();
            // With no last spin stored, bonusDay starts at 1, which is the free spin.
            Assert.Equal(1, ShopScene.bonusDay);

            wheel.SpinLotteryCircle();
            EngineHost.RunFor(15f);
            NoErrors();
            // The free spin adds 100 berries, 10 to 110. Afterwards bonusDay is 0 and the coin
            // manager's day is 0.
            Assert.Equal(110, Registry.totalStrawberies);
            Assert.Equal("110", GameObject.Find("strawberies-lbl").GetComponent<Text>().text);
            Assert.Equal(0, ShopScene.bonusDay);
            Assert.Equal(0, CoinManager.GetInstance().GetDay());

            wheel.SpinLotteryCircle();
            EngineHost.RunFor(15f);
            // The second spin takes 25 gems (30 to 5) and leaves berries at 110 when checked.
            Assert.Equal(110, Registry.totalStrawberies);
            Assert.Equal(5, Registry.totalGems);
            Assert.Equal("5", GameObject.Find("gems-lbl").GetComponent<Text>().text);

            wheel.SpinLotteryCircle();
            EngineHost.RunFor(15f);
            // After the third call berries reach 210 (110 + 100) and gems stay at 5.
            Assert.Equal(210, Registry.totalStrawberies);
            Assert.Equal(5, Registry.totalGems);
            NoErrors();
        }

        [Theory]
        [InlineData(0, 0)]
        [InlineData(1, 2)]
        [InlineData(3, 1)]
        public void TheWheelIsFreeAgainOnTheNextDayAndTheStreakRestartsAfterAMissedDay(int daysSinceSpin, int bonusDay)
        {
            LastSpin(daysSinceSpin);
            // The last bonus day is stored as 1 in every row.
            PlayerPrefs.SetInt("cons_last_day", 1);
            Registry.tutorialState = 0;
            EngineHost.LoadLevel("select");
            Place<ShopScene>("Scene Control");
            // Rows: 0 days since the spin gives 0, meaning already spun today. 1 day gives 2,
            // meaning the streak moves on from 1. 3 days gives 1, meaning the streak starts over.
            Assert.Equal(bonusDay, ShopScene.bonusDay);
        }

        [Fact]
        public void AfterTheFreeSpinAWatchedVideoUnlocksASpin()
        {
            // The free spin is already used today and a video is ready, so bonusDay starts at 0.
            LastSpin(0);
            PsdkStandIn.RewardedAdReady = true;
            SpinUIController wheel = OpenWheel();
            Assert.Equal(0, ShopScene.bonusDay);

            // The first call pays nothing after 1 s and sets bonusDay to -1, which is the
            // video-unlocked spin.
            wheel.SpinLotteryCircle();
            EngineHost.RunFor(1f);
            Assert.Equal(10, Registry.totalStrawberies);
            Assert.Equal(-1, ShopScene.bonusDay);
            wheel.SpinLotteryCircle();
            EngineHost.RunFor(15f);
            // The video spin gives 100 berries (10 to 110) and takes no gems.
            Assert.Equal(110, Registry.totalStrawberies);
            Assert.Equal(30, Registry.totalGems);
            NoErrors();
        }

        /// <summary>After a spin, a video for the next spin is handled once.</summary>
        [Fact]
        public void AVideoAfterASpinIsHandledOnce()
        {
            PsdkStandIn.RewardedAdReady = true;
            SpinUIController wheel = OpenWheel();
            // The free spin runs first. Then, with a video ready, the next call is checked after 1
            // s for exactly one Video_Completed_Watch analytics event.
            wheel.SpinLotteryCircle();
            EngineHost.RunFor(15f);

            wheel.SpinLotteryCircle();
            EngineHost.RunFor(1f);
            Assert.Single(PsdkStandIn.AnalyticsEvents, e => e.Name == "Video_Completed_Watch");
        }
    }
}

namespace Game.Tests
{
    /// <summary>A won card comes out of its envelope and is dragged into its album slot, where it stays.</summary>
    public class RewardsCardAlbumTests : RewardsTest
    {
        /// <summary>The select scene's album (Canvas/Cards): 30 slots over 5 pages, the held-card stack, page buttons.</summary>
        private static CardAlbum Album(out GameObject cards)
        {
            // A fresh "Canvas" is created here, so a later DressUp call, through Wheel, finds and
            // reuses it.
            Transform canvas = new GameObject("Canvas").transform;
            cards = Child(canvas, "Cards");
            // Cards stays inactive, so the CardAlbum added at 728 does not wake until the test
            // activates Cards, after the album's spinUICntr has been set.
            cards.SetActive(false);
            With(cards, typeof(RectTransform));
            Transform t = cards.transform;
            With(Child(t, "Images"), typeof(RectTransform), typeof(EventTrigger));
            Ui<RectTransform>(t, "Images/Parent");
            // "Image" is the slot template, holding Icon, Empty (a button), and hidden Background,
            // ParticlesExplosion2 and Selected children. The template itself is switched off. The
            // test later finds "Image4" under the same parent.
            GameObject slot = With(Child(t, "Images/Parent/Image"), typeof(RectTransform), typeof(Image));
            With(Child(slot.transform, "Icon"), typeof(RectTransform), typeof(Image));
            With(Child(slot.transform, "Empty"), typeof(Image), typeof(Button));
            foreach (string part in new[] { "Background", "ParticlesExplosion2", "Selected" }) Child(slot.transform, part).SetActive(false);
            slot.SetActive(false);
            // HoldingCard's first child is Icon and its second is "drag", so the test's
            // GetChild(1) reaches the drag trigger.
            GameObject holding = With(Child(t, "HoldingCard"), typeof(RectTransform));
            With(Child(holding.transform, "Icon"), typeof(RectTransform), typeof(Image));
            Ui<EventTrigger>(holding.transform, "drag");
            foreach (string b in new[] { "Exit", "Pages/NextPage", "Pages/PrevPage" }) Child(t, b).AddComponent<Button>();
            for (int i = 0; i < 5; i++) Child(t, "Pages/Page" + i + "/Page" + i).transform.parent.gameObject.AddComponent<Button>();
            Ui<Image>(t, "Color");
            Child(t, "GameObject/ParticlesExplosion2").SetActive(false);
            CardAlbum album = cards.AddComponent<CardAlbum>();
            // Five colours for the album.
            album.m_Colors = new[] { Color.red, Color.green, Color.blue, Color.yellow, Color.white };
            album.holdingCardDestinationPst = Ui<RectTransform>(t, "card-destination");
            // The held card's destination point is set at (300, -200, 0).
            album.holdingCardDestinationPst.position = new Vector3(300, -200, 0);
            With(Child(canvas, "CameraUI"), typeof(Camera), typeof(CameraUIResize));
            return album;
        }

        /// <summary>The envelope popup that shows a won card (kept across loads).</summary>
        private static CardOpening Envelope(CardAlbum album)
        {
            // CardOpening is placed and pointed at the album. Its Mail holds the envelope, with an
            // Animation and EnvelopeShrink, and the card sprite. The CameraUI root starts off.
            CardOpening opening = Place<CardOpening>("CanvasCards");
            opening.cardsContainer = album;
            Transform mail = With(Child(opening.transform, "CameraUI/Mail"), typeof(TweenScale), typeof(TweenRotation), typeof(TweenRotation)).transform;
            With(Child(mail, "Envelope"), typeof(Animation), typeof(EnvelopeShrink));
            Ui<SpriteRenderer>(mail, "CardSprite/Sprite/Sprite");
            With(mail.Find("CardSprite").gameObject, typeof(TweenScale), typeof(TweenScale));
            Ui<Text>(opening.transform, "CameraUI/Text");
            Child(opening.transform, "CameraUI").SetActive(false);
            return opening;
        }

        private static void Tap()
        {
            // The press and the release fall in separate frames, so code that polls mouse input
            // sees each one.
            EngineHost.MouseDown(0, new Vector3(10, 10, 0));
            EngineHost.Frame();
            EngineHost.MouseUp(0);
            EngineHost.Frame();
        }

        /// <summary>An opened envelope tapped open, then tapped away once its card shows.</summary>
        private static void TapThroughTheEnvelope()
        {
            // Waits 1 s, taps to open the envelope, waits 2 s for the card, taps it away, then
            // waits 3 s for the move to the album.
            EngineHost.RunFor(1f);
            Tap();
            EngineHost.RunFor(2f);
            Tap();
            EngineHost.RunFor(3f);
        }

        [Fact]
        public void WonCardIsDraggedFromTheEnvelopeIntoItsSlot()
        {
            Registry.tutorialState = 0;
            Registry.tutorialStateAlbum = 0;
            EngineHost.LoadLevel("select");
            GameObject cards;
            CardAlbum album = Album(out cards);
            SpinUIController ui = RewardsSpinTests.Wheel(cards);
            // The album's spinUICntr is set before Cards is activated, so the album wakes with it.
            album.spinUICntr = ui;
            cards.SetActive(true);
            CardOpening opening = Envelope(album);
            EngineHost.Frames(2);
            // Two frames later the album has hidden its Cards object again.
            Assert.False(cards.activeSelf);

            opening.OpenCard(4);
            TapThroughTheEnvelope();
            NoErrors();
            Assert.False(opening.m_CardCanvas.activeSelf);
            Assert.True(cards.activeSelf);
            // Card 4 becomes held card 0, the envelope canvas closes and the album opens.
            Assert.Equal(4, PlayerPrefs.GetInt("TempCard_00"));

            // The held card is a clone of the HoldingCard template.
            Transform held = cards.transform.Find("HoldingCard(Clone)");
            EventTrigger drag = held.GetChild(1).GetComponent<EventTrigger>();
            Camera cam = UnityEngine.Object.FindObjectOfType<CameraUIResize>().GetComponent<Camera>();
            Transform slot = cards.transform.Find("Images/Parent/Image4");
            // Mouse positions are screen points of the held card and of slot Image4, projected
            // through the UI camera. The drag then steers the card onto the slot over 30 frames.
            EngineHost.SetMousePosition(cam.WorldToScreenPoint(held.position));
            drag.OnBeginDrag(null);
            for (int i = 0; i < 30; i++)
            {
                EngineHost.SetMousePosition(cam.WorldToScreenPoint(slot.position));
                drag.OnDrag(null);
                EngineHost.Frame();
            }
            drag.OnEndDrag(null);
            EngineHost.RunFor(2f);

            NoErrors();
            // Card 4 lands in slot 4, the held entry is removed and the slot shows its Background
            // in place of Empty.
            Assert.Equal(4, PlayerPrefs.GetInt("CardSlot_04"));
            Assert.False(PlayerPrefs.HasKey("TempCard_00"));
            Assert.True(slot.Find("Background").gameObject.activeSelf);
            Assert.False(slot.Find("Empty").gameObject.activeSelf);
            // Unity's == null is true for destroyed objects, so this proves the held clone was
            // destroyed.
            Assert.True(held == null);
        }

        [Fact]
        public void ACardAlreadyInTheAlbumIsNotWonAgain()
        {
            // Puts card 4 in slot 4 before the envelope exists.
            CardSaving.GetInstance().SetCardID(4, 4);
            CardOpening opening = Envelope(Album(out _));
            Place<Sounds>("Sounds");
            EngineHost.Frames(2);

            // Opening card 4 again shows no envelope and stores no held card.
            opening.OpenCard(4);
            EngineHost.Frame();
            Assert.False(opening.m_CardCanvas.activeSelf);
            Assert.False(PlayerPrefs.HasKey("TempCard_00"));
            opening.OpenCard(5);
            // A card not yet owned, 5, opens normally and becomes held card 0.
            Assert.True(opening.m_CardCanvas.activeSelf);
            Assert.Equal(5, PlayerPrefs.GetInt("TempCard_00"));
        }

        /// <summary>A card opened without the album (a chest's) leaves a later card, or a level's envelope card, to open the level's album.</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ACardOpenedWithoutTheAlbumLeavesTheNextToOpenIt(bool afterLevel)
        {
            CardOpening opening = Envelope(Album(out _));
            Place<Sounds>("Sounds");
            EngineHost.Frames(2);
            // Passing true as the second argument opens card 4 with the album left closed.
            opening.OpenCard(4, true);
            TapThroughTheEnvelope();

            // After loading a level, a disabled "CanvasCardAlbumInLevels" with an inactive "Cards"
            // child is built. This level album is what the next card must open.
            EngineHost.LoadLevel("05lvl_pony");
            GameObject inLevels = new GameObject("CanvasCardAlbumInLevels");
            Canvas canvas = inLevels.AddComponent<Canvas>();
            canvas.enabled = false;
            Child(inLevels.transform, "Cards").SetActive(false);
            // One row opens the after-level envelope "card_6", the other opens card 5 directly.
            // Both go through the same taps.
            if (afterLevel) opening.OpenEnvelopeAfterLvl("card_6"); else opening.OpenCard(5);
            TapThroughTheEnvelope();

            // In both rows the level album's canvas ends up enabled and its Cards object active.
            Assert.True(canvas.enabled);
            Assert.True(inLevels.transform.Find("Cards").gameObject.activeSelf);
        }
    }
}
