// Stand-in for the Unity engine's UI types (UnityEngine.UI): they hold their values, and a button's
// listeners run when the host clicks it. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Color32 color = new Color32(255, 255, 255, 255);
    }

    public class Button : Component
    {
        public readonly UnityEvent onClick = new UnityEvent();
    }

    public struct ColorBlock
    {
        public Color32 disabledColor;
    }

    public class Toggle : Component
    {
        public bool isOn;
        public ColorBlock colors;
    }

    public class Slider : Component
    {
        public float value;
    }

    public class Scrollbar : Component
    {
        public float value;
    }
}
