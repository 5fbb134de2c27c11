/*
 * Exercises game components through a simulated engine host: each test builds GameObjects in code,
 * steps EngineHost by frames or seconds, then checks transforms, fields, render settings or
 * console output, and many also check that EngineHost.Errors stayed empty. The level tests write
 * game data to a temp JSON file and let PSDKGameLevelData pick it up. They then wake a hand-built
 * "Generated" scene, so that MapGenerator, GridBackground and the ground mesh build a path from
 * premade platforms. Mover tests run each component for 15 frames and compare against the angle or
 * point that half a second should give. Dev-tool tests press OnGUI buttons by their label and
 * capture Console output through Logged.
 */
using System.Collections.Generic;
using System.IO;
using TabTale.Plugins.PSDK;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The "Generated" scene builds a level from the layout that the game data holds under the level's name
    /// ("Kingdom i j k": the kingdom, then the platform indices), which BaseScene hands on in StaticComponents.m_LevelName.
    /// </summary>
    public class GenLevelTests : GameTest
    {
        // Platform 0: 10 long with a tree beside it (in the forest its analog, a wheel); 1: 20 long; 2: 10 long heading +x.
        // The forest background for platform 0 adds a mountain.
        readonly GameObject tree, forestTree, mountain, forestTile;
        /// <summary>
        /// Four distinct materials, so the skybox asserts can tell by reference which index
        /// GridBackground picked: index 2 for the forest, index 1 for the desert.
        /// </summary>
        readonly Material[] skies = { new Material(), new Material(), new Material(), new Material() };
        /// <summary>
        /// Holds one level entry whose platforms and designer sequence MapGenerator reads through
        /// m_Kingdom; platform indices in the layout string replace that sequence.
        /// </summary>
        readonly GenerationItemsSO kingdom = new GenerationItemsSO();
        /// <summary>
        /// Maps a kingdom name to the object that stands in for each generic item: the forest swaps
        /// the tree for forestTree, and the desert keeps the tree itself.
        /// </summary>
        readonly GenerationItemsAnalogSO analogs = new GenerationItemsAnalogSO();
        /// <summary>
        /// Forest background platform for platform 0, passed to MapGenerator in
        /// m_ForestBackgrounds; the other kingdoms' background lists are left empty.
        /// </summary>
        readonly LineHolder background;

        /// <summary>
        /// xUnit builds a fresh instance for each test, so every test gets its own assets,
        /// platforms and scriptable objects.
        /// </summary>
        public GenLevelTests()
        {
            tree = Asset("Tree");
            forestTree = Asset("ForestTree");
            // The forest analog carries a FerrisWheel with a LoopRotation cabin child, so the
            // level test can check that the layout point's duration reaches both after spawning.
            forestTree.AddComponent<FerrisWheel>();
            Asset("ForestTree/cabin").AddComponent<LoopRotation>().transform.parent = forestTree.transform;
            mountain = Asset("Mountain");
            forestTile = Asset("ForestTile");
            forestTile.AddComponent<MeshRenderer>();
            // The grid test's x values (a column at -40 moving to +60) step in twenties, matching
            // this tile scale.
            forestTile.transform.localScale = new Vector3(20, 1, 20);
            Asset("ForestTile/scenery").transform.parent = forestTile.transform;

            // The tree point (2, 0, 5) sits 2 to the side of the path, halfway along; OBJECT parts
            // get snapped onto the path, so the spawned item lands on x = 0.
            LineHolder p0 = Platform("P0", new[] { Vector3.zero, new Vector3(0, 0, 10) }, tree, LineTypes.OBJECT, new Vector3(2, 0, 5));
            // m_PartObjects[1] is the object part that Platform just added; the FerrisWheel with
            // duration 7 on its first point carries the settings that the spawned analog must
            // inherit.
            p0.m_PartObjects[1].m_Points[0].gameObject.AddComponent<FerrisWheel>().m_Duration = 7;
            LineHolder p1 = Platform("P1", new[] { Vector3.zero, new Vector3(0, 0, 20) });
            LineHolder p2 = Platform("P2", new[] { Vector3.zero, new Vector3(10, 0, 0) });
            // OBJECT_OFFSET keeps the mountain at its own offset instead of snapping it, which is
            // why the test finds it at x = 10.
            background = Platform("BgP0", new[] { Vector3.zero, new Vector3(0, 0, 10) }, mountain, LineTypes.OBJECT_OFFSET, new Vector3(10, 0, 5));
            // The designer sequence indexes m_LevelPlatforms; the level falls back to it when the
            // layout gives no platform indices, as LayoutPicksKingdomAndSequence checks.
            kingdom.m_Levels = new[] { new GenerationItemsSO.Items { m_PredefinedLevelSequence = new[] { 1, 1, 0 }, m_LevelPlatforms = new[] { p0, p1, p2 } } };
            // Entries are looked up by the kingdom name that the layout's first word sets; a
            // missing layout yields the desert.
            analogs.m_Analogs = new[]
            {
                new GenerationItemsAnalogSO.Analogs { name = "Desert", m_Items = new[] { tree } },
                new GenerationItemsAnalogSO.Analogs { name = "Forest", m_Items = new[] { forestTree } },
            };
        }

        /// <summary>A prefab: outside the scene until the game instantiates it.</summary>
        static GameObject Asset(string path)
        {
            // Prefixes every path with Gen/, so a nested path such as ForestTree/cabin loads a
            // separate object, which the constructor then parents by hand.
            return (GameObject)Resources.Load("Gen/" + path);
        }

        /// <summary>A premade platform (a prefab: kept inactive): its path and, optionally, one part of objects.</summary>
        static LineHolder Platform(string name, Vector3[] path, GameObject source = null, LineTypes type = LineTypes.OBJECT, params Vector3[] objects)
        {
            // The LineHolder's m_PartObjects and m_PartTypes lists run in step: index 0 is the
            // PATH part here, and index 1 is the optional object part.
            GameObject root = new GameObject(name);
            root.SetActive(false);
            LineHolder holder = root.AddComponent<LineHolder>();
            holder.m_PartObjects.Add(Part<PathDrawing>(root, path));
            holder.m_PartTypes.Add(LineTypes.PATH);
            if (source != null)
            {
                // Any type other than OBJECT builds an ObjectDrawingOffset; both are assigned to
                // an ObjectDrawing variable, so ObjectDrawingOffset must derive from
                // ObjectDrawing.
                ObjectDrawing part = type == LineTypes.OBJECT ? Part<ObjectDrawing>(root, objects) : Part<ObjectDrawingOffset>(root, objects);
                part.m_SourceObject = source;
                holder.m_PartObjects.Add(part);
                holder.m_PartTypes.Add(type);
            }
            return holder;
        }

        static T Part<T>(GameObject root, Vector3[] points) where T : BaseDrawing
        {
            // Each part lives on its own child object named after its drawing type, for example
            // PathDrawing or ObjectDrawing.
            T part = new GameObject(typeof(T).Name).AddComponent<T>();
            part.transform.parent = root.transform;
            foreach (Vector3 p in points)
            {
                // Naming the point by m_Points.Count before the Add yields the names 0, 1, 2 in
                // order.
                Transform point = new GameObject(part.m_Points.Count.ToString()).transform;
                point.parent = part.transform;
                // position, not localPosition, is set after parenting, so the given points are
                // world coordinates; with the root and the part at the origin, the two agree.
                point.position = p;
                part.m_Points.Add(point);
            }
            return part;
        }

        /// <summary>
        /// The names matter, because the tests later look objects up with GameObject.Find, for
        /// example Ground, GridBackground and pony1_prefab.
        /// </summary>
        static GameObject Child(GameObject scene, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = scene.transform;
            return go;
        }

        /// <summary>
        /// The game data arrives as the game gets it (PSDK game level data, copied by PSDKGameLevelData), the level
        /// name as BaseScene leaves it for a level above 24, then the "Generated" scene wakes.
        /// </summary>
        MapGenerator LoadGenerated(string layout)
        {
            // The file sits at one fixed temp path and is rewritten on every call, so each call's
            // layout replaces the previous one.
            string file = Path.Combine(Path.GetTempPath(), "gen-level-data.json");
            // A null layout writes an empty object, so no 25lvl_pony key exists; for "Forest 1 0
            // 1" the file holds {"25lvl_pony": "Forest 1 0 1"}. The layout is pasted in unescaped,
            // so it must contain no quote or backslash.
            File.WriteAllText(file, layout == null ? "{}" : "{\"25lvl_pony\": \"" + layout + "\"}");
            PsdkStandIn.GameDataFile = file;
            // PSDKGameLevelData is placed and given a frame before the level name is set, so the
            // data has been copied before the Generated scene asks for it.
            Place<PSDKGameLevelData>("PSDKSetup");
            EngineHost.Frame();
            // The level name equals the JSON key, so the scene's layout lookup finds the string
            // written above.
            StaticComponents.m_LevelName = "25lvl_pony";

            GameObject scene = new GameObject("Generated");
            // The root stays inactive while children and fields are wired; activating it wakes
            // every component with its fields already set, whereas adding a component to an active
            // object would run its Awake before m_Kingdom and the rest are assigned.
            scene.SetActive(false);
            Child(scene, "StaticComponents").AddComponent<StaticComponents>();
            GameObject ground = Child(scene, "Ground");
            ground.AddComponent<MeshFilter>();
            MeshDrawing mesh = ground.AddComponent<MeshDrawing>();
            // Two start vertices at x = -4 and +4 give the ground two vertices per ring; the level
            // test expects 5 rings (4 path points plus one extra), so 10 vertices.
            foreach (float x in new[] { -4f, 4f })
            {
                Transform v = Child(ground, "v").transform;
                v.position = new Vector3(x, 0, 0);
                mesh.m_StartVertex.Add(v);
            }
            // FailAnimation gets no component; only its name is set up.
            Child(scene, "FailAnimation");
            GameObject pony = Child(scene, "pony1_prefab");
            GridBackground grid = Child(scene, "GridBackground").AddComponent<GridBackground>();
            grid.m_Skyboxes = skies;
            grid.m_ForestBackground = forestTile;
            // The grid follows the pony's transform, so moving pony1_prefab is how
            // GridBackgroundMovesItsFarTilesAheadOfThePony drives tile recycling.
            grid.m_FollowTarget = pony.transform;
            MapGenerator map = Child(scene, "Map").AddComponent<MapGenerator>();
            map.m_Kingdom = kingdom;
            map.m_Analogs = analogs;
            // The ground MeshDrawing is registered with the generator, and the level test checks
            // its mesh after the path is built.
            map.m_Meshes.Add(mesh);
            // Every background list is set, even when empty, and only the forest list holds a
            // platform, so a desert level gets no background.
            map.m_HillBackgrounds = new List<LineHolder>();
            map.m_DesertBackgrounds = new List<LineHolder>();
            map.m_ForestBackgrounds = new List<LineHolder> { background };
            map.m_CloudBackgrounds = new List<LineHolder>();
            scene.SetActive(true);
            // One frame after activation lets Awake and Start run and the level get built before
            // the caller inspects the map.
            EngineHost.Frame();
            return map;
        }

        static void Near(Vector3 expected, Vector3 actual)
        {
            // Compares by distance, so all three axes together must lie within 0.01.
            Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + ", got " + actual);
        }

        [Fact]
        public void GeneratedSceneBuildsTheLevelFromItsGameDataLayout()
        {
            MapGenerator map = LoadGenerated("Forest 1 0 1");

            Assert.Equal("Forest", map.m_KingdomName);
            // Platforms 1, 0, 1 joined end to end: 20 + 10 + 20 along +z.
            Assert.Equal(4, map.m_MainPath.m_Points.Count);
            // Platform 1 spans z 0 to 20, platform 0 spans 20 to 30, and platform 1 again spans 30
            // to 50; the four points are the joints at 0, 20, 30 and 50.
            Near(new Vector3(0, 0, 50), map.m_MainPath.m_Points[3].position);
            Assert.Equal(50f, map.m_MainPath.GetLength(), 3);
            // Platform 0's tree comes as the forest's analog, snapped onto the path; its layout point's settings
            // (a GenerationObject kind) reach the spawned wheel, which hands them to its cabin.
            GameObject wheel = GameObject.Find("ForestTree0");
            // Platform 0 begins at z = 20, so its tree point (2, 0, 5) maps to (2, 0, 25), and
            // snapping drops the x offset, giving (0, 0, 25); the name ForestTree0 shows that the
            // analog was spawned, not the Tree.
            Near(new Vector3(0, 0, 25), wheel.transform.position);
            // Duration 7 comes from the FerrisWheel on the layout point, not from the forestTree
            // prefab, whose own wheel was left unset.
            Assert.Equal(7f, wheel.GetComponent<FerrisWheel>().m_Duration);
            Assert.Equal(7f, wheel.transform.Find("cabin").GetComponent<LoopRotation>().m_LoopDuration);
            Assert.Null(GameObject.Find("Tree0"));
            // Platform 0's background adds its mountain beside it, unsnapped.
            Near(new Vector3(10, 0, 25), GameObject.Find("Mountain0").transform.position);
            // The ground mesh runs along every path point (one extra ring first), two vertices a ring.
            Assert.Equal(10, GameObject.Find("Ground").GetComponent<MeshFilter>().sharedMesh.vertices.Length);
            // The grid background takes the forest's sky and tiles, and clears the scenery next to the path.
            Assert.Same(skies[2], RenderSettings.skybox);
            // The grid holds 25 tiles; the test expects the scenery child of tile 2_4, beside the
            // path, switched off, while corner tile 0_0 keeps its scenery.
            Transform tiles = GameObject.Find("GridBackground").transform;
            Assert.Equal(25, tiles.childCount);
            Assert.False(tiles.Find("2_4").GetChild(0).gameObject.activeSelf);
            Assert.True(tiles.Find("0_0").GetChild(0).gameObject.activeSelf);
            Assert.Empty(EngineHost.Errors);
        }

        [Theory]
        [InlineData("Forest", "Forest", 0f, 40f)]      // kingdom only: the designer's sequence 1, 1
        [InlineData(null, "Desert", 0f, 40f)]          // no layout saved: the desert, designer's sequence
        [InlineData("Forest 2 0", "Forest", 20f, 0f)]  // platform 0 follows platform 2's heading (+x)
        public void LayoutPicksKingdomAndSequence(string layout, string kingdomName, float endX, float endZ)
        {
            // Each case writes a new data file; the null case writes {}, so the kingdom falls back
            // to the desert.
            MapGenerator map = LoadGenerated(layout);

            Assert.Equal(kingdomName, map.m_KingdomName);
            List<Transform> path = map.m_MainPath.m_Points;
            // For "Forest 2 0": platform 2 runs 10 along +x, then platform 0, 10 long along +z in
            // its own frame, is turned to that heading and ends at (20, 0, 0).
            Near(new Vector3(endX, 0, endZ), path[path.Count - 1].position);
            // Sky index 2 belongs to the forest and index 1 to the desert; no other kingdom occurs
            // in these cases.
            Assert.Same(kingdomName == "Forest" ? skies[2] : skies[1], RenderSettings.skybox);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void DebugCurrentPlatformNamesThePlatformUnderThePony()
        {
            MapGenerator map = LoadGenerated("Forest 1 0 1");
            Transform pony = GameObject.Find("pony1_prefab").transform;
            // DistanceCounter is attached to the map's object and targets the pony; the helper's
            // answer is checked against the counter's m_LastDistance.
            map.gameObject.AddComponent<DistanceCounter>().m_Target = pony;
            DebugCurrentPlatform debug = map.gameObject.AddComponent<DebugCurrentPlatform>();

            // z = 25 lies 5 into platform 0, which spans path distance 20 to 30.
            pony.position = new Vector3(0, 0, 25);
            EngineHost.Frames(2);

            // 25 along the path: past platform 1 (20 long), on platform 0. The helper keeps it for the inspector.
            Assert.Equal(25f, map.GetComponent<DistanceCounter>().m_LastDistance, 3);
            // m_LastPlatformName is a private instance field, so it is read by reflection with
            // NonPublic | Instance; if the field is renamed, GetField returns null and the test
            // fails with a null reference.
            Assert.Equal("P0", typeof(DebugCurrentPlatform).GetField("m_LastPlatformName",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(debug));
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void GridBackgroundMovesItsFarTilesAheadOfThePony()
        {
            // A single platform is enough here, because only the pony's movement drives the grid.
            LoadGenerated("Forest 1");
            Transform tiles = GameObject.Find("GridBackground").transform;

            // x = 21 moves the pony just past one 20-unit tile from the origin.
            GameObject.Find("pony1_prefab").transform.position = new Vector3(21, 0, 0);
            EngineHost.Frame();

            // The column that was at x = -40 now leads at x = +60.
            List<float> xs = new List<float>();
            // Enumerating a Transform yields its direct children, here the 25 tiles.
            foreach (Transform tile in tiles)
                xs.Add(tile.position.x);
            Assert.Equal(25, xs.Count);
            // All five tiles of the recycled column share x = 60, which is -40 plus five 20-unit
            // steps.
            Assert.Equal(5, xs.FindAll(x => System.Math.Abs(x - 60) < 0.01f).Count);
            Assert.DoesNotContain(-40f, xs);
            Assert.Empty(EngineHost.Errors);
        }
    }

    /// <summary>Movers and visual helpers that a scene places, each group run for half a second.</summary>
    public class GenMoverTests : GameTest
    {
        /// <summary>
        /// The number of frames stepped for half a second; every expected angle or offset below is
        /// what half a second of motion should produce.
        /// </summary>
        const int HalfSecond = 15;

        /// <summary>
        /// Takes a tolerance because the checks differ: 0.03 for the movers and 0.01 for the stop
        /// test.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual, float tolerance)
        {
            Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + ", got " + actual);
        }

        [Theory]
        [InlineData("Rotate")]
        [InlineData("LoopRotation")]
        [InlineData("FerrisWheel")]  // hands its period to its cabins
        [InlineData("Trolley")]      // spins its wheels from its speed: 1.2 gives a turn in 2 s
        [InlineData("ChestPopupBgRotation")]
        public void RotatorsTurnAQuarterInHalfASecond(string kind)
        {
            GameObject go = new GameObject(kind);
            Transform turning = go.transform;
            switch (kind)
            {
                case "Rotate":
                    // timeSec z = 2 is one full turn about z every 2 s, so half a second gives 90
                    // degrees.
                    go.AddComponent<Rotate>().timeSec = new Vector3(0, 0, 2);
                    break;
                case "LoopRotation":
                    // A 2 s loop turns 90 degrees in half a second.
                    go.AddComponent<LoopRotation>().m_LoopDuration = 2;
                    break;
                case "FerrisWheel":
                    // For the wheel, the cabin's LoopRotation is measured rather than the wheel
                    // itself; the cabin has no duration of its own and must take the wheel's 2 s.
                    turning = new GameObject("cabin").transform;
                    turning.parent = go.transform;
                    turning.gameObject.AddComponent<LoopRotation>();
                    go.AddComponent<FerrisWheel>().m_Duration = 2;
                    break;
                case "ChestPopupBgRotation":
                    // 180 degrees a second over half a second is 90 degrees.
                    go.AddComponent<ChestPopupBgRotation>().rotationSpeed = 180;
                    break;
                case "Trolley":
                    // The turning wheel is an unparented object with its own Rotate, linked to the
                    // trolley only through wheel1; its spin comes from the body's x velocity.
                    turning = new GameObject("wheel").AddComponent<Rotate>().transform;
                    go.AddComponent<Rigidbody>().velocity = new Vector3(1.2f, 0, 0);
                    go.AddComponent<Trolley>().wheel1 = turning.gameObject;
                    break;
            }
            // The rotation is captured after setup, so the check measures only the angle gained
            // during the frames.
            Quaternion start = turning.rotation;

            EngineHost.Frames(HalfSecond);

            // 83 to 91 degrees brackets the ideal 90, leaving room for frame stepping to fall
            // slightly short.
            Assert.InRange(Quaternion.Angle(start, turning.rotation), 83f, 91f);
            Assert.Empty(EngineHost.Errors);
        }

#pragma warning disable 618 // CircleMovement is marked obsolete by the game
        /// <summary>
        /// The expected points lie on a unit circle or offset, so 30 degrees of travel gives
        /// components of 0.866 and 0.5, the cosine and sine of 30 degrees.
        /// </summary>
        [Theory]
        [InlineData("CircularMovement", 0.866f, -0.5f, 0f)]  // 6 s a turn: 30 degrees
        [InlineData("CircleMovement", 0.866f, -0.5f, 0f)]    // 2 degrees a frame
        [InlineData("TestMove1", 0f, -0.5f, 0.866f)]
        [InlineData("CircularMovementRefactor", 0f, 0.5f, 0.866f)]
        [InlineData("CircularGUIMovement", 0f, 0.5f, 0.866f)]
        [InlineData("UpAndDown", 0f, 0.25f, 0f)]
        [InlineData("PlatformMotion", 0f, 0.25f, 0f)]
        public void MoversFollowTheirPath(string kind, float x, float y, float z)
        {
            GameObject go = new GameObject(kind);
            switch (kind)
            {
                case "CircularMovement": go.AddComponent<CircularMovement>(); break;
                // Over 15 frames, 2 degrees a frame gives 30 degrees, the same point that
                // CircularMovement reaches with its 6 s turn.
                case "CircleMovement": go.AddComponent<CircleMovement>().speed = 2; break;
                case "TestMove1":
                    TestMove1 move = go.AddComponent<TestMove1>();
                    // Moving on the Z axis with a 6 s period keeps the object in the y-z plane, 30
                    // degrees round after half a second.
                    move.activeAxis = TestMove1.axisEnum.Z;
                    move.timeSec = 6;
                    break;
                case "CircularMovementRefactor":
                    // The Rigidbody is added before the refactored mover; ranges of 1 keep its
                    // path on a unit circle.
                    go.AddComponent<Rigidbody>();
                    CircularMovementRefactor platform = go.AddComponent<CircularMovementRefactor>();
                    platform.m_Duration = 6;
                    platform.m_HorizontalRange = platform.m_VerticalRange = 1;
                    break;
                case "CircularGUIMovement":
                    // The GUI mover's RectTransform is added first; its duration and ranges match
                    // the refactored mover, and so does its expected point.
                    go.AddComponent<RectTransform>();
                    CircularGUIMovement gui = go.AddComponent<CircularGUIMovement>();
                    gui.m_Duration = 6;
                    gui.m_HorizontalRange = gui.m_VerticalRange = 1;
                    break;
                case "UpAndDown": go.AddComponent<UpAndDown>(); break;
                case "PlatformMotion":
                    PlatformMotion motion = go.AddComponent<PlatformMotion>();
                    // The coin is only given to the platform; the test checks the platform's own
                    // position.
                    motion.speed = 5;
                    motion.coin = new GameObject("coin");
                    break;
            }

            EngineHost.Frames(HalfSecond);

            // The tolerance is a distance over all axes, so the right height on the wrong axis
            // still fails.
            Near(new Vector3(x, y, z), go.transform.position, 0.03f);
            Assert.Empty(EngineHost.Errors);
        }
#pragma warning restore 618

        [Theory]
        [InlineData("TrackPosition")]
        [InlineData("SmoothFollow2")]
        [InlineData("RotateAround")]
        [InlineData("CloudMovement")]
        public void FollowersAndFloatersKeepToTheirTarget(string kind)
        {
            // The target starts 10 along x, so followers that begin at the origin start 10 away
            // from it.
            Transform target = new GameObject("pony").transform;
            target.position = new Vector3(10, 0, 0);
            GameObject go = new GameObject(kind);
            Transform moving = go.transform;
            switch (kind)
            {
                case "TrackPosition":
                    go.AddComponent<TrackPosition>().m_transform = target;
                    break;
                case "SmoothFollow2":
                    SmoothFollow2 follow = go.AddComponent<SmoothFollow2>();
                    follow.target = target;
                    // SmoothFollow2 aims for a point behind and above the pony, so the check
                    // target becomes that point, height up and distance back along -z, while
                    // follow still tracks the pony.
                    target = new GameObject("behind").transform;
                    target.position = new Vector3(10, follow.height, -follow.distance);
                    break;
                case "RotateAround":  // its child orbits 5 away
                    // The orbiting child starts at its parent's origin, and RotateAround is
                    // expected to hold it 5 from the parent.
                    moving = new GameObject("moon").transform;
                    moving.parent = go.transform;
                    go.AddComponent<RotateAround>();
                    break;
                case "CloudMovement":  // floats within about a unit of its start
                    // The cloud starts on the target's point, so the check is how far it drifts,
                    // not how close it gets.
                    go.transform.position = target.position;
                    go.AddComponent<CloudMovement>();
                    break;
            }
            // The starting gap is measured after setup and before any frame: 10 for TrackPosition,
            // and the distance to the behind point for SmoothFollow2.
            float gap = Vector3.Distance(moving.position, target.position);

            EngineHost.Frames(HalfSecond);

            // Trackers must close to less than a tenth of their starting gap; the orbit and the
            // cloud get their own checks because their gap is not meant to shrink.
            if (kind == "RotateAround")
                Assert.Equal(5f, moving.localPosition.magnitude, 3);
            else if (kind == "CloudMovement")
                Assert.InRange(Vector3.Distance(moving.position, target.position), 0.1f, 1.5f);
            else
                Assert.True(Vector3.Distance(moving.position, target.position) < gap * 0.1f);
            Assert.Empty(EngineHost.Errors);
        }

        [Theory]
        [InlineData("BillboardLaub", 0f, 5f, true)]    // in front of the camera: faces it
        [InlineData("BillboardLaub", 0f, -15f, false)] // behind it: hidden
        [InlineData("BillboardLaub1", 2f, 5f, true)]   // above the camera's eye line: faces it
        [InlineData("BillboardLaub1", -2f, 5f, false)]
        public void BillboardsFaceTheCameraOrHide(string kind, float y, float z, bool shown)
        {
            // The MainCamera tag lets Camera.main return this camera, which stands at z = -10.
            GameObject cam = new GameObject("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.transform.position = new Vector3(0, 0, -10);
            GameObject board = new GameObject(kind);
            // x = 3 keeps the board off the camera's axis; z = 5 is in front of the camera at -10,
            // and z = -15 is behind it.
            board.transform.position = new Vector3(3, y, z);
            board.AddComponent<MeshRenderer>();
            if (kind == "BillboardLaub") board.AddComponent<BillboardLaub>(); else board.AddComponent<BillboardLaub1>();

            EngineHost.Frames(2);

            // renderer.enabled shows whether the board hid itself.
            Assert.Equal(shown, board.renderer.enabled);
            if (shown)
                Assert.True(Vector3.Dot(board.transform.forward, cam.transform.position - board.transform.position) > 0);
            Assert.Empty(EngineHost.Errors);
        }

        [Theory]
        [InlineData("UVScroll")]
        [InlineData("AnimateTextureUVs")]
        public void TextureScrollersMoveTheMainTexture(string kind)
        {
            GameObject go = new GameObject(kind);
            // Each renderer gets its own new material, so no other test's offset is carried over.
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material();
            // 0.1 a second for half a second gives a y offset near 0.05.
            if (kind == "UVScroll") go.AddComponent<UVScroll>().speed = 0.1f;
            else go.AddComponent<AnimateTextureUVs>().m_Text1 = new Vector3(0, 0.1f, 0);

            EngineHost.Frames(HalfSecond);

            // UVScroll is read through renderer.material and AnimateTextureUVs through
            // sharedMaterial, matching where each is expected to write the offset.
            Material material = kind == "UVScroll" ? go.renderer.material : go.renderer.sharedMaterial;
            // 0.045 to 0.051 brackets the ideal 0.05.
            Assert.InRange(material.GetTextureOffset("_MainTex").y, 0.045f, 0.051f);
            Assert.Empty(EngineHost.Errors);
        }

        [Theory]
        [InlineData("Rotate")]
        [InlineData("CircularMovement")]
        public void StopCommandReturnsToRestWhenAsked(string kind)
        {
            GameObject go = new GameObject(kind);
            // Both movers are held as CallaNixObject, so Stop goes through the same ExecuteCommand
            // entry for each.
            CallaNixObject mover;
            if (kind == "Rotate")
            {
                Rotate rotate = go.AddComponent<Rotate>();
                rotate.timeSec = new Vector3(0, 0, 2);
                rotate.returnOnStop = true;
                mover = rotate;
            }
            else
            {
                mover = go.AddComponent<CircularMovement>();
                ((CircularMovement)mover).returnOnStop = true;
            }
            EngineHost.Frames(HalfSecond);
            // Motion is proven before Stop is sent: Rotate should pass 45 degrees, and
            // CircularMovement should dip below y = -0.4.
            Assert.True(Quaternion.Angle(Quaternion.identity, go.transform.rotation) > 45 || go.transform.position.y < -0.4f);

            mover.ExecuteCommand("Stop");
            // Three seconds of game time give either mover room to ease back to rest.
            EngineHost.RunFor(3);

            Assert.True(Quaternion.Angle(Quaternion.identity, go.transform.rotation) < 0.5f);
            // Rest for Rotate is the origin; CircularMovement rests at (1, 0, 0), a point on its
            // unit circle.
            Near(kind == "Rotate" ? Vector3.zero : new Vector3(1, 0, 0), go.transform.position, 0.01f);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void EscalatorCarriesAMovableUntilDisabled()
        {
            GameObject box = new GameObject("crate");
            // The crate's tag equals the escalator's dependentTag, which the escalator checks
            // before carrying an object.
            box.tag = "movable";
            box.AddComponent<BoxCollider>();
            box.AddComponent<Rigidbody>();
            MovableObj movable = box.AddComponent<MovableObj>();
            Escalator escalator = Place<Escalator>("escalator");
            escalator.dependentTag = "movable";
            escalator.speed = 2;
            // One frame lets the placed escalator start before the trigger is sent.
            EngineHost.Frame();

            // OnTriggerEnter is invoked directly through SendMessage with the crate's collider,
            // rather than by a physics contact.
            escalator.gameObject.SendMessage("OnTriggerEnter", box.collider);
            EngineHost.Frames(2);
            Assert.Equal(2f, movable.escalatorSpeed);
            // With escalator speed 2, the test expects a body x velocity of 10.
            Assert.Equal(10f, box.rigidbody.velocity.x);

            // Disable must reset both the MovableObj's speed and the body's velocity to 0 within
            // two frames.
            escalator.ExecuteCommand("Disable");
            EngineHost.Frames(2);
            Assert.Equal(0f, movable.escalatorSpeed);
            Assert.Equal(0f, box.rigidbody.velocity.x);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void LimitRotationHoldsTheTiltAtItsLimit()
        {
            GameObject go = new GameObject("gate");
            Rigidbody body = go.AddComponent<Rigidbody>();
            // FreezeRotationZ is set first, so the later check can see the component clear the
            // constraints to None.
            body.constraints = RigidbodyConstraints.FreezeRotationZ;
            go.SetActive(false);  // the limit is set before Awake, as the scene holds it
            go.AddComponent<LimitRotation>().maxLimit = new Vector3(15, 0, 0);
            go.SetActive(true);

            // Tilts the gate to 20 degrees on x, past its 15 degree limit.
            go.transform.eulerAngles = new Vector3(20, 0, 0);
            EngineHost.Frame();

            Assert.Equal(15f, go.transform.eulerAngles.x, 2);
            // Holding the limit freezes the body's rotation; after 1.1 s the constraints are
            // expected back at None, not at the earlier FreezeRotationZ.
            Assert.True(body.freezeRotation);
            EngineHost.RunFor(1.1f);
            Assert.Equal(RigidbodyConstraints.None, body.constraints);
        }
    }

    /// <summary>Dev and debug helpers (OnGUI menus are pressed through EngineHost.PressGUIButton).</summary>
    public class GenDevToolTests : GameTest
    {
        /// <summary>
        /// Redirects Console.Out to a StringWriter while run executes and returns what was written;
        /// the finally restores the previous writer even if run throws, so later tests keep their
        /// console.
        /// </summary>
        static string Logged(System.Action run)
        {
            StringWriter log = new StringWriter();
            TextWriter console = System.Console.Out;
            System.Console.SetOut(log);
            try { run(); }
            finally { System.Console.SetOut(console); }
            return log.ToString();
        }

        [Theory]
        [InlineData("MenuGUI", "map", "map")]
        [InlineData("PonyChanger", "\n--- Level 01 ---\n", "01lvl_pony")]
        public void DebugMenuButtonLoadsItsScene(string kind, string button, string scene)
        {
            // MenuGUI's target scene is set to map; PonyChanger's level button carries its own
            // target.
            if (kind == "MenuGUI") Place<MenuGUI>("menu").Scene1 = "map";
            else Place<PonyChanger>("pony changer");
            EngineHost.Frame();
            // Confirms the scene is not loaded yet, so the later equality shows that the button
            // loaded it.
            Assert.NotEqual(scene, Application.loadedLevelName);

            EngineHost.PressGUIButton(button);
            EngineHost.Frame();

            Assert.Equal(scene, Application.loadedLevelName);
            Assert.Empty(EngineHost.Errors);
        }

        [Theory]
        [InlineData("\n--- Ponies ---\n", 1f, 0.5f)]  // slower when near its spot
        [InlineData("\n--- Dress Up ---\n", -3f, -1f)]
        [InlineData("\n--- Feed ---\n", 3f, 1f)]
        public void PonyChangerMenuWalksThePonyToItsSpot(string button, float spotX, float speed)
        {
            GameObject pony = new GameObject("pony");
            pony.SetActive(false);  // stands still; only its facing is read
            pony.AddComponent<BotCtrl>();
            Registry.player = pony;
            PonyChanger changer = Place<PonyChanger>("pony changer");
            GameObject spot = new GameObject("spot");
            spot.transform.position = new Vector3(spotX, 0, 0);
            // All three waypoints share one spot, so whichever button is pressed, the walk aims at
            // spotX.
            changer.selectWayPoint = changer.shopWayPoint = changer.feedWayPoint = spot;
            EngineHost.Frame();
            // goSpeed starts at 0, so any later value comes from the button.
            Assert.Equal(0f, Settings.goSpeed);

            EngineHost.PressGUIButton(button);
            EngineHost.Frame();

            // With the pony at the origin, a spot at x = 3 gives 1, at -3 gives -1, and at 1 gives
            // 0.5; the sign follows the side the spot is on.
            Assert.Equal(speed, Settings.goSpeed);
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void ExampleClassButtonsSetTheQualityLevel()
        {
            Place<ExampleClass>("quality menu");
            // Picks the next quality level, wrapping round: with six levels and level 5 current,
            // (5 + 1) % 6 gives 0.
            int wanted = (QualitySettings.GetQualityLevel() + 1) % QualitySettings.names.Length;

            // The button is found by its label, which is the quality level's name.
            EngineHost.PressGUIButton(QualitySettings.names[wanted]);
            EngineHost.Frame();

            Assert.Equal(wanted, QualitySettings.GetQualityLevel());
        }

        [Fact]
        public void GUITestCloseButtonReportsTheInterstitialClosedOnce()
        {
            int closed = 0;
            // The event is static, so the handler counts every close raised while this test runs.
            GUITest.OnDidCloseInterstitial += delegate { closed++; };
            GUITest mock = Place<GUITest>("interstitial mock");

            EngineHost.PressGUIButton("CloseCB");
            EngineHost.Frame();
            EngineHost.PressGUIButton("CloseCB");  // the box is gone
            EngineHost.Frame();

            // A count of one shows that the second press found no button; isClicked records the
            // first press.
            Assert.Equal(1, closed);
            Assert.True(mock.isClicked);
        }

        [Fact]
        public void CodeProfilerKeepsOneProfilerForNestedSections()
        {
            // Nested sections: End() closes the inner one, and End("frame") closes the outer one
            // by name.
            CodeProfiler.Begin("frame");
            CodeProfiler.Begin("inner");
            CodeProfiler.End();
            CodeProfiler.End("frame");
            // The first Begin creates the __Profiler__ object.
            Assert.NotNull(GameObject.Find("__Profiler__"));

            Place<CodeProfiler>("second profiler");  // removes itself
            EngineHost.Frame();

            // Exactly one CodeProfiler instance survives the frame.
            Assert.Single(Object.FindObjectsOfType(typeof(CodeProfiler)));
            // Once every section is closed, a bare End throws InvalidOperationException.
            Assert.Throws<System.InvalidOperationException>(() => CodeProfiler.End());  // an End without a Begin
        }

        [Fact]
        public void PlistGeneratorLogsTheDefaultLevelEntries()
        {
            // The placed generator writes its plist during its first frame, so both steps run
            // inside Logged.
            string log = Logged(delegate
            {
                // A default of 25 strawberries is expected in each level's unlock entry, checked
                // here for level 30.
                Place<PlistGenerator>("plist").defaultStrawberriesToUnlockLevel = 25;
                EngineHost.Frame();
            });

            Assert.Contains("<key>strawberriesToUnlockLevel_30</key>\n\t\t<string>25</string>", log);
            // The video bonus entry for level 1 is expected to log 20.
            Assert.Contains("<key>videoBonusPercentageForLevel_1</key>\n\t\t<string>20</string>", log);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]  // no meta file: the read fails
        public void SpriteSheetConverterReadsTheAtlasMeta(bool metaPresent)
        {
            // A fixed temp folder reused across runs; the meta file is written or deleted each
            // time, so its presence matches the case.
            string dir = Path.Combine(Path.GetTempPath(), "gen-atlas");
            Directory.CreateDirectory(dir);
            string meta = Path.Combine(dir, "Atlas2.png.meta");
            // The YAML follows the layout of a Unity texture meta file, with one sprite named star
            // and its rect, pivot and border.
            if (metaPresent)
                File.WriteAllText(meta, string.Join(System.Environment.NewLine, "TextureImporter:", "  spriteSheet:",
                    "    sprites:", "    - name: star", "      rect:", "        serializedVersion: 2", "        x: 10",
                    "        y: 100", "        width: 100", "        height: 50", "      pivot: {x: 0.5, y: 0.5}",
                    "      border: {x: 5, y: 0, z: 7, w: 0}", "  spritePackingTag:", ""));
            else
                File.Delete(meta);
            // The tool is run with the working directory switched to dir, where Atlas2.png.meta
            // lives; the finally restores the old directory even if the run throws.
            string cwd = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(dir);
            string log;
            try
            {
                log = Logged(delegate
                {
                    Place<SpriteSheetToNguiAtlas>("atlas tool");
                    EngineHost.Frame();
                });
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }

            // Without the meta file, the read records an error; with it, there is no error and the
            // log contains an inner: line.
            Assert.Equal(metaPresent, EngineHost.Errors.Count == 0);
            Assert.Equal(metaPresent, log.Contains("    inner:"));
        }

        /// <summary>A platform piece: its begin point at its origin, its end 10 on and 1 up.</summary>
        static GameObject Piece(GameObject piece)
        {
            // The begin and end points are loaded as separate resources under Gen/<piece name>/
            // and attached as renamed children.
            foreach (string point in new[] { "beginPoint", "endPoint" })
            {
                Transform t = ((GameObject)Resources.Load("Gen/" + piece.name + "/" + point)).transform;
                t.name = point;
                t.parent = piece.transform;
                // The end sits at (10, 1, 0) in local space, so each chained piece steps 10 along
                // x and 1 up.
                t.localPosition = point == "endPoint" ? new Vector3(10, 1, 0) : Vector3.zero;
            }
            return piece;
        }

        [Theory]
        [InlineData("LevelGenerator")]
        [InlineData("LevelGeneratorTest")]
        public void PlatformGeneratorsChainPiecesAndTheDebugLabelCountsThem(string kind)
        {
            // Registers four prefabs in EngineHost.Assets under the names Prefabs/platform_s_1_1
            // to Prefabs/platform_s_1_4.
            for (int n = 1; n <= 4; n++)
                EngineHost.Assets["Prefabs/platform_s_1_" + n] = Piece((GameObject)Resources.Load("Gen/piece" + n));
            // A scene piece named platform_s_1_1, with its end at (10, 1, 0), gives generation its
            // starting point.
            Piece(new GameObject("platform_s_1_1"));
            // The UILabel named debug-lbl is where the test later reads GeneratorDebug's text.
            new GameObject("debug-lbl").AddComponent<UILabel>();
            Place<GeneratorDebug>("generator debug");
            GameObject level = new GameObject("Level");
            if (kind == "LevelGenerator") level.AddComponent<LevelGenerator>();
            else level.AddComponent<LevelGeneratorTest>();

            EngineHost.Frames(2);

            // Two generated pieces: the first begins at the scene piece's end (10, 1, 0), and the
            // second at that piece's end (20, 2, 0).
            Assert.Equal(2, level.transform.childCount);
            Vector3 last = level.transform.GetChild(1).position;
            Assert.True((new Vector3(20, 2, 0) - last).magnitude < 0.01f, "last piece at " + last);
            if (kind == "LevelGenerator")
                Assert.Equal("P: 3", GameObject.Find("debug-lbl").GetComponent<UILabel>().text);
            Assert.Empty(EngineHost.Errors);
        }
    }
}
