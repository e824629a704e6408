// Stand-in for the Unity engine (object model): not the project's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine;

#pragma warning disable CS0660, CS0661
public class Object
{
    string n = "";
    internal bool destroyed, dying;

    public string name
    {
        get => this is Component c ? c.gameObject?.name : n;
        set { if (this is Component c) c.gameObject.name = value; else n = value; }
    }

    // A destroyed object compares equal to null and is false, as in Unity.
    public static implicit operator bool(Object o) => o is not null && !o.destroyed;
    public static bool operator ==(Object a, Object b) => a ? (object)a == b : !b;
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override string ToString() => name + " (" + GetType().FullName + ")";

    public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, true, false, default, default);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object =>
        Clone(original, parent, true, true, position, rotation);

    internal virtual Object Copy()
    {
        Object o = (Object)MemberwiseClone();
        Remap(o, new Dictionary<Object, Object>());
        return o;
    }

    static T Clone<T>(T original, Transform parent, bool parented, bool posed, Vector3 pos, Quaternion rot) where T : Object
    {
        GameObject src = original as GameObject ?? (original as Component)?.gameObject;
        if (src is null)
        {
            Object o = original.Copy();
            o.name = original.name + "(Clone)";
            return (T)o;
        }
        var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        var made = new List<GameObject>();
        GameObject g = CloneTree(src, map, made);
        foreach (Object k in map.Values)
        {
            if (k is Component c)
            {
                Remap(c, map);
                c.OnCloned();
            }
        }
        g.name = src.name + "(Clone)";
        Transform t = g.transform;
        t.p = null;
        foreach (GameObject m in made)
        {
            Host.objects.Add(m);
            foreach (Component c in m.comps)
                if (c is MonoBehaviour b) Host.behaviours.Add(b);
        }
        if (!parented)
        {
            t.position = src.transform.position;
            t.rotation = src.transform.rotation;
        }
        t.Reparent(parent, false);
        if (posed)
        {
            t.position = pos;
            t.rotation = rot;
        }
        Host.SyncTree(g);
        return (T)map[original];
    }

    static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> made)
    {
        var g = new GameObject(src);
        map[src] = g;
        made.Add(g);
        foreach (Component c in src.comps)
        {
            var k = (Component)c.MemberwiseClone();
            g.comps.Add(k);
            map[c] = k;
        }
        g.transform = (Transform)map[src.transform];
        foreach (Transform ch in src.transform.children) CloneTree(ch.gameObject, map, made);
        return g;
    }

    // References into the copied hierarchy point to the copies; arrays, lists and events get copies of their own.
    static void Remap(object k, Dictionary<Object, Object> map)
    {
        for (Type t = k.GetType(); t != typeof(Object); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                object v = f.GetValue(k);
                if (v is Object o)
                {
                    if (map.TryGetValue(o, out Object m)) f.SetValue(k, m);
                }
                else if (v is UnityEventBase e) f.SetValue(k, e.Copy());
                else if (v is Array || v != null && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                {
                    IList l = v is Array a ? (IList)a.Clone() : (IList)Activator.CreateInstance(v.GetType(), v);
                    for (int i = 0; i < l.Count; i++)
                        if (l[i] is Object x && map.TryGetValue(x, out Object m)) l[i] = m;
                    f.SetValue(k, l);
                }
            }
        }
    }

    public static void Destroy(Object obj)
    {
        // Destruction happens at once in this stub, so the object compares equal to null straight
        // after the call. Unity only marks it and destroys it after the current frame's update
        // loop.
        if (!obj || obj.dying) return;
        obj.dying = true;
        if (obj is GameObject g)
        {
            var all = new List<GameObject>();
            g.Tree(all);
            foreach (GameObject x in all)
            {
                x.dying = true;
                foreach (Component c in x.comps) c.dying = true;
            }
            foreach (GameObject x in all)
                foreach (Component c in x.comps.ToArray()) c.Kill();
            foreach (GameObject x in all)
            {
                x.destroyed = true;
                foreach (Component c in x.comps) c.destroyed = true;
                Host.objects.Remove(x);
            }
            g.transform.p?.children.Remove(g.transform);
        }
        else if (obj is Component c)
        {
            // Destroying a Transform is silently ignored here, whereas Unity refuses it and logs
            // an error.
            if (c is Transform) return;
            c.Kill();
            c.destroyed = true;
            c.gameObject.comps.Remove(c);
        }
        else obj.destroyed = true;
    }

    // Active objects only, as Unity's FindObjectsOfType.
    public static T[] FindObjectsOfType<T>() where T : class
    {
        var r = new List<T>();
        foreach (GameObject g in Host.objects)
        {
            if (!g.activeInHierarchy) continue;
            if (g is T x) r.Add(x);
            foreach (Component c in g.comps)
                if (c is T y) r.Add(y);
        }
        return r.ToArray();
    }

    public static T FindObjectOfType<T>() where T : class
    {
        T[] a = FindObjectsOfType<T>();
        return a.Length > 0 ? a[0] : null;
    }
}

public class ScriptableObject : Object
{
    public static T CreateInstance<T>() where T : ScriptableObject
    {
        var o = (T)Activator.CreateInstance(typeof(T), true);
        Host.Fill(o, 0);
        return o;
    }
}
