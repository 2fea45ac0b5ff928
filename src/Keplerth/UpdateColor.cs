/*
 * Switches a UI Image between a default material and a per-instance copy of Material, either for a
 * timed animation or as a highlight.
 */
using UnityEngine;
using UnityEngine.UI;
//支援改变物体颜色

namespace Keplerth
{
    public class UpdateColor : MonoBehaviour
    {
        /// <summary>
        /// 亮度的倍数
        /// </summary>
        public float ColorScale;
        public float HighLightColorScale;

        public Material DefaultMaterial;
        public Material Material;
        public Material CurMaterial;
        /// <summary>
        /// 是否在转变层颜色过程中，
        /// </summary>
        public bool isChangeColor;
        public float ShowAniTime;
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {


        }

        /// <summary>
        /// mat改变（随着亮度改变）
        /// </summary>
        public void StartAni()
        {
            SetChangeColorMaterial();
            isChangeColor = true;
            // StopAni runs ShowAniTime seconds later; a highlight set before then is also undone
            // by that call.
            Invoke("StopAni", ShowAniTime);
        }

        private void SetChangeColorMaterial()
        {
            if (CurMaterial == null)
            {
                // The copy is made once and reused, so later colour changes stay on this
                // instance's material.
                CurMaterial = new Material(Material);
            }
            GetComponent<Image>().material = CurMaterial;
        }

        /// <summary>
        /// 计时结束后恢复默认材质
        /// </summary>
        public void StopAni()
        {
            SetDeaultMaterial();
            isChangeColor = false;
        }

        private void SetDeaultMaterial()
        {
            GetComponent<Image>().material = DefaultMaterial;
        }

        public void SetHighLight()
        {
            StopAni();
            SetChangeColorMaterial();
            // Scaling white scales alpha too: HighLightColorScale 1.5 gives (1.5, 1.5, 1.5, 1.5).
            GetComponent<Image>().material.color = HighLightColorScale * Color.white;
        }

        public void SetNormalColor()
        {
            SetDeaultMaterial();
            // This writes onto DefaultMaterial itself, not a copy.
            GetComponent<Image>().material.color = Color.white;
        }
    }
}
