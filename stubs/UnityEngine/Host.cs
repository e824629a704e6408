// Stand-in for the Unity engine (the host: scenes, frame loop, input state): not the project's code.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public static class Host
{
    public static Action<string> log = Console.WriteLine;
    public static bool quit;
    public static Vector2 mouseDelta;
    public static float scroll;

    internal static readonly HashSet<string> held = new HashSet<string>();
    internal static readonly List<string> pressed = new List<string>();
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
    internal static int frame, pendingScene = -1;
    static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();

    public static IEnumerable<GameObject> Objects => objects.ToArray();

    public static void RegisterScene(int index, Action build) => scenes[index] = build;

    public static void LoadScene(int index)
    {
        pendingScene = -1;
        foreach (GameObject g in objects.ToArray()) Object.Destroy(g);
        objects.Clear();
        behaviours.Clear();
        coroutines.Clear();
        scenes[index]();
        log("Loaded scene " + index);
    }

    public static void Frame()
    {
        frame++;
        UnityEngine.InputSystem.InputSystem.Update();
        pressed.Clear();
        behaviours.RemoveAll(b => b.destroyed);
        foreach (MonoBehaviour b in behaviours.ToArray())
        {
            if (b.live && !b.started)
            {
                b.started = true;
                b.Call("Start");
            }
        }
        // FixedUpdate and the physics step run exactly once per frame here; Unity runs them zero
        // or more times a frame, as the elapsed time requires.
        Phase("FixedUpdate");
        Physics.Simulate(Time.fixedDeltaTime);
        Phase("Update");
        coroutines.RemoveAll(c => c.done);
        foreach (Coroutine c in coroutines.ToArray())
        {
            if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
            else if (!c.done && c.stepped != frame && (c.wait == null || c.wait.done)) c.Step();
        }
        Phase("LateUpdate");
        Time.time += Time.deltaTime;
        if (pendingScene >= 0) LoadScene(pendingScene);
        mouseDelta = Vector2.zero;
        scroll = 0;
    }

    static void Phase(string name)
    {
        foreach (MonoBehaviour b in behaviours.ToArray())
            if (b.live && b.started) b.Call(name);
    }

    public static void Press(string path)
    {
        held.Add(Canon(path));
        pressed.Add(path);
    }

    public static void Release(string path) => held.Remove(Canon(path));

    internal static string Canon(string path) => "/" + path.Replace("<", "").Replace(">", "").Trim('/').ToLowerInvariant();

    // Brings every component of g and its children up to date with activity: Awake, OnEnable, OnDisable.
    internal static void SyncTree(GameObject g)
    {
        var all = new List<GameObject>();
        g.Tree(all);
        foreach (GameObject x in all)
            if (!x.destroyed)
                foreach (Component c in x.comps.ToArray())
                    if (!c.destroyed) c.Sync();
    }

    // As Unity's serializer: serialized fields still null get empty strings, arrays, lists, events and [Serializable] classes.
    internal static void Fill(object o, int depth)
    {
        for (Type t = o.GetType(); t != null && t.Assembly != typeof(Host).Assembly; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                Type ft = f.FieldType;
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || f.GetValue(o) != null) continue;
                object v = null;
                if (ft == typeof(string)) v = "";
                else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                else if (depth < 7 && ft.IsClass && !ft.IsAbstract && !typeof(Delegate).IsAssignableFrom(ft) && !typeof(Object).IsAssignableFrom(ft) && ft.Namespace?.StartsWith("System") != true
                    && (ft.IsDefined(typeof(SerializableAttribute), false) || ft == typeof(AnimationCurve) || ft == typeof(Gradient))
                    && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    v = Activator.CreateInstance(ft);
                    Fill(v, depth + 1);
                }
                if (v != null) f.SetValue(o, v);
            }
        }
    }
}
