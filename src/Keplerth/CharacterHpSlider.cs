/*
 * Controls how an HP bar looks. InitHpSlider picks the frame, background and fill sprites and the
 * bar size from HpType, then shows or hides the bar. FixedUpdate applies ShowType: 0 keeps the bar
 * hidden, 1 fades it out, and 2 holds HpAlpha at 1.
 */
using Keplerth;
using UnityEngine;
using UnityEngine.UI;


namespace Keplerth
{
    public class CharacterHpSlider : MonoBehaviour
    {
        public int HpType;
        public int ShowType;
        public Image FrameImage;
        public Image BackgroundImage;
        public Image FillImage;
        public Sprite[] FrameImageList;
        public Sprite[] BackgroundImageList;
        public Sprite[] FillImageList;
        private Color ShowColor = new Color(1, 1, 1, 1);
        private Color AlphaColor = new Color(1, 1, 1, 0);
        public float HpAlpha = 0;

        void FixedUpdate()
        {
            if (ShowType == 0)
            {
                HiddenHpSlider();
            }
            else if (ShowType == 1)
            {
                // Fading lowers alpha by 0.01 per fixed step, so starting from 1 it reaches 0
                // after 100 steps, about 2 seconds at a 0.02 s step, and it is held at 0.
                if (HpAlpha > 0)
                {
                    HpAlpha = HpAlpha - 0.01f;
                }
                else
                {
                    HpAlpha = 0;
                }
                UpDateHpSliderByAlpha();
            }
            else if (ShowType == 2)
            {
                // This only sets HpAlpha; the colors stay as set earlier, e.g. by ShowHpSlider in
                // InitHpSlider.
                HpAlpha = 1;
            }
        }

        public void InitHpSlider()
        {
            FrameImage.sprite = FrameImageList[HpType];
            BackgroundImage.sprite = BackgroundImageList[HpType];
            FillImage.sprite = FillImageList[HpType];
            // HpType also indexes all three sprite arrays; type 2 gets a bar 128 wide, all others
            // 52.
            if (HpType == 2)
            {
                gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(128, 8);
            }
            else
            {
                gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(52, 8);
            }
            if (ShowType == 2)
            {
                ShowHpSlider();
            }
            else
            {
                HiddenHpSlider();
            }
        }
        public void UpDateHpSliderByAlpha()
        {
            Color Cl = new Color(1, 1, 1, HpAlpha);
            FrameImage.color = Cl;
            BackgroundImage.color = Cl;
            FillImage.color = Cl;
        }
        public void HiddenHpSlider()
        {
            HpAlpha = 0;
            //隐藏血条
            FrameImage.color = AlphaColor;
            BackgroundImage.color = AlphaColor;
            FillImage.color = AlphaColor;
        }

        public void ShowHpSlider()
        {
            HpAlpha = 1;
            FrameImage.color = ShowColor;
            BackgroundImage.color = ShowColor;
            FillImage.color = ShowColor;
        }
    }
}
