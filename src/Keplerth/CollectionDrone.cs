/*
 * Flies a drone toward drop items inside its CollectionRange, or back to a stand point beside its
 * owner when there are none. On the authoritative side DoAction picks a target each frame and
 * passes it to SyncMoveTo, which sends changes through CreatureSync. Other clients skip the
 * selection step and replay the last synced target in DoMoveTo. A target position of zero is the
 * shared signal to return to the owner. Speed grows with distance, and for item targets also with
 * the number of items in range.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using System.Linq;
using Random = UnityEngine.Random;
using Mirror;
using Object = UnityEngine.Object;

namespace Keplerth
{
    public class CollectionDrone : Drone
    {
        public CollectionRange CollectionRange;
        public GameObject FindItemEffect;
        public Character Owner;
        /// <summary>
        /// Item count at the last sort; the value -1 forces a sort the first time items appear.
        /// </summary>
        int lastCount = -1;
        float FlySpeed = 2f;

        void OnEnable()
        {
            Owner = GetComponentInParent<Character>();
        }

        private bool syncFindItemEffect;
        private Vector3 syncPosition;
        private int syncCount;
        void Update()
        {
            SetMaterialInWall();
            DoAction();
        }

        void DoAction()
        {
            if (KNetworkManager.IsMultiple() && Owner != null && !Owner.hasAuthority)
            {
                DoMoveTo();
                return;
            }
            if (CollectionRange.TargetDropItems.Count > 0)
            {
                FindItemEffect.SetActive(true);
                // Re-sorts by distance only when the count changes, so index 0 is the item that
                // was nearest then, not necessarily the nearest now.
                if (lastCount != CollectionRange.TargetDropItems.Count)
                {
                    CollectionRange.TargetDropItems.Sort(rn);
                    lastCount = CollectionRange.TargetDropItems.Count;
                }
            }
            else
                FindItemEffect.SetActive(false);
            //去最近的掉落物，玩家背包满后优先去铃铛，没铃铛回玩家身边
            var targetPos = Vector2.zero;
            if (CollectionRange.TargetDropItems.Count > 0)
            {
                if (Config.BagInfoScript.IsBigBagFull()) //玩家背包满后优先去铃铛
                {
                    // Takes the first item in range with subType 999; targetPos stays zero when
                    // there is none.
                    foreach (var item in CollectionRange.TargetDropItems)
                    {
                        if (item.GetComponent<DropItem>().itemInfo != null && item.GetComponent<DropItem>().itemInfo.subType == 999) //铃铛
                        {
                            targetPos = item.transform.position;
                            break;
                        }
                    }
                }
                else //优先去最近的
                {
                    targetPos = CollectionRange.TargetDropItems[0].transform.position;
                }
                if (targetPos == Vector2.zero) //玩家背包满后却没铃铛，回玩家身边
                {
                    MoveToOwner();
                }
                else
                {
                    MoveToDropItem(targetPos);
                }
            }
            else
            {
                MoveToOwner();
            }
            // Once the range is empty, lastCount keeps its previous value, and the zero position
            // still tells receivers to go to the owner.
            SyncMoveTo(FindItemEffect.activeSelf, targetPos, lastCount);
        }

        void MoveToTarget(Vector2 targetPos, int targetCount)
        {
            SetCurFaceSprite(DroneNode.transform.position, targetPos);
            var dis = Vector2.Distance(DroneNode.transform.position, targetPos);
            // Example: 4 units away with 2 items gives 0.3 + 0.5 + 0.1 = 0.9, times FlySpeed 2, so
            // 1.8 units per second.
            var speed = 0.3f + dis / 8 + targetCount / 20f;
            // A LastPosition of zero marks a fresh start, so the move begins from the current
            // spot.
            if (LastPosition == Vector3.zero) LastPosition = DroneNode.transform.position;
            DroneNode.transform.position = Vector2.MoveTowards(LastPosition, targetPos, speed * FlySpeed * Time.deltaTime);
            LastPosition = DroneNode.transform.position;
        }
        void MoveToDropItem(Vector2 targetPos)
        {
            MoveToTarget(targetPos, CollectionRange.TargetDropItems.Count);
        }

        void MoveToOwner()
        {
            // DroneStandPoses is indexed by the owner's facing, so it needs an entry for each
            // facing index.
            var targetPos = DroneStandPoses[Owner.CurFaceIndex] + (Vector2)Owner.transform.position;
            if ((Vector2)DroneNode.transform.position == targetPos)//画朝向
            {
                CurFace = Owner.CurFaceIndex;
            }
            else
                SetCurFaceSprite(DroneNode.transform.position, targetPos);
            var dis = Vector2.Distance(DroneNode.transform.position, targetPos);
            // Example: 5 units away gives 0.5 + 1 = 1.5, times FlySpeed 2, so 3 units per second.
            var speed = 0.5f + dis / 5;
            DroneNode.transform.position = Vector2.MoveTowards(DroneNode.transform.position, targetPos, speed * FlySpeed * Time.deltaTime);
            LastPosition = DroneNode.transform.position;
        }
        public void SyncMoveTo(bool findItemEffect, Vector3 position, int count)
        {
            // Only changed values are sent or replayed. The cache starts at false, zero and 0, so
            // a first call with those values does nothing.
            if (syncFindItemEffect == findItemEffect && syncPosition == position && syncCount == count)
                return;
            syncFindItemEffect = findItemEffect;
            syncPosition = position;
            syncCount = count;
            if (KNetworkManager.IsMultiple() && Owner != null)
            {
                if (Owner.hasAuthority)
                    Owner.GetComponent<CreatureSync>().CmdSetCollectionDrone(findItemEffect, position, count);
                else
                    DoMoveTo();
            }
        }

        public void DoMoveTo()
        {
            FindItemEffect.SetActive(syncFindItemEffect);
            // A zero position is the return-to-owner signal set by DoAction.
            if (syncPosition == Vector3.zero)
                MoveToOwner();
            else
                MoveToTarget(syncPosition, syncCount);
        }

        int rn(GameObject x, GameObject y)
        {
            // Orders items by ascending distance to the drone.
            return Vector2.Distance(x.transform.position, DroneNode.transform.position).CompareTo(Vector2.Distance(y.transform.position, DroneNode.transform.position));
        }
    }
}
