// Stand-in for TextMesh Pro's TextMeshProUGUI: a UI graphic that holds its text like UnityEngine.UI.Text.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : MaskableGraphic
    {
        [SerializeField]
        private string m_Text = "";

        /// <summary>Never null: setting null stores "".</summary>
        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }
}
