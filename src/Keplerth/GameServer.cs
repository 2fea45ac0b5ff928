using UnityEngine;

namespace Keplerth
{
    /// <summary>
    /// Requests return nothing. LocalServer writes path results into the character's aiCon and runs
    /// structure loading later from Update.
    /// </summary>
    public abstract class GameServer : MonoBehaviour
    {
        /// <summary>
        /// 开始寻路，计算路径
        /// </summary>
        /// <param name="startPoint">出发点</param>
        /// <param name="endPoint">目标点</param>
        /// <param name="source">需要计算寻路的生物</param>
        public abstract void GetAStarData(PointData startPoint, PointData endPoint, Character source);
        /// <summary>
        /// 获取指定坐标区域的建筑数据
        /// </summary>
        /// <param name="playerBaseX"></param>
        /// <param name="playerBaseY"></param>
        public abstract void GetStructureData(int playerBaseX,int playerBaseY);

        /// <summary>
        /// 创建生物
        /// </summary>
        /// <param name="playerBaseX"></param>
        /// <param name="playerBaseY"></param>
        public abstract void CreateCreature(int playerBaseX, int playerBaseY);

        /// <summary>
        /// 存档
        /// </summary>
        public abstract void SaveData();
    }
}
