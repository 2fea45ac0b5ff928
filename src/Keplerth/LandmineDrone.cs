/*
 * Sends a drone to a target character, drops a landmine under it, then flies back to its owner and
 * rearms after a wait. StartAction accepts a target only while IsReady. Reaching the target calls
 * SetLandmine, which clears the target and readiness. Returning within one unit of the owner
 * schedules SetIsReady three seconds later. The authoritative side sends the target's netId
 * through CreatureSync, with uint.MaxValue meaning no target, and other clients replay it in
 * DoMoveTo.
 */
using System;
using Mirror;
using UnityEngine;
using Newtonsoft.Json;
using Quavora;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

namespace Keplerth
{
    public class LandmineDrone : Drone
    {
        public GameObject Target;
        public GameObject Onwer;
        public float FlySpeed = 3;
        //准备就绪，可以布置
        public bool IsReady = true;
        private Character character;

        void OnEnable()
        {
            // Onwer must be assigned before the component is enabled, because character is read
            // every frame.
            character = Onwer.GetComponent<Character>();
        }

        void Update()
        {
            //联机时非本端控制，按同步的目标移动
            if (KNetworkManager.IsMultiple() && !character.hasAuthority)
            {
                DoMoveTo();
                return;
            }
            // For an AI owner, the AI's last target is offered every frame, and StartAction
            // ignores it until the drone is ready.
            if (!character.IsPlayer && character.aiCon.CurState == ActionStateType.HumanoidMoveAndAttack)
            {
                StartAction(character.aiCon.LastTarget.gameObject);
            }
            //没有目标，回主角
            if (Target != null)
            {
                // Within 0.5 units of the target the mine is placed, which also clears Target.
                MoveToTarget(Target.transform.position);
                //当无人机到达附近释放地雷
                if (Vector2.Distance(DroneNode.transform.position, Target.transform.position) <= 0.5f)
                    SetLandmine();
            }
            else
            {
                // Near the owner, the pending-invoke check keeps the three-second rearm timer from
                // restarting every frame.
                MoveToOnwer();

                //回主角，到达附近准备置地雷
                if (Vector2.Distance(DroneNode.transform.position, Onwer.transform.position) <= 1)
                {

                    //3秒后准备就绪
                    if (!IsInvoking())
                        Invoke("SetIsReady", 3);
                }
            }
            // The target needs a Character component to supply a netId.
            SyncMoveTo(Target == null ? uint.MaxValue : Target.GetComponent<Character>().netId);
        }

        void OnDisable()
        {
            // Disabling drops any target and leaves the drone unready until it returns to the
            // owner.
            IsReady = false;
            Target = null;
            LastPosition = Vector3.zero;
        }
        //开始行为 参数是主角攻击的目标
        public void StartAction(GameObject target)
        {
            if (IsReady)
            {
                Target = target;
                IsReady = false;
            }
        }

        public void SetIsReady()
        {
            IsReady = true;
        }

        //在目标位置放置地雷
        public void SetLandmine()
        {
            var landmineId = 7635;
            // Player owners place item 7634 and all other owners place 7635.
            if (Onwer.GetComponent<Character>().IsPlayer)
                landmineId = 7634;
            var absX = Structure.WorldPosToAbsPos(Target.transform.position.x);
            var absY = Structure.WorldPosToAbsPos(Target.transform.position.y);
            var tile = Config.TiledMap.GetPlacementTile(absX, absY, int.MaxValue);
            // Places a mine only on an empty tile or one marked replaceable. The drone resets
            // either way, so a blocked spot still costs a full rearm.
            if (tile == null || tile.PlacementId == 0 || tile.CanReplace)
                PlacementSetup.SetFurniture(Target.transform.position.x, Target.transform.position.y, landmineId, 1, false);
            IsReady = false;
            Target = null;
            LastPosition = Vector3.zero;
        }

        void MoveToTarget(Vector2 targetPos)
        {
            SetCurFaceSprite(DroneNode.transform.position, targetPos);
            // Moves on from LastPosition; a zero value means the move starts from the current
            // spot.
            if (LastPosition == Vector3.zero) LastPosition = DroneNode.transform.position;
            DroneNode.transform.position = Vector2.MoveTowards(LastPosition, targetPos, FlySpeed * Time.deltaTime);
            LastPosition = DroneNode.transform.position;
        }

        void MoveToOnwer()
        {
            if (Onwer == null) return;
            var targetPos = DroneStandPoses[Onwer.GetComponent<Character>().CurFaceIndex] + (Vector2)Onwer.transform.position;
            if ((Vector2)DroneNode.transform.position == targetPos)//画朝向
            {
                CurFace = Onwer.GetComponent<Character>().CurFaceIndex;
            }
            else
                SetCurFaceSprite(DroneNode.transform.position, targetPos);
            DroneNode.transform.position = Vector2.MoveTowards(DroneNode.transform.position, targetPos, FlySpeed * Time.deltaTime);
            LastPosition = DroneNode.transform.position;
        }

        private uint syncTargetNetId;

        public void SyncMoveTo(uint targetNetId)
        {
            if (syncTargetNetId == targetNetId)
                return;
            syncTargetNetId = targetNetId;
            if (KNetworkManager.IsMultiple() && character != null)
            {
                if (character.hasAuthority)
                    character.GetComponent<CreatureSync>().CmdSetLandmineDrone(targetNetId);
                else
                    DoMoveTo();
            }
        }

        public void DoMoveTo()
        {
            if (syncTargetNetId == uint.MaxValue)
                MoveToOnwer();
            else
            {
                // If the netId is not among the spawned objects, the drone stays put this frame.
                if (NetworkIdentity.spawned.TryGetValue(syncTargetNetId, out var objectIdentity))
                    MoveToTarget(objectIdentity.transform.position);
            }
        }

    }
}
