// Stand-in for Unity's engine (UnityEngine): Application. The platform is Android without network (unless
// EngineHost.NetworkReachable); OpenURL and Quit are recorded in EngineHost and logged. Levels load at the end of the frame, async ones after a few frames (see EngineLoop.cs). Not Unity's code.
namespace UnityEngine
{
    /// <summary>
    /// Application with fixed platform answers; level loads go to Engine.RequestLevel by index in
    /// EngineHost.Levels.
    /// </summary>
    public static class Application
    {
        internal static string s_LoadedLevelName = "";
        internal static int s_LoadedLevel;

        internal static void Reset()
        {
            s_LoadedLevelName = "";
            s_LoadedLevel = 0;
            targetFrameRate = -1;
        }

        public static string loadedLevelName { get { return s_LoadedLevelName; } }
        public static int loadedLevel { get { return s_LoadedLevel; } }
        /// <summary>
        /// Always Android, unlike Unity, which reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static NetworkReachability internetReachability { get { return EngineHost.NetworkReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;

        public static void LoadLevel(string name) { Engine.RequestLevel(name, EngineHost.Levels.IndexOf(name)); }

        public static void LoadLevel(int index)
        {
            if (index < 0 || index >= EngineHost.Levels.Count)
            {
                Debug.LogError("Level " + index + " couldn't be loaded because it is not in the build's level list (EngineHost.Levels).");
                return;
            }
            Engine.RequestLevel(EngineHost.Levels[index], index);
        }

        public static AsyncOperation LoadLevelAsync(string levelName)
        {
            return Engine.RequestLevel(levelName, EngineHost.Levels.IndexOf(levelName), true);
        }

        public static void OpenURL(string url)
        {
            EngineHost.OpenedUrls.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }

        /// <summary>
        /// Only logs and broadcasts OnApplicationQuit once; unlike Unity, the process keeps
        /// running.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            if (!EngineHost.QuitCalled)
            {
                EngineHost.QuitCalled = true;
                Engine.Broadcast("OnApplicationQuit", null);
            }
        }
    }
}
