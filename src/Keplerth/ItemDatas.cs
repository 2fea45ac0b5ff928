using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

namespace Keplerth
{
    /// <summary>
    /// Holds one container. Items maps a slot index to an item, and slots can be missing or null.
    /// </summary>
    [ProtoContract]
    public class ItemDatas
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public BagType type;
        [ProtoMember(3)]
        public float fuelLeftSecs;
        [ProtoMember(4)]
        float craftBeingSecs;
        [ProtoMember(5)]
        public long closeTicks;

        [ProtoMember(6)]
        public Dictionary<int, ItemData> items = new Dictionary<int, ItemData>();
        /// <summary>
        /// key 从0开始，长度大小 >= itemMaxCount
        /// 不要直接使用该字段, 使用GetItemData()
        /// </summary>
        public Dictionary<int, ItemData> Items
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
            }
        }

        public float CraftBeingSecs
        {
            get { return craftBeingSecs; }
            set { craftBeingSecs = value; }
        }


        public ItemDatas() { }
        public ItemDatas(int id)
        {
            this.id = id;
        }

        /// <summary>
        /// The close time of a crafting container was stamped on the sender's clock when it
        /// closed; the receiver stamps it again with its own WorldTicks so the offline catch-up
        /// (CraftThing.SetOfflineData) runs from the moment it stored the data. 0 means nothing
        /// to catch up and stays 0.
        /// </summary>
        public void ReSetMoveData()
        {
            if (closeTicks != 0)
            {
                closeTicks = Config.WorldTicks;
            }
        }
    }
}
