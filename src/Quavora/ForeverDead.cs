/*
 * Shows the permanent-death screen with the days survived, and offers a button that stops
 * networking before returning to the main menu.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Keplerth;

namespace Quavora
{
    public class ForeverDead : MonoBehaviour
    {
        public Text DeadText01;
        public Text DeadText02;
        public Text Days;
        public Text BtnText;
        
        public void OnClickGoToMainScene() 
        {
            KNetworkManager.StopNetwork();
            EscUI.SaveToMain();
        }

        public void OnShow() 
        {
            gameObject.SetActive(true);
            DeadText01.text = Config.GetLangText("UIStartGame60");
            // Config.WorldTicks divided by 72000 and rounded up: 100000 ticks gives 1.39, which
            // shows as 2, with a space on each side.
            Days.text = " " + Mathf.CeilToInt(Config.WorldTicks / 72000f).ToString() + " ";
            DeadText02.text = Config.GetLangText("UIStartGame61");
            BtnText.text = Config.GetLangText("UIStartGame62");
            StartCoroutine(Reset());
        }

        IEnumerator Reset() 
        {
            // Waits for a physics step, then toggles the object so it and its children rerun their
            // enable handlers with the new texts.
            yield return new WaitForFixedUpdate();
            
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }
        
    }
}
