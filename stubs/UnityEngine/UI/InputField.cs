// Stand-in for the Unity engine's InputField: holds the text, fires onValueChanged on change and onEndEdit when editing ends.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [System.Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [System.Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        private string m_Text = "";

        [field: SerializeField]
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        [field: SerializeField]
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        /// <summary>Never null; a new value fires onValueChanged.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (m_Text == v)
                {
                    return;
                }
                m_Text = v;
                onValueChanged.Invoke(m_Text);
            }
        }

        /// <summary>True between ActivateInputField and DeactivateInputField.</summary>
        [field: System.NonSerialized]
        public bool isFocused { get; private set; }

        public void ActivateInputField()
        {
            if (IsActive() && IsInteractable())
            {
                isFocused = true;
            }
        }

        /// <summary>Ends editing: focus goes and onEndEdit fires with the text.</summary>
        public void DeactivateInputField()
        {
            if (!isFocused)
            {
                return;
            }
            isFocused = false;
            onEndEdit.Invoke(m_Text);
        }

        internal override void InternalSelect()
        {
            ActivateInputField();
        }

        internal override void InternalDeselect()
        {
            DeactivateInputField();
        }
    }
}
