// Stand-in for the Unity engine (UnityEngine.UI), written for Play2StayRunner. Components keep their values; nothing is drawn.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        [SerializeField] private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            // Null is stored as it is, while Unity's Text turns it into an empty string.
            set { m_Text = value; }
        }
    }

    public class Image : Behaviour
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private float m_FillAmount = 1;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp(value, 0, 1); }
        }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private bool m_Interactable = true;

        private ButtonClickedEvent m_OnClick;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick ?? (m_OnClick = new ButtonClickedEvent()); }
        }
    }

    public class Slider : Behaviour
    {
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1;
        [SerializeField] private float m_Value;

        public float minValue
        {
            get { return m_MinValue; }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
        }

        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue); }
        }
    }

    public class InputField : Behaviour
    {
        [SerializeField] private string m_Text = "";

        // The child Text that shows the typed text.
        public Text textComponent { get; set; }

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; if (textComponent != null) textComponent.text = m_Text; }
        }
    }

    public class ScrollRect : Behaviour
    {
        public float decelerationRate { get; set; } = 0.135f;
        public float verticalNormalizedPosition { get; set; } = 1;
        public Vector2 velocity { get; set; }
    }
}
