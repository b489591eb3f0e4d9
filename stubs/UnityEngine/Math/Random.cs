// Part of the Unity engine stand-in: Random, the engine's random numbers.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random();

        // The host seeds it so that a run or a test can be repeated.
        internal static void Seed(int seed)
        {
            rng = new System.Random(seed);
        }

        // min inclusive, max exclusive; min when the range is empty.
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            lock (rng)
            {
                return rng.Next(min, max);
            }
        }

        // Both ends inclusive.
        public static float Range(float min, float max)
        {
            double t;
            lock (rng)
            {
                t = rng.Next() / (double)(int.MaxValue - 1);
            }
            return (float)(min + (max - min) * t);
        }
    }
}
