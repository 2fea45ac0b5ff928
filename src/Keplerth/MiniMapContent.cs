/*
 * Handles clicks on the minimap content. A pointer id of -2 (right button in Unity's event system)
 * shows the map menu and any other id hides it. Left clicks (-1) that come within Interval seconds
 * of the stored click go to MiniMapUI.DoubleClick, and OnValueChanged clears the stored click
 * time.
 */
using UnityEngine;
using UnityEngine.EventSystems;
namespace Keplerth
{
    public class MiniMapContent : MonoBehaviour,IPointerClickHandler
    {
        float Interval = 0.5f;
        private float firstClicked;
        private float secondClicked;

        public MiniMapUI miniMapUI;
        public void OnPointerClick(PointerEventData eventData)
        {
            if(eventData.pointerId == -2)
            {
                miniMapUI.miniMapMenu.Show();
            }else
            {
                miniMapUI.miniMapMenu.Hide();
            }
            if (eventData.pointerId != -1){
                return;
            }
            secondClicked = Time.realtimeSinceStartup;
            if (secondClicked - firstClicked < Interval)
            {
                // firstClicked is not updated here, so a third click still within Interval of the
                // first one also counts as a double click.
                miniMapUI.DoubleClick(eventData);
                return;
            }
            firstClicked = secondClicked;
        }
        public void OnValueChanged(Vector2 v2)
        {
            firstClicked = 0;

        }
    }
}
