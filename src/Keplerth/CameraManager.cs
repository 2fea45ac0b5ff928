using UnityEngine;

namespace Keplerth
{
    /// <summary>
    /// Sits on the main camera and keeps it over the followed character (the player, or the mount
    /// while riding). Scripted camera moves disable this component and enable it again afterwards.
    /// </summary>
    public class CameraManager : MonoBehaviour
    {
        /// <summary>The camera stays this far in front of the map plane (z = -120).</summary>
        public static readonly Vector3 CameraOffset = new Vector3(0, 0, -120);

        /// <summary>Pixels per world unit at which the view shows the map 1:1.</summary>
        public const float PixelsPerUnit = 100f;

        /// <summary>The smallest half height of the view, in world units, for small windows.</summary>
        public const float MinCameraSize = 3.89f;

        private Character followCharacter;

        /// <summary>
        /// The camera follows this character from now on; null goes back to the player.
        /// </summary>
        public void SetFollowCharacter(Character character)
        {
            followCharacter = character;
            Follow();
        }

        /// <summary>
        /// Sets the main camera's half height for a screen this many pixels high: one world unit is
        /// PixelsPerUnit pixels, so a 1080 pixel screen shows 10.8 units, and never less than
        /// 2 * MinCameraSize.
        /// </summary>
        public static void SetCameraSize(int screenHeight)
        {
            if (Camera.main == null)
            {
                return;
            }
            Camera.main.orthographicSize = Mathf.Max(MinCameraSize, screenHeight / (2f * PixelsPerUnit));
        }

        /// <summary>
        /// A world position as map coordinates: east/west from x, north/south from y, whole units,
        /// the two parts four spaces apart. Example: (12.7, -3.2) gives "E 12    S 4".
        /// </summary>
        public static string GetGpsText(float x, float y)
        {
            int gx = Mathf.FloorToInt(x);
            int gy = Mathf.FloorToInt(y);
            string ew = gx >= 0 ? "E " + gx : "W " + (-gx);
            string ns = gy >= 0 ? "N " + gy : "S " + (-gy);
            return ew + "    " + ns;
        }

        private void OnEnable()
        {
            Follow();
        }

        private void LateUpdate()
        {
            Follow();
        }

        /// <summary>Moves the camera over the followed character, or the player when there is none.</summary>
        private void Follow()
        {
            Character target = followCharacter;
            if (target == null)
            {
                followCharacter = null;
                target = Config.PlayerCharacter;
            }
            if (target == null)
            {
                return;
            }
            transform.position = target.transform.position + CameraOffset;
        }
    }
}
