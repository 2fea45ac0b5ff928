/*
 * Runs one pet row in the minimap list: it shows the live or dying state and swaps a placeholder
 * for a trash button on hover. Removal takes two steps. ClickRemove asks the minimap's black
 * overlay to enter pet delete mode for this row, and Remove performs the deletion.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Quavora;

namespace Keplerth
{
    public class MiniMapPetItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public Text             BleedingOut;

        public GameObject       Live;
        public GameObject       Dying;

        public MiniMapUI        miniMapUI;

        public MiniMapPetData   MiniMapPetData { get; set; }
        public MiniMapPetMark   miniMapPetMark;

        public GameObject Trash;
        public GameObject PlaceHolder;

        void OnEnable()
        {
            // Refreshed on every enable, so the localised label follows the current language.
            BleedingOut.text = "[" + Config.GetLangText("UIMiniMap19") + "]";
        }

        public void SetData(MiniMapPetData data)
        {
            MiniMapPetData = data;

            // Any non-zero BeDyingTime counts as dying, and the bleeding-out label is shown only
            // then.
            Live.SetActive(data.BeDyingTime == 0);
            Dying.SetActive(data.BeDyingTime != 0);
            BleedingOut.gameObject.SetActive(data.BeDyingTime != 0);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            Trash.SetActive(true);
            PlaceHolder.SetActive(false);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Trash.SetActive(false);
            PlaceHolder.SetActive(true);
        }

        void OnDisable()
        {
            OnPointerExit(null);
        }

        public void ClickRemove()
        {
            miniMapUI.miniMapBlack.SetPetDeleteMode(this);
        }

        public void Remove()
        {
            // Removes the pet from the manager by Id before destroying the map mark and this row.
            Config.MiniMapManagerScript.PetRemove(MiniMapPetData.Id);

            Destroy(miniMapPetMark.gameObject);
            Destroy(gameObject);
            // Unity's Destroy only takes effect at the end of the frame, so the page reset is
            // delayed slightly so that it no longer counts the destroyed row.
            miniMapUI.DelayResetPage(0.02f);
        }
    }
}
