using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>J1: the first scene waits for the ad SDK, then loads the configured scene.</summary>
    public class StartTests : GameTest
    {
        [Fact]
        public void FirstSceneLoadsConfiguredSceneOnceSdkIsReady()
        {
            GameObject psdk = new GameObject("PSDKSetup");
            PSDKSetup setup = psdk.AddComponent<PSDKSetup>();
            InitScene init = Place<InitScene>("SceneControl");
            init.sceneToLoad = "intro";

            Assert.False(setup.psdkReady);
            EngineHost.Frames(2);
            Assert.True(setup.psdkReady);
            Assert.NotEqual("intro", Application.loadedLevelName);

            EngineHost.Frames(60);
            Assert.True(setup.psdkReady);
            Assert.Equal("intro", Application.loadedLevelName);
            Assert.True(GameObject.Find("PSDKSetup") != null);
            Assert.True(GameObject.Find("SceneControl") == null);
        }

        [Fact]
        public void WithoutPsdkSetupTheSceneIsNeverLoaded()
        {
            Place<InitScene>("SceneControl").sceneToLoad = "intro";
            EngineHost.Frames(120);
            Assert.NotEqual("intro", Application.loadedLevelName);
        }
    }
}
