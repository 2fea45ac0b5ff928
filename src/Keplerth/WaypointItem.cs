/*
 * A waypoint list row that shows its trash button in place of the placeholder while hovered.
 * Disabling the row restores the placeholder.
 */
using UnityEngine;
using UnityEngine.EventSystems;
namespace Keplerth
{
    public class WaypointItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public GameObject Trash;    
        public GameObject PlaceHolder;    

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
        private void OnDisable()
        {
            OnPointerExit(null);
        }
    }
}
