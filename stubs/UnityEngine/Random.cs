// Part of the engine stand-in (stubs/UnityEngine): stands in for UnityEngine.Random, the engine's
// process-wide random numbers, here drawn from one System.Random that setting seed replaces.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static int _seed = Environment.TickCount;
        static System.Random _rng = new System.Random(_seed);

        /// <summary>Setting the seed restarts the sequence, so the same seed gives the same numbers.</summary>
        public static int seed
        {
            get { return _seed; }
            set { _seed = value; _rng = new System.Random(value); }
        }

        /// <summary>A number in 0..1, both ends included.</summary>
        public static float value
        {
            get { return _rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); }
        }

        /// <summary>A number from min to max, both included.</summary>
        public static float Range(float min, float max) { return min + (max - min) * value; }

        /// <summary>A whole number from min up to, but not including, max; min when max is not above min.</summary>
        public static int Range(int min, int max) { return max > min ? _rng.Next(min, max) : min; }
    }
}
