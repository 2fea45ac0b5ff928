using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class GuideStart : MonoBehaviour
    {
        public  string textvalue = "Hello, welcome to your new home. We have arrived at Meco Colony built by our company on a planet called Keplerth. You have just spent a 273 years in suspended animation, system is now about to examine your body. Please just breathe and  ▓ relax, thi ▓ay  take ☻ □";//展示文字
        public Text text;
        private int count=0;//记录输出位数
        // Start is called before the first frame update
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }
        public void ChangeText()
        {
            // Each call shows one more character. The first call shows an empty string, and Min
            // stops at the full text while count keeps growing.
            text.text = textvalue.Substring(0, Mathf.Min(count++, textvalue.Length)); 
        }
    }
}
