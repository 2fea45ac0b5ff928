// Stand-in for the Unity engine's Graphic and MaskableGraphic: the base of UI visuals (colour, material,
// raycast target, rect transform, cross-fade of the rendered alpha). Nothing is drawn.
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultMaterial;
        [SerializeField]
        private Material m_Material;
        [SerializeField]
        private Color m_Color = Color.white;
        [System.NonSerialized]
        private Coroutine m_Fade;

        /// <summary>The alpha the canvas renderer multiplies the colour by; CrossFadeAlpha moves it.</summary>
        [System.NonSerialized]
        internal float canvasAlpha = 1f;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        /// <summary>The assigned material, else the shared default UI material.</summary>
        public virtual Material material
        {
            get
            {
                if (m_Material != null)
                {
                    return m_Material;
                }
                if (s_DefaultMaterial == null)
                {
                    s_DefaultMaterial = new Material((Shader)null);
                    s_DefaultMaterial.name = "Default UI Material";
                }
                return s_DefaultMaterial;
            }
            set { m_Material = value; }
        }

        [field: SerializeField]
        public virtual bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform
        {
            get
            {
                RectTransform rt = transform as RectTransform;
                return rt != null ? rt : GetComponent<RectTransform>();
            }
        }

        /// <summary>Fades the rendered alpha to alpha over duration seconds (at once when duration is 0 or the object is inactive).</summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (m_Fade != null)
            {
                StopCoroutine(m_Fade);
                m_Fade = null;
            }
            if (duration <= 0f || !IsActive())
            {
                canvasAlpha = alpha;
                return;
            }
            m_Fade = StartCoroutine(Fade(canvasAlpha, alpha, duration, ignoreTimeScale));
        }

        private IEnumerator Fade(float from, float to, float duration, bool ignoreTimeScale)
        {
            float start = ignoreTimeScale ? Time.unscaledTime : Time.time;
            while (true)
            {
                float elapsed = (ignoreTimeScale ? Time.unscaledTime : Time.time) - start;
                if (elapsed >= duration)
                {
                    break;
                }
                canvasAlpha = Mathf.Lerp(from, to, elapsed / duration);
                yield return null;
            }
            canvasAlpha = to;
            m_Fade = null;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
