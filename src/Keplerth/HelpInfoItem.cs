/*
 * A help message entry in a scrolling list. SetData fills its text and picks one of two icons from
 * the help config. StartAni plays the entry's sound and color animation. Each frame, Update sets
 * the alpha of the text, icon and background: it fades the entry out after CloseContent, or dims
 * it when it scrolls outside the MinY to MaxY band. Dimming also blocks the hover highlight that
 * the pointer handlers add.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Keplerth
{
    public class HelpInfoItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public Text Text;
        public GameObject IconImg;
        public GameObject BackImg;
        public AudioSource Audio;
        public Image CloseImg;
        private int id;

        private float MinY = 30;
        private float MaxY = 355;

        private bool isCanHighLight = true;
        private void Update()
        {
            // Once closed and fully faded, Update does nothing. OpenContent clears both conditions
            // so the visibility branch runs again.
            if (!isActive && closeTime <= 0)
            {
                return;
            }

            Color color = BackImg.GetComponent<Image>().color;
            if (!isActive && closeTime > 0)
            {
                // closeTime starts at 2, so alpha goes linearly from 1 to 0 over two seconds. The
                // alpha is read before the decrement.
                color.a = closeTime / 2;
                closeTime -= Time.deltaTime;
            }
            else
            {
                // 420 is added to the entry's own y plus the content's y to place it within the
                // visible panel.
                float posY = gameObject.transform.localPosition.y + Config.HelpInfomationScript.Content.transform.localPosition.y + 420;//获取自身的LocalY + ContentY 得到在界面中的世界Y值。

                if (posY < MinY || posY > MaxY)
                {
                    if (posY < MinY)
                    {
                        // Alpha drops with distance outside the band. For example, posY 20 is 10
                        // below MinY and gives 1/(10/5) = 0.5, and posY 375 is 20 above MaxY and
                        // gives 0.25.
                        color.a = 1 / ((MinY - posY) / 5);
                    }
                    else
                    {
                        color.a = 1 / ((posY - MaxY) / 5);
                    }
                    isCanHighLight = false;
                }
                else
                {
                    color.a = 1;
                    isCanHighLight = true;
                }
            }

            Color color_text = Text.color;
            color_text.a = color.a;
            Text.color = color_text;

            IconImg.GetComponent<Image>().color = color;
            BackImg.GetComponent<Image>().color = color;
        }



        private bool isActive = true;
        private float closeTime = 2;
        public void CloseContent()
        {
            isActive = false;
            closeTime = 2;
        }
        public void OpenContent()
        {
            isActive = true;
            closeTime = 0;

        }
        public void SetData(int curId, bool isInit = false)
        {
            id = curId;
            string text = Config.GetLangText(DataBase.ConfigHelpInfos.getText(id));
            Text.text = text;

            int img = DataBase.ConfigHelpInfos.getTipsImage(id);
            string imgPath;
            if (img == 1)
            {
                imgPath = "GameUI/UI-ThinkingSystem-Mark-01-a";
            }
            else
            {
                imgPath = "Icon/ah-icon";
            }
            IconImg.GetComponent<Image>().sprite = CustomResources.Load<Sprite>(imgPath);
        }
        public void SetContent(string content)
        {
            Text.text = content;
        }
        public void StartAni()
        {

            //提示音效
            string sound = DataBase.ConfigHelpInfos.getSound(id);
            // Only a sound string longer than one character is loaded and played. Shorter values
            // mean no sound.
            if (sound.Length > 1)
            {
                Audio.clip = (AudioClip)CustomResources.Load(sound, typeof(AudioClip));
                SoundsPublic.PlaySound(Audio, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume, false);
            }
            BackImg.GetComponent<UpdateColor>().StartAni();
        }


        public void OnCloseInfo()
        {
            Destroy(this.gameObject);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // The close image and the highlight appear only while the entry is inside the visible
            // band.
            if (isCanHighLight)
            {
                CloseImg.enabled = true;
                BackImg.GetComponent<UpdateColor>().SetHighLight();
            }
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            CloseImg.enabled = false;
            BackImg.GetComponent<UpdateColor>().SetNormalColor();
        }
    }

}
