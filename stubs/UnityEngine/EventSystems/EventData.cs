// Stand-in for the Unity engine's BaseEventData and PointerEventData: what a pointer event carries.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        protected readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            m_EventSystem = eventSystem;
        }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        /// <summary>Mouse pointers use PointerInputModule.kMouseLeftId (-1), kMouseRightId (-2), -3 for middle.</summary>
        public int pointerId { get; set; }
        public InputButton button { get; set; }
        /// <summary>Screen position of the pointer, in pixels.</summary>
        public Vector2 position { get; set; }
        /// <summary>The objects under the pointer that received an enter event.</summary>
        public List<GameObject> hovered = new List<GameObject>();

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            pointerId = -1;
        }
    }
}
