/*
 * Fades and hides one chat slot by the world ticks elapsed since ReciveTime, unless NeedHidden is
 * false, which holds it fully opaque. JudgeNeedHide runs on every physics step while the slot is
 * active, and Message also calls it after each refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using Keplerth;

namespace Quavora
{
    public class SingleMessage : MonoBehaviour
    {
        public Text CharName;
        public Text MessageText;
        public GameObject Symbol;
        public long ReciveTime;
        public bool NeedHidden = true;

        void FixedUpdate()
        {
            if (transform.gameObject.activeSelf)
            {
                JudgeNeedHide();
            }
        }

        public void JudgeNeedHide()
        {
            if (!NeedHidden)
            {
                Color nameTextColor = CharName.color;
                nameTextColor.a = 1;
                CharName.color = nameTextColor;

                Color messageTextColor = MessageText.color;
                messageTextColor.a = 1;
                MessageText.color = messageTextColor;

                Color symbolColor = Symbol.GetComponent<Text>().color;
                symbolColor.a = 1;
                Symbol.GetComponent<Text>().color = symbolColor;
            }
            else
            {
                // Once more than 500 ticks have passed, the slot is deactivated and stays hidden
                // until Message activates it again.
                if (Config.WorldTicks - ReciveTime > 500)
                {
                    transform.gameObject.SetActive(false);
                }

                if (transform.gameObject.activeSelf)
                {
                    // Alpha stays 1 for the first 400 ticks and falls linearly to 0 by 500; at 450
                    // ticks it is 1 - 50/100 = 0.5. The long difference is converted to float, so
                    // the division does not truncate.
                    float currentNum = 1 - Mathf.Max(0, Config.WorldTicks - ReciveTime - 400) / 100;

                    Color nameTextColor = CharName.color;
                    nameTextColor.a = currentNum;
                    CharName.color = nameTextColor; 

                    Color messageTextColor = MessageText.color;
                    messageTextColor.a = currentNum;
                    MessageText.color = messageTextColor;

                    Color symbolColor = Symbol.GetComponent<Text>().color;
                    symbolColor.a = currentNum;
                    Symbol.GetComponent<Text>().color = symbolColor;
                }
            }
        }

    }
}
