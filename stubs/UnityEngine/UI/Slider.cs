// Stand-in for the Unity engine's Slider and Scrollbar: a clamped value that fires onValueChanged when it changes.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [System.Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private float m_MinValue;
        [SerializeField]
        private float m_MaxValue = 1f;
        [SerializeField]
        private float m_Value;

        [field: SerializeField]
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        /// <summary>Changing the range re-clamps the value.</summary>
        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                m_MinValue = value;
                Set(m_Value);
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                Set(m_Value);
            }
        }

        /// <summary>Clamped to minValue..maxValue.</summary>
        public virtual float value
        {
            get { return m_Value; }
            set { Set(value); }
        }

        private void Set(float input)
        {
            // Reversed ranges are reordered here, so min 5 and max 1 keep 3, where Unity's clamp
            // gives 5; there is no wholeNumbers rounding either.
            float v = System.Math.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
            if (m_Value == v)
            {
                return;
            }
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        [System.Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private float m_Value;

        [field: SerializeField]
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();

        /// <summary>Scroll position, clamped to 0..1.</summary>
        public float value
        {
            // This stub has no numberOfSteps; Unity rounds this value to its steps when there are
            // more than one.
            get { return m_Value; }
            set
            {
                float v = System.Math.Clamp(value, 0f, 1f);
                if (m_Value == v)
                {
                    return;
                }
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
