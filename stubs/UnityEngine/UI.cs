// Stand-in for Unity (UnityEngine.Events, UnityEngine.UI, UnityEngine.EventSystems): events, the UI controls and
// pointer events. Setting a control's value raises its value-changed event as the engine does; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    /// <summary>
    /// Events keep a list of delegates and call a snapshot of it on Invoke; controls store their
    /// values in serialized fields, with Toggle and InputField raising onValueChanged only when the
    /// value really changes; EventTrigger forwards each pointer call to the entries wired to that
    /// event type.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();

        protected void Add(Delegate listener) => listeners.Add(listener);
        protected void Remove(Delegate listener) => listeners.Remove(listener);

        // A listener's exception is printed as an error and the others go on.
        protected void Raise<T>(Action<T> call) where T : Delegate
        {
            foreach (T listener in listeners.ToArray())
            {
                try
                {
                    call(listener);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() => Raise<UnityAction>(l => l());
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) => Raise<UnityAction<T0>>(l => l(arg0));
    }

    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1) => Raise<UnityAction<T0, T1>>(l => l(arg0, arg1));
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public Color color { get => m_Color; set => m_Color = value; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";

        public string text { get => m_Text; set => m_Text = value; }
    }

    public class Image : Graphic
    {
        [SerializeField] private float m_FillAmount = 1;

        public Sprite sprite;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
    }

    public class Toggle : Selectable
    {
        [SerializeField] private bool m_IsOn;

        // Turning this toggle on turns off the others of its group.
        public ToggleGroup group;

        public ToggleEvent onValueChanged { get; } = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                // Unlike Unity, this stub lets the only toggle that is on in a group be turned
                // off, while Unity keeps it on unless the group allows switching off.
                if (m_IsOn != value)
                {
                    onValueChanged.Invoke(m_IsOn = value);
                    if (value && group)
                    {
                        Engine.Active<Toggle>().Where(t => t != this && t.group == group).ToList().ForEach(t => t.isOn = false);
                    }
                }
            }
        }

        public class ToggleEvent : UnityEvent<bool>
        {
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] private float m_Value;

        /// <summary>
        /// Clamped to 0 to 1 and raising no event, unlike Unity, whose slider has min and max
        /// values and an onValueChanged event.
        /// </summary>
        public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
    }

    public class InputField : Selectable
    {
        [SerializeField] private string m_Text = "";

        public OnChangeEvent onValueChanged { get; } = new OnChangeEvent();
        /// <summary>
        /// Never raised by this stub, while Unity raises it when editing ends.
        /// </summary>
        public SubmitEvent onEndEdit { get; } = new SubmitEvent();

        public string text
        {
            get => m_Text;
            set
            {
                if (m_Text != value)
                {
                    onValueChanged.Invoke(m_Text = value ?? "");
                }
            }
        }

        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public bool inertia = true;
        public float decelerationRate = 0.135f;
        public float horizontalNormalizedPosition;
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }

    public class CanvasRenderer : Component
    {
        public bool cull { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.Events;

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public enum EventTriggerType
    {
        PointerExit = 1,
        PointerDown = 2,
        PointerUp = 3,
        Drag = 5,
        BeginDrag = 13,
        EndDrag = 14,
    }

    // The pointer's events reach these methods from the host; the entries are the calls a scene wires to them.
    public class EventTrigger : MonoBehaviour
    {
        public List<Entry> triggers { get; } = new List<Entry>();

        private void Execute(EventTriggerType id, BaseEventData eventData) => triggers.Where(e => e.eventID == id).ToList().ForEach(e => e.callback.Invoke(eventData));

        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
        public virtual void OnBeginDrag(PointerEventData eventData) => Execute(EventTriggerType.BeginDrag, eventData);
        public virtual void OnDrag(PointerEventData eventData) => Execute(EventTriggerType.Drag, eventData);
        public virtual void OnEndDrag(PointerEventData eventData) => Execute(EventTriggerType.EndDrag, eventData);

        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }
    }
}
