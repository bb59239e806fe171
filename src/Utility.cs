// Small math and time helpers the game calls as a.Utility.
using System;
using System.Diagnostics;
using UnityEngine;

namespace a
{
    public static class Utility
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();

        /// <summary>
        /// Maps value linearly from [from1, to1] onto [from2, to2], unclamped.
        /// </summary>
        public static float Remap(float value, float from1, float to1, float from2, float to2)
        {
            return from2 + (value - from1) * (to2 - from2) / (to1 - from1);
        }

        /// <summary>
        /// Monotonic milliseconds since the first call.
        /// </summary>
        public static int GetTimeStamp()
        {
            return (int)clock.ElapsedMilliseconds;
        }

        /// <summary>
        /// The rotation about Z that turns +X along dir.
        /// </summary>
        public static Quaternion XLookRotation2D(Vector3 dir)
        {
            return Quaternion.Euler(0f, 0f, (float)(Math.Atan2(dir.y, dir.x) * 180.0 / Math.PI));
        }
    }
}
