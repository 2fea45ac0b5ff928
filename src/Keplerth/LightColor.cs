/*
 * Ties this sprite's alpha to a darkness mask sprite that it looks up by scene path. Each fixed
 * step sets the alpha to 0.7 plus 0.3 times the mask's alpha, which keeps it between 0.7 and 1.0.
 * If the mask cannot be found, the component disables itself.
 */
using UnityEngine;

namespace Keplerth
{
    public class LightColor : MonoBehaviour
    {
        // Start is called before the first frame update
        SpriteRenderer colorSelf;
        SpriteRenderer DayColor;
        void Start()
        {
            FindDayColor();
            colorSelf = this.GetComponent<SpriteRenderer>();
        }

        /// <summary>
        /// Looks up the mask and the own renderer again if either reference has become null, then
        /// updates the alpha.
        /// </summary>
        void FixedUpdate()
        {
            //检查节点是否移动过
            if (DayColor == null)
            {
                FindDayColor();
            }
            if (colorSelf == null)
            {
                UnityEngine.Debug.Log("重设自身光照色彩节点");
                colorSelf = this.GetComponent<SpriteRenderer>();
            }
            {
                // Example: a mask alpha of 0.5 gives 0.7 + 0.15 = 0.85; the RGB values of the own
                // colour are left unchanged.
                float targetDayColorA = 0.7f + DayColor.color.a * 0.3f;
                Color tempColor = colorSelf.color;
                tempColor.a = targetDayColorA;
                colorSelf.color = tempColor;
            }

        }
        private void FindDayColor()
        {
            // The path must match the scene hierarchy exactly; on a miss an error is logged and
            // this component is disabled.
            GameObject dayColorSelf = GameObject.Find("Multiple Masks Sample/Darkness/black");
            if (dayColorSelf == null)
            {
                Debug.LogError("查找天色遮罩错误，未找到节点");
                this.enabled = false;
                return;
            }
            DayColor = dayColorSelf.GetComponent<SpriteRenderer>();

        }
    }
}
