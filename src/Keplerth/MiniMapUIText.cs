/*
 * Fills the mini map's fixed labels with localized strings, looking each one up by key through
 * Config.GetLangText. The lookup runs in OnEnable rather than once at start, so every time the map
 * is reopened the labels take whatever text the current language returns for their keys.
 */
using UnityEngine;

namespace Keplerth
{
    public class MiniMapUIText : MonoBehaviour
    {
        /// <summary>
        /// Every Text field here must be assigned in the Inspector, because OnEnable writes to all
        /// of them in order and an unassigned one throws and leaves the later labels unfilled.
        /// </summary>
        public UnityEngine.UI.Text Zoom;

        public UnityEngine.UI.Text SetWaypoint;
        public UnityEngine.UI.Text AddMarker;
        public UnityEngine.UI.Text CurrentLocation;
        public UnityEngine.UI.Text Close;

        public UnityEngine.UI.Text RespawnPoint;
        public UnityEngine.UI.Text MarkerSettings;
        public UnityEngine.UI.Text SelectMarkerColor;
        public UnityEngine.UI.Text Rename;
        public UnityEngine.UI.Text SaveChanges;
        public UnityEngine.UI.Text DeleteMarker;
        public UnityEngine.UI.Text Cancel;
        public UnityEngine.UI.Text Confirm;

        public UnityEngine.UI.Text WayPoint;
        public UnityEngine.UI.Text RemoveWayPoint;
        
        public UnityEngine.UI.Text MenuAddPointText;
        public UnityEngine.UI.Text MenuRemovePointText;
        public UnityEngine.UI.Text MenuAddWaypointText;
        public UnityEngine.UI.Text MenuRemoveWaypointText;
        
        private void OnEnable() {
            Zoom.text = Config.GetLangText("UIMiniMap1"); 
            SetWaypoint.text = Config.GetLangText("UIMiniMap2"); 
            AddMarker.text = Config.GetLangText("UIMiniMap3"); 
            CurrentLocation.text = Config.GetLangText("UIMiniMap4"); 
            Close.text = Config.GetLangText("UIMiniMap5"); 

            RespawnPoint.text = Config.GetLangText("UIMiniMap7"); 
            MarkerSettings.text = Config.GetLangText("UIMiniMap8"); 
            SelectMarkerColor.text = Config.GetLangText("UIMiniMap10"); 
            Rename.text = Config.GetLangText("UIMiniMap11"); 
            SaveChanges.text = Config.GetLangText("UIMiniMap12"); 
            DeleteMarker.text = Config.GetLangText("UIMiniMap13"); 
            Cancel.text = Config.GetLangText("UIMiniMap14"); 
            Confirm.text = Config.GetLangText("UIMiniMap16"); 

            WayPoint.text = Config.GetLangText("UIMiniMap17"); 
            RemoveWayPoint.text = Config.GetLangText("UIMiniMap18"); 
            
            // The four menu labels reuse the keys of the buttons they mirror: add point shares
            // "UIMiniMap3" with AddMarker, remove point shares "UIMiniMap13" with DeleteMarker,
            // add waypoint shares "UIMiniMap2" with SetWaypoint and remove waypoint shares
            // "UIMiniMap18" with RemoveWayPoint, so each pair shows the same text.
            MenuAddPointText.text = Config.GetLangText("UIMiniMap3"); 
            MenuRemovePointText.text = Config.GetLangText("UIMiniMap13"); 
            MenuAddWaypointText.text = Config.GetLangText("UIMiniMap2"); 
            MenuRemoveWaypointText.text = Config.GetLangText("UIMiniMap18"); 
        }
    }
}
