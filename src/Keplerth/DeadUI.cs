using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    /// <summary>
    /// Death screen. A slider fills with real time since the screen started.
    /// </summary>
    public class DeadUI : MonoBehaviour
    {
        public Slider DT;

        // Start is called before the first frame update
        void Start()
        {
            DT.value = 0;
        }

        // Update is called once per frame
        void Update()
        {
            // The value rises by seconds elapsed and stops at the slider's maxValue.
            DT.value += Time.deltaTime;
        }
    }
}
