/*
 * A Button that, after the base hover handling, calls the optional OnEnter and OnExit delegates.
 * Callers can attach hover behavior without adding a separate handler component.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Keplerth
{
    public class CustomButton : Button
    {
        public delegate void IPointer(PointerEventData eventData);
        public IPointer OnEnter;
        public IPointer OnExit;

        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            if (OnEnter != null) OnEnter(eventData);
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            if (OnExit != null) OnExit(eventData);
        }
    }
}
