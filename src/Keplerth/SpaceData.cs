/*
 * Treats floor indices at or below SpaceMinFloorIndex as space floors and works out the current
 * player's own space floor, giving each networked player a separate one.
 */
using ProtoBuf;
using System;
using Mirror;
using UnityEngine;

namespace Keplerth
{
    public class SpaceData
    {
        public UInt16 SizeX = 10;
        public UInt16 SizeY = 10;
    }


    public class PlayerSpace : MonoBehaviour
    {
        /// <summary>
        /// 传送门的id
        /// </summary>
        public static int PortalId = -1;

        public static string SpaceName = "UIStartGame147";  //传送门的抬头

        /// <summary>
        /// 最小楼层
        /// </summary>
        public static int SpaceMinFloorIndex = -1000000;  //世界楼层的编号

        public static bool IsSpaceOpened = true;

        public static bool IsInSpaceFloor(int floor)
        {
            // Any floor at or below -1000000 counts, including the per-player floors below the
            // base one.
            return floor <= PlayerSpace.SpaceMinFloorIndex;   //世界层都比这个楼层小
        }

        public static int SpaceFloorIndex()
        {
            if (KNetworkManager.IsMultiple() && Config.PlayerCharacter != null)
            {
                // In multiplayer, each player's floor is offset by their netId: netId 3 gives
                // -1000003.
                return (PlayerSpace.SpaceMinFloorIndex) - (int)(Config.PlayerCharacter.netId);
            }
            else
            {
                return PlayerSpace.SpaceMinFloorIndex;
            }
        }

        #region Debug功能
        /// <summary>
        /// Debug功能，直接进入自己的传送门
        /// </summary>
        public static void DebugEnterSpace()
        {
            // Moves the player to the origin of the base space floor, not to the per-player floor
            // from SpaceFloorIndex.
            Config.PlayerObj.GetComponent<PlayerController>().SetPlayerPosFar(Vector3.zero, PlayerSpace.SpaceMinFloorIndex);   //设置到(0,0,0)位置上
        }
    #endregion
    }
}
