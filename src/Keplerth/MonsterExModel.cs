/*
 * Component on an extra body model that keeps the Character given to Init as its Master, plus a
 * prefab reference.
 */
using UnityEngine;

namespace Keplerth
{
    public class MonsterExModel:MonoBehaviour
    {
        public Character Master;
        public GameObject CustomPerfabs;
        /// <summary>
        /// 在即将开启时调用
        /// </summary>
        public void Init(Character master)
        {
            Master = master;
        }
    }
}
