using System;
using TabTale.Plugins.PSDK;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Scene building for a pony level (NNlvl_pony): the main camera, the NGUI root with the HUD, the pony,
    /// the Registry object that spawns the coins, the Controls (UIControls) and the control buttons.</summary>
    public abstract class PlayTest : GameTest
    {
        protected GameObject pony;
        protected MovementController move;

        /// <summary>Level 5 (open) with <paramref name="coins"/> coin guides that the Registry turns into coins; extra
        /// lets a test add scene objects before the scene wakes. Runs two frames.</summary>
        protected Transform PonyLevel(int coins, Action<Transform> extra = null)
        {
            EngineHost.LoadLevel("05lvl_pony");
            Registry.tutorialState = 0;
            Registry.levelUnlocked[4] = 1;
            Psdk();
            GameObject scene = new GameObject("Scene");
            scene.SetActive(false);
            scene.tag = "Scene";
            scene.AddComponent<AudioSource>();
            scene.AddComponent<MiestasScene>();
            Transform root = scene.transform;

            Make(root, "Sounds").gameObject.AddComponent<Sounds>();
            GameObject cam = Make(root, "Main Camera").gameObject;
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.AddComponent<CameraController>();

            Transform ui = Make(root, "UI Root (2D)");
            Ui<Camera>(ui, "Camera");
            Make(ui, "Camera/Anchor (TR)/Score Panel/Collect panel");
            Ui<UISprite>(ui, "Camera/Anchor (TR)/Clock Panel/Sprite (diamond) new");
            Ui<UISprite>(ui, "Camera/Anchor (TR)/Score Panel/green_bar");
            Ui<UISprite>(ui, "Camera/Anchor (TR)/Score Panel/yellow_bar");
            Ui<UISprite>(ui, "Camera/Anchor (TR)/Score Panel/diamond_check");
            foreach (string b in new[] { "Left", "Right", "A", "F", "Pause" })
                Ui<VCButtonBase>(ui, "Camera/Buttons/" + b);

            // The level's path runs along +x; the holder sets both pony controllers to it.
            PonyControlHolder holder = Make(root, "pony").gameObject.AddComponent<PonyControlHolder>();
            holder.m_PositiveDirection = true;
            holder.m_RefactorDirection = Vector3.right;
            pony = Make(holder.transform, "pony1_prefab").gameObject;
            pony.tag = "Player";
            pony.AddComponent<CapsuleCollider>();
            pony.AddComponent<Rigidbody>();
            pony.AddComponent<Animator>();
            pony.AddComponent<BotCtrl>().enabled = false;
            pony.AddComponent<WindTubesActivator>();
            move = pony.AddComponent<MovementController>();
            pony.transform.rotation = Quaternion.Euler(0, 90, 0);
            for (int i = 0; i < 6; i++)
                move.m_Audios.Add(new AudioClip());

            GameObject coin = (GameObject)Resources.Load("collectible strawbery");
            coin.AddComponent<SphereCollider>();
            coin.AddComponent<Coin>();
            for (int i = 0; i < coins; i++)
                Make(root, "Coins/guide" + i).gameObject.tag = "coin_guide";
            foreach (Transform g in Make(root, "Coins"))
                g.gameObject.AddComponent<CoinGuide>();
            Registry registry = Make(root, "Registry").gameObject.AddComponent<Registry>();
            registry.players = new[] { pony };
            registry.coinPrefab = coin;

            GameObject controls = Make(root, "Controls").gameObject;
            controls.tag = "Controls";
            UIControls hud = controls.AddComponent<UIControls>();
            hud.levelNr = 5;
            hud.loadingLine = Ui<UISprite>(ui, "Camera/loading-line");
            if (extra != null) extra(root);
            scene.SetActive(true);
            EngineHost.Frames(2);
            return root;
        }

        protected Collider PonyCollider { get { return pony.GetComponent<Collider>(); } }

        /// <summary>A boar (EnemyBoar) whose model walks 3 units ahead of the pony, carrying a berry.</summary>
        protected static Transform Boar(Transform parent)
        {
            Transform boar = Make(parent, "boar-enemy");
            Ui<CollisionDelegate>(boar, "boar").transform.position = new Vector3(3, 0, 0);
            Ui<Animator>(boar, "boar/boar");
            Make(boar, "boar/stunt");
            Make(boar, "boar/Berry");
            boar.gameObject.AddComponent<EnemyBoar>();
            return boar;
        }

        protected static void Touch(Transform boar, Collider other)
        {
            boar.Find("boar").gameObject.SendMessage("OnCollisionEnter", new Collision(other));
        }
    }

    /// <summary>Playing a pony level: the pony runs along its path, coins and the gem count and fly to the HUD.</summary>
    public class PlayLevelTests : PlayTest
    {
        [Fact]
        public void RunningAndCollectingFillsTheScoreAndTheHud()
        {
            Transform level = PonyLevel(2);
            Assert.Equal(2, Registry.totalScore);
            GameObject coin = level.Find("Coins").GetChild(0).gameObject;

            pony.transform.position = new Vector3(10, 0, 0);
            VCButtonBase.GetInstance("Right").Press();
            EngineHost.Frames(5);
            Assert.True(move.m_RigidBody.velocity.x > 1f);
            // The camera follows the pony and looks ahead the way it runs.
            Assert.InRange(Camera.main.transform.position.x, 10.01f, 13f);

            coin.SendMessage("OnTriggerEnter", PonyCollider);
            EngineHost.Frames(60);

            Assert.Equal(1, Registry.score);
            Assert.True(coin == null);
            Assert.Equal(0.5f, GameObject.Find("yellow_bar").GetComponent<UISprite>().fillAmount);
            Assert.True(GameObject.Find("green_bar").activeSelf);
            Assert.Empty(EngineHost.Errors);
        }

        /// <summary>On a floor the scene holds, the pony stands on the ground and A makes it jump.</summary>
        [Fact]
        public void ThePonyJumpsFromTheFloor()
        {
            PonyLevel(1, root => Ui<BoxCollider>(root, "floor").transform.position = new Vector3(0, -1.5f, 0));
            Assert.True(pony.GetComponent<Animator>().GetBool("OnGround"));

            VCButtonBase.GetInstance("A").Press();
            EngineHost.Frame();
            Assert.Equal(60f, move.m_RigidBody.velocity.y);
        }

        [Fact]
        public void TheGemCountsApartAndLightsTheHudOrb()
        {
            Transform level = PonyLevel(2);
            GameObject gem = Make(level, "gem").gameObject;
            gem.AddComponent<SphereCollider>();
            gem.AddComponent<Coin>().secondObj = true;
            EngineHost.Frame();

            gem.SendMessage("OnTriggerEnter", PonyCollider);
            EngineHost.Frames(60);

            Assert.Equal(0, Registry.score);
            Assert.Equal(1, Registry.score2);
            Assert.True(gem == null);
            Assert.Equal("HUD_Orb", GameObject.Find("Sprite (diamond) new").GetComponent<UISprite>().spriteName);
            Assert.Equal(0f, GameObject.Find("yellow_bar").GetComponent<UISprite>().fillAmount);
        }

        /// <summary>Coins picked up within a second of each other sound 0.1 higher each time; after a pause the pitch
        /// starts again at 1. The coin that completes the level plays no coin sound.</summary>
        [Fact]
        public void QuickPickupsRaiseTheCoinSoundPitch()
        {
            Transform level = PonyLevel(4);
            pony.GetComponent<BotCtrl>().coinAudio = new AudioClip();
            Transform[] coins = new Transform[4];
            for (int i = 0; i < 4; i++)
                coins[i] = level.Find("Coins").GetChild(i);
            Func<int, float> pickUp = i =>
            {
                coins[i].gameObject.SendMessage("OnTriggerEnter", PonyCollider);
                AudioSource[] sounds = Array.FindAll(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.name == "New Game Object");
                float pitch = sounds.Length == 0 ? 0f : sounds[sounds.Length - 1].pitch;
                EngineHost.Frame();
                return pitch;
            };

            Assert.Equal(1f, pickUp(0));
            Assert.Equal(1.1f, pickUp(1), 3);
            EngineHost.RunFor(1.5f);
            Assert.Equal(1f, pickUp(2));
            Assert.Equal(0f, pickUp(3));
        }

        /// <summary>The HUD's checkpoint arrow points from the pony to its target in the path's plane (x along the path,
        /// y up); switched off it slides off screen.</summary>
        [Fact]
        public void TheCheckpointArrowPointsToItsTarget()
        {
            CheckPoint arrow = null;
            Transform level = PonyLevel(2, root =>
                arrow = Ui<CheckPoint>(Make(root, "UI Root (2D)/Camera/Anchor (C)").gameObject.AddComponent<UIAnchor>().transform, "CheckPointArrow"));
            arrow.SetCheckPoint(Make(level, "target").gameObject);
            arrow.target.transform.position = pony.transform.position + new Vector3(3, 3, 0);
            EngineHost.Frame();
            Assert.Equal(315f, arrow.transform.eulerAngles.z, 2);
            Assert.Equal(0f, arrow.transform.parent.GetComponent<UIAnchor>().relativeOffset.y);

            arrow.enabled = false;
            EngineHost.Frame();
            Assert.Equal(1f, arrow.transform.parent.GetComponent<UIAnchor>().relativeOffset.y);
        }

        /// <summary>A boar that runs into the pony knocks it back and costs one berry per second of hits, never
        /// going below zero.</summary>
        [Theory]
        [InlineData(2, 1, 1)]
        [InlineData(2, 2, 1)]
        [InlineData(0, 1, 0)]
        public void AnEnemyHitCostsOneBerryPerHitWindow(int berries, int hits, int left)
        {
            Transform boar = null;
            PonyLevel(2, root => boar = Boar(root));
            Registry.score = berries;

            for (int i = 0; i < hits; i++)
            {
                Touch(boar, PonyCollider);
                EngineHost.Frames(3);
            }

            Assert.Equal(left, Registry.score);
            Assert.True(move.m_RigidBody.velocity.x < 0f);
            Assert.False(move.m_CanMove);
            EngineHost.RunFor(1.2f);
            Assert.True(move.m_CanMove);
        }

        /// <summary>The fire button throws an orange along the path (one a second); an orange stuns the boar, which
        /// drops its berry and, while dizzy, does not hurt the pony; it wakes after 4 s.</summary>
        [Fact]
        public void AThrownOrangeStunsTheBoarWhichDropsItsBerry()
        {
            Transform boar = null;
            PonyLevel(2, root => boar = Boar(root));
            GameObject orange = (GameObject)Resources.Load("orange");
            orange.tag = "apelsinas";
            orange.AddComponent<Rigidbody>();
            orange.AddComponent<SphereCollider>();
            pony.AddComponent<Projectile>().projectile = orange;
            Registry.score = 1;

            VCButtonBase.GetInstance("F").Tap();
            EngineHost.RunFor(0.5f);
            GameObject thrown = GameObject.Find("orange(Clone)");
            Assert.Equal(new Vector3(25, 0, 0), thrown.rigidbody.velocity);

            Touch(boar, thrown.collider);
            Touch(boar, PonyCollider);
            EngineHost.Frame();
            EnemyBoar enemy = boar.GetComponent<EnemyBoar>();
            Assert.True(enemy.m_IsDizzy);
            Assert.True(boar.Find("boar/stunt").gameObject.activeSelf);
            Assert.Null(boar.Find("boar/Berry"));
            Assert.Equal(1, Registry.score);
            EngineHost.RunFor(4.2f);
            Assert.False(enemy.m_IsDizzy);
            Assert.Empty(EngineHost.Errors);
        }

        /// <summary>Slow water takes 40 off the pony's push while it is inside; running the same frames there
        /// leaves it slower than on dry ground.</summary>
        [Fact]
        public void SlowWaterHoldsThePonyBackUntilItLeaves()
        {
            Transform level = PonyLevel(2, root => Ui<BoxCollider>(root, "water").gameObject.AddComponent<WaterSlowTrigger>());
            GameObject water = level.Find("water").gameObject;
            VCButtonBase.GetInstance("Right").Press();
            EngineHost.Frames(2);
            Func<float> run = () =>
            {
                move.m_RigidBody.velocity = Vector3.zero;
                EngineHost.Frames(3, 0.02f);
                return move.m_RigidBody.velocity.x;
            };
            float dry = run();

            water.SendMessage("OnTriggerEnter", PonyCollider);
            Assert.True(run() < dry * 0.8f);

            water.SendMessage("OnTriggerExit", PonyCollider);
            Assert.Equal(dry, run(), 3);
        }

        /// <summary>A teleport pad (facing along the path) hides the pony and, 1.5 s later, brings it back at the pad's
        /// target (x ahead along the pad, y up), full size and tagged Player again.</summary>
        [Fact]
        public void ATeleportPadCarriesThePonyToItsTarget()
        {
            Transform level = PonyLevel(2, root =>
            {
                TeleportRefactor pad = Ui<TeleportRefactor>(root, "teleport");
                pad.transform.position = new Vector3(10, 0, 0);
                pad.transform.rotation = Quaternion.Euler(0, 90, 0);
                pad.m_TargetPosition = new Vector2(6, 4);
            });
            for (int i = 1; i <= 4; i++)
                Make(pony.transform, "legs/Particles_legs0" + i);

            level.Find("teleport").gameObject.SendMessage("OnTriggerEnter", PonyCollider);
            Assert.Equal("Invisible", pony.tag);
            EngineHost.RunFor(2.2f);

            Assert.Equal("Player", pony.tag);
            Assert.True((pony.transform.position - new Vector3(16, 4, 0)).magnitude < 0.01f);
            Assert.Equal(Vector3.one, pony.transform.localScale);
            Assert.Empty(EngineHost.Errors);
        }

        /// <summary>Inside a wind tube the pony is blown up along the tube, up to its top speed; out of it, no more.</summary>
        [Fact]
        public void AWindTubeLiftsThePonyUpToItsTopSpeed()
        {
            Transform level = PonyLevel(2, root =>
            {
                Transform tube = Make(root, "wind");
                Ui<CollisionDelegate>(tube, "Pivot").gameObject.AddComponent<BoxCollider>();
                Ui<ParticleSystem>(tube, "Pivot/Particles_fountain");
                tube.gameObject.AddComponent<WindTubeRefactor>().maxVelocityY = 10;
            });
            GameObject pivot = level.Find("wind/Pivot").gameObject;

            pivot.SendMessage("OnTriggerEnter", PonyCollider);
            EngineHost.Frames(30);
            Assert.Equal(10f, move.m_RigidBody.velocity.y, 3);

            pivot.SendMessage("OnTriggerExit", PonyCollider);
            move.m_RigidBody.velocity = Vector3.zero;
            EngineHost.Frames(5);
            Assert.Equal(0f, move.m_RigidBody.velocity.y);
        }
    }

    /// <summary>Level 5's finish: the pony level with its finish gate (FinishTrigger) and finish popup (FinishUI on
    /// the NGUI root), and the level map laid over the level (CanvasLevelSelect2 with LevelSelection).</summary>
    public abstract class PlayFinishTest : PlayTest
    {
        protected FinishTrigger gate;

        protected Transform FinishLevel(int coins, Action<Transform> extra = null)
        {
            Registry.totalStrawberies = 100;
            return PonyLevel(coins, root =>
            {
                Transform ui = root.Find("UI Root (2D)");
                Transform popup = Make(ui, "Camera/Finish (C)");
                popup.gameObject.AddComponent<UIAnchor>();
                foreach (string name in new[] { "Envelope-flying", "envelope-notification", "CollectionCardB", "CoinsEarned", "star-1", "star-2", "star-3", "orb-on" })
                    Make(popup, name);
                Ui<TweenScale>(popup, "Envelope-flying");
                foreach (string name in new[] { "star1", "star2", "star3", "star1-finish", "star2-finish", "star3-finish" })
                    Make(popup, "Envelope-flying/" + name);
                Ui<TweenPosition>(popup, "Envelope-flying/bg-on").gameObject.AddComponent<TweenPosition>();
                Ui<UILabel>(popup, "coins-lbl");
                Ui<UILabel>(popup, "total-coins-lbl");
                foreach (string name in new[] { "NextB", "ReplaytB", "MapB", "DoublePrizeB" })
                {
                    Ui<VCButtonBase>(popup, name).vcName = name == "ReplaytB" ? "ReplayB" : name;
                    popup.Find(name).gameObject.AddComponent<TweenScale>().enabled = false;
                }
                foreach (string name in new[] { "bg-l", "bg-r", "star1", "star2", "star3" })
                    Ui<UISprite>(popup, "envelope-bg/" + name);
                ui.gameObject.AddComponent<FinishUI>().test = new FinishUI.Test();

                Transform map = Make(root, "CanvasLevelSelect2");
                map.gameObject.AddComponent<Canvas>();
                Make(map, "Panel").gameObject.AddComponent<RectTransform>();
                Make(map, "panel-helper-pst-right").gameObject.AddComponent<RectTransform>();
                Ui<UnityEngine.UI.ScrollRect>(map, "Panel/Scroll Rect");
                Ui<UnityEngine.UI.Scrollbar>(map, "Panel/Scroll Rect/Scrollbar");
                Transform content = Make(map, "Panel/Scroll Rect/scrollable-map-content");
                for (int i = 1; i <= 6; i++)
                    Ui<UnityEngine.UI.Button>(content, "level-buttons/lvl" + i);
                Make(content, "pony-pin");
                GameObject popups = new GameObject("CanvasLotteryPopUps");
                popups.SetActive(false);
                LevelsMapChests chests = Ui<LevelsMapChests>(content, "map-chests");
                chests.popups = popups.AddComponent<PopUpsController>();
                chests.myDefaultChestObj = Make(chests.transform, "chest").gameObject;
                map.gameObject.AddComponent<LevelSelection>();

                gate = Ui<FinishTrigger>(root, "Finish");
                if (extra != null) extra(root);
            });
        }

        /// <summary>Level 5's stars and level 6's lock as the save holds them (read back as the game loads them).</summary>
        protected static int[] Saved()
        {
            Registry.levelStars = new int[Registry.numbOfLevels];
            Registry.levelUnlocked = new int[Registry.numbOfLevels];
            SaveManager.LoadData();
            return new[] { Registry.levelStars[4], Registry.levelUnlocked[5] };
        }

        /// <summary>The pony runs into the gate; the popup has shown its stars after 4 s.</summary>
        protected void RunIntoGate()
        {
            gate.gameObject.SendMessage("OnTriggerEnter", PonyCollider);
            EngineHost.RunFor(4f);
        }
    }

    /// <summary>Finishing a level: stars, the next level unlocked and the berries earned are stored; the popup's
    /// Next, Replay and Map buttons lead on.</summary>
    public class PlayFinishTests : PlayFinishTest
    {
        [Fact]
        public void FinishingWithAllCoinsStoresThreeStarsUnlocksTheNextLevelAndAddsBerries()
        {
            Transform level = FinishLevel(2);
            foreach (Transform coin in level.Find("Coins"))
                coin.gameObject.SendMessage("OnTriggerEnter", PonyCollider);

            RunIntoGate();

            Assert.Equal(new[] { 3, 1 }, Saved());
            // 2 coins, 10 + 10 + 10 for the stars, 50 for the first 3-star finish.
            Assert.Equal(182, Registry.totalStrawberies);
            Assert.Equal("+32", GameObject.Find("coins-lbl").GetComponent<UILabel>().text);

            VCButtonBase.GetInstance("MapB").Tap();
            EngineHost.RunFor(5f);
            Assert.Equal("select", Application.loadedLevelName);
            Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
        }

        /// <summary>Of 4 coins: 10 % gives 1 star, half 2, all 3; each star is worth 10 berries besides the coins,
        /// the first 3-star finish 50 more; the gem sets the tens digit. A stored better result stays, and
        /// the next level opens whatever the stars.</summary>
        [Theory]
        [InlineData(2, 0, 0, 2, 22)]
        [InlineData(1, 0, 0, 1, 11)]
        [InlineData(0, 0, 0, 0, 0)]
        [InlineData(4, 0, 1, 13, 84)]
        [InlineData(4, 3, 0, 3, 34)]
        [InlineData(1, 12, 0, 12, 11)]
        public void StarsAndBerriesFollowTheCoinsCollected(int coins, int stored, int gems, int starsStored, int berries)
        {
            Registry.levelStars[4] = stored;
            FinishLevel(4);
            Registry.score = coins;
            Registry.score2 = gems;

            RunIntoGate();

            Assert.Equal(new[] { starsStored, 1 }, Saved());
            Assert.Equal(100 + berries, Registry.totalStrawberies);
            Assert.Empty(EngineHost.Errors);
        }

        /// <summary>With the fairy at the gate, the result waits for her sequence: 5.3 s, or 3.8 s once the gem is taken.</summary>
        [Theory]
        [InlineData(0, 5f, 5.5f)]
        [InlineData(1, 3.5f, 4f)]
        public void TheFairyCastsHerMagicBeforeTheFinish(int gems, float before, float after)
        {
            Transform level = FinishLevel(2);
            GameObject fairy = Make(level, "Fairy").gameObject;
            fairy.AddComponent<Animation>();
            Ui<Animator>(fairy.transform, "fairy01");
            gate.Fairy = fairy;
            gate.TrailParticle = Make(level, "trail").gameObject;
            gate.EndParticle = Make(level, "end").gameObject;
            Sounds sounds = level.Find("Sounds").GetComponent<Sounds>();
            sounds.LevelFinishWithOrb = sounds.LevelFinishWithoutOrb = new[] { new AudioClip() };
            Registry.score = 2;
            Registry.score2 = gems;

            gate.gameObject.SendMessage("OnTriggerEnter", PonyCollider);
            EngineHost.RunFor(before);
            Assert.Equal(0, Registry.levelStars[4]);
            EngineHost.RunFor(after - before);

            Assert.Equal(new[] { 3 + 10 * gems, 1 }, Saved());
            Assert.True(gate.EndParticle.activeSelf);
            Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
        }

        /// <summary>Next slides the map in and goes on to level 6; Replay loads level 5 again.</summary>
        [Theory]
        [InlineData("NextB", "06lvl_pony", 6)]
        [InlineData("ReplayB", "05lvl_pony", 5)]
        public void PopupButtonsLoadTheNextOrTheSameLevel(string button, string scene, int level)
        {
            FinishLevel(2);
            RunIntoGate();

            VCButtonBase.GetInstance(button).Tap();
            EngineHost.RunFor(5f);

            Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
            Assert.Equal(new[] { "05lvl_pony", scene }, EngineHost.LoadedLevels);
            Assert.Equal(level, Registry.currentLevel);
        }

        /// <summary>In a level without the map laid over it, Next goes back to the map scene.</summary>
        [Fact]
        public void NextWithoutTheMapOverTheLevelLoadsTheMapScene()
        {
            FinishLevel(2, level => UnityEngine.Object.DestroyImmediate(level.Find("CanvasLevelSelect2").gameObject));
            RunIntoGate();

            VCButtonBase.GetInstance("NextB").Tap();
            EngineHost.RunFor(5f);

            Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
            Assert.Equal(new[] { "05lvl_pony", "select" }, EngineHost.LoadedLevels);
        }

        /// <summary>From level 50 on, Next shows only with 50 orbs saved in all; a level's orb saved before and
        /// taken again on a replay counts once.</summary>
        [Fact]
        public void AnOrbTakenAgainOnAReplayCountsOnceTowardsNext()
        {
            for (int i = 1; i < 50; i++)
                Registry.levelStars[i] = 13; // levels 2 to 50: 49 orbs, level 50's among them
            Transform level = FinishLevel(2, root => root.Find("Controls").GetComponent<UIControls>().levelNr = 50);
            Registry.score = 2;
            Registry.score2 = 1;

            RunIntoGate();

            Assert.Equal(50, Registry.currentLevel);
            Assert.False(level.Find("UI Root (2D)/Camera/Finish (C)/NextB").gameObject.activeSelf);
            Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
        }
    }

    /// <summary>Level 5 with what a fail opens: the fairy, the save-me popup (PlayOn (C) with PlayOnUI and its
    /// buttons), the fail dialog (FailDialog, on CanvasCardAlbumInLevels/LevelFail), the map over the level and a
    /// hole (TriggerFail).</summary>
    public abstract class PlayFailTest : PlayFinishTest
    {
        protected PlayOnUI playOn;
        protected Transform failDialog;

        protected Transform FailLevel()
        {
            // The level is entered from the map, whose lives HUD (LivesController) reads the lives settings.
            EngineHost.LoadLevel("select");
            Transform hud = Make(null, "Canvas/LivesHud").gameObject.AddComponent<RectTransform>();
            foreach (string name in new[] { "TimeLeft", "LivesLeft" })
                Ui<UnityEngine.UI.Text>(hud, "Button/" + name);
            Ui<UnityEngine.UI.Button>(hud, "Button/ButtonPlus");
            Make(hud, "Button/Button");
            Place<LivesController>("Lives");
            EngineHost.Frame();

            return FinishLevel(2, level =>
            {
                Transform ui = level.Find("UI Root (2D)");
                Make(ui, "Camera/Fairy").gameObject.AddComponent<Animation>();
                Ui<Animator>(ui, "Camera/Fairy/fairy01");
                Ui<UIPanel>(ui, "Camera/Bg (C)/black bg");
                Ui<UISprite>(ui, "Camera/Bg (C)/black bg/sprite");
                Transform popup = Make(ui, "Camera/PlayOn (C)");
                popup.gameObject.AddComponent<UIAnchor>();
                popup.gameObject.AddComponent<AudioSource>();
                Ui<UILabel>(popup, "Continue/count-txt");
                Ui<UISprite>(popup, "Continue/counter");
                Make(popup, "play-on-btn/DiamondsIcon");
                Make(popup, "play-on-btn/RVIcon");
                playOn = popup.gameObject.AddComponent<PlayOnUI>();
                playOn.gemsCounter = Ui<UILabel>(popup, "gems");
                playOn.gemsPrice = Ui<UILabel>(popup, "price");
                playOn.m_LetsPlayOn = new[] { new AudioClip() };
                foreach (string name in new[] { "play-on-btn", "Close" })
                {
                    NguiButton b = Make(popup, name).gameObject.AddComponent<NguiButton>();
                    b.myType = name == "Close" ? NguiButton.ButtonType.CloseBtn : NguiButton.ButtonType.PlayOnBtn;
                    b.playOnUI = playOn;
                }

                Transform canvas = Make(level, "CanvasCardAlbumInLevels");
                canvas.gameObject.AddComponent<Canvas>();
                failDialog = Make(canvas, "LevelFail");
                foreach (string name in new[] { "Replay", "NextLvl", "Exit" })
                    Ui<UnityEngine.UI.Button>(failDialog, "Dialog/" + name);
                foreach (string name in new[] { "Level", "Broken/LivesBefore", "Broken/LivesNow", "Counter/TimeLeft", "Counter/LivesLeft" })
                    Ui<UnityEngine.UI.Text>(failDialog, "Dialog/" + name);
                failDialog.Find("Dialog/NextLvl").gameObject.SetActive(false);
                failDialog.gameObject.SetActive(false);
                Make(level, "FailDialog").gameObject.AddComponent<FailDialog>();

                Ui<BoxCollider>(level, "Hole").gameObject.AddComponent<TriggerFail>();
            });
        }

        protected void FallIntoHole(float seconds)
        {
            GameObject.Find("Hole").SendMessage("OnTriggerEnter", PonyCollider);
            EngineHost.RunFor(seconds);
        }

        protected static string Label(Transform dialog, string path)
        {
            return dialog.Find("Dialog/" + path).GetComponent<UnityEngine.UI.Text>().text;
        }
    }

    /// <summary>Failing a level: the save-me popup counts down, then a life is taken and the fail dialog offers
    /// replay; or play-on with gems brings the pony back.</summary>
    public class PlayFailTests : PlayFailTest
    {
        [Fact]
        public void FallingIntoAHoleAndLettingTheCountdownRunOutTakesALife()
        {
            FailLevel();

            FallIntoHole(1.5f);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(playOn.gameObject.activeSelf);

            EngineHost.Frames(80);
            Assert.Equal(4, PlayerPrefs.GetInt("LivesCount"));
            Assert.Equal(1f, Time.timeScale);
            Assert.False(playOn.gameObject.activeSelf);
            Assert.True(failDialog.gameObject.activeSelf);
            Assert.Equal("5", Label(failDialog, "Broken/LivesBefore"));
            Assert.Equal("4", Label(failDialog, "Counter/LivesLeft"));

            failDialog.Find("Dialog/Replay").GetComponent<UnityEngine.UI.Button>().OnPointerClick(null);
            EngineHost.RunFor(5f);
            Assert.Equal(new[] { "select", "05lvl_pony", "05lvl_pony" }, EngineHost.LoadedLevels);
            Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
        }

        /// <summary>Back in the replayed level pauses: the old fail dialog no longer takes it to the map.</summary>
        [Fact]
        public void BackAfterAReplayAsksForThePause()
        {
            FailLevel();
            FallIntoHole(1.5f);
            EngineHost.Frames(80);
            failDialog.Find("Dialog/Replay").GetComponent<UnityEngine.UI.Button>().OnPointerClick(null);
            EngineHost.RunFor(5f);
            Place<BackButtonListener>("BackButton");
            EngineHost.Frame();

            EngineHost.KeyDown(KeyCode.Escape);
            EngineHost.Frame();
            Assert.True(UIControls.back_pressed);
        }

        /// <summary>With gems (no video ready), play-on charges the price, raises the next one and brings the pony
        /// back at the last checkpoint; no life is taken.</summary>
        [Fact]
        public void PlayOnWithGemsRespawnsAtTheCheckpointAndCharges()
        {
            Registry.totalGems = 3;
            Transform level = FailLevel();
            GameObject checkpoint = Make(level, "checkpoint").gameObject;
            checkpoint.transform.position = new Vector3(20, 0, 0);
            checkpoint.AddComponent<BoxCollider>();
            checkpoint.AddComponent<TriggerCheckPoint>();
            checkpoint.SendMessage("OnTriggerEnter", PonyCollider);
            pony.transform.position = new Vector3(30, 0, 0);

            FallIntoHole(2.5f);
            Assert.True(playOn.transform.Find("play-on-btn/DiamondsIcon").gameObject.activeSelf);
            playOn.transform.Find("play-on-btn").gameObject.SendMessage("OnClick");
            EngineHost.Frames(5);

            Assert.Equal(2, Registry.totalGems);
            Assert.Equal("2", playOn.gemsPrice.text);
            Assert.Equal(new Vector3(20, 0, 0), pony.transform.position);
            Assert.Equal(Vector3.one, pony.transform.localScale);
            Assert.True(move.m_CanFail);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(playOn.gameObject.activeSelf);
            Assert.False(PlayerPrefs.HasKey("LivesCount"));
            Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
        }

        /// <summary>With a video ready the popup offers the video: watched to the end it plays on for free; closed
        /// early, the popup stays with its countdown stopped.</summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PlayOnWithAVideoIsFreeOnlyWhenWatchedToTheEnd(bool watched)
        {
            PsdkStandIn.RewardedAdReady = true;
            PsdkStandIn.RewardedAdRewards = watched;
            Registry.totalGems = 3;
            FailLevel();
            FallIntoHole(2.5f);
            Assert.True(playOn.transform.Find("play-on-btn/RVIcon").gameObject.activeSelf);

            playOn.transform.Find("play-on-btn").gameObject.SendMessage("OnClick");
            EngineHost.Frames(120);

            Assert.Equal(!watched, playOn.gameObject.activeSelf);
            Assert.Equal(watched, move.m_CanFail);
            Assert.Equal(3, Registry.totalGems);
            Assert.False(PlayerPrefs.HasKey("LivesCount"));
        }

        /// <summary>A video closed early, then the popup closed and the level replayed: the next level's save-me
        /// video is not handled by the old popup.</summary>
        [Fact]
        public void AVideoClosedEarlyLeavesNoHandlerForTheNextLevel()
        {
            PsdkStandIn.RewardedAdReady = true;
            PsdkStandIn.RewardedAdRewards = false;
            FailLevel();
            FallIntoHole(2.5f);
            playOn.transform.Find("play-on-btn").gameObject.SendMessage("OnClick");
            EngineHost.Frames(5);
            playOn.transform.Find("Close").gameObject.SendMessage("OnClick");
            EngineHost.Frames(5);
            failDialog.Find("Dialog/Replay").GetComponent<UnityEngine.UI.Button>().OnPointerClick(null);
            EngineHost.RunFor(5f);

            PsdkStandIn.RewardedAdRewards = true;
            PSDKSetup.Instance.RewardedAds.Show("PlayOnDialog");
            EngineHost.Frames(5);
            Assert.DoesNotContain(PsdkStandIn.AnalyticsEvents, e => e.Name == "Video_Completed_Watch");
        }

        /// <summary>Where enemies kill, a boar's hit opens the save-me popup; when the countdown runs out the boar is
        /// gone and a life is taken.</summary>
        [Fact]
        public void AKillingEnemyHitEndsInTheFailDialog()
        {
            string data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "play-enemies-kill.json");
            System.IO.File.WriteAllText(data, "{\"enemiesKill\": \"1\"}");
            PsdkStandIn.GameDataFile = data;
            Transform level = FailLevel();
            Assert.True(Registry.enemiesKill);
            Transform boar = Boar(level);
            EngineHost.Frame();

            Touch(boar, PonyCollider);
            EngineHost.RunFor(1.5f);
            Assert.True(playOn.gameObject.activeSelf);
            Assert.False(pony.activeSelf);
            EngineHost.Frames(80);

            Assert.True(boar == null);
            Assert.Equal(4, PlayerPrefs.GetInt("LivesCount"));
            Assert.True(failDialog.gameObject.activeSelf);
            Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
        }

        /// <summary>Closing the save-me popup gives up at once (a life is taken); the fail dialog's Exit goes to the map.</summary>
        [Fact]
        public void ClosingTheSaveMePopupTakesALifeAndExitLeadsToTheMap()
        {
            FailLevel();
            FallIntoHole(2.5f);

            playOn.transform.Find("Close").gameObject.SendMessage("OnClick");
            EngineHost.Frames(5);
            Assert.Equal(4, PlayerPrefs.GetInt("LivesCount"));
            Assert.True(failDialog.gameObject.activeSelf);

            failDialog.Find("Dialog/Exit").GetComponent<UnityEngine.UI.Button>().OnPointerClick(null);
            EngineHost.RunFor(5f);
            Assert.Equal("select", Application.loadedLevelName);
        }

        /// <summary>The fail dialog offers Next only when the next level (6) is open, and Next loads it.</summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void FailDialogOffersNextOnlyWhenTheNextLevelIsOpen(bool open)
        {
            Registry.levelUnlocked[5] = open ? 1 : 0;
            FailLevel();
            FallIntoHole(1.5f);
            EngineHost.Frames(80);

            Transform next = failDialog.Find("Dialog/NextLvl");
            Assert.Equal(open, next.gameObject.activeSelf);
            next.GetComponent<UnityEngine.UI.Button>().OnPointerClick(null);
            EngineHost.RunFor(5f);
            Assert.Equal(open ? "06lvl_pony" : "05lvl_pony", Application.loadedLevelName);
        }
    }
}
