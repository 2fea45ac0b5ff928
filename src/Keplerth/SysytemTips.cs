/*
 * Shows a one-line localized notice. ShowTips looks up the text by key, forces the layout to
 * resize for it, reveals the node, restarts the show animation from its beginning and plays a
 * warning sound. Awake publishes the instance in Script.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Keplerth
{
    public class SysytemTips : MonoBehaviour
    {
        public static SysytemTips Script;

        public GameObject TipsNode;
        void Awake()
        {
            Script = this;
        }
        public RectTransform LayoutGroup;
        public Text TipsText;
        public Animator TipsAnimator;


        public void ShowTips(string lang)
        {
            TipsText.text = Config.GetLangText(lang);
            LayoutRebuilder.ForceRebuildLayoutImmediate(LayoutGroup);
            TipsNode.SetActive(true);
            TipsAnimator.Play("ShowTips", 0, 0);
            SoundsPublic.PlaySound(Config.SoundsPublicScript.SceneTopWarningSound, gameObject.transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume, false, false);

        }

    }

}
