/*
 * Full-screen image effect that passes every rendered frame through a material built from
 * curShader, with Rt bound to the shader's _TTT texture; it also runs in edit mode.
 */
using UnityEngine;

namespace Keplerth
{
    [ExecuteInEditMode]
    public class ScreenLightColor : MonoBehaviour
    {
        public Shader curShader;                // 获取当前渲染shader

        private Material curMaterial;           // 当前渲染的材质

        // 如果当前材质为空就用shader新建
        private Material material
        {
            // The material is created on first use and flagged HideAndDontSave, so it is neither
            // shown nor saved with the scene and must be destroyed by hand.
            get
            {
                if (curMaterial == null)
                {
                    // 用当前的Shader初始化shader材料，构造函数
                    curMaterial = new Material(curShader);
                    //hide属性为不保存在building或者scene中

                    curMaterial.hideFlags = HideFlags.HideAndDontSave;
                }
                return curMaterial;
            }
        }

        public Texture Rt;
        public static ScreenLightColor This;

        void Start()
        {
            // Publishes this as the static This; a missing or unsupported shader disables the
            // component, so OnRenderImage is then not called.
            This = this;
            //Shader类的isSupported方法，这个方法用于测试我们当前的shader是否支持显卡
            if (!curShader || !curShader.isSupported)
            {
                //禁用这个组件
                enabled = false;
            }    
        }

        /// <summary>
        /// 获取屏幕接口，（获取的某个摄像机渲染完成的图像画面），然后通过material材质渲染回屏幕
        /// </summary>
        /// <param name="sourceTexture">原屏幕图像画面</param>
        /// <param name="destTexture">要渲染到的屏幕</param>
        void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture)
        {
            material.SetTexture("_TTT", Rt);
            Graphics.Blit(sourceTexture, destTexture, material);
        }

        
        void Update()
        {
        }

        void OnDisable()
        {
            // 检测当前控制的物体是不是有mterial的shader,如果有把creatematerial销毁，
            //在updata中销毁会有问题，如果updata先执行就会报错了
            if (curMaterial)
            {
                // DestroyImmediate works in edit mode too; the getter rebuilds the material if the
                // component is enabled again.
                DestroyImmediate(curMaterial);
            }
        }
    }
}
