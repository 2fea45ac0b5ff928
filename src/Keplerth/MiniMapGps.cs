/*
 * Drives the small player-centred minimap by turning world positions into local UI offsets around
 * the player, using one scale taken from the mask radius. It keeps markers for deaths, point
 * marks, pets, creatures, placements, other players, a waypoint and WM69; most are clones of
 * inactive template objects, tracked in dictionaries. Creature, placement and other-player markers
 * drop their own entries through the Remove methods from OnDestroy. Setup waits for the player to
 * exist, and Update refreshes the waypoint, creatures and placements, but stops early in a dungeon
 * or while the full map UI is open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quavora;

namespace Keplerth
{
    public class MiniMapGps : MonoBehaviour
    {
        public GameObject bg;
        public RectTransform rect;

        /// <summary>
        /// radius is half the width of rect in UI units; scale converts world units to UI units and
        /// is set once in Awake.
        /// </summary>
        private float radius;
        private float scale;

        private Image waypointImage;
        public GameObject waypoint;
        /// <summary>
        /// Last applied waypoint state, so SetActive and sprite swaps only run when the state
        /// actually changes rather than every frame.
        /// </summary>
        private bool isWaypointActive;
        private bool isWaypointOut;
        public Sprite waypointIn;
        public Sprite waypointOut;

        public GameObject death;
        public GameObject point;
        public GameObject pet;
        public GameObject WM69;
        public GameObject Creature;
        public GameObject Placement;
        public GameObject OtherPlayer;
        private Image WM69Image;
        public GameObject PlayerSpacePortalBtn;

        /// <summary>
        /// Keys are the point mark Index, pet Id, creature data Id, the string from
        /// MiniMapManager.GetPlacementKey(floor, x, y), and the other player's netId.
        /// </summary>
        private Dictionary<int, MiniMapGpsPoint> pointDict;
        private Dictionary<int, MiniMapGpsPet> petDict;
        private Dictionary<int, MiniMapGpsCreature> creatureDict;
        private Dictionary<string, MiniMapGpsPlacement> placementDict;
        private Dictionary<uint, MiniMapGpsOtherPlayer> otherPlayerDict;
        public bool isInDungeon;

        public GameObject quickButton;
        public GameObject DungeonBg;
        /// <summary>
        /// Per-frame snapshot of the player's position and floor; creature and placement markers
        /// read CurFloor, and both keep their last values while Update returns early.
        /// </summary>
        public Vector2 CurPos;
        public int CurFloor;
        private void Awake()
        {
            radius = rect.sizeDelta.x / 2;
            // Example: a rect 200 wide with MaskRadius 10 gives radius 100 and scale 20, so an
            // object 5 world units away lands 100 UI units out, right on the rim.
            scale = 2 * (radius / MiniMapManager.MaskRadius);
            waypointImage = waypoint.GetComponent<Image>();
            WM69Image = WM69.GetComponent<Image>();

            pointDict = new Dictionary<int, MiniMapGpsPoint>();
            petDict = new Dictionary<int, MiniMapGpsPet>();
            creatureDict = new Dictionary<int, MiniMapGpsCreature>();
            placementDict = new Dictionary<string, MiniMapGpsPlacement>();
            otherPlayerDict = new Dictionary<uint, MiniMapGpsOtherPlayer>();
            
            // InitData reads Config.PlayerCharacter, so it is deferred until the player creation
            // event fires.
            Init.OnPlayerCreate += InitData;
        }

        /// <summary>
        /// Hiding this whole GameObject in a dungeon or space floor also stops its Update;
        /// DungeonBg replaces it, and the portal button shows only on space floors.
        /// </summary>
        public void FloorChangeCallback()
        {
            isInDungeon = Config.PlayerCharacter.PlayerInfo.IsInDungeons == 1 || PlayerSpace.IsInSpaceFloor(Config.FloorIndex);
            gameObject.SetActive(!isInDungeon);
            quickButton.SetActive(!isInDungeon);
            DungeonBg.SetActive(isInDungeon);
            PlayerSpacePortalBtn.SetActive(PlayerSpace.IsInSpaceFloor(Config.FloorIndex));
        }

        private void InitData()
        {
            TiledMapCreate.RegisterFloorChange(FloorChangeCallback, false);
            // Called once directly so the visibility matches the current floor before any floor
            // change happens.
            FloorChangeCallback();
            foreach (var data in Config.MiniMapManagerScript.GetMiniMapPetDataDict().Values)
            {
                AddPet(data);
            }
            foreach (var data in Config.PlayerCharacter.DeadDatas)
            {
                AddDeathGps(data);
            }

            // AddPoint uses Dictionary.Add, so two marks with the same Index here would throw
            // ArgumentException.
            foreach (var data in Config.MiniMapManagerScript.GetPointMarkDataList())
            {
                AddPoint(data);
            }
        }
        /// <summary>
        /// 35% alpha, used to dim WM69 when it is on another floor than the player.
        /// </summary>
        Color halfColor = new Color(1, 1, 1, 0.35f);
        private void Update()
        {
            if (isInDungeon)
            {
                return;
            }
            if (MouseManager.UiState == UIState.MiniMapUIOpen) {
                return;
            }
            if (!Config.PlayerCharacter) return;
            CurPos = new Vector2(Config.PlayerCharacter.CurPosX, Config.PlayerCharacter.CurPosY);
            CurFloor = Config.PlayerCharacter.CurFloor;
            // Scrolls the background by the player's position modulo half a world unit. Example:
            // CurPosX 10.3 gives 20.6 % 1 = 0.6, times scale/2, which is 0.3 * scale. With C#'s %,
            // a negative position gives a negative remainder.
            bg.transform.localPosition = -new Vector2(Config.PlayerCharacter.CurPosX * 2 % 1, Config.PlayerCharacter.CurPosY * 2 % 1) * (radius / MiniMapManager.MaskRadius);
            WaypointData waypointData = Config.MiniMapManagerScript.GetWaypointData();
            Vector2 WaypointPos = new Vector2(waypointData.X, waypointData.Y);
            float distance = Vector2.Distance(CurPos, WaypointPos);
            // Arriving within 4 world units turns the waypoint off and writes that back through
            // SetWaypoint; because this runs before IsActive is read, the marker hides on the same
            // frame.
            if (distance < 4)
            {
                waypointData.IsActive = false;
                Config.MiniMapManagerScript.SetWaypoint(waypointData);
            }
            float distanceGPS = distance * scale;
            Vector2 dirGPS = (WaypointPos - CurPos) * scale;
            if (waypointData.IsActive)
            {
                if (!isWaypointActive)
                {
                    isWaypointActive = true;
                    waypoint.SetActive(true);
                }
                // Off the rim: Lerp with t = (radius - 6) / distanceGPS pins the arrow 6 units
                // inside the edge, e.g. radius 100 and distanceGPS 200 give t 0.47 and 94 units
                // out, and FromToRotation turns the sprite's down side toward the waypoint.
                if (distanceGPS > radius - 6)//出去了
                {
                    waypoint.transform.localPosition = Vector3.Lerp(Vector2.zero, dirGPS, (radius - 6) / distanceGPS);
                    Quaternion Qu = Quaternion.FromToRotation(Vector2.down, dirGPS);
                    waypoint.transform.rotation = Qu;
                    if (!isWaypointOut)
                    {
                        waypointImage.sprite = waypointOut;
                        isWaypointOut = true;
                    }
                }
                else
                {
                    // Inside the rim the marker sits at the true offset moved 23 UI units down,
                    // upright, with the inside sprite.
                    waypoint.transform.localPosition = dirGPS - new Vector2(0, 23);
                    waypoint.transform.rotation = Quaternion.Euler(0, 0, 0);
                    if (isWaypointOut)
                    {
                        waypointImage.sprite = waypointIn;
                        isWaypointOut = false;
                    }
                }
            }
            else if (isWaypointActive)
            {
                isWaypointActive = false;
                waypoint.SetActive(false);
            }
            foreach(MiniMapCreatureData data in Config.MiniMapManagerScript.GetMiniMapCreaturDataList())
            {
                // Creature id 2301 goes to the single WM69 marker whatever its floor; every other
                // creature is shown only when it is on the current floor.
                if (data.CreatureId == 2301)
                {
                    UpdateWM69(data);
                }
                else if (data.Floor == CurFloor)
                {
                    UpdateCreature(data);
                }
            }
            foreach (MiniMapPlacementData data in Config.MiniMapManagerScript.GetMiniMapPlacementDataList(CurFloor))
            {
                UpdatePlacement(data);
            }
        }

        /// <summary>
        /// Death markers are not tracked here; each clone removes itself once its DeadData leaves
        /// the player's DeadDatas list. SetSiblingIndex with the template's index puts the clone
        /// just before the template under the same parent.
        /// </summary>
        public void AddDeathGps(DeadData deadData)
        {
            GameObject deathGO = Instantiate(death) as GameObject;
            deathGO.transform.SetParent(death.transform.parent);
            deathGO.SetActive(true);
            deathGO.transform.localScale = Vector3.one;
            deathGO.transform.SetSiblingIndex(death.transform.GetSiblingIndex());
            deathGO.GetComponent<MiniMapGpsDeath>().SetDeadData(deadData);
        }

        /// <summary>
        /// Unlike pets, a duplicate Index throws from Dictionary.Add instead of being ignored.
        /// </summary>
        public void AddPoint(PointMarkData data)
        {
            GameObject pointGO = Instantiate(point) as GameObject;
            pointGO.transform.SetParent(rect.transform);
            pointGO.SetActive(true);
            pointGO.transform.localScale = Vector3.one;
            MiniMapGpsPoint script = pointGO.GetComponent<MiniMapGpsPoint>();
            script.SetPointData(data);
            pointDict.Add(data.Index, script);
        }

        /// <summary>
        /// Destroys the marker object and forgets it; an unknown index does nothing.
        /// </summary>
        public void RemovePoint(int pointMarkDataIndex)
        {
            if (pointDict.ContainsKey(pointMarkDataIndex))
            {
                Destroy(pointDict[pointMarkDataIndex].gameObject);
                pointDict.Remove(pointMarkDataIndex);
            }
        }

        public void ChangePoint(PointMarkData data)
        {
            if (pointDict.ContainsKey(data.Index))
            {
                pointDict[data.Index].SetPointData(data);
            }
        }

        /// <summary>
        /// A pet id that already has a marker is ignored, so InitData and later calls can safely
        /// offer the same pet twice.
        /// </summary>
        public void AddPet(MiniMapPetData data)
        {
            if (petDict.ContainsKey(data.Id))
            {
                return;
            }
            GameObject petGO = Instantiate(pet) as GameObject;
            petGO.transform.SetParent(pet.transform.parent);
            petGO.SetActive(true);
            petGO.transform.localScale = Vector3.one;
            petGO.transform.SetSiblingIndex(pet.transform.GetSiblingIndex());
            MiniMapGpsPet script = petGO.GetComponent<MiniMapGpsPet>();
            script.SetPetData(data);
            petDict[data.Id] = script;
        }

        public void RemovePet(int id)
        {
            if (!petDict.ContainsKey(id))
            {
                return;
            }
            Destroy(petDict[id].gameObject);
            petDict.Remove(id);
        }

        public void UpdatePet(MiniMapPetData data)
        {
            if (petDict.ContainsKey(data.Id))
            {
                petDict[data.Id].SetPetData(data);
            }
        }

        /// <summary>
        /// WM69 is the template object itself, not a clone. The first call only reparents it under
        /// rect, activates it at 0.8 scale and leaves its position unset; later calls place it and
        /// dim it to halfColor when it is on another floor.
        /// </summary>
        public void UpdateWM69(MiniMapCreatureData data)
        {
            if (WM69.activeSelf)
            {
                Vector2 posGPS = new Vector2(data.X, data.Y);
                Vector2 dirGPS = (posGPS - CurPos) * scale;
                WM69.transform.localPosition = dirGPS;
                WM69Image.color = (data.Floor == Config.PlayerCharacter.CurFloor) ? Color.white : halfColor;
            }
            else
            {
                WM69.transform.SetParent(rect.transform);
                WM69.SetActive(true);
                WM69.transform.localScale = Vector3.one * 0.8f;
            }
        }

        /// <summary>
        /// Players on other floors are skipped here, and their markers destroy themselves. A known
        /// netId only refreshes the marker's tick through UpdatePos, which keeps it from expiring;
        /// the marker moves itself each frame.
        /// </summary>
        public void UpdateOtherPlayerGps(Character player)
        {
            if (player.CurFloor == Config.FloorIndex)
            {
                if (!otherPlayerDict.ContainsKey(player.netId))
                {
                    GameObject otherPlayerGO = Instantiate(OtherPlayer) as GameObject;
                    otherPlayerGO.transform.SetParent(OtherPlayer.transform.parent);
                    otherPlayerGO.SetActive(true);
                    otherPlayerGO.transform.localScale = Vector3.one;
                    otherPlayerGO.GetComponent<MiniMapGpsOtherPlayer>().Init(player, this);
                    otherPlayerDict[player.netId] = otherPlayerGO.GetComponent<MiniMapGpsOtherPlayer>();
                }
                else
                {
                    otherPlayerDict[player.netId].GetComponent<MiniMapGpsOtherPlayer>().UpdatePos();
                }
            }

        }

        /// <summary>
        /// Only forgets the entry; it is called from the marker's OnDestroy, so the object is
        /// already going away.
        /// </summary>
        public void RemoveOtherPlayerGps(uint netid)
        {
            otherPlayerDict.Remove(netid);
        }

        public void RemovePlacement(int Floor, int placementX, int placementY)
        {
            string key = MiniMapManager.GetPlacementKey(Floor, placementX, placementY);
            if (placementDict.ContainsKey(key))
            {
                placementDict.Remove(key);
            }
        }

        /// <summary>
        /// Placement cells are half a world unit, and +0.25 is the cell centre, e.g. PlacementX 7
        /// gives 3.75. Existing markers are moved while within BigRadius on both axes; new ones are
        /// created only within SmallRadius. The marker destroys itself on its own periodic check
        /// once it is outside SmallRadius.
        /// </summary>
        public void UpdatePlacement(MiniMapPlacementData data)
        {
            float x = (float)data.PlacementX / 2 + 0.25f;
            float y = (float)data.PlacementY / 2 + 0.25f;
            if (data.Floor == CurFloor && Mathf.Abs(x - Config.PlayerCharacter.CurPosX) < MiniMapManager.BigRadius && Mathf.Abs(y - Config.PlayerCharacter.CurPosY) < MiniMapManager.BigRadius)
            {
                string key = MiniMapManager.GetPlacementKey(data.Floor, data.PlacementX, data.PlacementY);
                if (placementDict.ContainsKey(key))
                {
                    MiniMapGpsPlacement script = placementDict[key];
                    // The same cell can hold a different placement later, so the icon is reloaded
                    // instead of making a new marker.
                    if (script.PlacementId != data.PlacementId)
                    {
                        script.SetPlacementIcon(data.PlacementId);
                    }
                    Vector2 posGPS = new Vector2(script.PosX, script.PosY);
                    Vector2 dirGPS = (posGPS - CurPos) * scale;
                    script.transform.localPosition = dirGPS;
                    return;
                }
                if (Mathf.Abs(x - Config.PlayerCharacter.CurPosX) < MiniMapManager.SmallRadius && Mathf.Abs(y - Config.PlayerCharacter.CurPosY) < MiniMapManager.SmallRadius)
                {
                    GameObject placementGO = Instantiate(Placement) as GameObject;
                    placementGO.transform.SetParent(rect.transform);
                    placementGO.transform.localScale = Vector3.one * 0.8f;
                    // Inserting at WM69's sibling index puts the new marker before WM69 in the
                    // hierarchy, so WM69 draws on top of placements and creatures.
                    placementGO.transform.SetSiblingIndex(WM69.transform.GetSiblingIndex());
                    MiniMapGpsPlacement script = placementGO.GetComponent<MiniMapGpsPlacement>();
                    // UI must be set, since the marker's Update and OnDestroy call back into this
                    // object.
                    script.UI = this;
                    script.SetPlacementData(data);
                    Vector2 posGPS = new Vector2(script.PosX, script.PosY);
                    Vector2 dirGPS = (posGPS - CurPos) * scale;
                    placementGO.transform.localPosition = dirGPS;
                    placementDict[key] = script;

                    MiniMapToggleMark toggle = placementGO.GetComponent<MiniMapToggleMark>();
                    toggle.SetToggleByPlacementId(data.PlacementId);
                    toggle.UpdateShow();
                }
            }
        }

        
        
        /// <summary>
        /// Called from MiniMapGpsCreature.OnDestroy; it only drops the dictionary entry.
        /// </summary>
        public void RemoveCreature(int id)
        {
            if (creatureDict.ContainsKey(id))
            {
                creatureDict.Remove(id);
            }
        }
        public void UpdateCreature(MiniMapCreatureData data)
        {
            // Data older than 50 world ticks is ignored when it is over 2 * BigRadius away on
            // either axis. Example: with WorldTicks 1000, data from tick 940 counts as old, so a
            // far-away old report neither moves nor creates a marker.
            if (data.WorldTicks < Config.WorldTicks - 50)
            {
                float speedX = Mathf.Abs(data.X - Config.PlayerCharacter.CurPosX);
                float speedY = Mathf.Abs(data.Y - Config.PlayerCharacter.CurPosY);
                if (speedX > MiniMapManager.BigRadius*2 || speedY > MiniMapManager.BigRadius * 2)
                {
                    return;
                }
            }
            if (creatureDict.ContainsKey(data.Id))
            {
                Vector2 posGPS = new Vector2(data.X, data.Y);
                Vector2 dirGPS = (posGPS - CurPos) * scale;
                MiniMapGpsCreature script = creatureDict[data.Id];
                script.transform.localPosition = dirGPS;
                script.X = data.X;
                script.Y = data.Y;
                script.WorldTicks = data.WorldTicks;
                // Refreshing UpdateTicks keeps the marker alive; MiniMapGpsCreature destroys
                // itself when this falls more than 50 ticks behind.
                script.UpdateTicks = Config.WorldTicks;

            }else
            {
                
                GameObject creatureGO = Instantiate(Creature) as GameObject;
                creatureGO.transform.SetParent(rect.transform);
                creatureGO.transform.localScale = Vector3.one * 0.8f;
                creatureGO.transform.SetSiblingIndex(WM69.transform.GetSiblingIndex());
                Vector2 posGPS = new Vector2(data.X, data.Y);
                Vector2 dirGPS = (posGPS - CurPos) * scale;
                creatureGO.transform.localPosition = dirGPS;
                MiniMapGpsCreature script = creatureGO.GetComponent<MiniMapGpsCreature>();
                script.UI = this;
                script.SetCreatureData(data);
                creatureDict[data.Id] = script;

                MiniMapToggleMark toggle = creatureGO.GetComponent<MiniMapToggleMark>();
                toggle.SetToggleByCreatureId(data.CreatureId);
                toggle.UpdateShow();
            }
        }
        /// <summary>
        /// Lift, Monnment and Stairs marks belong to placements; Blacksmith, Doctor, Miner and
        /// Farmer marks belong to creatures. Any other toggle type changes nothing here.
        /// </summary>
        public void UpdateToggleMarkShow(MiniMapToggleType toggleType)
        {
            if(toggleType == MiniMapToggleType.Lift || toggleType == MiniMapToggleType.Monnment || toggleType == MiniMapToggleType.Stairs)
            {
                foreach (KeyValuePair<string, MiniMapGpsPlacement> item in placementDict)
                {
                    MiniMapToggleMark toggle = item.Value.GetComponent<MiniMapToggleMark>();
                    if (toggle != null && toggle.Toggle == toggleType)
                    {
                        toggle.UpdateShow();
                    }
                }
            }else if (toggleType == MiniMapToggleType.Blacksmith || toggleType == MiniMapToggleType.Doctor || toggleType == MiniMapToggleType.Miner || toggleType == MiniMapToggleType.Farmer)
            {
                foreach (KeyValuePair<int, MiniMapGpsCreature> item in creatureDict)
                {
                    MiniMapToggleMark toggle = item.Value.GetComponent<MiniMapToggleMark>();
                    if (toggle != null && toggle.Toggle == toggleType)
                    {
                        toggle.UpdateShow();
                    }
                }
            }
        }
    }
}
