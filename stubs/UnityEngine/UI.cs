// Part of the Unity engine stand-in: UnityEngine.Events (UnityAction, UnityEvent) and the built-in UI
// components of UnityEngine.UI (not drawn; they keep their state and raise their events).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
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

        public void RemoveListener(UnityAction call)
        {
            listeners.Remove(call);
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
    public class UIBehaviour : MonoBehaviour
    {
    }

    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
        public int fontSize { get; set; } = 14;
    }

    public class Image : Graphic
    {
        float fill = 1;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    public class RawImage : Graphic
    {
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff { get; set; }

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

    public class Toggle : Selectable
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

        // A click, as Unity handles it: a grouped toggle that may not switch off stays on.
        internal void Click()
        {
            if (!(on && group != null && !group.allowSwitchOff))
            {
                isOn = !on;
            }
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string>
        {
        }

        public class OnChangeEvent : UnityEvent<string>
        {
        }

        string value = string.Empty;

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public string text
        {
            get { return value; }
            set
            {
                var v = value ?? string.Empty;
                if (this.value != v)
                {
                    this.value = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        Vector2 normalized = new Vector2(0, 1);

        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        // 1 is the top, 0 the bottom; a change raises onValueChanged, as a scroll does.
        public float verticalNormalizedPosition
        {
            get { return normalized.y; }
            set
            {
                if (normalized.y != value)
                {
                    normalized = new Vector2(normalized.x, value);
                    onValueChanged.Invoke(normalized);
                }
            }
        }
    }

    public class Scrollbar : Selectable
    {
    }

    public class Slider : Selectable
    {
    }

    public class GridLayoutGroup : UIBehaviour
    {
    }
}
