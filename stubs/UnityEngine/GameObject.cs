// Stand-in for the Unity engine (object model): not the project's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public sealed class GameObject : Object
{
    internal readonly List<Component> comps = new List<Component>();

    public Transform transform { get; internal set; }
    public bool activeSelf { get; private set; } = true;
    /// <summary>
    /// Takes any int; Unity accepts only layers 0 to 31 and reports an error for any other.
    /// </summary>
    public int layer { get; set; }
    public bool activeInHierarchy => activeSelf && !destroyed && (transform.p is null || transform.p.gameObject.activeInHierarchy);

    public GameObject(string name = "New Game Object", params Type[] components)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        comps.Add(transform);
        Host.objects.Add(this);
        foreach (Type t in components) AddComponent(t);
    }

    // A bare copy for Instantiate: not registered, components added by the caller.
    internal GameObject(GameObject src)
    {
        name = src.name;
        activeSelf = src.activeSelf;
        layer = src.layer;
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type componentType)
    {
        if (destroyed) return null;
        foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            if (GetComponent(r.type) == null) AddComponent(r.type);
        if (typeof(Transform).IsAssignableFrom(componentType))
            return transform is RectTransform || componentType == typeof(Transform) ? transform : transform.ToRect();
        var c = (Component)Activator.CreateInstance(componentType, true);
        c.gameObject = this;
        comps.Add(c);
        Host.Fill(c, 0);
        c.OnAdded();
        c.Sync();
        return c;
    }

    public T GetComponent<T>()
    {
        foreach (Component c in comps)
            if (c is T t) return t;
        return default;
    }

    public Component GetComponent(Type type) => comps.Find(type.IsInstanceOfType);
    public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
    public T[] GetComponents<T>() => comps.OfType<T>().ToArray();

    public T[] GetComponentsInChildren<T>(bool includeInactive = false)
    {
        var all = new List<GameObject>();
        Tree(all);
        return all.Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).ToArray();
    }

    public void SetActive(bool value)
    {
        if (activeSelf == value || destroyed) return;
        activeSelf = value;
        Host.SyncTree(this);
    }

    // Calls the named method on every MonoBehaviour of an active object, disabled ones included.
    public void SendMessage(string methodName, object value = null)
    {
        if (!activeInHierarchy) return;
        // A message that no script takes is dropped in silence here; Unity's default
        // RequireReceiver option reports an error.
        foreach (Component c in comps.ToArray())
            if (c is MonoBehaviour b && !b.destroyed)
                b.Call(methodName, value, MonoBehaviour.Find(b.GetType(), methodName, 1) != null ? 1 : 0);
    }

    internal void Tree(List<GameObject> all)
    {
        all.Add(this);
        foreach (Transform t in transform.children) t.gameObject.Tree(all);
    }
}
