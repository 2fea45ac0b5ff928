/*
 * Sets the death screen message from the current language each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Keplerth;

namespace Quavora
{
    public class DeadUIanguage : MonoBehaviour 
    {
        public Text DeadText;

        private void OnEnable() 
        {
            DeadText.text = Config.GetLangText("UIStartGame30");
        }
        
    }
}
