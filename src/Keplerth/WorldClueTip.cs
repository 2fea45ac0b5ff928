/*
 * Shows a world clue popup for an id and flies its icon toward an achievement button. NeedTips
 * shows a clue at once, or queues its id while this tip, AchievementTip or ItemBrokenTips is
 * visible. Update then shows queued ids one per frame, oldest first, once all three are hidden.
 * ShowUI sets the sprites and text, fires the Animator "Show" trigger and sets IsShow until
 * EndShowUI clears it. MoveToTarget starts the icon flight, which Update animates until Refresh
 * stops it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class WorldClueTip : MonoBehaviour
    {
        public static bool IsShow = false;
        public SpriteRenderer Icon;
        public SpriteRenderer MoveIcon;
        public Text Context;
        public GameObject Target;
        AchievementButton TargetButton;

        public static WorldClueTip instance;

        void Awake()
        {
            // Target must carry an AchievementButton, because Refresh calls it without a null
            // check.
            TargetButton = Target.GetComponent<AchievementButton>();
            instance = this;
        }

        bool isMoving;
        float moveTime;
        Vector3 Bezier1;
        Vector3 Bezier2;
        Vector3 Bezier3;

        void Update()
        {
            if (AchievementTip.IsShow)
                return;

            if (ItemBrokenTips.IsShow)
                return;

            if (CacheItemList.Count > 0 && CacheItemList[0] != 0 && IsShow==false)
            {
                int itemKv = CacheItemList[0];
                ShowUI(itemKv);
                CacheItemList.RemoveAt(0);
            }
 
            if (IsShow && isMoving)
            {
                Bezier1 = Icon.transform.position;
                // The curve is rebuilt every frame, so the flight follows the current Icon and
                // Target positions, ending 0.2 units left of and below Target.
                Bezier3 = Target.transform.position + new Vector3(-0.2f, -0.2f, 0);
                // The control point keeps the start's y and z but sits three quarters of the way
                // across in x; from x 0 to x 4 it lands at x 3.
                Bezier2 = Bezier1 + (Bezier3 - Bezier1).x / 4 * 3 * Vector3.right;
                // The curve parameter reaches 1 after 0.875 seconds of moveTime.
                MoveIcon.transform.position = Bezier.BezierCurve(Bezier1, Bezier2, Bezier3, (float)moveTime / 0.875f);
                moveTime += Time.deltaTime;
            }
        }

        public List<int> CacheItemList = new List<int>();
        public void NeedTips(int id)
        {
            if (IsShow || AchievementTip.IsShow || ItemBrokenTips.IsShow)
            {
                CacheItemList.Add(id);
                return;
            }
            ShowUI(id);
        }

        private void ShowUI(int id)
        {
            Sprite sprite = CustomResources.Load<Sprite>(DataBase.ConfigWorldClue.getIcon(id));
            Icon.sprite = sprite;
            MoveIcon.sprite = sprite;
            // Id 13000 gets its own text; every other id shares one line.
            if (id == 13000)
            {
                Context.text = Config.GetLangText("UIStartGame83");
            }
            else
            {
                Context.text = Config.GetLangText("UIStartGame84");
            }
            transform.GetComponent<Animator>().SetTrigger("Show");
            SoundsPublic.PlaySound(Config.SoundsPublicScript.UnlockAchievementSound, base.transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);
            IsShow = true;
        }

        public void EndShowUI()
        {
            IsShow = false;
        }
        public void MoveToTarget()
        {
            isMoving = true;
            moveTime = 0;
            MoveIcon.transform.position = Icon.transform.position;
        }
        public void Refresh()
        {
            isMoving = false;
            TargetButton.PlayRefresh();
        }
    }
}
