/*
 * Shows a one-at-a-time icon animation for items. The static IsShow flag is set by ShowUI and
 * cleared by EndShowUI. NeedTips shows an id at once when nothing else is playing, and otherwise
 * queues it. Update takes queued ids in order, waiting while achievement or world-clue tips are
 * showing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Keplerth
{
    /// <summary>
    /// 道具摧毁并获得价值道具时的提示
    /// </summary>
    public class ItemBrokenTips : MonoBehaviour
    {
        public List<int> CacheItemList = new List<int>();

        //表示提示动画已经在播放，在播放时不播下一个动画
        public static bool IsShow;
        public Image Icon;

        private void Update()
        {
            //成就动画播放完之前不会开始下一个动画
            if (AchievementTip.IsShow || WorldClueTip.IsShow)
            {
                return;
            }

            // A 0 at the head of the queue is neither shown nor removed, so ids behind it wait.
            if (CacheItemList.Count > 0 && CacheItemList[0] != 0)
            {
                if (!IsShow)
                {
                    int item = CacheItemList[0];
                    ShowUI(item);

                    CacheItemList.RemoveAt(0);
                }
            }
        }

        public void NeedTips(int id)
        {
            if (IsShow || AchievementTip.IsShow || WorldClueTip.IsShow)
            {
                CacheItemList.Add(id);
            }
            else
            {
                ShowUI(id);
            }
        }
        public void ShowUI(int id)
        {
            Sprite iconSprite = CustomResources.Load<Sprite>(DataBase.ConfigItem.getDropTexture(id));
            Icon.sprite = iconSprite;

            transform.GetComponent<Animator>().SetTrigger("ItemBroken");
            IsShow = true;

            SoundsPublic.PlaySound(Config.SoundsPublicScript.ItemBrokenSound, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume, false);
        }
        /// <summary>
        /// Until this is called, IsShow stays true and no queued id is shown.
        /// </summary>
        public void EndShowUI()
        {
            IsShow = false;
        }
    }

}
