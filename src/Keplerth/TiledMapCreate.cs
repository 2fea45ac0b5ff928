/*
 * Picks, builds and caches one map generator per floor, and carries out floor changes. A floor
 * number maps to a generator type through the mapType array. Map clones the matching prototype
 * from createMap once per floor, initialises it with that floor and caches it, so later
 * GetEcological and Create calls for the floor reuse the same instance. Setting FloorIndex runs
 * the before-change callbacks, updates world and player state, runs the after-change callbacks,
 * then rebuilds the tiled map. The callbacks live in static delegates that are shared by every
 * instance and cleared when any instance is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using System;

namespace Keplerth
{
    public class TiledMapCreate : MonoBehaviour
    {
        [SerializeField]
        public static int MaxFloors = 20;
        /// <summary>
        /// Prototype generators indexed by map type. Map clones these instead of handing them out,
        /// so each floor owns a separate instance. Entries 0 to 8 match the branches in Map.
        /// </summary>
        public TiledCreateMap[] createMap = new TiledCreateMap[] { new CreateMap0(), new CreateMap1(), new CreateMap2(), new CreateMap3(),
                                                new CreateMap4(), new CreateMap5(), new CreateMap6(), new CreateMap7(), new CreateMap8() };
        /// <summary>
        /// Generators keyed by floor number, filled lazily by Map and never evicted here.
        /// </summary>
        public Dictionary<int, TiledCreateMap> maps = new Dictionary<int, TiledCreateMap>();
        /// <summary>
        /// Map type per non-negative floor; GetCurType treats floors outside its bounds as type 0.
        /// </summary>
        public int[] mapType;
        public int floorIndex;
        public int lastFloorIndex;

        private static ChangeFloor afterFloorChange;
        private static ChangeFloor beforeFloorChange;

        public delegate void ChangeFloor();

        void Start()
        {
        }
        /// <summary>
        /// Clears both static callback chains so handlers registered against this instance do not
        /// stay attached after it is gone.
        /// </summary>
        private void OnDestroy()
        {
            afterFloorChange = null;
            beforeFloorChange = null;
        }
        public int FloorIndex
        {
            get { return floorIndex; }
            set
            {
                // Setting the current floor again does nothing: no data is cleared and no
                // callbacks fire.
                if (floorIndex == value)
                    return;
                // Map updates are switched off and the current tile data is cleared before any
                // other step; updates are switched back on only at the end of this setter.
                TiledMap.IsUpdateMap = false;
                Config.TiledMap.ClearData();
                if (value >= MaxFloors)
                {
                    UnityEngine.Debug.Log("超过了最大层数 防范机制未实现");
                    return;
                }

                // Before-change handlers run while floorIndex still holds the old floor, so they
                // can act on the floor being left.
                BeforeFloorChange?.Invoke();
                floorIndex = value;
                // DeepestFloor only grows: going from floor 3 to 5 sets it to 5, going back to 2
                // leaves it at 5.
                if (WorldStates.CurrentState().DeepestFloor < floorIndex)
                    WorldStates.CurrentState().DeepestFloor = floorIndex;
                GameInfoShow.This.ShowCurFloor(floorIndex, false);

                // Non-negative floors and the space floor count as outside a dungeon. For example,
                // floor -2 that is not the space floor sets IsInDungeons to 1.
                if (floorIndex >= 0 || PlayerSpace.IsInSpaceFloor(FloorIndex))
                    Config.PlayerCharacter.PlayerInfo.IsInDungeons = 0;
                else
                    Config.PlayerCharacter.PlayerInfo.IsInDungeons = 1;

                Config.PlayerCharacter.CurFloor = floorIndex;

                // After-change handlers see the new floorIndex and the player's updated CurFloor.
                AfterFloorChange?.Invoke();
                //只有楼层改变了 才可以改变玩家的位置信息
                lastFloorIndex = floorIndex;


                // The map is rebuilt only after every handler has run, and then updates resume.
                Config.TiledMap.ResetMap(true);
                TiledMap.IsUpdateMap = true;
                Resources.UnloadUnusedAssets();

                //成就通用设置
                Achievement.SetAchievement(floorIndex, AchievementType.GoingToFloor, 1);
            }
        }

        /// <summary>
        /// Handlers are appended with Delegate.Combine, so registering the same handler twice makes
        /// it run twice. Each RemoveFloorChange call takes out one occurrence.
        /// </summary>
        public static void RegisterFloorChange(ChangeFloor action, bool isBefore = true)
        {
            if (isBefore)
                beforeFloorChange = (ChangeFloor)Delegate.Combine(beforeFloorChange, action);
            else
                afterFloorChange = (ChangeFloor)Delegate.Combine(afterFloorChange, action);
        }
        public static void RemoveFloorChange(ChangeFloor action, bool isBefore = true)
        {
            if (isBefore)
                beforeFloorChange = (ChangeFloor)Delegate.Remove(beforeFloorChange, action);
            else
                afterFloorChange = (ChangeFloor)Delegate.Remove(afterFloorChange, action);
        }
        public static ChangeFloor AfterFloorChange { get => afterFloorChange; set => afterFloorChange = value; }
        public int LastFloorIndex { get => lastFloorIndex; set => lastFloorIndex = value; }
        public static ChangeFloor BeforeFloorChange { get => beforeFloorChange; set => beforeFloorChange = value; }

        /// <summary>
        /// The type is used only on the first call for a floor. Map(4, 2) clones CreateMap[2],
        /// initialises it with floor 4 and caches it; a later Map(4, 7) returns that same cached
        /// generator.
        /// </summary>
        public TiledCreateMap Map(int index, int mapType)
        {
            TiledCreateMap rtn;
            if (Maps.TryGetValue(index, out rtn))
                return rtn;
            if (mapType == 0)
                rtn = (CreateMap0)CreateMap[mapType].Clone();
            else if (mapType == 1)
                rtn = (CreateMap1)CreateMap[mapType].Clone();
            else if (mapType == 2)
                rtn = (CreateMap2)CreateMap[mapType].Clone();
            else if (mapType == 3)
                rtn = (CreateMap3)CreateMap[mapType].Clone();
            else if (mapType == 4)
                rtn = (CreateMap4)CreateMap[mapType].Clone();
            else if (mapType == 5)
                rtn = (CreateMap5)CreateMap[mapType].Clone();
            else if (mapType == 6)
                rtn = (CreateMap6)CreateMap[mapType].Clone();
            else if (mapType == 7)
                rtn = (CreateMap7)CreateMap[mapType].Clone();
            else if (mapType == 8)
                rtn = (CreateMap8)CreateMap[mapType].Clone();
            else
            {
                // Types without a branch are logged and fall back to a clone of type 0.
                UnityEngine.Debug.Log("进入了还未配置的层级：" + index);
                rtn = (CreateMap0)CreateMap[0].Clone();
            }
            // Init gets the floor number before the instance is cached, so cached generators are
            // always initialised.
            rtn.Init(index);
            Maps.Add(index, rtn);
            return Maps[index];
        }
        public Dictionary<int, TiledCreateMap> Maps { get => maps; set => maps = value; }
        public TiledCreateMap[] CreateMap { get => createMap; set => createMap = value; }

        private void Awake()
        {
        }
        /// <summary>
        /// Examples: floor -1 gives 0; floor 10 with a 10-entry mapType gives 0; floor 2 gives
        /// mapType[2].
        /// </summary>
        public int GetCurType(int floor)
        {
            if (floor < 0)
                return 0;
            if (floor >= mapType.Length)
                return 0;
            return mapType[floor];
        }
        /// <summary>
        /// 0 获取平凡的森林的生态 同时创建该瓷贴
        /// </summary>
        public uint GetEcological(int x, int y, int floor)
        {
            // Builds or reuses the floor's generator, then asks it for the ecological value at (x,
            // y).
            return Map(floor, GetCurType(floor)).GetEcological(x, y);
        }
        public TiledPieceData Create(int x, int y, int floor)
        {
            // Same generator lookup, then the generator builds the piece at the given piece
            // indices.
            return Map(floor, GetCurType(floor)).Create(x, y);
        }
    }
}
