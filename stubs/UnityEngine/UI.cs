// Stand-in for the Unity engine (UI package: Graphic, Slider): not the project's code.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class Graphic : MonoBehaviour
{
    public RectTransform rectTransform => transform as RectTransform;
    public virtual Color color { get; set; } = Color.white;
}

[RequireComponent(typeof(RectTransform))]
public class Slider : MonoBehaviour
{
    [Serializable]
    public class SliderEvent : UnityEvent<float> { }

    float v, min, max = 1;

    public SliderEvent onValueChanged = new SliderEvent();

    public float minValue
    {
        get => min;
        set
        {
            min = value;
            this.value = v;
        }
    }

    public float maxValue
    {
        get => max;
        set
        {
            max = value;
            this.value = v;
        }
    }

    // Clamped to the range; a change invokes onValueChanged.
    public float value
    {
        get => v;
        set
        {
            // Unlike Unity's Slider, there is no wholeNumbers option here to round the value.
            float n = value < min ? min : value > max ? max : value;
            if (n == v) return;
            v = n;
            onValueChanged.Invoke(n);
        }
    }
}
