// Stand-in for Unity UI: texts, images, and two controls that call their listeners when their value changes.
using System;

namespace UnityEngine.UI;

/// <summary>A text on screen.</summary>
public class Text : Behaviour
{
    public string text;
}

/// <summary>An image on screen, shown while enabled.</summary>
public class Image : Behaviour
{
}

/// <summary>A control's listeners, called when its value changes.</summary>
public class UnityEvent<T>
{
    Action<T> listeners;

    public void AddListener(Action<T> call) => listeners += call;

    internal void Change(ref T field, T value)
    {
        if (!Equals(field, value))
        {
            field = value;
            listeners?.Invoke(value);
        }
    }
}

/// <summary>An on/off switch.</summary>
public class Toggle : Behaviour
{
    bool on;
    public readonly UnityEvent<bool> onValueChanged = new();

    public bool isOn { get => on; set => onValueChanged.Change(ref on, value); }
}

/// <summary>A slider.</summary>
public class Slider : Behaviour
{
    float current;
    public readonly UnityEvent<float> onValueChanged = new();

    public float value { get => current; set => onValueChanged.Change(ref current, value); }
}
