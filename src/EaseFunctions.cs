/*
 * Easing curves that map progress t in 0..1 to eased progress. The "out" curves start fast and
 * slow down toward 1.
 */
using UnityEngine;

namespace Pigeon
{
    // Easing curves over t in 0..1, each going from 0 to 1.
    public static class EaseFunctions
    {
        public static float EaseInOutQuintic(float t)
        {
            // Both halves give 0.5 at t = 0.5 (16 × 0.5⁵ = 0.5 and 1 − 1⁵/2 = 0.5), so the curve
            // has no jump.
            return t < 0.5f ? 16 * t * t * t * t * t : 1 - Mathf.Pow(2 - 2 * t, 5) / 2;
        }

        public static float EaseOutCubic(float t)
        {
            return 1 - Mathf.Pow(1 - t, 3);
        }

        public static float EaseOutQuintic(float t)
        {
            return 1 - Mathf.Pow(1 - t, 5);
        }
    }
}
