// Stand-in for the Unity engine (math): not the project's code.
using System;

namespace UnityEngine;

public static class Mathf
{
    public const float PI = MathF.PI, Deg2Rad = PI / 180, Rad2Deg = 180 / PI, Infinity = float.PositiveInfinity;

    public static float Sin(float f) => MathF.Sin(f);
    public static float Cos(float f) => MathF.Cos(f);
    public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    public static float Sqrt(float f) => MathF.Sqrt(f);
    public static float Pow(float f, float p) => MathF.Pow(f, p);
    public static float Abs(float f) => MathF.Abs(f);
    public static float Min(float a, float b) => a < b ? a : b;
    public static float Max(float a, float b) => a > b ? a : b;
    public static int Max(int a, int b) => a > b ? a : b;
    public static int FloorToInt(float f) => (int)MathF.Floor(f);
    public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
    public static int RoundToInt(float f) => (int)MathF.Round(f);
    public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
    public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
    public static float Clamp01(float v) => Clamp(v, 0, 1);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float LerpUnclamped(float a, float b, float t) => a + (b - a) * t;
    public static float InverseLerp(float a, float b, float v) => a != b ? Clamp01((v - a) / (b - a)) : 0;

    static float Grad(int x, int y, float dx, float dy)
    {
        // The gradient comes from this integer hash rather than Unity's own permutation table, so
        // the same coordinates give different noise values than Unity does.
        uint h = (uint)(x * 374761393 + y * 668265263);
        h = (h ^ (h >> 13)) * 1274126177;
        h ^= h >> 16;
        return ((h & 1) == 0 ? dx : -dx) + ((h & 2) == 0 ? dy : -dy);
    }

    static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);

    // Gradient (Perlin) noise with diagonal gradients picked by a hash of the lattice point; 0.5 on the lattice.
    public static float PerlinNoise(float x, float y)
    {
        int xi = FloorToInt(x), yi = FloorToInt(y);
        x -= xi;
        y -= yi;
        float u = Fade(x);
        float n = LerpUnclamped(
            LerpUnclamped(Grad(xi, yi, x, y), Grad(xi + 1, yi, x - 1, y), u),
            LerpUnclamped(Grad(xi, yi + 1, x, y - 1), Grad(xi + 1, yi + 1, x - 1, y - 1), u), Fade(y));
        // Output is clamped to 0..1 here, whereas Unity's PerlinNoise may fall slightly outside
        // that range.
        return Clamp01(0.5f + 0.5f * n);
    }
}
