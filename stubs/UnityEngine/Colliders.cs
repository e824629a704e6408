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

    Vector3[] Corners(out Vector3[] axes)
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

    // Position, rotation and lossy scale place the points, as for a box.
    Vector3[] World(Vector3[] local)
    {
        Vector3 p = transform.position, s = transform.lossyScale;
        Quaternion q = transform.rotation;
        return Array.ConvertAll(local, v => p + q * Vector3.Scale(s, v));
    }

    // Three world points to a triangle.
    Vector3[] Triangles() => sharedMesh == null ? new Vector3[0] : World(Array.ConvertAll(sharedMesh.triangles, i => sharedMesh.vertices[i]));

    public override Bounds bounds => sharedMesh == null ? new(transform.position, Vector3.zero)
        : Physics.BoundsOf(World(Physics.Corners(sharedMesh.bounds.center, Physics.axes, sharedMesh.bounds.extents)));

    internal override bool Cast(Vector3 o, Vector3 d, out float t, out Vector3 n)
    {
        Vector3[] w = Triangles();
        t = float.PositiveInfinity;
        n = default;
        for (int i = 0; i + 2 < w.Length; i += 3)
        {
            float h = Physics.RayTriangle(o, d, w[i], w[i + 1], w[i + 2]);
            if (h > 0 && h < t)
            {
                t = h;
                n = Vector3.Cross((w[i + 1] - w[i]).normalized, (w[i + 2] - w[i]).normalized).normalized;
            }
        }
        if (Vector3.Dot(n, d) > 0) n = -n;
        return t < float.PositiveInfinity;
    }

    internal override bool Overlaps(Vector3[] corners, Vector3[] axes)
    {
        Vector3[] w = Triangles();
        Bounds q = Physics.BoundsOf(corners);
        for (int i = 0; i + 2 < w.Length; i += 3)
        {
            Vector3[] p = { w[i], w[i + 1], w[i + 2] }, e = { (p[1] - p[0]).normalized, (p[2] - p[1]).normalized, (p[0] - p[2]).normalized };
            if (Physics.BoundsOf(p).Intersects(q) && Physics.Sat(corners, axes, axes, p, new[] { Vector3.Cross(e[0], e[1]) }, e)) return true;
        }
        return false;
    }
}
