/*
 * Applies ResourceConfig's current font and bold setting to this object's Text at Start and again
 * on every OnFontChange event. It unsubscribes on destroy, so the static event stops calling
 * destroyed objects.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class CustomText : MonoBehaviour
    {
        // Start is called before the first frame update
        private void Start()
        {
            OnFontChange();
            ResourceConfig.OnFontChange += OnFontChange;
        }

        private void OnFontChange()
        {
            // Objects without a Text component are left untouched.
            if (gameObject.GetComponent<Text>() != null)
            {
                gameObject.GetComponent<Text>().font = ResourceConfig.CurFont;
                gameObject.GetComponent<Text>().fontStyle = ResourceConfig.GetIsBold() ? FontStyle.Bold : FontStyle.Normal;
            }
        }

        private void OnDestroy()
        {
            ResourceConfig.OnFontChange -= OnFontChange;
        }
    }
}
