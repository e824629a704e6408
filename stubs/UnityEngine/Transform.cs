// Stand-in for the Unity engine (transforms): not the project's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class Transform : Component, IEnumerable
{
    internal Vector3 lp, ls = Vector3.one;
    internal Quaternion lr = Quaternion.identity;
    internal Transform p;
    internal List<Transform> children = new List<Transform>();

    internal Transform() { }

    internal virtual Vector3 LP { get => lp; set => lp = value; }

    public Vector3 localPosition { get => LP; set => LP = value; }
    public Quaternion localRotation { get => lr; set => lr = value; }
    public Vector3 localScale { get => ls; set => ls = value; }
    public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
    public Vector3 position { get => p is null ? LP : p.TransformPoint(LP); set => LP = p is null ? value : p.InverseTransformPoint(value); }
    public Quaternion rotation { get => p is null ? lr : p.rotation * lr; set => lr = p is null ? value : Quaternion.Inverse(p.rotation) * value; }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    /// <summary>
    /// Multiplies the scales axis by axis and ignores rotation. Unity derives lossyScale from the
    /// world matrix, so a rotated child under an unevenly scaled parent gets a different value
    /// there.
    /// </summary>
    public Vector3 lossyScale => p is null ? ls : Vector3.Scale(p.lossyScale, ls);
    public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
    public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
    public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
    public Transform parent { get => p; set => SetParent(value); }
    public int childCount => children.Count;

    public Transform GetChild(int index) => children[index];
    public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

    public void SetParent(Transform parent, bool worldPositionStays = true)
    {
        Reparent(parent, worldPositionStays);
        Host.SyncTree(gameObject);
    }

    internal void Reparent(Transform np, bool stays)
    {
        if (ReferenceEquals(np, p)) return;
        for (Transform q = np; q is not null; q = q.p)
            if (ReferenceEquals(q, this)) return;
        Vector3 wp = position, ws = lossyScale;
        Quaternion wr = rotation;
        p?.children.Remove(this);
        p = np;
        np?.children.Add(this);
        if (!stays) return;
        position = wp;
        rotation = wr;
        ls = np is null ? ws : Div(ws, np.lossyScale, ls);
    }

    public Vector3 TransformPoint(Vector3 v)
    {
        Vector3 r = LP + lr * Vector3.Scale(ls, v);
        return p is null ? r : p.TransformPoint(r);
    }

    public Vector3 InverseTransformPoint(Vector3 v) => Div(Quaternion.Inverse(lr) * ((p is null ? v : p.InverseTransformPoint(v)) - LP), ls, Vector3.zero);

    // Component-wise a / b, taking f where b is 0.
    static Vector3 Div(Vector3 a, Vector3 b, Vector3 f) => new Vector3(b.x == 0 ? f.x : a.x / b.x, b.y == 0 ? f.y : a.y / b.y, b.z == 0 ? f.z : a.z / b.z);

    // AddComponent<RectTransform> (or a component that requires one) replaces the plain Transform, as in Unity.
    internal RectTransform ToRect()
    {
        var r = new RectTransform { gameObject = gameObject, lr = lr, ls = ls, p = p, children = children };
        foreach (Transform c in children) c.p = r;
        if (p is not null) p.children[p.children.IndexOf(this)] = r;
        gameObject.comps[gameObject.comps.IndexOf(this)] = r;
        gameObject.transform = r;
        r.LP = lp;
        destroyed = true;
        return r;
    }
}

// Pivot at the centre. localPosition is the anchor point in the parent's rect plus anchoredPosition.
public class RectTransform : Transform
{
    Vector2 ap, sd = new Vector2(100, 100);
    internal bool screen;

    internal RectTransform() { }

    public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
    public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
    public Vector2 anchoredPosition { get => ap; set => ap = value; }
    public Vector2 sizeDelta { get => sd; set => sd = value; }

    public Rect rect
    {
        get
        {
            Vector2 s = Size;
            return new Rect(-s.x / 2, -s.y / 2, s.x, s.y);
        }
    }

    // A root Canvas covers the screen, centred on it, so a UI position is a screen pixel.
    bool Root => screen && p is null;
    Vector2 Size => Root ? new Vector2(Screen.width, Screen.height) : sd + ParentSize * (anchorMax - anchorMin);
    Vector2 ParentSize => p is RectTransform r ? r.Size : Vector2.zero;
    Vector2 Offset => ParentSize * ((anchorMin + anchorMax) * 0.5f - new Vector2(0.5f, 0.5f));

    internal override Vector3 LP
    {
        get
        {
            if (Root) return new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            Vector2 o = Offset;
            return new Vector3(o.x + ap.x, o.y + ap.y, lp.z);
        }
        set
        {
            if (Root) return;
            ap = (Vector2)value - Offset;
            lp.z = value.z;
        }
    }
}

public static class RectTransformUtility
{
    /// <summary>
    /// Tests an axis-aligned box around the world position and ignores rotation. Unity instead
    /// projects the point into the rect's plane and checks it against the rect.
    /// </summary>
    public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
    {
        Vector3 c = rect.position, s = rect.lossyScale;
        Rect r = rect.rect;
        return Math.Abs(screenPoint.x - c.x) <= Math.Abs(r.width * s.x) / 2 && Math.Abs(screenPoint.y - c.y) <= Math.Abs(r.height * s.y) / 2;
    }
}
