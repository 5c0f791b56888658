// Stand-in for the Unity engine API (not the engine): Random.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Random = new System.Random();

        public static float value { get { return (float)s_Random.NextDouble(); } }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // maxExclusive is never returned; an empty range gives minInclusive.
        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : s_Random.Next(minInclusive, maxExclusive);
        }
    }
}
