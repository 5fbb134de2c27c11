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
            b.AddComponent<BotCtrl>().moveAxis = "X";
            // The player prefab carries both controllers (the bot first); a story level switches the pony's off.
            b.AddComponent<MovementController>().enabled = false;
            b.transform.position = new Vector3(-30, 0, -2.9f);
            return b;
        }

        /// <summary>A level whose scene object carries sceneType (and positions, when given); coin guides become
        /// coins; extra adds scene objects before the scene wakes. Runs two frames.</summary>
        protected Transform StoryLevel(Type sceneType, int coins, Action<GameObject> extra = null, Type positions = null)
        {
            EngineHost.LoadLevel(sceneType.Name.Replace("Scene", "").ToLower());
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
            foreach (string b in new[] { "Left", "Right", "A", "F" })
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

    /// <summary>J32: a story level: the bot runs on its axis, picks up coins and reaches the finish.</summary>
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
                EngineHost.Frames(10);
                Assert.Equal(0f, bot.rigidbody.velocity.x);
                Assert.Empty(EngineHost.Errors);
            }
            finally
            {
                FinishTrigger.OnLevelFinish -= onFinish;
            }
        }

        /// <summary>A finish that asks for the key lets the bot through only with the key part in its inventory.</summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AKeyFinishNeedsTheKeyInTheInventory(bool keyPicked)
        {
            FinishTrigger finish = null;
            GameObject key = null;
            StoryLevel(typeof(OlaScene), 0, s =>
            {
                key = Key(s, new Vector3(5, 0, -2.9f));
                finish = Child<FinishTrigger>(s, "finish");
                finish.checkForKey = true;
                finish.keyPart = key;
            });
            if (keyPicked)
                key.SendMessage("OnTriggerEnter", BotCollider);
            EngineHost.Frame();
            Assert.Equal(keyPicked, key.transform.parent == bot.transform);

            finish.gameObject.SendMessage("OnTriggerEnter", BotCollider);
            EngineHost.Frame();
            Assert.Equal(keyPicked, Registry.levelFinished);
            Assert.Equal(keyPicked, Ctrl.disabledControls);
        }

        /// <summary>Leaving a story level (pause menu, finish) fades to black, then loads the map scene.</summary>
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

            ((BaseScene)scene.GetComponent(sceneType)).LoadMenu();
            EngineHost.RunFor(0.5f);
            Assert.DoesNotContain("select", EngineHost.LoadedLevels);
            EngineHost.RunFor(3);
            Assert.Equal("select", Application.loadedLevelName);
        }
    }

    /// <summary>J32 rules: the save positions, the commands run through ExecuteCommand (actions, doors, traps) and
    /// the coin a hit costs.</summary>
    public class StoryCommandTests : StoryTest
    {
        /// <summary>Debug keys: keypad plus/minus step through the level's save positions (wrapping), keypad 0 goes
        /// back to the spawn.</summary>
        [Theory]
        [InlineData(new[] { KeyCode.KeypadPlus }, 1, -0.04111571f)]
        [InlineData(new[] { KeyCode.KeypadPlus, KeyCode.KeypadPlus }, 2, 34.47074f)]
        [InlineData(new[] { KeyCode.KeypadMinus }, 8, 249.8321f)]
        [InlineData(new[] { KeyCode.KeypadPlus, KeyCode.Keypad0 }, 0, -30f)]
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

        [Fact]
        public void AnUnknownCommandOnlyWarns()
        {
            StoryLevel(typeof(OlaScene), 0);
            Ctrl.ExecuteCommand("Execute");
            EngineHost.Frame();
            Assert.Empty(EngineHost.Errors);
        }

        /// <summary>A door opens by its CommandData offset over the tween time, and Switch closes it again.</summary>
        [Fact]
        public void ADoorOpensAndSwitchesShut()
        {
            Door door = null;
            StoryLevel(typeof(FabrikasScene), 0, s =>
            {
                door = Child<Door>(s, "door");
                door.transform.position = new Vector3(10, 0, 0);
                CommandData data = door.gameObject.AddComponent<CommandData>();
                data.position = new Vector3(0, 4, 0);
                data.tweenTime = 1f;
            });

            door.ExecuteCommand("Open");
            EngineHost.RunFor(1.2f);
            Assert.Equal(4f, door.transform.position.y, 2);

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

        /// <summary>Key 2 switches to the second character, which takes over the first one's place and run.</summary>
        [Fact]
        public void SwitchingCharactersKeepsThePlaceAndTheRun()
        {
            GameObject second = null;
            StoryLevel(typeof(SapnasScene), 0, s => second = Bot(s, "bot2"));
            registry.players[1] = second;
            bot.transform.position = new Vector3(12, 1, -2.9f);
            bot.rigidbody.velocity = new Vector3(3, 0, 0);

            EngineHost.KeyDown(KeyCode.Alpha2);
            EngineHost.Frame();

            Assert.False(bot.activeSelf);
            Assert.Same(second, Registry.player);
            Assert.Equal(new Vector3(12, 1, -2.9f), second.transform.position);
            Assert.Equal(second, Camera.main.GetComponent<CameraController>().target);
            Assert.Equal(second, scene.GetComponent<SceneInput>().player);
        }
    }
}
