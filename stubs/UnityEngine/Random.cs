// Stand-in for UnityEngine.Random, the engine's random numbers. The host may seed it.
namespace UnityEngine
{
    public static class Random
    {
        internal static System.Random generator = new System.Random();

        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float min, float max)
        {
            return min + (float)generator.NextDouble() * (max - min);
        }

        /// <summary>An int from min up to max, max left out (min when they are equal).</summary>
        public static int Range(int min, int max)
        {
            if (max <= min) { return min; }
            return generator.Next(min, max);
        }
    }
}
