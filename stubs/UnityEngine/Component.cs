// Stand-in for the Unity engine (components and life cycle): not the project's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

    // Hooks of the stand-in: after AddComponent, on activity changes, on Destroy, after Instantiate copied it.
    internal virtual void OnAdded() { }
    internal virtual void Sync() { }
    internal virtual void Kill() { }
    internal virtual void OnCloned() { }
}

public class Behaviour : Component
{
    bool on = true;

    public bool enabled
    {
        get => on;
        set
        {
            if (on == value) return;
            on = value;
            Sync();
        }
    }

    public bool isActiveAndEnabled => on && gameObject.activeInHierarchy;
}

public class MonoBehaviour : Behaviour
{
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

    internal bool awoken, live, started;

    // The magic method of that name, most derived first, private ones included.
    internal static MethodInfo Find(Type type, string name, int argc)
    {
        if (methods.TryGetValue((type, name, argc), out MethodInfo m)) return m;
        for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
            m = Array.Find(t.GetMethods(Any), x => x.Name == name && x.GetParameters().Length == argc && !x.IsGenericMethodDefinition);
        return methods[(type, name, argc)] = m;
    }

    internal void Call(string name, object arg = null, int argc = 0)
    {
        MethodInfo m = Find(GetType(), name, argc);
        // An exception from the called method reaches Call's caller unwrapped and stops it, so in
        // Host.Phase the scripts after it miss that phase; Unity logs the exception and goes on
        // with the next script.
        if (m != null && m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, argc == 0 ? null : new[] { arg }, null) is IEnumerator e)
            StartCoroutine(e);
    }

    internal override void OnAdded()
    {
        Host.behaviours.Add(this);
        // Reset runs on every AddComponent here; Unity calls Reset only in the Editor, not when a
        // component is added at play time.
        Call("Reset");
    }

    internal override void Sync()
    {
        bool act = !destroyed && gameObject.activeInHierarchy;
        if (!act) StopAllCoroutines();
        if (act && !awoken)
        {
            awoken = true;
            Call("Awake");
            act = !destroyed && gameObject.activeInHierarchy;
        }
        bool on = act && enabled;
        if (on == live) return;
        live = on;
        Call(on ? "OnEnable" : "OnDisable");
    }

    internal override void Kill()
    {
        StopAllCoroutines();
        if (live)
        {
            live = false;
            Call("OnDisable");
        }
        if (awoken) Call("OnDestroy");
    }

    internal override void OnCloned() => awoken = live = started = false;

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (!gameObject.activeInHierarchy)
        {
            Host.log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
            return null;
        }
        var c = new Coroutine(this, routine);
        Host.coroutines.Add(c);
        c.Step();
        return c;
    }

    public void StopCoroutine(IEnumerator routine)
    {
        foreach (Coroutine c in Host.coroutines)
            if ((object)c.owner == this && c.root == routine) c.done = true;
    }

    public void StopAllCoroutines()
    {
        foreach (Coroutine c in Host.coroutines)
            if ((object)c.owner == this) c.done = true;
    }

    public static void print(object message) => Host.log(message?.ToString() ?? "Null");
}

/// <summary>
/// Yielding this resumes the coroutine in the next frame's coroutine pass after Update, as any
/// other yielded value does here; Unity resumes it at the end of the same frame, after rendering.
/// </summary>
public sealed class WaitForEndOfFrame { }

public sealed class Coroutine
{
    internal readonly MonoBehaviour owner;
    internal readonly IEnumerator root;
    readonly List<IEnumerator> stack = new List<IEnumerator>();
    internal Coroutine wait;
    internal bool done;
    internal int stepped;

    internal Coroutine(MonoBehaviour owner, IEnumerator root)
    {
        this.owner = owner;
        this.root = root;
        stack.Add(root);
    }

    // Runs to the next yield: a nested IEnumerator runs at once, a Coroutine is waited for, anything else waits a frame.
    internal void Step()
    {
        stepped = Host.frame;
        wait = null;
        try
        {
            while (!done)
            {
                if (stack.Count == 0) done = true;
                else if (!stack[^1].MoveNext()) stack.RemoveAt(stack.Count - 1);
                else if (stack[^1].Current is IEnumerator n) stack.Add(n);
                else if (stack[^1].Current is Coroutine c)
                {
                    if (c.done) continue;
                    wait = c;
                    break;
                }
                else break;
            }
        }
        catch
        {
            done = true;
            throw;
        }
        // A coroutine waiting for this one goes on in the same frame.
        if (done)
            foreach (Coroutine c in Host.coroutines.ToArray())
                if (c.wait == this && !c.done) c.Step();
    }
}
