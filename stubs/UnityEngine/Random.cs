// Stand-in for the Unity engine's Random type.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random generator = new System.Random(0);

        public static void InitState(int seed) => generator = new System.Random(seed);

        // Maximum exclusive; with max below min the result lies in (max, min].
        public static int Range(int min, int max) => min > max ? generator.Next(max, min) + 1 : generator.Next(min, max);

        // Both ends inclusive.
        public static float Range(float min, float max) => min + (max - min) * (generator.Next(0x1000001) / 16777216f);
    }
}
