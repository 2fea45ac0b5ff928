/*
 * Keeps the world's dungeon records and moves the player between the surface and three kinds of
 * dungeon. Black dungeons have one level and Index 0, and are keyed by entrance floor and
 * structure cell. White dungeons have eight levels and challenge dungeons two, each sharing one
 * positive Index. Each Enter, Exit, Forward and Back method sends a PlayerSync command when
 * running as a multiplayer client. Otherwise it looks up or creates a DungeonData and teleports
 * through PlayerController.SetPlayerPosFar at a position from GetTeleportPos. New records go
 * through Config.Structure.SetDungeon into dungeonList, which LoadData and SaveData handle only on
 * the server or in single-player.
 */
using System;
using System.Collections.Generic;
using Mirror;
using UnityEngine;

namespace Keplerth
{
    /// <summary>
    ///     地牢管理器， 存放地牢实例对象
    /// </summary>
    public class DungeonManager : MonoBehaviour
    {
        /// <summary>
        /// Floors that records made by this class use. -115 to -119 come from -100 minus an
        /// entrance floor of 15 to 19, -200 to -207 from the eight white levels, and the -300
        /// entries from challenge levels. IsInDungeon scans this table, so a floor missing from it
        /// does not count as a dungeon.
        /// </summary>
        public static int[] dungeonFloorIds = new int[]
        {
            //    1    2    3    4    5    6    7    8    9   10
            -115,-116,-117,-118,-119,-200,-201,-202,-203,-204,
            -205,-206,-207,-300,-301,-302,-303,-304
        };

        /// <summary>
        /// Three pools for white levels. Level 0 picks one of the first pool's three ids at random,
        /// levels 1 to 4 take the second pool's entries at their own level number, and levels 5 to
        /// 7 take the third pool's entries in order.
        /// </summary>
        public static int[][] whiteDungeonStructureId =
        {
            new[] {5601, 5605, 5616}, new[] {5602, 5603, 5604, 5607, 5608, 5609, 5610, 5611, 5612, 5613,
                5614, 5615, 5617, 5618, 5619, 5620},
            new[] {5621, 5606, 5699}
        };

        public static int[] blackDungeonStructureId = {5317};
        public static int[] challengeDungeonStructureId = {6000};


        public SpriteRenderer DungeonBg;
        /// <summary>
        /// One flat list holds every dungeon record of every kind, and each lookup is a linear
        /// scan. On multiplayer clients it stays empty, because LoadData returns early there.
        /// </summary>
        private List<DungeonData> dungeonList = new List<DungeonData>();

        /// <summary>
        /// True only for floors listed in dungeonFloorIds. For example, -117 gives true, while -1
        /// and -2 give false.
        /// </summary>
        public static bool IsInDungeon(int floor)
        {
            foreach (var id in dungeonFloorIds)
            {
                if (floor == id)
                {
                    return true;
                }
            }

            return false;
            
        }

        public void ResetDungeonBgPos()
        {
            // The background shows on every negative floor except -2, such as -1 or -117, and is
            // hidden on floor 0 and above.
            var isActive = Config.PlayerCharacter.CurFloor is < 0 and not -2;
            DungeonBg.gameObject.SetActive(isActive);
            if (isActive)
            {
                DungeonBg.transform.position = Config.PlayerCharacter.transform.position;
                // Floor -1 gets the tint (0.2, 0.2, 0.4) and every other shown floor gets (0.8, 0,
                // 0.2). The values are written to sharedMaterial, so every renderer using that
                // material changes as well.
                DungeonBg.sharedMaterial.SetFloat("_ColorR",
                    Config.PlayerCharacter.CurFloor == -1 ? 0.2f : 0.8f);
                DungeonBg.sharedMaterial.SetFloat("_ColorG",
                    Config.PlayerCharacter.CurFloor == -1 ? 0.2f : 0f);
                DungeonBg.sharedMaterial.SetFloat("_ColorB",
                    Config.PlayerCharacter.CurFloor == -1 ? 0.4f : 0.2f);
            }
        }

        /// <summary>
        /// At startup DungeonBg gets a new sprite made from a fresh 800 by 800 texture. After that,
        /// ResetDungeonBgPos only moves, shows and tints it.
        /// </summary>
        private void Start()
        {
            // The rect covers the whole texture and the sprite is centred on its pivot.
            DungeonBg.sprite =
                Sprite.Create(new Texture2D(800, 800), new Rect(0f, 0f, 800f, 800f), new Vector2(0.5f, 0.5f));
        }

        public void LoadData()
        {
            // Multiplayer clients do not load, so their list stays empty and their dungeon
            // requests go to the server as PlayerSync commands.
            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                return;
            }

            // The current world state's IsLoadFromBackup flag is passed to the loader. A null
            // result is replaced by an empty list, so the scans and Add calls never see null.
            dungeonList = Data.LoadFromMap<List<DungeonData>>(Config.DungeonDataFileName,
                WorldStates.CurrentState().IsLoadFromBackup);
            if (dungeonList == null)
            {
                dungeonList = new List<DungeonData>();
            }
        }

        public void SaveData(bool isCreateBackUp = false)
        {
            // An empty list is never written, so saving with no dungeons leaves any stored data
            // untouched. isCreateBackUp is passed straight to Data.SaveToMap.
            if (dungeonList.Count == 0)
            {
                return;
            }

            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                return;
            }

            Data.SaveToMap(Config.DungeonDataFileName, dungeonList, isCreateBackUp);
        }


        /// <summary>
        /// Converts tile coordinates to a world position. Each tile is half a unit and the 0.25
        /// centres the point in its tile, so tile (10, 7) gives (5.25, 3.75, 0). AddDeadData
        /// reverses this conversion.
        /// </summary>
        public static Vector3 GetTeleportPos(int X, int Y)
        {
            return new Vector3(X / 2f + 0.25f, Y / 2f + 0.25f);
        }

        /// <summary>
        /// 获取地牢数据
        /// </summary>
        /// <param name="EnterX"></param>
        /// <param name="EnterY"></param>
        /// <param name="EnterFloor"></param>
        /// <param name="autoCreate"></param>
        /// <returns></returns>
        public DungeonData GetBlackDungeonData(int EnterX, int EnterY, int EnterFloor, bool autoCreate)
        {
            // Black dungeons exist only for entrance floors 15 to 19, and any other floor returns
            // null. With the -100 offset below, their floors stay within -115 to -119.
            if(EnterFloor < 15 || EnterFloor > 19)
            {
                return null;
            }

            // The entrance tile is reduced to its structure cell, so every entrance inside one
            // cell shares the same dungeon.
            var structurePosX = Structure.GetStructurePos(EnterX, StructureArea.width);
            var structurePosY = Structure.GetStructurePos(EnterY, StructureArea.height);
            foreach (var dungeonData in dungeonList)
            {
                // Index 0 marks black records, since the white and challenge builders below only
                // create records with a positive Index.
                if (dungeonData.Index == 0 && dungeonData.EnterFloor == EnterFloor &&
                    dungeonData.StructureX == structurePosX && dungeonData.StructureY == structurePosY)
                {
                    // The stored entrance is overwritten with the one just used, so
                    // ExitBlackDungeon returns the player to the latest entrance used in that
                    // cell.
                    dungeonData.EnterX = EnterX;
                    dungeonData.EnterY = EnterY;
                    return dungeonData;
                }
            }

            // With autoCreate false, a dungeon that does not exist yet gives null and nothing is
            // added.
            if (!autoCreate)
            {
                return null;
            }

            // The new floor is -100 minus the entrance floor, so entrance floor 17 gives -117. The
            // record goes to Config.Structure.SetDungeon before it is stored. BornX and BornY,
            // which EnterBlackDungeon teleports to, are not assigned in this class.
            var newDungeonData = new DungeonData
            {
                StructureX = structurePosX,
                StructureY = structurePosY,
                EnterX = EnterX,
                EnterY = EnterY,
                EnterFloor = EnterFloor,
                DungeonFloor = -100 - EnterFloor,
                StructureId = blackDungeonStructureId[Utility.Range(0, blackDungeonStructureId.Length)]
            };
            Config.Structure.SetDungeon(newDungeonData);
            dungeonList.Add(newDungeonData);
            return newDungeonData;
        }

        /// <summary>
        /// 进入黑暗地牢
        /// </summary>
        /// <param name="EnterX"></param>
        /// <param name="EnterY"></param>
        /// <param name="EnterFloor"></param>
        public void EnterBlackDungeon(int EnterX, int EnterY, int EnterFloor)
        {
            // A multiplayer client only sends the request through PlayerSync and changes nothing
            // locally.
            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                Config.PlayerCharacter.GetComponent<PlayerSync>().CmdEnterBlackDungeon(EnterX, EnterY, EnterFloor);
                return;
            }

            // autoCreate is true, so the first entry creates the dungeon. Null comes back only for
            // entrance floors outside 15 to 19, and then nothing happens.
            var targetData = GetBlackDungeonData(EnterX, EnterY, EnterFloor,true);
            if (targetData != null)
            {
                Config.PlayerObj.GetComponent<PlayerController>()
                    .SetPlayerPosFar(GetTeleportPos(targetData.BornX,targetData.BornY), targetData.DungeonFloor);
            }
        }

        /// <summary>
        /// 寻址地牢数据
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <param name="floor"></param>
        public DungeonData FindDungeon(int X, int Y, int floor)
        {
            // Matches by dungeon floor and the structure cell of the given tile without checking
            // Index, so a black, white or challenge record can be returned. AddDeadData uses this
            // to find any dungeon the player died in.
            var structurePosX = Structure.GetStructurePos(X, StructureArea.width);
            var structurePosY = Structure.GetStructurePos(Y, StructureArea.height);
            foreach (var dungeonData in dungeonList)
            {
                if (dungeonData.DungeonFloor == floor && dungeonData.StructureX == structurePosX &&
                    dungeonData.StructureY == structurePosY)
                {
                    return dungeonData;
                }
            }

            return null;
        }

        /// <summary>
        /// 寻址黑暗地牢数据
        /// </summary>
        /// <param name="placementX"></param>
        /// <param name="placementY"></param>
        /// <param name="dungeonFloor"></param>
        /// <returns></returns>
        public DungeonData FindBlackDungeon(int placementX, int placementY, int dungeonFloor)
        {
            var structurePosX = Structure.GetStructurePos(placementX, StructureArea.width);
            var structurePosY = Structure.GetStructurePos(placementY, StructureArea.height);
            foreach (var dungeonData in dungeonList)
            {
                // Index 0 restricts the search to black dungeons. The tile is a position inside
                // the dungeon, reduced to the same structure cell stored on the record.
                if (dungeonData.Index == 0 && dungeonData.DungeonFloor == dungeonFloor &&
                    dungeonData.StructureX == structurePosX && dungeonData.StructureY == structurePosY)
                {
                    return dungeonData;
                }
            }

            return null;
        }

        /// <summary>
        /// 退出黑暗地牢
        /// </summary>
        /// <param name="ExitX"></param>
        /// <param name="ExitY"></param>
        /// <param name="DungeonFloor"></param>
        public void ExitBlackDungeon(int ExitX, int ExitY, int DungeonFloor)
        {
            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                Config.PlayerCharacter.GetComponent<PlayerSync>().CmdExitBlackDungeon(ExitX, ExitY, DungeonFloor);
                return;
            }

            // With no matching record there is no teleport. On a match the player goes back to the
            // stored entrance tile and floor.
            var targetData = FindBlackDungeon(ExitX, ExitY, DungeonFloor);
            if (targetData != null)
            {
                Config.PlayerObj.GetComponent<PlayerController>()
                    .SetPlayerPosFar(GetTeleportPos(targetData.EnterX,targetData.EnterY), targetData.EnterFloor);
            }
        }

        /// <summary>
        /// 获取白色地牢每关的入口数据
        /// </summary>
        /// <param name="EnterX"></param>
        /// <param name="EnterY"></param>
        /// <param name="EnterFloor"></param>
        /// <param name="index"></param>
        /// <param name="autoCreate"></param>
        /// <returns></returns>
        public DungeonData GetWhiteDungeonData(int EnterX, int EnterY, int EnterFloor, int index, bool autoCreate)
        {
            // White dungeons need a positive index, because Index 0 marks black records.
            if (index <= 0)
            {
                return null;
            }

            foreach (var dungeonData in dungeonList)
            {
                // An existing dungeon is found through its first level at floor -200. Unlike the
                // black lookup, this leaves the stored entrance unchanged.
                if (dungeonData.Index == index && dungeonData.DungeonFloor == -200)
                {
                    return dungeonData;
                }
            }


            DungeonData rv = null;

            // The structure cell comes straight from the index as x = index / 50 - 25 and y =
            // index % 50 - 25. For example, index 1337 gives (1, 12) and index 1 gives (-25, -24).
            var structurePosX = index / 50 - 25;
            var structurePosY = index % 50 - 25;
            // The second pool is passed by ref to Utility.GetRandomArray before levels 1 to 4 read
            // it by position, so their ids depend on the order that call leaves. The array is
            // static, so that order carries over to later calls.
            Utility.GetRandomArray(ref whiteDungeonStructureId[1]);
            // Builds eight levels on floors -200 to -207, all sharing one Index, cell and
            // entrance. ForwardWhiteDungeon and BackWhiteDungeon move between them by subtracting
            // or adding one to the floor.
            for (var i = 0; i <= 7; i++)
            {
                var newDungeonData = new DungeonData
                {
                    Index = index,
                    StructureX = structurePosX,
                    StructureY = structurePosY,
                    EnterX = EnterX,
                    EnterY = EnterY,
                    EnterFloor = EnterFloor,
                    DungeonFloor = -200 - i
                };
                if (i == 0)
                {
                    newDungeonData.StructureId = whiteDungeonStructureId[0][Utility.Range(0, 3)];
                }
                else if (i >= 5)
                {
                    // i - 5 maps levels 5, 6 and 7 to entries 0, 1 and 2 of the last pool.
                    newDungeonData.StructureId = whiteDungeonStructureId[2][i-5];
                }
                else
                {
                    newDungeonData.StructureId = whiteDungeonStructureId[1][i];
                }

                Config.Structure.SetDungeon(newDungeonData);
                dungeonList.Add(newDungeonData);
                // Only level 0 is returned, so entering always lands on the first level.
                if (i == 0)
                {
                    rv = newDungeonData;
                }
            }

            return rv;
        }

        /// <summary>
        /// 进入白色地牢
        /// </summary>
        /// <param name="EnterX"></param>
        /// <param name="EnterY"></param>
        /// <param name="EnterFloor"></param>
        /// <param name="index"></param>
        public void EnterWhiteDungeon(int EnterX, int EnterY, int EnterFloor, int index)
        {
            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                Config.PlayerCharacter.GetComponent<PlayerSync>()
                    .CmdEnterWhiteDungeon(EnterX, EnterY, EnterFloor, index);
                return;
            }

            // Gets or creates all eight levels, then teleports the player to the born tile of the
            // first level.
            var targetData = GetWhiteDungeonData(EnterX, EnterY, EnterFloor, index, true);
            if (targetData != null)
            {
                Config.PlayerObj.GetComponent<PlayerController>()
                    .SetPlayerPosFar(GetTeleportPos(targetData.BornX,targetData.BornY), targetData.DungeonFloor);
            }
        }

        /// <summary>
        /// 寻找白色地牢数据
        /// </summary>
        /// <param name="placementX"></param>
        /// <param name="placementY"></param>
        /// <param name="placementFloor"></param>
        /// <returns></returns>
        public DungeonData FindWhiteDungeon(int placementX, int placementY, int placementFloor)
        {
            var structurePosX = Structure.GetStructurePos(placementX, StructureArea.width);
            var structurePosY = Structure.GetStructurePos(placementY, StructureArea.height);
            foreach (var dungeonData in dungeonList)
            {
                // Index not 0 matches both white and challenge records. The tile's structure cell
                // must equal the cell that was computed from the index when the record was made.
                if (dungeonData.Index != 0 && dungeonData.DungeonFloor == placementFloor &&
                    dungeonData.StructureX == structurePosX && dungeonData.StructureY == structurePosY)
                {
                    return dungeonData;
                }
            }

            return null;
        }

        /// <summary>
        /// 前往下一层白色地牢
        /// </summary>
        /// <param name="placementX"></param>
        /// <param name="placementY"></param>
        /// <param name="placementFloor"></param>
        public void ForwardWhiteDungeon(int placementX, int placementY, int placementFloor)
        {
            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                Config.PlayerCharacter.GetComponent<PlayerSync>()
                    .CmdForwardWhiteDungeon(placementX, placementY, placementFloor);
                return;
            }

            // Forward goes one floor deeper, so -202 leads to -203, and arrives at that level's
            // born tile. From -207 it looks for -208, which no record made here uses, so nothing
            // happens.
            var targetData = FindWhiteDungeon(placementX, placementY, placementFloor - 1);
            if (targetData != null)
            {
                Config.PlayerObj.GetComponent<PlayerController>()
                    .SetPlayerPosFar(GetTeleportPos(targetData.BornX,targetData.BornY), targetData.DungeonFloor);
            }
        }

        /// <summary>
        /// 返回上一层白色地牢
        /// </summary>
        /// <param name="placementX"></param>
        /// <param name="placementY"></param>
        /// <param name="placementFloor"></param>
        public void BackWhiteDungeon(int placementX, int placementY, int placementFloor)
        {
            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                Config.PlayerCharacter.GetComponent<PlayerSync>()
                    .CmdBackWhiteDungeon(placementX, placementY, placementFloor);
                return;
            }

            // Back goes one floor up, so -202 leads to -201, and arrives at that level's
            // ExitX/ExitY instead of its born tile. From -200 it looks for -199, which no white
            // record uses, so nothing happens.
            var targetData = FindWhiteDungeon(placementX, placementY, placementFloor + 1);
            if (targetData != null)
            {
                Config.PlayerObj.GetComponent<PlayerController>()
                    .SetPlayerPosFar(GetTeleportPos(targetData.ExitX,targetData.ExitY), targetData.DungeonFloor);
            }
        }

        /// <summary>
        /// 退出白色地牢
        /// </summary>
        /// <param name="ExitX"></param>
        /// <param name="ExitY"></param>
        /// <param name="DungeonFloor"></param>
        public void ExitWhiteDungeon(int ExitX, int ExitY, int DungeonFloor)
        {
            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                Config.PlayerCharacter.GetComponent<PlayerSync>().CmdExitWhiteDungeon(ExitX, ExitY, DungeonFloor);
                return;
            }

            // Leaving from any level returns the player to the surface entrance stored on that
            // level's record, because all eight levels carry the same entrance.
            var targetData = FindWhiteDungeon(ExitX, ExitY, DungeonFloor);
            if (targetData != null)
            {
                Config.PlayerObj.GetComponent<PlayerController>()
                    .SetPlayerPosFar(GetTeleportPos(targetData.EnterX,targetData.EnterY), targetData.EnterFloor);
            }
        }

        /// <summary>
        /// 从地牢死亡添加死亡数据
        /// </summary>
        /// <param name="EnterX"></param>
        /// <param name="EnterY"></param>
        /// <param name="EnterFloor"></param>
        public void AddDeadDataByDungeon(int EnterX, int EnterY, int EnterFloor)
        {
            // A death inside a dungeon is recorded at the dungeon's surface entrance. The entrance
            // tile becomes the world position, EnterFloor becomes the death floor, and the record
            // goes both to the player's list and to the minimap.
            var deadData = new DeadData();
            var pos = GetTeleportPos(EnterX,EnterY);
            deadData.DeadPosX = pos.x;
            deadData.DeadPosY = pos.y;
            deadData.DeadFloor = EnterFloor;
            deadData.DeadWorldTick = Config.WorldTicks;
            Config.PlayerCharacter.DeadDatas.Add(deadData);
            Config.MiniMapManagerScript.AddDeadDataGps(deadData);
        }

        public void AddDeadData(float playerX, float playerY, int deadFloor)
        {
            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                Config.PlayerCharacter.GetComponent<PlayerSync>().CmdAddDeadData(playerX, playerY, deadFloor);
                return;
            }

            // Reverses GetTeleportPos, so world 5.25 gives tile (int)(5.0 * 2) = 10. If no record
            // exists for that floor and cell, no death data is added.
            var pX = (int)((playerX - 0.25) * 2);
            var pY = (int)((playerY - 0.25) * 2);
            var dungeonData = Config.DungeonManager.FindDungeon(pX, pY, deadFloor);
            if (dungeonData != null)
            {
                AddDeadDataByDungeon(dungeonData.EnterX, dungeonData.EnterY, dungeonData.EnterFloor);
            }
        }

        public void EnterChallengeDungeon(int x, int y, int floor, int index)
        {
            // Unlike the black and white methods, a multiplayer client returns here without
            // sending any PlayerSync command.
            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                return;
            }

            var targetData = GetChallengeDungeonData(x,y,floor, index);
            if (targetData != null)
            {
                Config.PlayerObj.GetComponent<PlayerController>()
                    .SetPlayerPosFar(GetTeleportPos(targetData.BornX,targetData.BornY), targetData.DungeonFloor);
            }
        }

        public void ExitChallengeDungeon(int x, int y, int floor)
        {
            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                return;
            }

            // Exits through FindWhiteDungeon, which also matches challenge records because they
            // carry a positive Index.
            var targetData = FindWhiteDungeon(x,y,floor);
            if (targetData != null)
            {
                Config.PlayerObj.GetComponent<PlayerController>()
                    .SetPlayerPosFar(GetTeleportPos(targetData.EnterX,targetData.EnterY), targetData.EnterFloor);
            }
        }

        public DungeonData GetChallengeDungeonData(int EnterX, int EnterY, int EnterFloor, int index)
        {
            // Follows the white scheme: a positive index is required, an existing dungeon is found
            // through its first level at -300, and the cell comes from the same index formula.
            if (index <= 0)
            {
                return null;
            }

            foreach (var dungeonData in dungeonList)
            {
                if (dungeonData.Index == index && dungeonData.DungeonFloor == -300)
                {
                    return dungeonData;
                }
            }
            
            DungeonData rv = null;

            var structurePosX = index / 50 - 25;
            var structurePosY = index % 50 - 25;
            // Builds two levels on floors -300 and -301 and returns the first one.
            for (var i = 0; i <= 1; i++)
            {
                var newDungeonData = new DungeonData
                {
                    Index = index,
                    StructureX = structurePosX,
                    StructureY = structurePosY,
                    EnterX = EnterX,
                    EnterY = EnterY,
                    EnterFloor = EnterFloor,
                    DungeonFloor = -300 - i,
                    StructureId = challengeDungeonStructureId[Utility.Range(0, challengeDungeonStructureId.Length)]
                };

                Config.Structure.SetDungeon(newDungeonData);
                dungeonList.Add(newDungeonData);
                if (i == 0)
                {
                    rv = newDungeonData;
                }
            }

            return rv;
        }
    }
}
