// Stand-in for the Unity engine's UI Text: holds the string and the font settings that text measurement uses.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField]
        private string m_Text = "";

        /// <summary>Never null: setting null or empty stores "".</summary>
        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = string.IsNullOrEmpty(value) ? "" : value; }
        }

        [field: SerializeField]
        public Font font { get; set; }
        [field: SerializeField]
        public int fontSize { get; set; } = 14;
        [field: SerializeField]
        public FontStyle fontStyle { get; set; } = FontStyle.Normal;
        [field: SerializeField]
        public float lineSpacing { get; set; } = 1f;
        [field: SerializeField]
        public HorizontalWrapMode horizontalOverflow { get; set; } = HorizontalWrapMode.Wrap;
        [field: SerializeField]
        public VerticalWrapMode verticalOverflow { get; set; } = VerticalWrapMode.Truncate;

        /// <summary>The settings to lay this text out in a box of the given size.</summary>
        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            TextGenerationSettings settings = new TextGenerationSettings();
            settings.font = font;
            settings.fontSize = fontSize;
            settings.fontStyle = fontStyle;
            settings.lineSpacing = lineSpacing;
            settings.horizontalOverflow = horizontalOverflow;
            settings.verticalOverflow = verticalOverflow;
            settings.generationExtents = extents;
            return settings;
        }

        /// <summary>Width of the longest line, unwrapped.</summary>
        internal float preferredWidth
        {
            get { return TextGenerator.MeasureWidth(m_Text, fontSize); }
        }

        /// <summary>Height of the text wrapped to the current rect width.</summary>
        internal float preferredHeight
        {
            get
            {
                RectTransform rt = rectTransform;
                float width = rt != null ? rt.rect.width : float.MaxValue;
                TextGenerationSettings settings = GetGenerationSettings(new Vector2(width, float.MaxValue));
                settings.verticalOverflow = VerticalWrapMode.Overflow;
                return TextGenerator.Layout(m_Text, settings).Count * TextGenerator.LineHeight(settings);
            }
        }
    }
}
