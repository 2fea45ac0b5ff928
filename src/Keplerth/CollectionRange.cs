/*
 * Keeps the list of drop items currently inside this trigger, which CollectionDrone reads and
 * sorts. Entering objects named DropItem(Clone) that have item info are added once, except for
 * subType 998, and they are removed on exit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System.Linq;
using Random = UnityEngine.Random;
using System.Xml.Serialization;
using Object = UnityEngine.Object;

namespace Keplerth
{
    //掉落物由CollectionRange管理，防止添加过多掉落物
    public class CollectionRange : MonoBehaviour
    {
        void OnTriggerEnter2D(Collider2D collision)
        {
            if(collision.name == "DropItem(Clone)" && collision.gameObject.GetComponent<DropItem>().itemInfo != null)
            {
                if (collision.gameObject.GetComponent<DropItem>().itemInfo.subType == 998) return;
                if (!TargetDropItems.Contains(collision.gameObject))
                    TargetDropItems.Add(collision.gameObject);
            }
            
        }

        void OnTriggerExit2D(Collider2D collision)
        {
            if (collision.name == "DropItem(Clone)" && TargetDropItems.Contains(collision.gameObject))
                TargetDropItems.Remove(collision.gameObject);
        }

        /// <summary>
        /// This list is public and sorted in place by CollectionDrone, so its order changes outside
        /// this class.
        /// </summary>
        public List<GameObject> TargetDropItems = new List<GameObject>();
    }
}
