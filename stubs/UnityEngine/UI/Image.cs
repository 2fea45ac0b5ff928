// Stand-in for the Unity engine's UI Image and RawImage: hold the sprite or texture, fill amount and size.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField]
        private float m_FillAmount = 1f;

        [field: SerializeField]
        public Sprite sprite { get; set; }

        /// <summary>Clamped to 0..1.</summary>
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = System.Math.Clamp(value, 0f, 1f); }
        }

        /// <summary>The sprite's pixel width (0 without a sprite).</summary>
        public float preferredWidth
        {
            get { return sprite == null ? 0f : sprite.rect.width; }
        }

        /// <summary>The sprite's pixel height (0 without a sprite).</summary>
        public float preferredHeight
        {
            get { return sprite == null ? 0f : sprite.rect.height; }
        }
    }

    public class RawImage : MaskableGraphic
    {
        [field: SerializeField]
        public Texture texture { get; set; }
    }
}
