// Stand-in for UnityEngine.Random: Unity's ranges over a seedable System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }

        // [0, 1] inclusive like Unity.
        public static float value => (float)(rng.Next(0, int.MaxValue) / (double)(int.MaxValue - 1));

        public static float Range(float min, float max) => min + (max - min) * value;

        // Max exclusive; when max < min the result lies in (max, min], as in Unity.
        public static int Range(int min, int max)
        {
            if (max > min) return min + (int)(rng.NextDouble() * ((long)max - min));
            if (max < min) return min - (int)(rng.NextDouble() * ((long)min - max));
            return min;
        }
    }
}
