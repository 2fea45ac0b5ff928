/*
 * Button handler that raises the scene's ambient light to an over-bright (1.5, 1.5, 1.5) colour;
 * this class offers no way to restore it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class DebugLight : MonoBehaviour
    {
        void Start()
        {
        }
        void Update()
        {
        }
        public void LightButtonOnClick()
        {
            RenderSettings.ambientLight = new Color(1.5f, 1.5f, 1.5f);
        }
    }
}
