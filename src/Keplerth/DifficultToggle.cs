/*
 * Applies the difficulty chosen by a toggle to either the character-creation screen or the map
 * creator, depending on IsChar, and shows the matching localized description there.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class DifficultToggle : MonoBehaviour
    {
        /// <summary>
        /// Difficulty level this toggle stands for; only 1, 2 and 3 are handled, and any other
        /// value leaves everything unchanged.
        /// </summary>
        public int index;

        public MapCreator MapCreatorScript;

        /// <summary>
        /// True writes the static StartUI_CreatChar.CharDifficult and the character screen text;
        /// false writes the MapCreator instance's Difficult field and its text.
        /// </summary>
        public bool IsChar = true;

        public StartUI_CreatChar CharCreatorScript;

        private void Start()
        {
        }

        private void Update()
        {
        }

        public void ToggleOnClick()
        {
            // Only a toggle turning on acts; when a toggle turns off, nothing is written, so the
            // last one switched on decides the value.
            if (base.transform.GetComponent<Toggle>().isOn)
            {
                switch (this.index)
                {
                case 1:
                    if (this.IsChar)
                    {
                        this.CharCreatorScript.DifficultInfo.text = Config.GetLangText("UIStartGame111");
                        StartUI_CreatChar.CharDifficult = this.index;
                    }
                    else
                    {
                        this.MapCreatorScript.DifficulyInfo.text = Config.GetLangText("UIStartGame114");
                        this.MapCreatorScript.Difficult = this.index;
                    }
                    break;
                case 2:
                    if (this.IsChar)
                    {
                        this.CharCreatorScript.DifficultInfo.text = Config.GetLangText("UIStartGame112");
                        StartUI_CreatChar.CharDifficult = this.index;
                    }
                    else
                    {
                        this.MapCreatorScript.DifficulyInfo.text = Config.GetLangText("UIStartGame115");
                        this.MapCreatorScript.Difficult = this.index;
                    }
                    break;
                case 3:
                    if (this.IsChar)
                    {
                        this.CharCreatorScript.DifficultInfo.text = Config.GetLangText("UIStartGame113");
                        StartUI_CreatChar.CharDifficult = this.index;
                    }
                    else
                    {
                        this.MapCreatorScript.DifficulyInfo.text = Config.GetLangText("UIStartGame116");
                        this.MapCreatorScript.Difficult = this.index;
                    }
                    break;
                }
            }
        }
    }
}
