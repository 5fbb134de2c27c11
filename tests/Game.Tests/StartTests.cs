/*
 * Checks the first scene's start-up through the engine host: PSDKSetup and InitScene are placed,
 * two frames make the SDK ready and load the game data from a temporary file, and sixty more
 * frames load the configured scene, keeping PSDKSetup and dropping SceneControl.
 */
using System.IO;
using TabTale.Plugins.PSDK;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The first scene waits for the ad SDK, copies the game data, then loads the configured scene.</summary>
    public class StartTests : GameTest
    {
        [Fact]
        public void FirstSceneLoadsConfiguredSceneOnceSdkIsReady()
        {
            string data = Path.GetTempFileName();
            // The interval is written as a JSON string, "20", and is asserted to arrive in
            // Registry as the integer 20.
            File.WriteAllText(data, "{ \"tutorialFairyTalkingInterval\": \"20\" }");
            PsdkStandIn.GameDataFile = data;
            PSDKSetup setup = Psdk();
            InitScene init = Place<InitScene>("SceneControl");
            init.sceneToLoad = "intro";

            Assert.False(setup.psdkReady);
            EngineHost.Frames(2);
            Assert.True(setup.psdkReady);
            Assert.True(Settings.plistLoaded);
            Assert.Equal(20, Registry.tutorialFairyTalkingInterval);
            Assert.NotEqual("intro", Application.loadedLevelName);

            EngineHost.Frames(60);
            File.Delete(data);
            Assert.Equal("intro", Application.loadedLevelName);
            Assert.True(GameObject.Find("PSDKSetup") != null);
            Assert.True(GameObject.Find("SceneControl") == null);
        }

        [Fact]
        public void WithoutPsdkSetupTheSceneIsNeverLoaded()
        {
            // Without PSDKSetup, even 120 frames leave the configured scene unloaded.
            Place<InitScene>("SceneControl").sceneToLoad = "intro";
            EngineHost.Frames(120);
            Assert.NotEqual("intro", Application.loadedLevelName);
        }
    }
}
