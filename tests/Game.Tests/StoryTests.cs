using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Scene building for the older game's story levels and fruit mini-game: the scene object (tagged Scene)
    /// with its *Scene class, save positions and debug keys, the main camera, the NGUI root with the HUD target and
    /// the control buttons, the bot (BotCtrl, tagged Player) and the Registry object that spawns the coins.</summary>
    public abstract class StoryTest : GameTest
    {
        protected GameObject scene;
        protected GameObject bot;
        protected Registry registry;
        protected UIControls hud;

        protected static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent != null ? parent.transform : null;
            return go;
        }

        protected static T Child<T>(GameObject parent, string name) where T : Component
        {
            return Child(parent, name).AddComponent<T>();
        }

        protected static GameObject Bot(GameObject parent, string name)
        {
            GameObject b = Child(parent, name);
            b.tag = "Player";
            b.AddComponent<Animator>();
            b.AddComponent<Rigidbody>();
            b.AddComponent<CapsuleCollider>();
            b.AddComponent<Inventory>();
            BotCtrl ctrl = b.AddComponent<BotCtrl>();
            ctrl.moveAxis = "X";
            ctrl.coinAudio = new AudioClip();
            // The player prefab carries both controllers (the bot first); a story level switches the pony's off.
            b.AddComponent<MovementController>().enabled = false;
            b.transform.position = new Vector3(-30, 0, -2.9f);
            return b;
        }

        /// <summary>A level whose scene object carries sceneType (and positions, when given); coin guides become
        /// coins; extra adds scene objects before the scene wakes. Runs two frames.</summary>
        protected Transform StoryLevel(Type sceneType, int coins, Action<GameObject> extra = null, Type positions = null)
        {
            EngineHost.LoadLevel(sceneType == typeof(MiniGame) ? "minigame01" : sceneType.Name.Replace("Scene", "").ToLower());
            scene = new GameObject("Scene");
            scene.SetActive(false);
            scene.tag = "Scene";
            scene.AddComponent<AudioSource>();
            scene.AddComponent(sceneType);
            if (positions != null)
                scene.AddComponent(positions);
            scene.AddComponent<SceneInput>();
            GameObject cam = Child(scene, "Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.AddComponent<CameraController>();
            Child<Sounds>(scene, "Sounds");
            GameObject ui = Child(Child(scene, "UI Root (2D)"), "Camera");
            ui.AddComponent<Camera>();
            Child(Child(Child(ui, "Anchor (TR)"), "Clock Panel"), "Sprite (diamond) new");
            foreach (string b in new[] { "Left", "Right", "A", "F", "Menu" })
                Child<VCButtonBase>(ui, b);

            bot = Bot(scene, "bot");
            GameObject coin = (GameObject)Resources.Load("coin");
            coin.AddComponent<SphereCollider>();
            coin.AddComponent<Coin>();
            GameObject guides = Child(scene, "Coins");
            for (int i = 0; i < coins; i++)
            {
                Child<CoinGuide>(guides, "guide" + i).gameObject.tag = "coin_guide";
            }
            registry = Child<Registry>(scene, "Registry");
            registry.players = new[] { bot, null, null };
            registry.coinPrefab = coin;
            GameObject controls = Child(scene, "Controls");
            controls.tag = "Controls";
            hud = controls.AddComponent<UIControls>();
            hud.loadingLine = Child<UISprite>(ui, "loading-line");
            if (extra != null) extra(scene);
            scene.SetActive(true);
            EngineHost.Frames(2);
            return scene.transform;
        }

        protected Collider BotCollider { get { return bot.GetComponent<Collider>(); } }

        protected BotCtrl Ctrl { get { return bot.GetComponent<BotCtrl>(); } }

        /// <summary>A key part lying in the level: picked up into the inventory of the player that touches it.</summary>
        protected static GameObject Key(GameObject parent, Vector3 at)
        {
            GameObject key = Child(parent, "key");
            key.tag = "Key";
            key.AddComponent<SphereCollider>();
            key.AddComponent<InventoryItem>();
            key.transform.position = at;
            return key;
        }
    }

    /// <summary>A story level: the bot runs on its axis, picks up coins and reaches the finish.</summary>
    public class StoryLevelTests : StoryTest
    {
        [Fact]
        public void TheBotRunsCollectsAndFinishesTheMine()
        {
            FinishTrigger finish = null;
            float finishedAt = -1;
            Action<float> onFinish = t => finishedAt = t;
            FinishTrigger.OnLevelFinish += onFinish;
            try
            {
                Transform level = StoryLevel(typeof(SachtaScene), 2, s =>
                {
                    finish = Child<FinishTrigger>(s, "finish");
                    finish.gameObject.AddComponent<BoxCollider>();
                }, typeof(PlayerPosInSachta));
                Assert.Equal(Registry.SACHTA_INDEX, Registry.sceneIndex);
                Assert.Equal(2, Registry.totalScore);

                VCButtonBase.GetInstance("Right").Press();
                EngineHost.Frames(30);
                // Full speed along +x after half a second of holding, facing the way it runs.
                Assert.Equal(3f, bot.rigidbody.velocity.x);
                Assert.Equal(90f, bot.transform.eulerAngles.y, 1);

                GameObject coin = level.Find("Coins").GetChild(0).gameObject;
                coin.SendMessage("OnTriggerEnter", BotCollider);
                EngineHost.Frames(40);
                Assert.Equal(1, Registry.score);
                Assert.True(coin == null);

                finish.gameObject.SendMessage("OnTriggerEnter", BotCollider);
                EngineHost.Frame();
                Assert.True(Registry.levelFinished);
                Assert.InRange(finishedAt, 2.3f, 2.5f);
                Assert.True(Ctrl.disabledControls);
                Assert.True(hud.hide);
                EngineHost.Frames(10);
                Assert.Equal(0f, bot.rigidbody.velocity.x);
                Assert.Empty(EngineHost.Errors);
            }
            finally
            {
                FinishTrigger.OnLevelFinish -= onFinish;
            }
        }

        /// <summary>A finish that asks for the key lets the bot through only with the key part in its inventory;
        /// a bot already holding three items leaves the key on its carrier.</summary>
        [Theory]
        [InlineData(true, 0)]
        [InlineData(false, 0)]
        [InlineData(true, 3)]
        public void AKeyFinishNeedsTheKeyInTheInventory(bool touched, int held)
        {
            FinishTrigger finish = null;
            GameObject key = null;
            StoryLevel(typeof(OlaScene), 0, s =>
            {
                GameObject carrier = Child(s, "carrier");
                carrier.AddComponent<Rigidbody>();
                carrier.AddComponent<MovableObj>();
                key = Key(carrier, new Vector3(5, 0, -2.9f));
                finish = Child<FinishTrigger>(s, "finish");
                finish.checkForKey = true;
                finish.keyPart = key;
            });
            for (int i = 0; i < held; i++)
                bot.GetComponent<Inventory>().AddItem(Child(scene, "card"));
            if (touched)
                key.SendMessage("OnTriggerEnter", BotCollider);
            EngineHost.Frame();
            bool keyPicked = touched && held < 3;
            Assert.Equal(keyPicked, key.transform.parent == bot.transform);
            Assert.True(key.activeInHierarchy);

            finish.gameObject.SendMessage("OnTriggerEnter", BotCollider);
            EngineHost.Frame();
            Assert.Equal(keyPicked, Registry.levelFinished);
            Assert.Equal(keyPicked, Ctrl.disabledControls);
        }

        /// <summary>Leaving a story level (the pause menu's Menu button) fades to black, then loads the map scene.</summary>
        [Theory]
        [InlineData(typeof(SachtaScene), 1)]
        [InlineData(typeof(MiskasScene), 2)]
        [InlineData(typeof(FabrikasScene), 4)]
        [InlineData(typeof(PelkeScene), 6)]
        [InlineData(typeof(OlaScene), 7)]
        [InlineData(typeof(NamasScene), 8)]
        [InlineData(typeof(SapnasScene), 9)]
        [InlineData(typeof(HrotorgScene), 10)]
        public void LeavingAStoryLevelFadesToBlackAndLoadsTheMap(Type sceneType, int index)
        {
            StoryLevel(sceneType, 1);
            Assert.Equal(index, Registry.sceneIndex);
            EngineHost.RunFor(3);

            VCButtonBase.GetInstance("Menu").Tap();
            EngineHost.RunFor(0.5f);
            Assert.DoesNotContain("select", EngineHost.LoadedLevels);
            EngineHost.RunFor(3);
            Assert.Equal("select", Application.loadedLevelName);
            Assert.Empty(EngineHost.Errors);
        }
    }

    /// <summary>Rules of a story level: the save positions, the commands run through ExecuteCommand (actions, doors, traps) and
    /// the coin a hit costs.</summary>
    public class StoryCommandTests : StoryTest
    {
        /// <summary>Debug keys: keypad plus/minus step through the level's save positions (wrapping), keypad 0 goes
        /// back to the spawn, keypad 1..9 pick a position.</summary>
        [Theory]
        [InlineData(new[] { KeyCode.KeypadPlus }, 1, -0.04111571f)]
        [InlineData(new[] { KeyCode.KeypadPlus, KeyCode.KeypadPlus }, 2, 34.47074f)]
        [InlineData(new[] { KeyCode.KeypadMinus }, 8, 249.8321f)]
        [InlineData(new[] { KeyCode.KeypadPlus, KeyCode.Keypad0 }, 0, -30f)]
        [InlineData(new[] { KeyCode.Keypad1, KeyCode.KeypadPlus }, 2, 34.47074f)]
        public void SaveKeysMoveTheBotToTheLevelsSavePositions(KeyCode[] keys, int slot, float x)
        {
            StoryLevel(typeof(SachtaScene), 0, null, typeof(PlayerPosInSachta));
            Assert.Equal(9, Registry.playerData.Count);
            bot.transform.position = new Vector3(10, 3, -2.9f);
            foreach (KeyCode k in keys)
            {
                EngineHost.KeyDown(k);
                EngineHost.Frame();
                EngineHost.KeyUp(k);
                EngineHost.Frame();
            }
            Assert.Equal(slot, Registry.activeSavePos);
            Assert.Equal(x, bot.transform.position.x, 3);
        }

        /// <summary>A one-shot action runs on the frame after its command and then switches itself off.</summary>
        [Theory]
        [InlineData(typeof(Action_Start_Intro))]
        [InlineData(typeof(Acton_Disabler))]
        [InlineData(typeof(Action_OlaPit_0))]
        [InlineData(typeof(Acton_Disable_Clone))]
        public void AnActionRunsOnceOnItsExecuteCommand(Type actionType)
        {
            BaseAction action = null;
            GameObject target = null;
            StoryLevel(typeof(OlaScene), 0, s =>
            {
                action = (BaseAction)Child(s, "action").AddComponent(actionType);
                target = Child(s, "box");
                if (action is Acton_Disabler disabler) disabler.obj2 = target;
                if (action is Action_OlaPit_0 pit) pit.box = target;
                if (action is Acton_Disable_Clone clone) clone.players[0] = target;
            });

            action.ExecuteCommand("Execute");
            Assert.True(action.gameObject.activeSelf);
            EngineHost.Frame();

            Assert.False(action.gameObject.activeSelf);
            if (action is Action_Start_Intro)
            {
                Assert.True(Registry.introIsPlaying);
                Assert.True(Ctrl.disabledControls);
                EngineHost.RunFor(1.2f);
                Assert.False(Ctrl.disabledControls);
            }
            else
            {
                Assert.False(target.activeSelf);
            }
        }

        /// <summary>A door (DOTween) or a geared lift (LeanTween) opens by its CommandData offset over the tween time,
        /// and Switch closes it again; a lift's gears turn only while it moves.</summary>
        [Theory]
        [InlineData(typeof(Door))]
        [InlineData(typeof(Motor))]
        public void ADoorOrLiftOpensAndSwitchesShut(Type type)
        {
            CallaNixObject door = null;
            Rotate[] gears = new Rotate[4];
            StoryLevel(typeof(FabrikasScene), 0, s =>
            {
                GameObject go = Child(s, "door");
                go.transform.position = new Vector3(10, 0, 0);
                CommandData data = go.AddComponent<CommandData>();
                data.position = new Vector3(0, 4, 0);
                data.tweenTime = 1f;
                for (int i = 0; i < 4; i++)
                {
                    gears[i] = Child<Rotate>(go, "gear" + i);
                    gears[i].timeSec = new Vector3(2, 0, 0);
                    gears[i].play = false;
                }
                door = (CallaNixObject)go.AddComponent(type);
                if (door is Motor motor)
                    motor.gears = Array.ConvertAll(gears, g => g.gameObject);
            });

            door.ExecuteCommand("Open");
            EngineHost.RunFor(0.5f);
            Assert.InRange(door.transform.position.y, 1f, 3f);
            Assert.Equal(door is Motor, gears[0].play);
            EngineHost.RunFor(0.7f);
            Assert.Equal(4f, door.transform.position.y, 2);
            Assert.False(gears[0].play);

            door.ExecuteCommand("Switch");
            EngineHost.RunFor(1.2f);
            Assert.Equal(0f, door.transform.position.y, 2);
        }

        /// <summary>An active trap hits the bot, which drops one of its coins (none when it has none); a
        /// deactivated trap does nothing.</summary>
        [Theory]
        [InlineData(true, 2, 1)]
        [InlineData(true, 0, 0)]
        [InlineData(false, 2, 2)]
        public void ATrapHitCostsTheBotACoin(bool active, int score, int left)
        {
            Trap trap = null;
            StoryLevel(typeof(PelkeScene), 0, s =>
            {
                trap = Child<Trap>(s, "spikes");
                trap.gameObject.AddComponent<BoxCollider>();
                trap.transform.position = new Vector3(-25, 0, -2.9f);
            });
            if (!active)
            {
                trap.ExecuteCommand("Deactivate");
                EngineHost.Frame();
            }
            Registry.score = score;

            trap.gameObject.SendMessage("OnCollisionEnter", new Collision(BotCollider));
            EngineHost.Frame();

            Assert.Equal(active, Ctrl.isHit);
            Assert.Equal(left, Registry.score);
            Assert.Equal(score != left, Registry.dropCoin.activeSelf);
        }

        /// <summary>Caught in the forest: behind the fade the key goes back to its place, the bot back to the last
        /// checkpoint, and the dizzy bot gets its controls back.</summary>
        [Fact]
        public void CaughtInTheForestTheKeyAndTheBotGoBack()
        {
            GameObject key = null;
            StoryLevel(typeof(MiskasScene), 0, s =>
            {
                key = Key(s, new Vector3(350, 16, -51));
                s.GetComponent<MiskasScene>().keyPart = key;
            });
            EngineHost.RunFor(3);
            bot.transform.position = new Vector3(360, 16.7f, -51.3f);
            key.SendMessage("OnTriggerEnter", BotCollider);
            Ctrl.ExecuteCommand("DizzyOn");
            EngineHost.Frame();
            Assert.True(Ctrl.disabledControls);

            MiskasScene miskas = scene.GetComponent<MiskasScene>();
            miskas.playerWasCaught = true;
            miskas.FadeIn();
            EngineHost.RunFor(6);

            Assert.Equal(new Vector3(350, 16, -51), key.transform.position);
            Assert.False(bot.GetComponent<Inventory>().ItemExists(key));
            Assert.Equal(340.6866f, bot.transform.position.x, 3);
            Assert.False(Ctrl.disabledControls);
        }

        /// <summary>A woken guard that touches the bot catches it once: the bot is dizzy and the scene fades to black,
        /// behind which the bot gets its controls back; a second touch meanwhile does not hold the fade back.</summary>
        [Theory]
        [InlineData(typeof(MiskasScene), typeof(Meska))]
        [InlineData(typeof(PelkeScene), typeof(Bebras))]
        [InlineData(typeof(NamasScene), typeof(Benas))]
        public void AWokenGuardThatTouchesTheBotCatchesIt(Type sceneType, Type guardType)
        {
            SleepingGuard guard = null;
            StoryLevel(sceneType, 0, s => guard = (SleepingGuard)Child(s, "guard").AddComponent(guardType));
            guard.target = bot.transform;
            EngineHost.RunFor(3);
            guard.gameObject.SendMessage("OnCollisionEnter", new Collision(BotCollider));
            EngineHost.Frame();
            Assert.False(Ctrl.disabledControls);

            guard.WakeUp();
            guard.gameObject.SendMessage("OnCollisionEnter", new Collision(BotCollider));
            EngineHost.Frame();
            Assert.True(Ctrl.disabledControls);
            Assert.True((bool)sceneType.GetField("playerWasCaught").GetValue(scene.GetComponent(sceneType)));
            EngineHost.RunFor(2);
            guard.gameObject.SendMessage("OnCollisionEnter", new Collision(BotCollider));
            EngineHost.RunFor(3.5f);
            Assert.False(Ctrl.disabledControls);
        }

        /// <summary>The boss waits, disabled, 5 units further off than placed; enabled, it keeps its offset from the
        /// bot along x.</summary>
        [Fact]
        public void TheBossKeepsItsOffsetFromTheBotOnceEnabled()
        {
            HrothorgCtrl boss = null;
            StoryLevel(typeof(HrotorgScene), 0, s =>
            {
                boss = Child<HrothorgCtrl>(s, "hrothorg");
                boss.transform.position = new Vector3(10, 0, -2.9f);
                boss.target = bot.transform;
                boss.deltaX = 40;
                s.GetComponent<HrotorgScene>().hrothorg = boss.gameObject;
            });
            bot.transform.position = new Vector3(0, 0, -2.9f);
            EngineHost.Frame();
            Assert.Equal(15f, boss.transform.position.x);

            boss.GetComponent<CallaNixObject>().ExecuteCommand("Enable");
            EngineHost.Frames(2);
            Assert.Equal(bot.transform.position.x + 45, boss.transform.position.x);
            Assert.Empty(EngineHost.Errors);
        }

        /// <summary>Key 2 switches to the second character, which takes over the first one's place and facing.</summary>
        [Fact]
        public void SwitchingCharactersKeepsThePlaceAndTheFacing()
        {
            GameObject second = null;
            StoryLevel(typeof(SapnasScene), 0, s => second = Bot(s, "bot2"));
            registry.players[1] = second;
            bot.transform.position = new Vector3(12, 1, -2.9f);
            Ctrl.fw = false;
            EngineHost.Frame();

            EngineHost.KeyDown(KeyCode.Alpha2);
            EngineHost.Frame();

            Assert.False(bot.activeSelf);
            Assert.Same(second, Registry.player);
            Assert.Equal(new Vector3(12, 1, -2.9f), second.transform.position);
            Assert.False(second.GetComponent<BotCtrl>().fw);
            Assert.Equal(270f, second.transform.eulerAngles.y, 1);
            Assert.Equal(second, Camera.main.GetComponent<CameraController>().target);
            Assert.Equal(second, scene.GetComponent<SceneInput>().player);
        }
    }

    /// <summary>The fruit mini-game (minigame01): BabyGameInit builds the platforms of the saved level, the bot
    /// throws oranges (Projectile2) and a hit target (ProjectileHandler2) scores coins.</summary>
    public class StoryMiniGameTests : StoryTest
    {
        protected PlatformMotion[] platforms;
        protected GameObject scoreLabel;
        protected BabyGameSettings settings;

        static GameObject Target(GameObject platform, string tag)
        {
            GameObject t = Child(platform, tag.ToLower());
            t.tag = tag;
            t.layer = 10;
            t.AddComponent<BoxCollider>();
            return t;
        }

        /// <summary>The mini-game scene; its prefabs (platform with a bee and a monkey target and a fly-away coin,
        /// orange, orange piece) are kept under an inactive holder. Returns after the platforms are built.</summary>
        protected void MiniGame(int oranges = 10)
        {
            StoryLevel(typeof(MiniGame), 0, s =>
            {
                GameObject prefabs = Child(null, "prefabs");
                prefabs.SetActive(false);
                PlatformMotion platform = Child<PlatformMotion>(prefabs, "platform");
                platform.targets[0] = Target(platform.gameObject, "Bee");
                platform.targets[1] = Target(platform.gameObject, "Monkey");
                platform.coin = Child(platform.gameObject, "coin");
                Child(platform.coin, "collectible main");
                Child(platform.coin, "leaves");
                ProjectileHandler2 orange = Child<ProjectileHandler2>(prefabs, "orange");
                orange.gameObject.AddComponent<Rigidbody>();
                orange.gameObject.AddComponent<SphereCollider>();
                orange.part = Child<Rigidbody>(prefabs, "piece").gameObject;
                settings = Child<BabyGameSettings>(s, "BabyGameSettings");
                settings.oranges = oranges;
                BabyGameInit init = Child<BabyGameInit>(s, "BabyGameInit");
                init.platform = platform.gameObject;
                bot.AddComponent<Projectile2>().projectile = orange.gameObject;
                hud.miniGame = true;
                hud.BGSettings = init.gameObject;
                hud.timeLabel = scoreLabel = Child<UILabel>(s, "score").gameObject;
                hud.accuracyLabel = Child<UILabel>(s, "accuracy").gameObject;
            });
            platforms = Array.FindAll(UnityEngine.Object.FindObjectsOfType<PlatformMotion>(), p => p.name == "platform(Clone)");
            Array.Sort(platforms, (a, b) => a.id.CompareTo(b.id));
        }

        protected ProjectileHandler2 Throw()
        {
            VCButtonBase.GetInstance("F").Press();
            EngineHost.Frames(3);
            VCButtonBase.GetInstance("F").Release();
            EngineHost.RunFor(0.3f);
            ProjectileHandler2[] thrown = UnityEngine.Object.FindObjectsOfType<ProjectileHandler2>();
            return thrown.Length == 0 ? null : thrown[thrown.Length - 1];
        }

        [Fact]
        public void TheLevelsTargetsAreBuiltAndABeeHitScoresCoins()
        {
            Settings.mapStarted = true;
            MiniGame();

            // Level 5 (the first one played): three platforms with speeds 7, 8, 9 and a bee, a monkey, a bee up.
            Assert.Equal(new[] { 1, 2, 3 }, Array.ConvertAll(platforms, p => p.id));
            Assert.Equal(new[] { 7f, 8f, 9f }, new[] { platforms[0].speed, platforms[1].speed, platforms[2].speed });
            Assert.True(platforms[0].targets[0].activeSelf && !platforms[0].targets[1].activeSelf);
            Assert.True(platforms[1].targets[1].activeSelf && !platforms[1].targets[0].activeSelf);

            ProjectileHandler2 orange = Throw();
            Assert.Equal(100, Registry.totalScore);
            Assert.NotNull(orange);
            Assert.Equal(new Vector3(10, 5, 0), orange.rigidbody.velocity);
            Assert.Equal(1, BabyGameSettings.usedOranges);

            orange.gameObject.SendMessage("OnTriggerEnter", platforms[0].targets[0].collider);
            EngineHost.Frame();

            Assert.Equal(10, Registry.score);
            Assert.Equal(10, PlayerPrefs.GetInt("coins"));
            Assert.Equal("10", scoreLabel.GetComponent<UILabel>().text);
            Assert.True(platforms[0].coin.activeSelf);
            Assert.False(platforms[0].targets[0].activeSelf);
            Assert.True(orange == null);
            Assert.Equal(0, BabyGameSettings.projectilesCount);
            Assert.Equal(100, BabyGameSettings.accuracyPercentage);
            EngineHost.RunFor(1.6f);
            Assert.True(platforms[0].targets[0].activeSelf);
            Assert.Empty(EngineHost.Errors);
        }

        /// <summary>The saved mini-game level (kept within 5..12) sets how many platforms come up and how fast.</summary>
        [Theory]
        [InlineData(0, 3, 7f)]
        [InlineData(1, 3, 7f)]
        [InlineData(10, 4, -8f)]
        [InlineData(20, 4, -9f)]
        public void TheSavedLevelSetsThePlatforms(int saved, int count, float firstSpeed)
        {
            if (saved > 0)
                PlayerPrefs.SetInt("minigame_level", saved);
            MiniGame();
            Assert.Equal(count, platforms.Length);
            Assert.Equal(count, BabyGameSettings.platformsCount);
            Assert.Equal(firstSpeed, platforms[0].speed);
        }

        /// <summary>When a hit would leave only monkeys up, the last platform shows a bee again.</summary>
        [Fact]
        public void ABeeAlwaysStaysUp()
        {
            PlayerPrefs.SetInt("minigame_level", 11);
            MiniGame();
            PlatformMotion last = platforms[3];
            Assert.True(last.targets[0].activeSelf);

            Throw().gameObject.SendMessage("OnTriggerEnter", last.targets[0].collider);
            EngineHost.RunFor(2);

            Assert.Equal(0, last.activeTarget);
            Assert.True(last.targets[0].activeSelf);
            Assert.False(last.targets[1].activeSelf);
            Assert.Equal(10f, last.speed);
        }

        /// <summary>A bee pays the hit coins, a monkey the enemy coins, anything else nothing; the coins are banked
        /// only when the game came from the map.</summary>
        [Theory]
        [InlineData("Monkey", true, 1, 1)]
        [InlineData("Untagged", true, 0, 0)]
        [InlineData("Bee", false, 10, 0)]
        public void EachTargetPaysItsCoins(string tag, bool fromMap, int score, int banked)
        {
            Settings.mapStarted = fromMap;
            MiniGame();
            GameObject target = platforms[1].targets[1];
            target.tag = tag;

            Throw().gameObject.SendMessage("OnTriggerEnter", target.collider);
            EngineHost.Frame();

            Assert.Equal(score, BabyGameSettings.score);
            Assert.Equal(banked, CoinManager.GetInstance().GetTotalCoins());
            Assert.Equal(tag == "Bee" ? 100 : 0, BabyGameSettings.accuracyPercentage);
        }

        /// <summary>With the last orange gone (a miss ends it at once) the game finishes: no more throws, the HUD
        /// shows the result and raises the mini-game finish, and the next level (one on) is saved.</summary>
        [Fact]
        public void TheLastOrangeFinishesTheGame()
        {
            float finished = -1;
            Action<float> onFinish = t => finished = t;
            global::MiniGame.OnLevelFinish += onFinish;
            try
            {
                MiniGame(2);
                GameObject ground = Child(scene, "ground");
                ground.layer = 11;
                ground.AddComponent<BoxCollider>();
                Throw().gameObject.SendMessage("OnTriggerEnter", platforms[0].targets[0].collider);
                EngineHost.Frame();
                Throw().gameObject.SendMessage("OnTriggerEnter", ground.collider);
                EngineHost.Frames(2);

                Assert.True(BabyGameSettings.gameFinished);
                Assert.Null(Throw());
                Assert.Equal(2, BabyGameSettings.usedOranges);
                Assert.True(finished >= 0);
                Assert.Equal("50", GameObject.Find("accuracy").GetComponent<UILabel>().text);
                EngineHost.Frames(2);
                Assert.Equal(6, PlayerPrefs.GetInt("minigame_level"));
            }
            finally
            {
                global::MiniGame.OnLevelFinish -= onFinish;
            }
        }
    }
}
