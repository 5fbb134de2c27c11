// Stand-in only, not Unity API: the host side of the engine stand-in. Hosts and tests run frames, press keys,
// mouse buttons and touches, pause the app, and read what the game asked of the platform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float DefaultDeltaTime = 1f / 30f;

        // Raised by Reset so plug-in stand-ins can clear their static state.
        public static event Action OnReset;

        // Raised by Pause after OnApplicationPause went to the scripts.
        public static event Action<bool> OnPause;

        // Raised during a level load, after the old scene is gone and before OnLevelWasLoaded; scenes are not
        // written, so a host may build the new scene's objects here.
        public static event Action<string> OnLevelLoading;

        // The build's level list (index = build index) for LoadLevel(int) and loadedLevel; set by the host, kept by Reset.
        public static readonly List<string> Levels = new List<string>();

        // Assets by Resources path that a host or test provides; other paths load a blank placeholder.
        public static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

        public static readonly List<string> OpenedUrls = new List<string>();
        public static readonly List<string> LoadedLevels = new List<string>();

        // Every Debug.LogError and every exception a script threw into the engine.
        public static readonly List<string> Errors = new List<string>();

        public static bool QuitCalled { get; set; }

        // The network answers (WWW requests succeed, internetReachability is reachable); false by default and on Reset.
        public static bool NetworkReachable { get; set; }

        public static void Reset()
        {
            Engine.Clear();
            PlayerPrefs.DeleteAll();
            Input.Reset();
            Time.Reset();
            Application.Reset();
            Screen.Reset();
            QualitySettings.Reset();
            Random.Reset();
            Resources.Reset();
            Assets.Clear();
            OpenedUrls.Clear();
            LoadedLevels.Clear();
            QuitCalled = false;
            GUI.s_Pressed = null;
            NetworkReachable = false;
            if (OnReset != null)
                OnReset();
            Errors.Clear();
        }

        public static void Frame(float deltaTime = DefaultDeltaTime) { Engine.Frame(deltaTime); }

        public static void Frames(int count, float deltaTime = DefaultDeltaTime)
        {
            for (int i = 0; i < count; i++)
                Engine.Frame(deltaTime);
        }

        public static void RunFor(float seconds, float deltaTime = DefaultDeltaTime)
        {
            Frames((int)Math.Ceiling(seconds / deltaTime - 0.0001f), deltaTime);
        }

        // Loads a level at once, between frames, as Application.LoadLevel does at the end of a frame.
        public static void LoadLevel(string name)
        {
            Engine.RequestLevel(name, Levels.IndexOf(name));
            Engine.LoadPendingLevel();
        }

        // Presses the OnGUI button (GUI.Button / GUILayout.Button) with this text in the next frame.
        public static void PressGUIButton(string text) { GUI.s_Pressed = text; }

        public static void KeyDown(KeyCode key) { Input.Press(key); }
        public static void KeyUp(KeyCode key) { Input.Release(key); }
        public static void MouseDown(int button, Vector3 position) { Input.MouseDown(button, position); }
        public static void MouseUp(int button) { Input.MouseUp(button); }
        public static void SetMousePosition(Vector3 position) { Input.s_MousePosition = position; }
        public static void TouchBegin(int fingerId, Vector2 position) { Input.TouchBegin(fingerId, position); }
        public static void TouchMove(int fingerId, Vector2 position) { Input.TouchMove(fingerId, position); }
        public static void TouchEnd(int fingerId) { Input.TouchEnd(fingerId); }

        public static void SetScreen(int width, int height)
        {
            Screen.s_Width = width;
            Screen.s_Height = height;
        }

        public static void Pause(bool paused)
        {
            Engine.Broadcast("OnApplicationPause", paused);
            if (OnPause != null)
                OnPause(paused);
        }

        internal static void RaiseLevelLoading(string name)
        {
            if (OnLevelLoading != null)
                OnLevelLoading(name);
        }
    }
}
