// Engine stand-in: UnityEngine.Random.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random Source = new System.Random();

        /// <summary>min inclusive, max exclusive (min when max is not above it).</summary>
        public static int Range(int min, int max)
        {
            lock (Source)
            {
                return max > min ? Source.Next(min, max) : min;
            }
        }

        /// <summary>min and max both inclusive.</summary>
        public static float Range(float min, float max)
        {
            lock (Source)
            {
                return min + (max - min) * (float)(Source.Next(int.MaxValue) / (double)(int.MaxValue - 1));
            }
        }
    }
}
