// Stand-in for Unity's engine (UnityEngine): Screen, Resolution, QualitySettings and the old iPhoneSettings.
// The screen is 1280x720 unless EngineHost.SetScreen says otherwise. Not Unity's code.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        internal static int s_Width = 1280, s_Height = 720;

        internal static void Reset()
        {
            s_Width = 1280;
            s_Height = 720;
        }

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        /// <summary>
        /// Fixed at 160 in this stub; Unity reports the display's real dpi, or 0 when it cannot
        /// tell.
        /// </summary>
        public static float dpi { get { return 160f; } }

        public static Resolution currentResolution
        {
            get
            {
                Resolution r = new Resolution();
                r.width = s_Width;
                r.height = s_Height;
                return r;
            }
        }
    }

    public static class QualitySettings
    {
        static readonly string[] s_Names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        const int DefaultLevel = 3;
        static int s_Level = DefaultLevel;

        internal static void Reset() { s_Level = DefaultLevel; }

        public static string[] names { get { return (string[])s_Names.Clone(); } }
        public static int GetQualityLevel() { return s_Level; }
        /// <summary>
        /// applyExpensiveChanges is ignored in this stub, as no settings are applied.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { s_Level = Mathf.Clamp(index, 0, s_Names.Length - 1); }
        public static void IncreaseLevel() { SetQualityLevel(s_Level + 1, false); }
        public static void DecreaseLevel() { SetQualityLevel(s_Level - 1, false); }
    }

    public static class iPhoneSettings
    {
        public static bool screenCanDarken { get; set; }
    }
}
