// Stand-in for the Unity engine (UnityEvent): not the project's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events;

public delegate void UnityAction();
public delegate void UnityAction<T0>(T0 arg0);

[Serializable]
public abstract class UnityEventBase
{
    internal List<Delegate> calls = new List<Delegate>();

    internal UnityEventBase Copy()
    {
        var c = (UnityEventBase)MemberwiseClone();
        c.calls = new List<Delegate>(calls);
        return c;
    }
}

[Serializable]
public class UnityEvent : UnityEventBase
{
    public void AddListener(UnityAction call) => calls.Add(call);

    /// <summary>
    /// Runs only listeners added by AddListener; Unity also runs persistent listeners set in the
    /// Inspector.
    /// </summary>
    public void Invoke()
    {
        foreach (UnityAction a in calls.ToArray()) a();
    }
}

[Serializable]
public class UnityEvent<T0> : UnityEventBase
{
    public void AddListener(UnityAction<T0> call) => calls.Add(call);

    public void Invoke(T0 arg0)
    {
        foreach (UnityAction<T0> a in calls.ToArray()) a(arg0);
    }
}
