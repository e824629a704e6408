// Stand-in for the Unity engine (render pipeline core: volumes): not the project's code.
using System.Collections.Generic;

namespace UnityEngine.Rendering;

public class Volume : MonoBehaviour
{
    public VolumeProfile profile;
}

public class VolumeProfile : ScriptableObject
{
    public List<VolumeComponent> components = new List<VolumeComponent>();

    public bool TryGet<T>(out T component) where T : VolumeComponent
    {
        component = (T)components.Find(c => c is T);
        return component != null;
    }

    /// <summary>
    /// Ignores overrides and accepts a duplicate, whereas Unity sets all override states to
    /// overrides and throws on a repeated type.
    /// </summary>
    public T Add<T>(bool overrides = false) where T : VolumeComponent
    {
        T c = CreateInstance<T>();
        components.Add(c);
        return c;
    }
}

public class VolumeComponent : ScriptableObject
{
    public bool active = true;
}

public class ClampedFloatParameter
{
    float v;
    public float min, max;
    public bool overrideState;

    public ClampedFloatParameter(float value, float min, float max, bool overrideState = false)
    {
        this.min = min;
        this.max = max;
        this.value = value;
        this.overrideState = overrideState;
    }

    public float value { get => v; set => v = value < min ? min : value > max ? max : value; }

    public void Interp(float from, float to, float t) => v = from + (to - from) * t;
}
