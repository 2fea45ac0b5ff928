// Stand-in for the Unity engine's ScrollRect: scrolls its content rect inside the viewport by normalized position.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [field: SerializeField]
        public RectTransform content { get; set; }
        /// <summary>The visible area; the ScrollRect's own rect when not set.</summary>
        [field: SerializeField]
        public RectTransform viewport { get; set; }
        /// <summary>
        /// Stored only and read nowhere in this stub, unlike Unity, where it allows horizontal
        /// scrolling.
        /// </summary>
        [field: SerializeField]
        public bool horizontal { get; set; } = true;

        private RectTransform ViewRect
        {
            get
            {
                if (viewport != null)
                {
                    return viewport;
                }
                RectTransform rt = transform as RectTransform;
                return rt != null ? rt : GetComponent<RectTransform>();
            }
        }

        /// <summary>0 shows the bottom of the content, 1 the top (content taken in the viewport's local space).</summary>
        public float verticalNormalizedPosition
        {
            get
            {
                float contentMin, contentSize, viewMin, viewSize;
                if (!Bounds(out contentMin, out contentSize, out viewMin, out viewSize))
                {
                    return 0f;
                }
                float hidden = contentSize - viewSize;
                if (hidden <= 0f)
                {
                    return viewMin > contentMin ? 1f : 0f;
                }
                return (viewMin - contentMin) / hidden;
            }
            set
            {
                float contentMin, contentSize, viewMin, viewSize;
                if (!Bounds(out contentMin, out contentSize, out viewMin, out viewSize))
                {
                    return;
                }
                float hidden = contentSize - viewSize;
                float newMin = viewMin - value * hidden;
                Vector2 pos = content.anchoredPosition;
                content.anchoredPosition = new Vector2(pos.x, pos.y + newMin - contentMin);
            }
        }

        private bool Bounds(out float contentMin, out float contentSize, out float viewMin, out float viewSize)
        {
            contentMin = contentSize = viewMin = viewSize = 0f;
            RectTransform view = ViewRect;
            if (content == null || view == null)
            {
                return false;
            }
            Rect c = content.rect;
            Rect v = view.rect;
            // Treats content as a direct child of the view and ignores its rotation and scale;
            // Unity maps the content's bounds into the viewport's space.
            contentMin = content.localPosition.y + c.y;
            contentSize = c.height;
            viewMin = v.y;
            viewSize = v.height;
            return true;
        }
    }
}
