/*
 * Shows the character property tooltip through the linked SelectItem while the pointer is over
 * this object's collider, and hides the shared short-info panel when the pointer leaves.
 */
using UnityEngine;

namespace Keplerth
{
    public class CharPropertyList : MonoBehaviour
    {
        public SelectItem SelectItemScript;

        private void Start()
        {
        }

        private void Update()
        {
        }

        private void OnMouseOver()
        {
            this.SelectItemScript.CharPropetryShowInfo();
        }

        private void OnMouseExit()
        {
            Config.GlobalDataMgr.itemShortInfo.SetActive(false);
        }
    }
}
