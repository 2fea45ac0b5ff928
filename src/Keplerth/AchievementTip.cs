/*
 * Pops up an unlock notice for an achievement, then flies a copy of its icon to the achievement
 * button. NeedTips shows the notice at once, or queues the id while this tip, a world clue tip or
 * an item broken tip is showing. Update takes queued ids one at a time once all of them are
 * hidden. MoveToTarget starts the flight, Update moves MoveIcon along a quadratic Bézier curve
 * toward Target each frame, and Refresh stops the flight and plays the button's refresh effect.
 * EndShowUI clears the static IsShow flag that holds back the queue.
 */
using DataBase;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth {
    public class AchievementTip : MonoBehaviour {
        public List<int> CacheItemList = new List<int>();
        public static bool IsShow = false;

        public SpriteRenderer Icon;
        public SpriteRenderer MoveIcon;
        public Text Context;
        public Text Title;
        public GameObject Target;  //指定到的物体
        private AchievementButton TargetButton;

        public static AchievementTip instance;

        bool isMoving;
        float moveTime;
        /// 贝塞尔距离参数
        private Vector3 Bezier1;//起点
        private Vector3 Bezier2;//中点
        private Vector3 Bezier3;//终点

        void Awake() {
            this.TargetButton = this.Target.GetComponent<AchievementButton>();
            instance = this;
        }

        // Update is called once per frame
        void Update() {
            if(WorldClueTip.IsShow || ItemBrokenTips.IsShow) {
                return;
            } else {
                // At most one queued id is shown per frame, and only after EndShowUI has cleared
                // IsShow.
                if(CacheItemList.Count > 0 && CacheItemList[0] != 0 && !IsShow) {
                    int id = CacheItemList[0];
                    ShowUI(id);
                    CacheItemList.RemoveAt(0);    //从数据结构中移除该数据
                }

                if(IsShow && isMoving) {
                    Bezier1 = this.Icon.transform.position;
                    // The end point sits 0.2 units left of and below the button's position.
                    Bezier3 = Target.transform.position + new Vector3(-0.2f, -0.2f, 0);
                    // The control point lies on the horizontal line through the start, three
                    // quarters of the way toward the end's x; for example, start x 0 and end x 8
                    // give x 6 at the start's height.
                    Bezier2 = Bezier1 + (Bezier3 - Bezier1).x / 4f * 3f * Vector3.right;
                    // Dividing by 0.875 makes the curve parameter reach 1 after 0.875 seconds of
                    // movement.
                    MoveIcon.transform.position = Bezier.BezierCurve(Bezier1, Bezier2, Bezier3, moveTime / 0.875f);
                    moveTime += Time.deltaTime;
                }
            }
        }

        public void NeedTips(int id) {
            if(IsShow || WorldClueTip.IsShow || ItemBrokenTips.IsShow) {
                CacheItemList.Add(id);
            } else {
                ShowUI(id);
            }
        }

        private void ShowUI(int id) {
            Sprite sprite = CustomResources.Load<Sprite>(ConfigAchievement.getImage(id));
            this.Icon.sprite = sprite;
            this.MoveIcon.sprite = sprite;
            this.Title.text = Config.GetLangText("UIStartGame85");
            this.Context.text = Config.GetLangText(ConfigAchievement.getName(id));
            this.transform.GetComponent<Animator>().SetTrigger("Show");
            SoundsPublic.PlaySound(Config.SoundsPublicScript.UnlockAchievementSound,
                this.transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);
            IsShow = true;
        }
        public void EndShowUI() {
            IsShow = false;
        }
        public void MoveToTarget() {
            isMoving = true;
            moveTime = 0;
            this.MoveIcon.transform.position = this.Icon.transform.position;
        }

        public void Refresh() {
            isMoving = false;
            TargetButton.PlayRefresh();
        }
    }
}
