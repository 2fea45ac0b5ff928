// Stand-in for the Unity engine's EventSystem: the current one, the selected object, and whether the
// mouse is over a UI graphic (tested by geometry against the raycast-target graphics of the canvases).
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static EventSystem s_Current;
        [System.NonSerialized]
        private GameObject m_CurrentSelected;
        [System.NonSerialized]
        private bool m_SelectionGuard;

        /// <summary>The one set last, else the first live EventSystem in the scene.</summary>
        public static EventSystem current
        {
            get
            {
                if (s_Current == null)
                {
                    s_Current = null;
                    foreach (EventSystem es in Object.FindObjectsOfType<EventSystem>())
                    {
                        if (es.IsActive())
                        {
                            s_Current = es;
                            break;
                        }
                    }
                }
                return s_Current;
            }
            set
            {
                s_Current = value;
            }
        }

        /// <summary>Pixels the pointer must move before a press becomes a drag.</summary>
        [field: SerializeField]
        public int pixelDragThreshold { get; set; } = 10;

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        /// <summary>Deselects the old object and selects the new one (InputFields focus on select).</summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            if (m_SelectionGuard || selected == m_CurrentSelected)
            {
                return;
            }
            m_SelectionGuard = true;
            GameObject old = m_CurrentSelected;
            m_CurrentSelected = selected;
            if (old != null)
            {
                Selectable s = old.GetComponent<Selectable>();
                if (s != null)
                {
                    s.InternalDeselect();
                }
            }
            if (selected != null)
            {
                Selectable s = selected.GetComponent<Selectable>();
                if (s != null)
                {
                    s.InternalSelect();
                }
            }
            m_SelectionGuard = false;
        }

        /// <summary>True when Input.mousePosition lies on an active raycast-target UI graphic.</summary>
        public bool IsPointerOverGameObject()
        {
            Vector3 mouse = Input.mousePosition;
            return RaycastGraphic(new Vector2(mouse.x, mouse.y)) != null;
        }

        /// <summary>The top-most (last found) active raycast-target graphic under the screen point, or null.</summary>
        internal static Graphic RaycastGraphic(Vector2 screen)
        {
            Graphic hit = null;
            Vector3[] corners = new Vector3[4];
            foreach (Graphic g in EngineLoop.FindAllActive<Graphic>())
            {
                if (!g.raycastTarget || !g.IsActive())
                {
                    continue;
                }
                Canvas canvas = g.GetComponentInParent<Canvas>();
                if (canvas == null || !canvas.enabled)
                {
                    continue;
                }
                RectTransform rt = g.rectTransform;
                if (rt == null)
                {
                    continue;
                }
                Vector2 p = screen;
                if (canvas.renderMode != RenderMode.ScreenSpaceOverlay)
                {
                    Camera cam = canvas.worldCamera;
                    if (cam == null)
                    {
                        cam = Camera.main;
                    }
                    if (cam != null)
                    {
                        Vector3 w = cam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0));
                        p = new Vector2(w.x, w.y);
                    }
                }
                rt.GetWorldCorners(corners);
                float minX = Mathf.Min(corners[0].x, corners[2].x), maxX = Mathf.Max(corners[0].x, corners[2].x);
                float minY = Mathf.Min(corners[0].y, corners[2].y), maxY = Mathf.Max(corners[0].y, corners[2].y);
                if (p.x >= minX && p.x <= maxX && p.y >= minY && p.y <= maxY)
                {
                    hit = g;
                }
            }
            return hit;
        }
    }
}
