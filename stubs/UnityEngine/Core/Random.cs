// Stand-in for Unity's Random: one seeded generator (InitState) behind Unity's ranges and shapes.
namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// Starts from seed 0 until InitState, so runs repeat, whereas Unity starts from a seed
        /// that varies per run.
        /// </summary>
        static System.Random rng = new System.Random(0);

        public static void InitState(int seed) => rng = new System.Random(seed);
        public static float value => (float)(rng.Next(0, (1 << 24) + 1) / (double)(1 << 24));   // 0..1 inclusive
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max) => min >= max ? min : rng.Next(min, max);
        public static int RandomRange(int min, int max) => Range(min, max);

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f), a = Range(0f, 2f * System.MathF.PI), r = System.MathF.Sqrt(1f - z * z);
                return new Vector3(r * System.MathF.Cos(a), r * System.MathF.Sin(a), z);
            }
        }
        public static Vector3 insideUnitSphere => onUnitSphere * System.MathF.Pow(value, 1f / 3f);
    }
}
