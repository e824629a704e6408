// Stand-in for the Unity engine (static services and attributes): not the project's code.
using System;

namespace UnityEngine;

public static class Time
{
    /// <summary>
    /// Fixed at 0.02 seconds here, unlike Unity, where deltaTime is the measured length of the last
    /// frame.
    /// </summary>
    public static float deltaTime => 0.02f;
    public static float fixedDeltaTime => 0.02f;
    public static float time { get; internal set; }
}

public static class Screen
{
    /// <summary>
    /// Screen size is fixed at 1920x1080 in this stub, unlike Unity, which reports the actual
    /// window or display size.
    /// </summary>
    public static int width => 1920;
    public static int height => 1080;
}

public enum CursorLockMode { None, Locked }

public static class Cursor
{
    public static CursorLockMode lockState { get; set; }
    public static bool visible { get; set; } = true;
}

public static class Application
{
    public static void Quit() => Host.quit = true;
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute { }

public sealed class HideInInspector : Attribute { }

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public sealed class SpaceAttribute : Attribute
{
    public SpaceAttribute(float height) { }
}

public sealed class RangeAttribute : Attribute
{
    public RangeAttribute(float min, float max) { }
}

public sealed class ColorUsageAttribute : Attribute
{
    public ColorUsageAttribute(bool showAlpha, bool hdr) { }
}

public sealed class CreateAssetMenuAttribute : Attribute
{
    public string fileName, menuName;
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute
{
    internal readonly Type type;

    public RequireComponent(Type requiredComponent) => type = requiredComponent;
}
