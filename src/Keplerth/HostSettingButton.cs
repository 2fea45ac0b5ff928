/*
 * Enlarges the object it is attached to by a factor of 1.2 while the pointer is over it, and
 * restores unit scale when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;
namespace Keplerth
{
    public class HostSettingButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public void OnPointerEnter(PointerEventData eventData)
        {
            transform.localScale = Vector3.one * 1.2f;
        }
        public void OnPointerExit(PointerEventData eventData)
        {
            transform.localScale = Vector3.one * 1f;
        }
    }

}
