// Stand-in for the Unity engine's Time and Random (UnityEngine): a simulated clock advanced by FrameDriver, a seedable generator.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        internal static float dt;
        public static float time { get { return (float)now; } }
        public static float deltaTime { get { return dt; } }
        internal static int frameCount;
    }

    /// <summary>Seeded from env GAME_SEED on first use (random when unset); FrameDriver.Reset reseeds.</summary>
    public static class Random
    {
        static System.Random rng;
        static System.Random Rng
        {
            get
            {
                if (rng == null)
                {
                    var s = Environment.GetEnvironmentVariable("GAME_SEED");
                    rng = int.TryParse(s, out var seed) ? new System.Random(seed) : new System.Random();
                }
                return rng;
            }
        }
        internal static void Forget() { rng = null; }
        /// <summary>Integer in [min, max) (min when max &lt;= min).</summary>
        public static int Range(int min, int max) { return max <= min ? min : Rng.Next(min, max); }
        /// <summary>Float in [min, max] inclusive.</summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }
        public static float value { get { return (float)(Rng.Next(0, 16777217) / 16777216.0); } }
    }
}
