// Stand-in for the Unity engine (math): not the project's code.
using System;

namespace UnityEngine;

public struct Keyframe
{
    public float time, value;

    public Keyframe(float time, float value) { this.time = time; this.value = value; }
}

// Linear between keys (sorted by time), flat past the ends.
[Serializable]
public class AnimationCurve
{
    public Keyframe[] keys;

    public AnimationCurve() : this(new Keyframe[0]) { }
    public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

    public static AnimationCurve Linear(float t0, float v0, float t1, float v1) => new(new Keyframe(t0, v0), new Keyframe(t1, v1));

    public float Evaluate(float t)
    {
        int i = 0;
        while (i < keys.Length && keys[i].time < t) i++;
        if (i == 0 || i == keys.Length) return keys.Length == 0 ? 0 : keys[i == 0 ? 0 : i - 1].value;
        Keyframe a = keys[i - 1], b = keys[i];
        // Unity interpolates with each key's tangents, so its values match these straight-line
        // ones only where the tangents make the curve straight, as AnimationCurve.Linear does.
        return Mathf.Lerp(a.value, b.value, Mathf.InverseLerp(a.time, b.time, t));
    }
}

public struct GradientColorKey
{
    public Color color;
    public float time;

    public GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
}

// Colour keys only (sorted by time); alpha is 1.
[Serializable]
public class Gradient
{
    public GradientColorKey[] colorKeys = { new(Color.white, 0), new(Color.white, 1) };

    public Color Evaluate(float t)
    {
        GradientColorKey[] k = colorKeys;
        int i = 0;
        while (i < k.Length && k[i].time < t) i++;
        Color c = k.Length == 0 ? Color.white : i == 0 || i == k.Length ? k[i == 0 ? 0 : i - 1].color
            : Color.Lerp(k[i - 1].color, k[i].color, Mathf.InverseLerp(k[i - 1].time, k[i].time, t));
        c.a = 1;
        return c;
    }
}
