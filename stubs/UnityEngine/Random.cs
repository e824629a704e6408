// Stand-in for the Unity engine (math): not the project's code.
using System;

namespace UnityEngine;

// Xorshift128, seeded as Unity seeds it.
public static class Random
{
    static uint s0, s1, s2, s3;

    static Random() => InitState(Environment.TickCount);

    public static void InitState(int seed)
    {
        s0 = (uint)seed;
        s1 = s0 * 1812433253u + 1;
        s2 = s1 * 1812433253u + 1;
        s3 = s2 * 1812433253u + 1;
    }

    static uint Next()
    {
        uint t = s0 ^ (s0 << 11);
        (s0, s1, s2) = (s1, s2, s3);
        return s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
    }

    public static float value => (Next() & 0x7FFFFF) / 8388607f;
    public static float Range(float min, float max) => min + (max - min) * value;

    public static int Range(int min, int max)
    {
        long span = Math.Abs((long)max - min), r = span == 0 ? 0 : Next() % span;
        return (int)(min <= max ? min + r : min - r);
    }

    public static Color ColorHSV() => Color.HSVToRGB(value, value, value);
}
