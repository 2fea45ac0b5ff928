// Stand-in for the Unity engine's layout pieces: LayoutElement, ContentSizeFitter (sizes its rect to the
// preferred size), LayoutRebuilder (nothing to rebuild without a renderer) and CanvasScaler.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        /// <summary>-1 means not set.</summary>
        [field: SerializeField]
        public float preferredWidth { get; set; } = -1f;
        [field: SerializeField]
        public float preferredHeight { get; set; } = -1f;
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode
        {
            Unconstrained = 0,
            MinSize = 1,
            PreferredSize = 2
        }

        [field: SerializeField]
        public FitMode horizontalFit { get; set; } = FitMode.Unconstrained;
        [field: SerializeField]
        public FitMode verticalFit { get; set; } = FitMode.Unconstrained;

        public void SetLayoutHorizontal()
        {
            Fit(0, horizontalFit);
        }

        public void SetLayoutVertical()
        {
            Fit(1, verticalFit);
        }

        private void Fit(int axis, FitMode mode)
        {
            RectTransform rt = transform as RectTransform;
            if (rt == null)
            {
                rt = GetComponent<RectTransform>();
            }
            if (rt == null || mode == FitMode.Unconstrained)
            {
                return;
            }
            // MinSize is sized here exactly like PreferredSize, unlike Unity, which uses the
            // minimum size for MinSize.
            float size = Preferred(rt, axis);
            Vector2 sd = rt.sizeDelta;
            rt.sizeDelta = axis == 0 ? new Vector2(size, sd.y) : new Vector2(sd.x, size);
        }

        /// <summary>A LayoutElement's size, else the Text's or Image's, else the extent of the active children.</summary>
        private float Preferred(RectTransform rt, int axis)
        {
            LayoutElement le = GetComponent<LayoutElement>();
            if (le != null && (axis == 0 ? le.preferredWidth : le.preferredHeight) >= 0f)
            {
                return axis == 0 ? le.preferredWidth : le.preferredHeight;
            }
            Text text = GetComponent<Text>();
            if (text != null)
            {
                return axis == 0 ? text.preferredWidth : text.preferredHeight;
            }
            Image image = GetComponent<Image>();
            if (image != null && image.sprite != null)
            {
                return axis == 0 ? image.preferredWidth : image.preferredHeight;
            }
            // Unity without a layout group sizes to the components' own preferred size and ignores
            // the children; this stub instead measures the active children's extent from their
            // local positions.
            float min = float.MaxValue, max = float.MinValue;
            for (int i = 0; i < rt.childCount; i++)
            {
                RectTransform child = rt.GetChild(i) as RectTransform;
                if (child == null || !child.gameObject.activeSelf)
                {
                    continue;
                }
                Rect r = child.rect;
                float offset = axis == 0 ? child.localPosition.x : child.localPosition.y;
                min = Mathf.Min(min, offset + (axis == 0 ? r.x : r.y));
                max = Mathf.Max(max, offset + (axis == 0 ? r.x + r.width : r.y + r.height));
            }
            return max >= min ? max - min : 0f;
        }
    }

    /// <summary>
    /// Unity runs the layout controllers under the root at once; this does nothing, so a
    /// ContentSizeFitter here resizes only when its SetLayout methods are called directly.
    /// </summary>
    public static class LayoutRebuilder
    {
        /// <summary>Nothing is laid out by a renderer here, so there is nothing to rebuild.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        [SerializeField]
        private float m_ScaleFactor = 1f;

        /// <summary>The UI scale; at least 0.01.</summary>
        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set { m_ScaleFactor = Mathf.Max(0.01f, value); }
        }
    }
}
