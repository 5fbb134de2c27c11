/*
 * Builds the older game's map, unlock, store, daily-bonus and character scenes out of plain
 * GameObjects, then plays them as a player would and checks PlayerPrefs, loaded levels and popup
 * state. OldMenuTest holds the builders. Each one makes objects named as the scripts look them up,
 * fills serialized fields through Build before the script goes live, and adds the VCButtonBase
 * buttons that Tap presses by name. A test sets its PlayerPrefs or flags first and then builds the
 * scene. It lets a few frames pass before tapping, then runs on long enough for the press, its
 * release and any load to finish.
 */
using System;
using TabTale.Plugins.PSDK;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Scene building for the older game's menus (map, select): objects named as the scripts look them up.</summary>
    public abstract class OldMenuTest : GameTest
    {
        /// <summary>
        /// The menu's scene control gets these as its scenes. The map tests expect lvl02 to load
        /// "sachta" and lvl03 to load "miskas", the entries at index 1 and 2.
        /// </summary>
        protected static readonly string[] Scenes = { "miestas", "sachta", "miskas", "reklama", "fabrikas" };

        /// <summary>A script on a new object whose fields are filled before it goes live, as a scene's serialized fields are.</summary>
        protected static T Build<T>(string name, Action<T> fill = null, params Type[] before) where T : Component
        {
            GameObject go = new GameObject(name);
            // The object is inactive before any script is added, so fill runs while it is not
            // live. The types in before are added first, so they are already on the object when T
            // is added.
            go.SetActive(false);
            foreach (Type t in before) go.AddComponent(t);
            T script = go.AddComponent<T>();
            if (fill != null) fill(script);
            // Activation comes last, so the script goes live with its fields already set.
            go.SetActive(true);
            return script;
        }

        protected static GameObject Obj(string name, GameObject parent = null)
        {
            GameObject go = new GameObject(name);
            // With a parent the object sits under it, which lets a path such as "lvl03/lock" find
            // it later.
            if (parent != null) go.transform.parent = parent.transform;
            return go;
        }

        protected static VCButtonBase Button(string name, GameObject parent = null)
        {
            // The VCButtonBase constructor registers the button, and vcName stays empty, so Tap
            // finds it by this object's name.
            return Obj(name, parent).AddComponent<VCButtonBase>();
        }

        /// <summary>The map scene: its scene control (MenuScene) and the Map (GameMap) with level buttons lvl01..</summary>
        protected static GameMap MapScene(int levels)
        {
            // Build adds the AudioSource before MenuScene, and fill gives MenuScene the Scenes
            // list.
            Build<MenuScene>("Scene Control (menu)", m => m.scenes = Scenes, typeof(AudioSource));
            return Build<GameMap>("Map", map =>
            {
                map.mapContainer = Obj("Map Container");
                map.mapBG = Obj("MapBG");
                map.player = Obj("player");
                map.startObj = Obj("start");
                map.startObj.AddComponent<UIPanel>();
                map.levelButtons = new GameObject[levels];
                for (int i = 0; i < levels; i++)
                {
                    // Buttons are named lvl01, lvl02 and so on under MapBG. For example, i = 2
                    // gives lvl03 at local position (200, 100, 0).
                    GameObject lvl = Button("lvl0" + (i + 1), map.mapBG).gameObject;
                    lvl.transform.localPosition = new Vector3(100 * i, 50 * i, 0);
                    // Each level gets a "lock" child with a UISprite. The tests read its alpha: 1
                    // when the lock shows, 0 when it is hidden.
                    Obj("lock", lvl).AddComponent<UISprite>();
                    map.levelButtons[i] = lvl;
                }
            });
        }

        /// <summary>The map's unlock/store popup (UnlockUI with its button layout).</summary>
        protected static UnlockUI UnlockPopup()
        {
            // The popup's anchor and its two unlock buttons exist before UnlockUI goes live, and
            // Build adds StoreButtonsUI ahead of it.
            Obj("Unlock (C)").AddComponent<UIAnchor>();
            Button("UnlockWithStrawberriesBtn");
            Button("UnlockWithMoneyBtn");
            return Build<UnlockUI>("UnlockUI", null, typeof(StoreButtonsUI));
        }

        /// <summary>The choose-character popup of the map (ChooseUI) with the buy dialog (DialogUI) beside it.</summary>
        protected static ChooseUI ChoosePopup()
        {
            GameObject dialog = Obj("Dialog (C)");
            // The dialog's three buttons get BoxColliders under "Dialog (C)", which DialogUI then
            // takes as its panel. The label is a separate top-level object that the tests find as
            // "dialog-lbl".
            foreach (string b in new[] { "CancelB", "BuyB", "OkB" }) Obj(b, dialog).AddComponent<BoxCollider>();
            Obj("dialog-lbl").AddComponent<UILabel>();
            Button("DialogOkB");
            Build<DialogUI>("DialogUI", d => { d.dialogPanel = dialog; d.dialogPanel.AddComponent<UIAnchor>(); d.blackBg = Obj("dialog bg"); d.blackBg.AddComponent<UIPanel>(); });
            Button("Player2B");
            Button("Player4B");
            return Build<ChooseUI>("ChooseUI", c => { c.unlockPanel = Obj("Choose (C)"); c.unlockPanel.AddComponent<UIAnchor>(); c.blackBg = Obj("choose bg"); c.blackBg.AddComponent<UIPanel>(); });
        }

        /// <summary>The character scene ("select"): its scene control (PlayerScene) and the camera with the character switcher.</summary>
        protected static PlayerScene PlayerSceneControl()
        {
            GameObject cam = Obj("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            // The camera is tagged MainCamera and carries Swap before the scene control is built.
            cam.AddComponent<Swap>();
            return Build<PlayerScene>("Scene Control (player)", null, typeof(AudioSource));
        }

        protected static void Tap(string button)
        {
            // GetInstance gives null for an unknown name, so Tap then throws. The press begins on
            // the next frame and ends on the one after, so at least two frames must run before any
            // effect can show.
            VCButtonBase.GetInstance(button).Tap();
        }
    }

    public class OldMenuMapTests : OldMenuTest
    {
        [Fact]
        public void LevelButtonOnTheMapLoadsItsScene()
        {
            PlayerPrefs.SetInt("level_1", 0); // level 2 reached, no stars yet
            MapScene(3);
            // Two frames pass before the tap so the map and its buttons have started.
            EngineHost.Frames(2);

            Tap("lvl02");
            // Five seconds cover the press, the release and the load that follows. lvl02 is the
            // second button, hence "sachta" and currentLevel 2.
            EngineHost.RunFor(5f);

            Assert.Equal(new[] { "sachta" }, EngineHost.LoadedLevels);
            Assert.Equal(2, Registry.currentLevel);
            Assert.Empty(EngineHost.Errors);
        }

        [Theory]
        [InlineData(0, true, false)]   // reached, locked: the unlock popup instead of the level
        [InlineData(1, false, true)]   // reached, unlocked: the level loads
        public void LockOfALevelFollowsLevelManager(int unlocked, bool lockShown, bool loads)
        {
            // Index 2 of these keys belongs to lvl03, the button tapped below.
            PlayerPrefs.SetInt("level_2", 0);
            PlayerPrefs.SetInt("unlocked_2", unlocked);
            MapScene(3);
            UnlockPopup();
            EngineHost.Frames(2);
            // The alpha is checked before any tap, so the map must have set the lock from the
            // stored values on its own.
            Assert.Equal(lockShown ? 1f : 0f, GameObject.Find("lvl03/lock").GetComponent<UISprite>().alpha);

            Tap("lvl03");
            EngineHost.RunFor(5f);

            // When locked, nothing may load; the unlock popup takes the level's place.
            Assert.Equal(loads ? new[] { "miskas" } : new string[0], EngineHost.LoadedLevels);
            Assert.Equal(!loads, Settings.activePopups.Contains("unlock"));
        }

        [Fact]
        public void LevelNotReachedOpensTheStore()
        {
            MapScene(3);
            UnlockPopup();
            EngineHost.Frames(2);

            Tap("lvl03");
            EngineHost.RunFor(3f);

            Assert.Empty(EngineHost.LoadedLevels);
            Assert.Contains("store", Settings.activePopups);
            // These tests read a zero relativeOffset on a popup's UIAnchor as the popup brought on
            // screen.
            Assert.Equal(Vector2.zero, GameObject.Find("Unlock (C)").GetComponent<UIAnchor>().relativeOffset);
        }
    }

    public class OldMenuMapMoveTests : OldMenuTest
    {
        [Fact]
        public void MinigameButtonLoadsTheMinigame()
        {
            MapScene(1);
            Button("MinigameB");
            EngineHost.Frames(2);

            Tap("MinigameB");
            EngineHost.RunFor(4f);

            Assert.Equal(new[] { "minigame01" }, EngineHost.LoadedLevels);
        }

        [Theory]
        [InlineData(typeof(GameMap))]
        [InlineData(typeof(MainUI))]
        public void MoreButtonShowsTheMoreAppsShelf(Type ui)
        {
            // The more-apps shelf is made ready and the PSDKSetup object is present. From either
            // the map or MainUI, the shelf must be shown once, under "moreApps".
            PsdkStandIn.MoreAppsReady = true;
            Psdk();
            if (ui == typeof(GameMap)) MapScene(1); else Build<MainUI>("MainUI");
            Button("MoreB");
            EngineHost.Frames(3);

            Tap("MoreB");
            EngineHost.Frames(3);

            Assert.Equal(new[] { "moreApps" }, PsdkStandIn.ShownLocations);
        }

        [Fact]
        public void DraggingMovesTheMap()
        {
            GameMap map = MapScene(1);
            Place<MapDrag>("MapDrag");
            EngineHost.RunFor(1.5f);
            float before = map.mapBG.transform.localPosition.y;

            // The finger moves up 60 pixels a frame, from y 100 to 220, 120 pixels in all. The map
            // background must follow by more than 100 of them.
            EngineHost.TouchBegin(0, new Vector2(300, 100));
            EngineHost.Frame();
            EngineHost.TouchMove(0, new Vector2(300, 160));
            EngineHost.Frame();
            EngineHost.TouchMove(0, new Vector2(300, 220));
            EngineHost.Frames(5);

            Assert.True(map.mapBG.transform.localPosition.y > before + 100);
            EngineHost.TouchEnd(0);
            EngineHost.Frame();
            Assert.True(MapSettings.dragDistance >= MapSettings.minDragDistance); // a drag, not a tap on a level
        }

        /// <summary>A tap without movement, even after a flicked drag, leaves the map where it was.</summary>
        [Fact]
        public void ATapAfterADragLeavesTheMapWhereItWas()
        {
            GameMap map = MapScene(1);
            Place<MapDrag>("MapDrag");
            EngineHost.RunFor(1.5f);
            EngineHost.TouchBegin(0, new Vector2(300, 100));
            EngineHost.Frame();
            EngineHost.TouchMove(0, new Vector2(300, 160));
            EngineHost.Frame();
            EngineHost.TouchEnd(0);
            EngineHost.RunFor(2f);              // the flick's tween ends
            Vector3 before = map.mapBG.transform.localPosition;

            // A second touch far from the first, lifted without moving, is a tap. The two seconds
            // after it let any motion settle before positions are compared.
            EngineHost.TouchBegin(0, new Vector2(500, 300));
            EngineHost.Frame();
            EngineHost.TouchEnd(0);
            EngineHost.RunFor(2f);

            Assert.Equal(before, map.mapBG.transform.localPosition);
        }

        /// <summary>A button held (which stops dragging) and let go off itself gives the map back to dragging.</summary>
        [Theory]
        [InlineData("Choose", typeof(GameMap))]
        [InlineData("MinigameB", typeof(GameMap))]
        [InlineData("StrawberriesB", typeof(GameMap))]
        [InlineData("MoreB", typeof(MainUI))]
        public void AButtonLetGoOffItselfLeavesTheMapDraggable(string button, Type ui)
        {
            if (ui == typeof(GameMap)) MapScene(1); else Build<MainUI>("MainUI");
            VCButtonBase pressed = Button(button);
            EngineHost.Frames(2);

            // Holding the press for two frames must already stop map dragging.
            pressed.Press();
            EngineHost.Frames(2);
            Assert.False(Settings.allowDragMap);
            // Release(false) lifts the finger off the button. The test asks only that dragging
            // comes back within half a second.
            pressed.Release(false);
            EngineHost.RunFor(0.5f);

            Assert.True(Settings.allowDragMap);
        }
    }

    public class OldMenuUnlockTests : OldMenuTest
    {
        /// <summary>The map with level 3 reached but locked; its button opens the unlock popup.</summary>
        static void OpenUnlockPopup()
        {
            PlayerPrefs.SetInt("level_2", 0);
            MapScene(3);
            UnlockPopup();
            EngineHost.Frames(2);
            Tap("lvl03");
            // Two seconds after the tap leave the unlock popup open for the caller's next tap.
            EngineHost.RunFor(2f);
        }

        [Theory]
        [InlineData(50, 30, 1)]
        [InlineData(10, 10, 0)]  // not enough coins: the level stays locked
        public void LockedLevelIsUnlockedWithCoinsAndLoads(int coins, int left, int unlocked)
        {
            // Coins are set before the scene is built. The first case spends 20 (50 to 30) and
            // loads the level; the second keeps its 10 and loads nothing.
            PlayerPrefs.SetInt("coins", coins);
            OpenUnlockPopup();

            Tap("UnlockWithStrawberriesBtn");
            EngineHost.RunFor(4f);

            Assert.Equal(left, PlayerPrefs.GetInt("coins"));
            Assert.Equal(unlocked, PlayerPrefs.GetInt("unlocked_2"));
            Assert.Equal(unlocked == 1 ? new[] { "miskas" } : new string[0], EngineHost.LoadedLevels);
            Assert.Equal(unlocked == 0, Settings.activePopups.Contains("unlock"));
            Assert.Empty(EngineHost.Errors);
        }

        /// <summary>The store's answer, paid or not, ends the waiting that the purchase began.</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void FullVersionFromTheUnlockPopupIsGrantedOnlyWhenPaid(bool paid)
        {
            // Billing is told the outcome before the purchase. The bare "waiting-circle" object
            // must end up inactive whether or not the player paid.
            Billing.AppStore.PayForTests(paid);
            GameObject circle = new GameObject("waiting-circle");
            OpenUnlockPopup();

            Tap("UnlockWithMoneyBtn");
            EngineHost.Frames(3);

            // Paid: allUnlocked and unlocked_2 become 1, lvl03's lock drops to alpha 0, and the
            // popup closes. Not paid: all of these stay as they were and the popup stays open.
            Assert.Equal(paid ? 1 : 0, PlayerPrefs.GetInt("allUnlocked", 0));
            Assert.Equal(paid ? 1 : 0, PlayerPrefs.GetInt("unlocked_2"));
            Assert.Equal(paid ? 0f : 1f, GameObject.Find("lvl03/lock").GetComponent<UISprite>().alpha);
            Assert.Equal(!paid, Settings.activePopups.Contains("unlock"));
            Assert.False(circle.activeSelf);
        }

        [Theory]
        [InlineData("UnlockWithVideoBtn", 1, 0)]
        [InlineData("StrawberriesWithVideoBtn", 0, 50)]
        public void VideoButtonsOfTheUnlockPopupGiveTheRewardedAdsReward(string button, int unlocked, int coins)
        {
            // A rewarded ad is ready and the network reachable, and the video button exists before
            // the popup is built. Each case must show exactly one ad.
            PsdkStandIn.RewardedAdReady = true;
            EngineHost.NetworkReachable = true;
            Button(button);
            OpenUnlockPopup();

            Tap(button);
            EngineHost.Frames(4);

            Assert.Equal(1, PsdkStandIn.RewardedAdsShown);
            Assert.Equal(unlocked, PlayerPrefs.GetInt("unlocked_2"));
            Assert.Equal(coins, PlayerPrefs.GetInt("coins"));
            Assert.False(Settings.popupActive);
        }

        [Theory]
        [InlineData("UnlockAllB", 0, 1)]
        [InlineData("ResetStarsB", 1, 0)]
        public void ResetPopupOfTheMapSetsTheLocks(string button, int before, int after)
        {
            PlayerPrefs.SetInt("level_2", 0);
            PlayerPrefs.SetInt("unlocked_2", before);
            MapScene(3);
            // ResetUI gets its panel before it goes live. Tapping ResetB must open the popup,
            // which is checked through popupActive before the second tap.
            Build<ResetUI>("ResetUI", r => { r.popupPanel = Obj("Reset (C)"); r.popupPanel.AddComponent<UIAnchor>(); });
            Button("ResetB");
            Button(button);
            EngineHost.Frames(2);
            Tap("ResetB");
            EngineHost.RunFor(1f);
            Assert.True(Settings.popupActive);

            Tap(button);
            EngineHost.Frames(3);

            Assert.Equal(after, PlayerPrefs.GetInt("unlocked_2"));
            // The lock's alpha follows unlocked_2: after = 1 gives alpha 0, and after = 0 gives
            // alpha 1.
            Assert.Equal(1 - after, GameObject.Find("lvl03/lock").GetComponent<UISprite>().alpha);
            Assert.False(Settings.popupActive);
        }

        [Fact]
        public void StoreScreenOpensItsBuyPanelAndClosesToTheMenu()
        {
            // The buy panel and the get button are bare objects, and their active state is all the
            // test reads.
            ReklamaScene store = Build<ReklamaScene>("Scene Control (reklama)", r => { r.buyPanel = Obj("buy panel"); r.getBtn = Obj("get"); });
            Button("Buy");
            Button("Close");
            EngineHost.Frames(2);

            Tap("Buy");
            EngineHost.Frames(2);
            Assert.True(store.buyPanel.activeSelf);
            Assert.False(store.getBtn.activeSelf);

            Tap("Close");
            EngineHost.RunFor(2f);
            Assert.Equal(new[] { "menu" }, EngineHost.LoadedLevels);
        }

        [Theory]
        [InlineData("BuyGame")]
        [InlineData("Restore")]
        public void StoreScreenGetsTheFullVersionAndTheSaveKeepsIt(string button)
        {
            // Only BuyGame is paid. For Restore the store already owns UNLOCK_ALL, so both paths
            // must grant the full version.
            Billing.AppStore.PayForTests(button == "BuyGame");
            if (button == "Restore") Billing.AppStore.OwnForTests(StoreService.GetProduct("UNLOCK_ALL"));
            Build<ReklamaScene>("Scene Control (reklama)");
            Button(button);
            EngineHost.Frames(2);

            Tap(button);
            EngineHost.Frames(3);
            // Both fields are set to "ne" before LoadData, so the "taip" read back must come from
            // the saved data.
            Registry.pilnas = Registry.nupirkta = "ne";
            SaveManager.LoadData();

            Assert.Equal("taip", Registry.pilnas);
            Assert.Equal("taip", Registry.nupirkta);
        }
    }

    public class OldMenuDailyTests : OldMenuTest
    {
        static DailyUI DailyPopup()
        {
            Button("CollectB");
            // CollectB exists before DailyUI goes live with its anchored panel.
            return Build<DailyUI>("DailyUI", d => { d.dailyPanel = Obj("Daily (C)"); d.dailyPanel.AddComponent<UIAnchor>(); });
        }

        /// <summary>The daily popup comes up and its bonus is collected.</summary>
        static DailyUI Collect()
        {
            DailyUI daily = DailyPopup();
            EngineHost.RunFor(3f);
            Tap("CollectB");
            EngineHost.Frames(3);
            return daily;
        }

        static void LastBonus(int day, int daysAgo)
        {
            // The date is stored as separate year, month and day keys. LastBonus(3, 1), for
            // example, records day 3 as collected yesterday.
            DateTime last = DateTime.Now.AddDays(-daysAgo);
            PlayerPrefs.SetInt("cons_last_day", day);
            PlayerPrefs.SetInt("cons_last_time_year", last.Year);
            PlayerPrefs.SetInt("cons_last_time_month", last.Month);
            PlayerPrefs.SetInt("cons_last_time_day", last.Day);
        }

        [Fact]
        public void FirstDayBonusIsCollected()
        {
            PlayerPrefs.SetInt("coins", 5);
            DailyUI daily = DailyPopup();
            // Three seconds let the popup come up, which the zero offset then confirms.
            EngineHost.RunFor(3f);
            Assert.Equal(Vector2.zero, daily.dailyPanel.GetComponent<UIAnchor>().relativeOffset);

            Tap("CollectB");
            EngineHost.Frames(3);

            Assert.Equal(5 + Settings.DAY_1_COINS, PlayerPrefs.GetInt("coins"));
            Assert.False(Settings.popupActive);
        }

        [Theory]
        [InlineData(3, 1, 100)] // the day after day 3: day 4
        [InlineData(6, 1, 500)] // the day after day 6: day 7
        [InlineData(3, 2, 10)]  // a day missed: back to day 1
        public void BonusFollowsTheDaysInARow(int lastDay, int daysAgo, int coins)
        {
            LastBonus(lastDay, daysAgo);
            Collect();

            Assert.Equal(coins, PlayerPrefs.GetInt("coins"));
        }

        [Fact]
        public void BonusIsPaidOnceADay()
        {
            Collect();
            // Loading "map" starts the scene anew while PlayerPrefs keep the day's collection. The
            // second Collect must pay nothing more and its popup must stay off screen.
            EngineHost.LoadLevel("map");
            DailyUI again = Collect();

            Assert.Equal(Settings.DAY_1_COINS, PlayerPrefs.GetInt("coins"));
            Assert.NotEqual(Vector2.zero, again.dailyPanel.GetComponent<UIAnchor>().relativeOffset);
        }

        [Fact]
        public void DayAfterTheFirstBonusPaysDayTwo()
        {
            Collect();
            // The stored date moves back one day while the day counter stays as collected, so the
            // next visit counts as the following day.
            LastBonus(PlayerPrefs.GetInt("cons_last_day"), 1); // a day passes
            EngineHost.LoadLevel("map");
            Collect();

            Assert.Equal(Settings.DAY_1_COINS + Settings.DAY_2_COINS, PlayerPrefs.GetInt("coins"));
        }
    }

    public class OldMenuChooseTests : OldMenuTest
    {
        [Fact]
        public void BoughtCharacterBecomesActive()
        {
            PlayerPrefs.SetInt("coins", 30);
            MapScene(1);
            // player1's sprite shows the active character. After Player2B is bought it must read
            // "avatar2", with last_active_player set to 2.
            Obj("player1").AddComponent<UISprite>();
            Button("Choose");
            ChooseUI choose = ChoosePopup();
            EngineHost.Frames(2);

            Tap("Choose");
            EngineHost.RunFor(1.5f);
            Assert.Equal(Vector2.zero, choose.unlockPanel.GetComponent<UIAnchor>().relativeOffset);
            Tap("Player2B");
            EngineHost.RunFor(1.5f);

            // The price paid is playerUnlockCount[1], and the unlock is stored under
            // player_unlocked_1.
            Assert.Equal(30 - Settings.playerUnlockCount[1], PlayerPrefs.GetInt("coins"));
            Assert.Equal(1, PlayerPrefs.GetInt("player_unlocked_1"));
            Assert.Equal(2, PlayerPrefs.GetInt("last_active_player"));
            Assert.Equal("avatar2", GameObject.Find("player1").GetComponent<UISprite>().spriteName);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void TooDearCharacterShowsTheDialogAndStaysLocked()
        {
            PlayerPrefs.SetInt("coins", 30);
            ChoosePopup();
            Button("Choose");
            EngineHost.Frames(2);

            // Player4B costs more than 30 coins, so the dialog opens and nothing is bought or
            // changed.
            Tap("Player4B");
            EngineHost.Frames(3);
            Assert.Equal("Not enough strawberries", GameObject.Find("dialog-lbl").GetComponent<UILabel>().text);
            Assert.True(Settings.dialogActive);

            Tap("DialogOkB");
            EngineHost.Frames(3);
            Assert.False(Settings.dialogActive);
            Assert.Equal(30, PlayerPrefs.GetInt("coins"));
            Assert.Equal(0, PlayerPrefs.GetInt("player_unlocked_3"));
            Assert.Equal(0, Registry.active_player_id);
        }

        /// <summary>Return confirms the character; with several in the scene, the shown one, not whichever updates last.</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CharacterPickedInTheSelectSceneIsActiveOnTheMap(bool several)
        {
            PlayerSceneControl();
            Place<SelectUI>("SelectUI");
            // When several is true, the active id starts at 1 and a second SelectPlayer with id 0
            // is added after kim. An id taken from whichever one updates last would give 0 instead
            // of 1.
            if (several) Registry.active_player_id = 1;
            Obj("kim").AddComponent<SelectPlayer>().id = 1;
            if (several) Obj("tom").AddComponent<SelectPlayer>().id = 0;
            EngineHost.Frames(2);

            // Return is held for one frame, then released.
            EngineHost.KeyDown(KeyCode.Return);
            EngineHost.Frame();
            EngineHost.KeyUp(KeyCode.Return);
            EngineHost.RunFor(3f);
            Assert.Equal(new[] { "map" }, EngineHost.LoadedLevels);
            // The choose popup is built after the load, as on the map, and the id must still be 1
            // there.
            ChoosePopup();
            EngineHost.Frames(2);

            Assert.Equal(1, Registry.active_player_id);
        }

        [Theory]
        [InlineData("PlayB", typeof(MainUI))]
        [InlineData("BackB", typeof(SelectUI))]
        public void SelectSceneButtonLeadsToTheMap(string button, Type ui)
        {
            PlayerSceneControl();
            // The object carries the UI type under test and is named after it.
            new GameObject(ui.Name).AddComponent(ui);
            Button(button);
            EngineHost.Frames(2);

            Tap(button);
            EngineHost.RunFor(3f);

            Assert.Equal(new[] { "map" }, EngineHost.LoadedLevels);
            // Arriving on the map from either button must leave map dragging allowed.
            Assert.True(Settings.allowDragMap);
        }
    }
}
