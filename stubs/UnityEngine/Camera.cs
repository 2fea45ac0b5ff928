// Stand-in for the Unity engine's Camera: an orthographic camera whose screen/world/viewport conversions use its transform, orthographicSize and the Screen size.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>Half the view's height in world units.</summary>
        public float orthographicSize { get; set; } = 5f;

        private static Camera mainCache;

        /// <summary>The first enabled camera on an active object tagged "MainCamera", or null (kept until it stops qualifying).</summary>
        public static Camera main
        {
            get
            {
                if (IsMain(mainCache))
                {
                    return mainCache;
                }
                mainCache = null;
                foreach (var cam in Object.FindObjectsOfType<Camera>())
                {
                    if (IsMain(cam))
                    {
                        mainCache = cam;
                        break;
                    }
                }
                return mainCache;
            }
        }

        private static bool IsMain(Camera cam)
        {
            return cam != null && cam.enabled && cam.gameObject.activeInHierarchy && cam.gameObject.tag == "MainCamera";
        }

        private float Aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

        /// <summary>Pixels (origin bottom-left) to world; z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float vx = Screen.width > 0 ? position.x / Screen.width : 0f;
            float vy = Screen.height > 0 ? position.y / Screen.height : 0f;
            var local = new Vector3((vx * 2f - 1f) * orthographicSize * Aspect, (vy * 2f - 1f) * orthographicSize, position.z);
            return transform.position + transform.rotation * local;
        }

        /// <summary>World to viewport (0..1 across the view, origin bottom-left); z is the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var q = transform.rotation;
            var local = new Quaternion(-q.x, -q.y, -q.z, q.w) * (position - transform.position);
            float halfW = orthographicSize * Aspect;
            return new Vector3(halfW != 0f ? local.x / halfW * 0.5f + 0.5f : 0.5f, orthographicSize != 0f ? local.y / orthographicSize * 0.5f + 0.5f : 0.5f, local.z);
        }
    }
}
