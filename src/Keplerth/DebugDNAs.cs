/*
 * On Start, fills ItemsPanel with one DebugClickDNA toggle per ConfigCards entry, each bound to
 * that card's EquipBuffId. A click on the DNA button shows or hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DataBase;
namespace Keplerth
{
    public class DebugDNAs : MonoBehaviour
    {

        public GameObject ItemObj;
        public GameObject ItemsPanel;
        // Start is called before the first frame update
        void Start()
        {
            Init();
        }

        public void OnClickDNAs()
        {
            ItemsPanel.SetActive(!ItemsPanel.activeSelf);
        }

        public void Init()
        {
            foreach (var item in ConfigCards.Table)
            {
                GameObject g = Instantiate(ItemObj);
                // Gray matches the toggle's starting not-added state.
                g.GetComponent<DebugClickDNA>().BgImg.color = Color.gray;
                g.GetComponent<DebugClickDNA>().Name.text = Config.GetLangText(item.Value.Name);
                g.GetComponent<DebugClickDNA>().BuffId = item.Value.EquipBuffId;
                g.transform.SetParent(ItemsPanel.transform);
                // SetParent keeps world scale by default, so local scale is reset to one to cancel
                // the parent's scaling.
                g.transform.localScale = Vector3.one;
            }
        }
    }
}
