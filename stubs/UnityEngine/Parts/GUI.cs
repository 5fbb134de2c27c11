// Stand-in for Unity's engine (UnityEngine): the immediate-mode GUI (GUI, GUILayout, GUIUtility) and Gizmos.
// Nothing is drawn. OnGUI runs once a frame after LateUpdate; a button answers true only in the frame after
// EngineHost.PressGUIButton named its text, else false. Not Unity's code.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public class GUI
    {
        public static void BeginGroup(Rect position) { }

        public static void EndGroup() { }

        public static void Box(Rect position, string text) { }

        public static void Label(Rect position, string text) { }

        public static bool Button(Rect position, string text) { return Pressed(text); }

        // Stand-in only: the text of the button pressed for the next OnGUI pass.
        internal static string s_Pressed;

        internal static bool Pressed(string text)
        {
            if (text == null || text != s_Pressed)
                return false;
            s_Pressed = null;
            return true;
        }
    }

    public class GUILayout
    {
        public static void BeginHorizontal(params GUILayoutOption[] options) { }

        public static void EndHorizontal() { }

        public static void BeginVertical(params GUILayoutOption[] options) { }

        public static void EndVertical() { }

        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }
    }

    public class GUIUtility
    {
        // No control is ever held.
        public static int hotControl { get { return 0; } set { } }
    }

    public sealed class Gizmos
    {
        private static Color gizmoColor = Color.white;

        static Gizmos()
        {
            EngineHost.OnReset += delegate { gizmoColor = Color.white; };
        }

        public static Color color { get { return gizmoColor; } set { gizmoColor = value; } }

        public static void DrawCube(Vector3 center, Vector3 size) { }

        public static void DrawWireCube(Vector3 center, Vector3 size) { }

        public static void DrawSphere(Vector3 center, float radius) { }

        public static void DrawWireSphere(Vector3 center, float radius) { }

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
