/*
 * Loading screen that runs two coroutines: one cycles a dot animation once a second, and the other
 * loads the scene named in Config.LoadName asynchronously. For TestGame and GameScene, it holds
 * activation and advances the progress bar one percent per frame up to the real load progress. It
 * then steps by two up to about 95 percent before letting the scene activate. Any other scene
 * loads without the bar being driven.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Keplerth
{
    public class LoadingUI : MonoBehaviour
    {
        public GameObject LoadingText;
        public GameObject LoadingBar;

        public Texture2D[] animations;

        private AsyncOperation async;

        private void Start()
        {
            base.StartCoroutine(TextChange());
            base.StartCoroutine(loadScene());
        }

        private void Update()
        {
        }

        /// <summary>
        /// Each run waits one second and advances "." to ".." to "..." and back to "." (any other
        /// text becomes "."). It then starts a fresh copy of itself, so the cycle lasts until this
        /// object is disabled or destroyed.
        /// </summary>
        public IEnumerator TextChange()
        {
            yield return new WaitForSeconds(1f);
            if (LoadingText.GetComponent<Text>().text == ".")
            {
                LoadingText.GetComponent<Text>().text = "..";

            }
            else if (LoadingText.GetComponent<Text>().text == "..")
            {
                LoadingText.GetComponent<Text>().text = "...";

            }
            else
            {
                LoadingText.GetComponent<Text>().text = ".";

            }
            base.StartCoroutine(TextChange());
            yield break;
        }

        private IEnumerator loadScene()
        {
            this.async = SceneManager.LoadSceneAsync(Config.LoadName);
            if (Config.LoadName == "TestGame" || Config.LoadName == "GameScene")
            {
                int displayProgress = 0;
                int toProgress = 0;
                ///防止自动跳转下一场景
                this.async.allowSceneActivation = false;
                ///如果加载进度小于0.9继续计算场景加载进度
                while (this.async.progress < 0.9f)
                {
                    //因为progress最大到0.9所以要进行一次计算
                    toProgress = (int)(this.async.progress * 100);
                    // The displayed value catches up with the real progress by one step per frame,
                    // so the bar moves smoothly even when progress jumps; for example, progress
                    // 0.42 gives a target of 42.
                    while (displayProgress < toProgress)
                    {
                        ///自动累加计算进度
                        displayProgress++;
                        ///设置进度
                        SetLoadingPercentage(displayProgress);
                        yield return new WaitForEndOfFrame();
                    }
                    yield return null;
                }
                ///如果加载进度大于等于0.9
                toProgress = 95;
                // The first loop leaves the value at 89 at most, and steps of two can overshoot 95
                // by one. For example, 89 climbs 91, 93, 95, while 88 ends at 96.
                while (displayProgress < toProgress)
                {
                    ///每次累加2
                    displayProgress += 2;
                    SetLoadingPercentage(displayProgress);
                    yield return new WaitForEndOfFrame();
                }
                this.async.allowSceneActivation = true;
            }
            else
            {
                yield return this.async;
            }
            yield break;
        }

        private void SetLoadingPercentage(int displayProgress)
        {
            LoadingBar.GetComponent<Slider>().value = displayProgress / 100f;
        }
    }
}
