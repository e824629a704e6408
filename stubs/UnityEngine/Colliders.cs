// Stand-in for the Unity engine (physics): not the project's code.
using System;

namespace UnityEngine;

public abstract class Collider : Component
{
    public bool enabled = true, isTrigger;

    public abstract Bounds bounds { get; }

    public Rigidbody attachedRigidbody
    {
        get
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.GetComponent<Rigidbody>() is Rigidbody r && r != null) return r;
            return null;
        }
    }

    // Entry of the ray o + t d (d of unit length) and the normal of the face entered.
    internal abstract bool Cast(Vector3 o, Vector3 d, out float t, out Vector3 n);

    // Overlap with a box given by its 8 world corners and 3 unit axes.
    internal abstract bool Overlaps(Vector3[] corners, Vector3[] axes);
}

public class BoxCollider : Collider
{
    public Vector3 center, size = Vector3.one;

    internal Vector3[] Corners(out Vector3[] axes)
    {
        Quaternion q = transform.rotation;
        axes = Array.ConvertAll(Physics.axes, a => q * a);
        return Physics.Corners(transform.TransformPoint(center), axes, Vector3.Scale(size, transform.lossyScale) / 2);
    }

    public override Bounds bounds => Physics.BoundsOf(Corners(out _));

    internal override bool Cast(Vector3 o, Vector3 d, out float t, out Vector3 n)
        => Physics.RayBox(o, d, Corners(out Vector3[] ax), ax, out t, out n, out bool inside) && !inside;

    internal override bool Overlaps(Vector3[] corners, Vector3[] axes) => Physics.Sat(corners, axes, axes, Corners(out Vector3[] ax), ax, ax);
}

// A surface of triangles, both faces solid; what it encloses is not.
public class MeshCollider : Collider
{
    public Mesh sharedMesh;

    public override Bounds bounds => !sharedMesh ? new(transform.position, Vector3.zero)
        : Physics.BoundsOf(Array.ConvertAll(Physics.Corners(sharedMesh.bounds.center, Physics.axes, sharedMesh.bounds.extents), transform.TransformPoint));

    // In the mesh's local space: the map is affine, so the ray parameter stays the world distance.
    internal override bool Cast(Vector3 o, Vector3 d, out float t, out Vector3 n)
    {
        Transform tr = transform;
        Vector3 lo = tr.InverseTransformPoint(o), ld = tr.InverseTransformPoint(o + d) - lo;
        Vector3[] v = sharedMesh.vertices;
        int[] tri = sharedMesh.triangles;
        int best = -1;
        t = float.PositiveInfinity;
        n = default;
        for (int i = 0; i + 2 < tri.Length; i += 3)
        {
            float h = Physics.RayTriangle(lo, ld, v[tri[i]], v[tri[i + 1]], v[tri[i + 2]]);
            if (h > 0 && h < t)
            {
                t = h;
                best = i;
            }
        }
        if (best < 0) return false;
        Vector3 a = tr.TransformPoint(v[tri[best]]);
        n = Vector3.Cross((tr.TransformPoint(v[tri[best + 1]]) - a).normalized, (tr.TransformPoint(v[tri[best + 2]]) - a).normalized).normalized;
        // Turning the normal toward the ray makes back faces hit like front ones; Unity's queries
        // skip mesh back faces unless queriesHitBackfaces is set.
        if (Vector3.Dot(n, d) > 0) n = -n;
        return true;
    }

    internal override bool Overlaps(Vector3[] corners, Vector3[] axes)
    {
        Transform tr = transform;
        Bounds q = Physics.BoundsOf(Array.ConvertAll(corners, tr.InverseTransformPoint));
        Vector3[] v = sharedMesh.vertices;
        int[] tri = sharedMesh.triangles;
        for (int i = 0; i + 2 < tri.Length; i += 3)
        {
            Bounds b = new(v[tri[i]], Vector3.zero);
            b.Encapsulate(v[tri[i + 1]]);
            b.Encapsulate(v[tri[i + 2]]);
            if (!b.Intersects(q)) continue;
            Vector3[] p = { tr.TransformPoint(v[tri[i]]), tr.TransformPoint(v[tri[i + 1]]), tr.TransformPoint(v[tri[i + 2]]) };
            Vector3[] e = { (p[1] - p[0]).normalized, (p[2] - p[1]).normalized, (p[0] - p[2]).normalized };
            if (Physics.Sat(corners, axes, axes, p, new[] { Vector3.Cross(e[0], e[1]) }, e)) return true;
        }
        return false;
    }
}
