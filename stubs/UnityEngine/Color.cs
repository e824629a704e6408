// Stand-in for the Unity engine (math): not the project's code.
using System;

namespace UnityEngine;

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

    public static Color white => new(1, 1, 1);
    public static Color red => new(1, 0, 0);

    public static Color Lerp(Color x, Color y, float t) => x + (y - x) * Mathf.Clamp01(t);

    public static Color HSVToRGB(float h, float s, float v)
    {
        float C(float n)
        {
            float k = (n + h * 6) % 6;
            return v - v * s * Mathf.Clamp(Mathf.Min(k, 4 - k), 0, 1);
        }
        return new(C(5), C(3), C(1));
    }

    public static Color operator +(Color x, Color y) => new(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
    public static Color operator -(Color x, Color y) => new(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a);
    public static Color operator *(Color x, float d) => new(x.r * d, x.g * d, x.b * d, x.a * d);

    public override string ToString() => FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
}
