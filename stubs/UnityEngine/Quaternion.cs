// Stand-in for the Unity engine (math): not the project's code.
using System;

namespace UnityEngine;

public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public static Quaternion identity => new(0, 0, 0, 1);

    public Quaternion normalized
    {
        get
        {
            float m = MathF.Sqrt(Dot(this, this));
            return m < 1e-15f ? identity : new(x / m, y / m, z / m, w / m);
        }
    }

    // Unity's order: z, then x, then y. The angles read back lie in 0..360.
    public Vector3 eulerAngles
    {
        get
        {
            float sx = Mathf.Clamp(2 * (x * w - y * z), -1, 1), ey, ez = 0;
            if (MathF.Abs(sx) < 0.99999f)
            {
                ey = MathF.Atan2(2 * (x * z + y * w), 1 - 2 * (x * x + y * y));
                ez = MathF.Atan2(2 * (x * y + z * w), 1 - 2 * (x * x + z * z));
            }
            else
                ey = MathF.Atan2(2 * (y * w - x * z), 1 - 2 * (y * y + z * z));
            return new Vector3(Wrap(MathF.Asin(sx)), Wrap(ey), Wrap(ez));
        }
        set => this = Euler(value);
    }

    static float Wrap(float rad)
    {
        float d = (rad * Mathf.Rad2Deg % 360 + 360) % 360;
        return d >= 360 ? 0 : d;
    }

    public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
    public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

    public static Quaternion AngleAxis(float angle, Vector3 axis)
    {
        float h = angle * Mathf.Deg2Rad / 2;
        axis = axis.normalized * MathF.Sin(h);
        return new(axis.x, axis.y, axis.z, MathF.Cos(h));
    }

    // Turns forward onto the direction, then twists about it so that up lies in the plane of up and forward.
    public static Quaternion LookRotation(Vector3 forward, Vector3 up = default)
    {
        Vector3 f = forward.normalized, u = Vector3.Cross(f, Vector3.Cross(up == Vector3.zero ? Vector3.up : up, f));
        Quaternion q = FromToRotation(Vector3.forward, f);
        if (u.sqrMagnitude < 1e-10f) return q;
        Vector3 u1 = q * Vector3.up;
        return AngleAxis(MathF.Atan2(Vector3.Dot(Vector3.Cross(u1, u), f), Vector3.Dot(u1, u)) * Mathf.Rad2Deg, f) * q;
    }

    public static Quaternion FromToRotation(Vector3 from, Vector3 to)
    {
        Vector3 f = from.normalized, t = to.normalized, c = Vector3.Cross(f, t);
        float d = Vector3.Dot(f, t);
        if (d > -0.999999f) return new Quaternion(c.x, c.y, c.z, 1 + d).normalized;
        c = Vector3.Cross(Vector3.right, f);
        return AngleAxis(180, c.sqrMagnitude > 1e-6f ? c : Vector3.Cross(Vector3.up, f));
    }

    public static Quaternion Inverse(Quaternion q) => new(-q.x, -q.y, -q.z, q.w);
    public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
    public static float Angle(Quaternion a, Quaternion b) => MathF.Abs(Dot(a, b)) > 1 - 1e-6f ? 0 : MathF.Acos(MathF.Abs(Dot(a, b))) * 2 * Mathf.Rad2Deg;
    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));

    // Along the shorter arc, as Unity.
    public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
    {
        float s = Dot(a, b) < 0 ? -t : t, r = 1 - t;
        return new Quaternion(a.x * r + b.x * s, a.y * r + b.y * s, a.z * r + b.z * s, a.w * r + b.w * s).normalized;
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Vector3 u = new(q.x, q.y, q.z), t = 2 * Vector3.Cross(u, v);
        return v + q.w * t + Vector3.Cross(u, t);
    }

    public override string ToString() => FormattableString.Invariant($"({x:F5}, {y:F5}, {z:F5}, {w:F5})");
}
