/*
 * Shows a loading overlay and then fades it out, keeping Config.IsInFakeLoading set while it is
 * visible. Awake shows it at scene start and schedules CloseLoading after 2 seconds;
 * StartFakeLoading shows it again with a given duration and text. CloseLoading fades every Graphic
 * child over 0.5 seconds and, 0.6 seconds later, SetBgUnactive hides the object and clears the
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class FakeLoading : MonoBehaviour
    {
        public Text loadingText;

        private void Start()
        {
            base.transform.gameObject.SetActive(true);
        }
        private void Awake()
        {
            this.transform.gameObject.SetActive(true);
            Config.IsInFakeLoading = true;
            // Invoke finds the method by its name string, so renaming CloseLoading or
            // SetBgUnactive would silently break the timing.
            this.Invoke("CloseLoading", 2f);
        }
        private void CloseLoading()
        {
            this.Invoke("SetBgUnactive", 0.6f);
            foreach (Component item in base.transform.gameObject.GetComponentsInChildren<Component>())
            {
                if ((item as Graphic) != null)
                {
                    (item as Graphic).CrossFadeAlpha(0, 0.5f, true);
                }
            }
            Config.MiniMapManagerScript.UpdateMiniMap();
        }
        private void SetBgUnactive()
        {
            base.transform.gameObject.SetActive(false);
            Config.IsInFakeLoading = false;
        }
        /// <summary>
        /// 用于Loading的间隔时间
        /// </summary>
        /// <param name="time">默认运行一秒</param>
        public void StartFakeLoading(float time = 1.0f, string text = "Loading...")
        {
            this.transform.gameObject.SetActive(true);//置灰界面
            foreach (Component item in base.transform.gameObject.GetComponentsInChildren<Component>())
            {
                //将所有图片置灰
                if ((item as Graphic) != null)
                {
                    (item as Graphic).CrossFadeAlpha(0, 0, true);
                    (item as Graphic).CrossFadeAlpha(1, 0.3f, true);
                }
            }
            this.loadingText.text = text;
            Config.IsInFakeLoading = true;
            this.Invoke("CloseLoading", time);
        }
    }
}
