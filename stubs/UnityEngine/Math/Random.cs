// Stand-in for Unity's engine (UnityEngine): UnityEngine.Random (seeded again by EngineHost.Reset so runs repeat). Not Unity's code.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Random = new System.Random(1);

        internal static void Reset() { s_Random = new System.Random(1); }

        public static float value { get { return (float)s_Random.NextDouble(); } }

        public static Quaternion rotation
        {
            get
            {
                // uniform random rotation (Shoemake)
                double u1 = s_Random.NextDouble(), u2 = s_Random.NextDouble() * 2 * System.Math.PI, u3 = s_Random.NextDouble() * 2 * System.Math.PI;
                double a = System.Math.Sqrt(1 - u1), b = System.Math.Sqrt(u1);
                return new Quaternion((float)(a * System.Math.Sin(u2)), (float)(a * System.Math.Cos(u2)), (float)(b * System.Math.Sin(u3)), (float)(b * System.Math.Cos(u3)));
            }
        }

        // max is exclusive; an empty range gives min
        public static int Range(int min, int max) { return min >= max ? min : s_Random.Next(min, max); }

        // both ends inclusive
        public static float Range(float min, float max) { return min + (max - min) * (float)s_Random.NextDouble(); }
    }
}
