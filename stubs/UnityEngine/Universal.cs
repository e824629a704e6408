// Stand-in for the Unity engine (Universal Render Pipeline overrides): not the project's code.
namespace UnityEngine.Rendering.Universal;

public sealed class Vignette : VolumeComponent
{
    public ClampedFloatParameter intensity = new ClampedFloatParameter(0, 0, 1);
}

public sealed class LensDistortion : VolumeComponent
{
    public ClampedFloatParameter intensity = new ClampedFloatParameter(0, -1, 1);
}
