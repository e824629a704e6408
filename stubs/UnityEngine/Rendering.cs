// Stand-in for the Unity engine (cameras and renderers, values only): not the project's code.
using System;
using System.Collections.Generic;

namespace UnityEngine;

// Perspective on the 1920x1080 screen through the viewport rect; the camera looks down its forward (+z).
public class Camera : Behaviour
{
    public float fieldOfView { get; set; } = 60;
    public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

    void Viewport(out float x, out float y, out float w, out float h, out float t)
    {
        x = rect.x * Screen.width;
        y = rect.y * Screen.height;
        w = rect.width * Screen.width;
        h = rect.height * Screen.height;
        t = (float)Math.Tan(fieldOfView * Math.PI / 360);
    }

    public Ray ScreenPointToRay(Vector3 pos)
    {
        Viewport(out float x, out float y, out float w, out float h, out float t);
        var d = new Vector3(((pos.x - x) / w * 2 - 1) * t * w / h, ((pos.y - y) / h * 2 - 1) * t, 1);
        // The ray starts at the camera's position, unlike Unity, where the origin lies on the near
        // clip plane.
        return new Ray(transform.position, transform.rotation * d);
    }

    public Vector3 WorldToScreenPoint(Vector3 position)
    {
        Viewport(out float x, out float y, out float w, out float h, out float t);
        Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
        float z = l.z == 0 ? 1e-6f : l.z;
        return new Vector3(x + (l.x / (z * t * w / h) + 1) * w / 2, y + (l.y / (z * t) + 1) * h / 2, l.z);
    }
}

[RequireComponent(typeof(RectTransform))]
public class Canvas : Behaviour
{
    internal override void OnAdded() => ((RectTransform)transform).screen = true;
}

public class Material : Object
{
    readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

    public Material() { }

    public Material(Material source)
    {
        name = source.name;
        colors = new Dictionary<string, Color>(source.colors);
    }

    public Color color { get => GetColor("_BaseColor"); set => SetColor("_BaseColor", value); }

    public void SetColor(string name, Color value) => colors[Key(name)] = value;
    public Color GetColor(string name) => colors.TryGetValue(Key(name), out Color c) ? c : Color.white;

    // "_BaseColor", "BaseColor", "_Color" and "Color" all name the main colour.
    static string Key(string name)
    {
        // Dropping leading underscores and mapping "Color" to "BaseColor" makes these names share
        // one value. In Unity, each property name is matched exactly, so "_Color" and "_BaseColor"
        // are separate properties.
        name = name.TrimStart('_');
        return name == "Color" ? "BaseColor" : name;
    }

    internal override Object Copy() => new Material(this);
}

// material and materials hand out this renderer's own copies on first read, as in Unity.
public class Renderer : Component
{
    Material[] mats = new Material[0];
    List<Material> own = new List<Material>();

    public bool enabled { get; set; } = true;

    public Material sharedMaterial
    {
        get => mats.Length > 0 ? mats[0] : null;
        set
        {
            if (mats.Length > 0) mats[0] = value;
            else mats = new[] { value };
        }
    }

    public Material[] sharedMaterials { get => (Material[])mats.Clone(); set => mats = (Material[])value.Clone(); }

    public Material material
    {
        get
        {
            Own(0);
            return sharedMaterial;
        }
        set => sharedMaterial = value;
    }

    public Material[] materials
    {
        get
        {
            for (int i = 0; i < mats.Length; i++) Own(i);
            return (Material[])mats.Clone();
        }
        set => mats = (Material[])value.Clone();
    }

    void Own(int i)
    {
        if (i >= mats.Length || mats[i] is null || own.Contains(mats[i])) return;
        mats[i] = new Material(mats[i]) { name = mats[i].name + " (Instance)" };
        own.Add(mats[i]);
    }

    internal override void OnCloned() => own = new List<Material>();
}

public class MeshRenderer : Renderer { }

public class MeshFilter : Component
{
    public Mesh mesh { get; set; }
}

public class Mesh : Object
{
    Vector3[] v = new Vector3[0];

    public Vector3[] vertices
    {
        // Returns the stored array itself, so writing into it changes the mesh directly, unlike
        // Unity, where the getter returns a copy. The same holds for triangles and colors.
        get => v;
        set
        {
            v = value;
            RecalculateBounds();
        }
    }

    public int[] triangles { get; set; } = new int[0];
    public Color[] colors { get; set; } = new Color[0];
    public Bounds bounds { get; set; }

    /// <summary>
    /// Empty body, so nothing is computed, unlike Unity, which derives vertex normals from the
    /// triangles.
    /// </summary>
    public void RecalculateNormals() { }

    public void RecalculateBounds()
    {
        var b = new Bounds(v.Length > 0 ? v[0] : Vector3.zero, Vector3.zero);
        foreach (Vector3 p in v) b.Encapsulate(p);
        bounds = b;
    }
}

public class LineRenderer : Renderer
{
    Vector3[] points = new Vector3[0];

    public bool useWorldSpace { get; set; } = true;
    public int positionCount { get => points.Length; set => Array.Resize(ref points, Math.Max(0, value)); }

    public Vector3 GetPosition(int index) => points[index];
    public void SetPositions(Vector3[] positions) => Array.Copy(positions, points, Math.Min(positions.Length, points.Length));
}
