/*
 * Keeps an on-screen marker pinned to the screen edge in the direction of a world position, and
 * hides it when the player is close to that position. GpsMarks fills Info through SetMarkInfo.
 * After that, Update calls SetPos every frame while the object is active, so the marker follows
 * the player's movement without further calls.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class GpsMarkItem : MonoBehaviour
    {
        public GameObject Btn;
        public Image MarkImg;
        /// <summary>
        /// Info must be set before the first active Update, because SetPos reads Info.Pos.
        /// </summary>
        public MarkInfo Info;
        public Text Time;
        public int ShowSces = 600;

        void Start()
        {
        }

        void Update()
        {
            if (this.gameObject.activeSelf == false)
                return;
            SetPos();
        }
        public void SetMarkInfo(MarkInfo markInfo)
        {
            Info = markInfo;
            MarkImg.sprite = markInfo.Img;
        }

        public void UpdateTime(int leftSecs)
        {
            // The text shows whole minutes and the remaining seconds, without padding: 125 seconds
            // gives "2:5".
            Time.gameObject.SetActive(gameObject.activeSelf);
            Time.text = (leftSecs / 60).ToString() + ":" + (leftSecs % 60).ToString();
        }

        void SetPos()
        {
            // The vector points from the mark to the player, so the mark lies in the opposite
            // direction, and the edge coordinates below are negated for that reason.
            Vector3 toObjVec = (Config.PlayerObj.transform.position - Info.Pos);
            float off = 10;
            // Inside a box of 10 by 7 world units around the mark, the marker and its button are
            // hidden instead of placed.
            if(Mathf.Abs(toObjVec.x) < off && Mathf.Abs(toObjVec.y)<7)
            {
                MarkImg.gameObject.SetActive(false);
                Btn.SetActive(false);
                return;
            }
            MarkImg.gameObject.SetActive(true);
            Btn.SetActive(true);
            Vector3 newVec = Vector3.Normalize(toObjVec);
            // The direction's slope is compared with the screen aspect ratio to choose the edge
            // that a ray from the centre leaves through: when width/height exceeds |x/y| it leaves
            // through the top or bottom, otherwise through a side. Example on 1920x1080 with
            // direction (0.6, 0.8): 1.78 > 0.75, so kk = 1080/1.6 = 675, setXX = -405, setYY =
            // -540 and the rotation is 0.
            float newk = Mathf.Abs(newVec.x / newVec.y);
            float height = Screen.height;
            float width = Screen.width;
            float kkk = width / height;
            float setXX = 0;
            float setYY = 0;
            int setRotto = 0;
            // Screen pixel offsets are divided by this factor to turn them into local units of the
            // marker's parent.
            float scale = Config.UiScale * (height / 1080) / 100;
            if (kkk > newk)
            {
                if (Mathf.Abs(newVec.y) == 0)
                {
                    // Returning here leaves the marker where the previous frame put it.
                    return;
                }
                float kk = height / (2 * Mathf.Abs(newVec.y));
                setXX = -newVec.x * kk;
                setYY = height / 2;
                if (newVec.y > 0)
                {
                    setYY = -setYY;
                    setRotto = 0;
                }
                else
                    setRotto = 180;
            }
            else
            {
                if (Mathf.Abs(newVec.x) == 0)
                {
                    return;
                }
                float kk = width / (2 * Mathf.Abs(newVec.x));
                setXX = width / 2;
                setYY = -newVec.y * kk;
                if (newVec.x > 0)
                {
                    setXX = -setXX;
                    setRotto = 270;
                }
                else
                    setRotto = 90;
            }
            transform.localScale = new Vector3(Screen.height / (float)1080, Screen.height / (float)1080, 0);
            transform.localRotation = Quaternion.Euler(0, 0, setRotto);
            // The image is counter-rotated so it stays upright while the whole marker turns toward
            // its edge.
            MarkImg.transform.localRotation = Quaternion.Euler(0, 0, -setRotto);
            transform.localPosition = new Vector3(setXX/scale, setYY/scale, 0);
        }
    }
}
