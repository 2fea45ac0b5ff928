/*
 * Sets the panel's title label to its localized text from Config each time the component is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class BigBagUI : MonoBehaviour
    {
        public Text Title;

        void OnEnable()
        {
            Title.text = Config.GetLangText("UIStartGame29");
        }
    }
}
