// Part of the Unity engine stand-in: UnityEngine.Events (UnityAction, UnityEvent) and the built-in UI
// components of UnityEngine.UI (not drawn; they keep their state and raise their events).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    /// <summary>
    /// Gives Unity's event delegates and UI components as plain holders of state: nothing is drawn
    /// or laid out. A toggle that is turned on clears the others in its group by scanning every
    /// toggle under the scene roots.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        [NonSerialized] internal readonly List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            listeners.Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class ToggleGroup : MonoBehaviour
    {
        // Turns off the group's other active toggles.
        internal void NotifyToggleOn(Toggle on)
        {
            foreach (var root in Scene.roots.ToArray())
            {
                foreach (var t in root.GetComponentsInChildren<Toggle>())
                {
                    if (t != on && t.group == this)
                    {
                        t.isOn = false;
                    }
                }
            }
        }
    }

    public class Toggle : MonoBehaviour
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        bool on = true;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public ToggleGroup group { get; set; }

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                {
                    return;
                }
                on = value;
                if (value && group != null && isActiveAndEnabled)
                {
                    group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(value);
            }
        }

        // A click, as Unity handles it: a grouped toggle stays on.
        internal void Click()
        {
            if (!(on && group != null))
            {
                isOn = !on;
            }
        }
    }

    public class InputField : MonoBehaviour
    {
        public string text { get; set; } = string.Empty;
    }

    public class ScrollRect : MonoBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        // 0 bottom, 1 top; set by the start's scroll command.
        public float verticalNormalizedPosition { get; set; } = 1;
    }

    public class GridLayoutGroup : MonoBehaviour
    {
    }
}
