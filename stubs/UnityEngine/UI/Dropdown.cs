// Stand-in for the Unity engine's Dropdown: a list of options, the chosen index (clamped, shown in the caption)
// and onValueChanged when it changes.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [System.Serializable]
        public class OptionData
        {
            [field: SerializeField]
            public string text { get; set; }
        }

        [System.Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField]
        private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField]
        private int m_Value;

        [field: SerializeField]
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        /// <summary>The Text that shows the chosen option.</summary>
        [field: SerializeField]
        public Text captionText { get; set; }

        public List<OptionData> options
        {
            get { return m_Options; }
            set
            {
                m_Options = value ?? new List<OptionData>();
                RefreshShownValue();
            }
        }

        /// <summary>Ignored while there are no options; else clamped to the options, shown, and onValueChanged fires.</summary>
        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || m_Options.Count == 0)
                {
                    return;
                }
                m_Value = System.Math.Clamp(value, 0, m_Options.Count - 1);
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }

        /// <summary>Writes the chosen option's text into captionText.</summary>
        public void RefreshShownValue()
        {
            if (captionText == null)
            {
                return;
            }
            OptionData data = m_Options.Count > 0 ? m_Options[System.Math.Clamp(m_Value, 0, m_Options.Count - 1)] : null;
            captionText.text = data != null && data.text != null ? data.text : "";
        }
    }
}
