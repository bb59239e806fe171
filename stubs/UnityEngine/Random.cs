// Stands in for the engine's Random: one seeded xorshift128 generator, so runs repeat.
namespace UnityEngine
{
    public static class Random
    {
        static uint s0, s1, s2, s3;

        /// <summary>
        /// Seeds with 0 on first use, so every run gives the same numbers; Unity seeds from the
        /// clock at startup.
        /// </summary>
        static Random() { InitState(0); }

        // EngineHost.Reset seeds the generator.
        internal static void InitState(int seed)
        {
            uint v = (uint)seed;
            s0 = Mix(ref v); s1 = Mix(ref v); s2 = Mix(ref v); s3 = Mix(ref v);
            if ((s0 | s1 | s2 | s3) == 0) s0 = 1;
        }

        static uint Mix(ref uint v)
        {
            v += 0x9E3779B9u;
            uint z = v;
            z = (z ^ (z >> 16)) * 0x85EBCA6Bu;
            z = (z ^ (z >> 13)) * 0xC2B2AE35u;
            return z ^ (z >> 16);
        }

        static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1; s1 = s2; s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        public static float value { get { return (float)(Next() / (double)uint.MaxValue); } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        public static int Range(int min, int max)
        {
            if (min >= max) return min;
            return (int)(min + Next() % (uint)((long)max - min));
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = value * 2f * Mathf.PI, r = Mathf.Sqrt(value);
                return new Vector2(r * Mathf.Cos(angle), r * Mathf.Sin(angle));
            }
        }
    }
}
