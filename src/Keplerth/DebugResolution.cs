using UnityEngine;

namespace Keplerth
{
    public class DeBugResolution : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void Quanping()
        {
            // Switches to full screen at 1920x1080.
            Screen.SetResolution(1920, 1080, true);
        }
        public void Chuangkou()
        {
            // Switches to an 800x600 window.
            Screen.SetResolution(800, 600, false);
        }
    }
}
