// Stand-in for Unity's Random: Range(int,int) excludes max, Range(float,float) includes it.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random s_Rng = new System.Random();

        public static int Range(int min, int max) => max <= min ? min : s_Rng.Next(min, max);

        public static float Range(float min, float max) => min + (max - min) * (float)s_Rng.NextDouble();
    }
}
