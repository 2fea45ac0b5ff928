/*
 * Placement marker that stores its cell, world-centre position and placement id. MiniMapGps
 * creates and moves it, but the marker controls its own life. It dies when the floor changes and,
 * every 51 frames, checks that it is within SmallRadius of the player and that the manager still
 * has the same placement at its cell. OnDestroy removes its dictionary entry.
 */
using UnityEngine;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
    public class MiniMapGpsPlacement : MonoBehaviour
    {
        
        public Image Icon;
        public float PosX;
        public float PosY;
        public int PlacementX;
        public int PlacementY;
        public int Floor;
        public int PlacementId;
        public MiniMapGps UI;
        int UpdateTick;
        internal void SetPlacementData(MiniMapPlacementData data)
        {
            PlacementX = data.PlacementX;
            PlacementY = data.PlacementY;
            // Same cell-to-world conversion as MiniMapGps.UpdatePlacement: half-unit cells with
            // +0.25 for the centre, e.g. cell 4 maps to 2.25.
            PosX = (float)data.PlacementX / 2 + 0.25f;
            PosY = (float)data.PlacementY / 2 + 0.25f;
            Floor = data.Floor;
            PlacementId = data.PlacementId;
            Icon.sprite = CustomResources.Load<Sprite>(DataBase.ConfigPlacement.getMiniMapIcon(PlacementId) + "a");
        }
        public void SetPlacementIcon(int _PlacementId)
        {
            PlacementId = _PlacementId;
            Icon.sprite = CustomResources.Load<Sprite>(DataBase.ConfigPlacement.getMiniMapIcon(PlacementId) + "a");
        }
        private void OnDestroy()
        {
            UI.RemovePlacement(Floor, PlacementX, PlacementY);
        }
        private void Update()
        {
            if (Floor != UI.CurFloor)
            {
                Destroy(this.gameObject);
                return;
            }
            // The counter counts frames, not world ticks, so the range and existence check runs
            // once every 51 frames.
            UpdateTick++;
            if(UpdateTick > 50)
            {
                UpdateTick = 0;
                if (Mathf.Abs(PosX - Config.PlayerCharacter.CurPosX) < MiniMapManager.SmallRadius && Mathf.Abs(PosY - Config.PlayerCharacter.CurPosY) < MiniMapManager.SmallRadius)
                {
                    // The marker is destroyed if the manager has no entry for this floor, cell and
                    // id, for example when it has been replaced by a different placement.
                    if (!Config.MiniMapManagerScript.IsExistPlacementData(Floor, PlacementX, PlacementY, PlacementId))
                    {
                        Destroy(this.gameObject);
                        return;
                    }
                }
                else
                {
                    Destroy(this.gameObject);
                    return;
                }
            }

        }

    }
}
