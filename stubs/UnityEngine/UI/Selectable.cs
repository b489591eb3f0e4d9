// Stands in for Unity's interactive UI controls (Selectable, Button, Slider, InputField, ScrollRect): values and events, driven by code or by the host.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        bool canInteract = true;

        public bool interactable
        {
            get { return canInteract; }
            set { canInteract = value; }
        }

        /// <summary>
        /// Unlike Unity, which also returns false when an enclosing CanvasGroup disallows
        /// interaction, this stub checks only the interactable flag.
        /// </summary>
        public virtual bool IsInteractable()
        {
            return canInteract;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        float min;
        float max = 1f;
        float current;
        SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public float minValue
        {
            get { return min; }
            set
            {
                min = value;
                Set(current);
            }
        }

        public float maxValue
        {
            get { return max; }
            set
            {
                max = value;
                Set(current);
            }
        }

        /// <summary>The value, kept within minValue..maxValue; a change fires onValueChanged.</summary>
        public float value
        {
            get { return current; }
            set { Set(value); }
        }

        void Set(float v)
        {
            float clamped = min <= max ? Mathf.Clamp(v, min, max) : Mathf.Clamp(v, max, min);
            if (clamped == current) return;
            current = clamped;
            if (m_OnValueChanged != null) m_OnValueChanged.Invoke(current);
        }
    }

    public class InputField : Selectable
    {
        /// <summary>Fired when editing ends, with the text.</summary>
        public class SubmitEvent : UnityEvent<string>
        {
        }

        /// <summary>Fired when the text changes, with the text.</summary>
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        string shown = "";
        SubmitEvent m_OnEndEdit = new SubmitEvent();
        OnChangeEvent m_OnValueChange = new OnChangeEvent();

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public OnChangeEvent onValueChange
        {
            get { return m_OnValueChange; }
            set { m_OnValueChange = value; }
        }

        /// <summary>The text; a change fires onValueChange (not onEndEdit).</summary>
        public string text
        {
            get { return shown; }
            set
            {
                string v = value ?? "";
                if (v == shown) return;
                shown = v;
                if (m_OnValueChange != null) m_OnValueChange.Invoke(shown);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        /// <summary>
        /// The velocity is only stored here; Unity's ScrollRect also moves its content by it each
        /// frame and slows it down when inertia is on.
        /// </summary>
        Vector2 speed;

        public Vector2 velocity
        {
            get { return speed; }
            set { speed = value; }
        }
    }
}
