// Stand-in for Unity's Random: a seedable generator; Range(int,int) excludes max, Range(float,float) includes it.
namespace UnityEngine
{
    public static class Random
    {
        static int s_Seed = System.Environment.TickCount;
        static System.Random s_Rng = new System.Random(s_Seed);

        public static int seed
        {
            get => s_Seed;
            set { s_Seed = value; s_Rng = new System.Random(value); }
        }

        public static float value => (float)s_Rng.NextDouble();

        public static int Range(int min, int max) => max <= min ? min : s_Rng.Next(min, max);

        public static float Range(float min, float max) => min + (max - min) * (float)s_Rng.NextDouble();
    }
}
