// Stand-in for the Unity engine (physics): not the project's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public struct RaycastHit
{
    public Vector3 point, normal;
    public float distance;
    public Collider collider;

    public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
}

// Queries see enabled colliders on active objects, triggers included. No collision response, no gravity.
public static class Physics
{
    internal static readonly Vector3[] axes = { Vector3.right, Vector3.up, Vector3.forward };
    static HashSet<(Collider, Collider)> touching = new();

    static List<Collider> Live(int mask) => Object.FindObjectsOfType<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy && (mask & 1 << c.gameObject.layer) != 0 && !(c is MeshCollider m && !m.sharedMesh)).ToList();

    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -5)
    {
        Vector3 o = ray.origin, d = ray.direction;
        hitInfo = default;
        foreach (Collider c in Live(layerMask))
            if (RayBox(o, d, Corners(c.bounds.center, axes, c.bounds.extents), axes, out float near, out _, out _) && near <= maxDistance
                && c.Cast(o, d, out float t, out Vector3 n) && t <= maxDistance && (hitInfo.collider == null || t < hitInfo.distance))
                hitInfo = new RaycastHit { point = ray.GetPoint(t), normal = n, distance = t, collider = c };
        return hitInfo.collider != null;
    }

    public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = -5)
    {
        Vector3[] ax = Array.ConvertAll(axes, a => orientation.normalized * a), p = Corners(center, ax, halfExtents);
        Bounds b = BoundsOf(p);
        return Live(layerMask).Exists(c => c.bounds.Intersects(b) && c.Overlaps(p, ax));
    }

    // One fixed step: bodies move by their velocity, then each trigger that newly meets another object's
    // collider gets OnTriggerEnter(other). Bounds first, then for a box trigger its true shape, so that a
    // trigger inside an island's bounds but clear of its surface stays quiet.
    public static void Simulate(float step)
    {
        foreach (Rigidbody r in Object.FindObjectsOfType<Rigidbody>())
            if (!r.isKinematic && r.gameObject.activeInHierarchy) r.transform.position += r.velocity * step;
        List<Collider> all = Live(-1);
        HashSet<(Collider, Collider)> was = touching;
        touching = new();
        if (!all.Exists(c => c.isTrigger)) return;
        List<Bounds> b = all.ConvertAll(c => c.bounds);
        for (int i = 0; i < all.Count; i++)
            for (int j = 0; j < all.Count; j++)
                if (all[i].isTrigger && all[j].gameObject != all[i].gameObject && b[i].Intersects(b[j])
                    && (all[i] is not BoxCollider box || all[j].Overlaps(box.Corners(out Vector3[] ax), ax)))
                    touching.Add((all[i], all[j]));
        foreach ((Collider t, Collider o) in touching.Except(was).ToList())
            if (t != null && t.gameObject.activeInHierarchy) t.gameObject.SendMessage("OnTriggerEnter", o);
    }

    // The 8 corners of the box c ± h along the unit axes ax: the first lowest, the last highest on each axis.
    internal static Vector3[] Corners(Vector3 c, Vector3[] ax, Vector3 h)
    {
        Vector3[] p = new Vector3[8];
        for (int i = 0; i < 8; i++)
            p[i] = c + ax[0] * ((i % 2 * 2 - 1) * MathF.Abs(h.x)) + ax[1] * ((i / 2 % 2 * 2 - 1) * MathF.Abs(h.y)) + ax[2] * ((i / 4 * 2 - 1) * MathF.Abs(h.z));
        return p;
    }

    internal static Bounds BoundsOf(Vector3[] p)
    {
        Bounds b = new(p[0], Vector3.zero);
        foreach (Vector3 v in p) b.Encapsulate(v);
        return b;
    }

    // The ray o + t d against the box of corners c along ax: whether it meets the box ahead, where it
    // enters, through which face, and whether o is inside.
    internal static bool RayBox(Vector3 o, Vector3 d, Vector3[] c, Vector3[] ax, out float near, out Vector3 n, out bool inside)
    {
        Vector3 p = o - (c[0] + c[7]) / 2;
        float far = float.PositiveInfinity;
        near = float.NegativeInfinity;
        n = default;
        inside = true;
        for (int i = 0; i < 3; i++)
        {
            float po = Vector3.Dot(p, ax[i]), pd = Vector3.Dot(d, ax[i]), h = Vector3.Dot(c[7] - c[0], ax[i]) / 2;
            inside &= MathF.Abs(po) < h;
            if (MathF.Abs(pd) < 1e-9f)
            {
                if (MathF.Abs(po) > h) return false;
                continue;
            }
            float t1 = MathF.Min((-h - po) / pd, (h - po) / pd), t2 = MathF.Max((-h - po) / pd, (h - po) / pd);
            if (t1 > near)
            {
                near = t1;
                n = pd > 0 ? -ax[i] : ax[i];
            }
            far = MathF.Min(far, t2);
        }
        return near <= far && far >= 0;
    }

    // Möller–Trumbore, both faces: the ray parameter of the hit, or -1.
    internal static float RayTriangle(Vector3 o, Vector3 d, Vector3 a, Vector3 b, Vector3 c)
    {
        Vector3 e1 = b - a, e2 = c - a, p = Vector3.Cross(d, e2), s = o - a, q = Vector3.Cross(s, e1);
        float det = Vector3.Dot(e1, p), u = Vector3.Dot(s, p) / det, v = Vector3.Dot(d, q) / det;
        return MathF.Abs(det) < 1e-12f || u < 0 || v < 0 || u + v > 1 ? -1 : Vector3.Dot(e2, q) / det;
    }

    // Separating axes of two convex point sets: the face normals of each, then each edge crossed with
    // each edge. Touching (within 1e-4) counts as apart.
    internal static bool Sat(Vector3[] pa, Vector3[] na, Vector3[] ea, Vector3[] pb, Vector3[] nb, Vector3[] eb)
        => !na.Concat(nb).Concat(ea.SelectMany(a => eb.Select(b => Vector3.Cross(a, b)))).Any(n => Apart(n.normalized, pa, pb));

    static bool Apart(Vector3 axis, Vector3[] pa, Vector3[] pb)
    {
        Func<Vector3, float> f = v => Vector3.Dot(v, axis);
        return axis != Vector3.zero && (pa.Max(f) <= pb.Min(f) + 1e-4f || pb.Max(f) <= pa.Min(f) + 1e-4f);
    }
}
