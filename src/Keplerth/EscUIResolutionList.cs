using UnityEngine;

namespace Keplerth
{
    /// <summary>
    /// Lives on the dropdown's popup list, so its own lifetime marks the dropdown as open
    /// (Selected) or closed (Normal).
    /// </summary>
    public class EscUIResolutionList : MonoBehaviour
    {
        public UILanguageDropDown Obj;
        // Start is called before the first frame update
        void Start()
        {
            this.Obj.Selected();
        }

        // Update is called once per frame
        void Update()
        {

        }
        private void OnDestroy()
        {
            this.Obj.Normal();
        }
    }
}
