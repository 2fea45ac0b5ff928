/*
 * Builds the minimap's key tip bar. OnEnable loads each hint's key icon from the current key
 * bindings, so a rebinding shows up on the next enable. SetKeyTipBarState asks the minimap UI for
 * its current state, hides every hint and then shows only the set for that state. Delete mode
 * shows cancel and confirm. Edit mode shows marker colour, rename, save, delete and cancel. Any
 * other state shows the browsing hints, which depend on whether a waypoint exists and whether the
 * sight is on. MiniMapSight calls SetKeyTipBarState whenever the sight changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class MiniMapTipBar : MonoBehaviour
    {
        public MiniMapUI    miniMapUI;

        /// <summary>
        /// Cached result of miniMapUI.GetTipBarState from the last refresh.
        /// </summary>
        private KeyTipBarState state;

        public GameObject   Zoom;
        public GameObject   SetWaypoint;
        public GameObject   RemoveWaypoint;
        public GameObject   AddMarker;
        public GameObject   MarkerSettings;
        public GameObject   CurrentLocation;
        public GameObject   Close;
        public GameObject   SelectMarkerColor;
        public GameObject   Rename;
        public GameObject   SaveChanges;
        public GameObject   DeleteMarker;
        public GameObject   Cancel;
        public GameObject   Confirm;

        public Image        ImgZoomIn;
        public Image        ImgZoomOut;
        public Image        ImgSetWaypoint;
        public Image        ImgRemoveWaypoint;
        public Image        ImgAddMarker;
        public Image        ImgMarkerSettings;
        public Image        ImgCurrentLocation;
        public Image        ImgSelectMarkerColorLeft;
        public Image        ImgSelectMarkerColorRight;
        public Image        ImgRename;
        public Image        ImgSaveChanges;
        public Image        ImgDeleteMarker;
        public Image        ImgConfirm;

        void OnEnable()
        {
            ImgZoomIn.sprite                = KeyBindings.LoadKeyIconSprite(KeyBindingType.MiniMapZoomIn, 0);
            ImgZoomOut.sprite               = KeyBindings.LoadKeyIconSprite(KeyBindingType.MiniMapZoomOut, 0);

            ImgSetWaypoint.sprite           = KeyBindings.LoadKeyIconSprite(KeyBindingType.MiniMapSetWaypoint, 0);
            // Set and remove waypoint load the same binding, as do marker settings, save changes
            // and confirm.
            ImgRemoveWaypoint.sprite        = KeyBindings.LoadKeyIconSprite(KeyBindingType.MiniMapSetWaypoint, 0);

            ImgAddMarker.sprite             = KeyBindings.LoadKeyIconSprite(KeyBindingType.MiniMapAddMarker, 0);
            ImgMarkerSettings.sprite        = KeyBindings.LoadKeyIconSprite(KeyBindingType.MiniMapConfirm, 0);

            ImgCurrentLocation.sprite       = KeyBindings.LoadKeyIconSprite(KeyBindingType.MiniMapCurrentLocation, 0);

            ImgSelectMarkerColorLeft.sprite = KeyBindings.LoadKeyIconSprite(KeyBindingType.MiniMapLeft, 0);
            ImgSelectMarkerColorRight.sprite= KeyBindings.LoadKeyIconSprite(KeyBindingType.MiniMapRight, 0);

            ImgRename.sprite                = KeyBindings.LoadKeyIconSprite(KeyBindingType.MiniMapRename, 0);
            ImgSaveChanges.sprite           = KeyBindings.LoadKeyIconSprite(KeyBindingType.MiniMapConfirm, 0);
            ImgDeleteMarker.sprite          = KeyBindings.LoadKeyIconSprite(KeyBindingType.MiniMapDeleteMarker, 0);

            ImgConfirm.sprite               = KeyBindings.LoadKeyIconSprite(KeyBindingType.MiniMapConfirm, 0);
        }

        public void SetKeyTipBarState()
        {
            state = miniMapUI.GetTipBarState();
            // Every hint is hidden first so that nothing from a previous state remains visible.
            Zoom.SetActive(false);
            SetWaypoint.SetActive(false);
            RemoveWaypoint.SetActive(false);
            AddMarker.SetActive(false);
            MarkerSettings.SetActive(false);
            CurrentLocation.SetActive(false);
            Close.SetActive(false);
            SelectMarkerColor.SetActive(false);
            Rename.SetActive(false);
            SaveChanges.SetActive(false);
            DeleteMarker.SetActive(false);
            Cancel.SetActive(false);
            Confirm.SetActive(false);
            if (state == KeyTipBarState.Delete)
            {
                Cancel.SetActive(true);
                Confirm.SetActive(true);
            }
            else if (state == KeyTipBarState.Edit)
            {
                SelectMarkerColor.SetActive(true);
                Rename.SetActive(true);
                SaveChanges.SetActive(true);
                DeleteMarker.SetActive(true);
                Cancel.SetActive(true);
            }
            else
            {
                Zoom.SetActive(true);
                // Only one of set or remove waypoint shows, and only one of add marker or marker
                // settings.
                SetWaypoint.SetActive(!miniMapUI.WaypointMark.activeSelf);
                RemoveWaypoint.SetActive(miniMapUI.WaypointMark.activeSelf);
                AddMarker.SetActive(!miniMapUI.sight.IsSightAt());
                MarkerSettings.SetActive(miniMapUI.sight.IsSightAt());
                CurrentLocation.SetActive(true);
                Close.SetActive(true);
            }
        }
    }
}
