/*
 * Runs on the server to decide which player connections observe a networked object and, for
 * creatures, which player's client holds authority over it. A repeating one-second timer calls
 * RebuildObservers, which waits while any remote player is still initializing, then has Mirror
 * rebuild observers through OnRebuildObservers and reassigns authority. A player qualifies as
 * observer only when its PlayerSync finished server init and its floor matches the object's floor;
 * distance plays no part. The shared AllPlayersOnServer list is pruned of null entries during
 * rebuilds.
 */
using System.Collections.Generic;
using System.Linq;
using Keplerth;
using UnityEngine;


namespace Mirror
{
    public class KNetworkProximityChecker : NetworkBehaviour
    {
        public List<GameObject> GameObjects;

        public List<Behaviour> Components;

        /// <summary>
        /// Enables the alive check before rebuilding and the authority handover to a nearby player.
        /// </summary>
        public bool IsCreature = false;

        [Header("是否设置节点下（包括子节点）所有图的可见")]
        public bool SetVisibilityRenderers = true;

        [Tooltip("The maximum range that objects will be visible at.")]
        public int visRange = 10;

        [Tooltip("Enable to force this object to be hidden from players.")]
        public bool forceHidden;

        private void Start()
        {
            InvokeRebuildObservers();
        }

        public void InvokeRebuildObservers()
        {
            if(NetworkServer.active)
            {
                // CancelInvoke stops every pending invoke on this behaviour, so calling this again
                // restarts the schedule instead of adding a second one; off the server nothing is
                // scheduled.
                CancelInvoke();
                InvokeRepeating("RebuildObservers", 1f, 1f);
            }
        }

        bool NeedWaitPlayerInit()
        {
            var plist = KNetworkManager.AllPlayersOnServer;

            foreach(var a in plist)
            {
                if(a == null)
                    continue;

                // The host's own player is not waited on, only remote players whose PlayerSync
                // reports IsInitInServer false.
                if(a.GetComponent<Character>().isLocalPlayer)
                    continue;

                var ps = a.GetComponent<PlayerSync>();

                if(!ps.IsInitInServer)
                    return true;
            }
            return false;
        }

        public void RebuildObservers()
        {
            if(NeedWaitPlayerInit())
                return;

            if(!netIdentity.isServer)
                return;

            if(!gameObject.activeSelf)
                return;

            if(IsCreature)
            {
                var c = GetComponent<Character>();
                if(c != null)
                {
                    if(!c.Alive)
                        return;
                }
            }

            netIdentity.RebuildObservers(false);

            ChangeAuthority();
        }

        public override bool OnCheckObserver(NetworkConnection newObserver)
        {
            if(forceHidden)
                return false;

            var ps = newObserver.identity.GetComponent<PlayerSync>();

            if(ps == null)
                return false;

            if(!ps.IsInitInServer)
                return false;
            
            if(ps.CurFloor != netIdentity.FloorIndex)
                return false;
        
            return true;
        }


        public override bool OnRebuildObservers(HashSet<NetworkConnection> observers, bool initial)
        {
            var plist = KNetworkManager.AllPlayersOnServer;

            // Iterates backwards so RemoveAt on a null entry does not skip the next player; the
            // removal changes the shared list seen by every other caller.
            for(int i = plist.Count-1; i >= 0; i--)
            {
                var obj = plist[i];
                if(obj == null)
                {
                    plist.RemoveAt(i);
                    continue;
                }

                // Checked after the null pruning, so a force-hidden object still cleans the list
                // but adds no observers.
                if(forceHidden)
                    continue;

                var ps = obj.GetComponent<PlayerSync>();
                if(ps == null)
                    continue;

                if(!ps.IsInitInServer)
                    continue;

                if(ps.CurFloor != netIdentity.FloorIndex)
                    continue;

                var conn = obj.GetComponent<NetworkIdentity>().connectionToClient;
                observers.Add(conn);

            }
            return true;
        }

        bool InAuthorityRange()
        {
            if(netIdentity.connectionToClient == null)
                return false;

            var player = netIdentity.connectionToClient.identity;
            if(player == null)
                return false;

            if(player.GetComponent<PlayerSync>().CurFloor != netIdentity.FloorIndex)
                return false;

            var pos = netIdentity.transform.position - player.transform.position;
            
            // The range is a box, not a circle: each axis is tested against its own limit, so a
            // player close in x but beyond MaxStopDistanceY counts as out of range.
            if(Mathf.Abs(pos.x) > AiController.MaxStopDistanceX || Mathf.Abs(pos.y) > AiController.MaxStopDistanceY)
                return false;

            return true;
        }

        void ChangeAuthority()
        {
            if(!IsCreature)
                return;

            if(netIdentity == null)
                return;

            var cs = netIdentity.GetComponent<CreatureSync>();
            if(cs.IsAuthorityLocked())
                return;

            // An owner still on the same floor and inside the box keeps authority, so ownership
            // does not move between players every tick.
            if(InAuthorityRange())
                return;

            // find the nearest player in the same floor
            var newConn = FindNearestPlayer();

            // Null means no player on the creature's floor yielded a connection, so authority is
            // dropped and the creature is reported through OnServerDeleteCreature.
            if(newConn == null)
            {
                if(netIdentity.connectionToClient != null)
                    netIdentity.RemoveClientAuthority();
                Config.Messages.OnServerDeleteCreature(netIdentity);
                return;
            }
            // no owner, add new owner
            if(netIdentity.connectionToClient == null)
            {
                netIdentity.AssignClientAuthority(newConn);
            }
            // different owner, change owner
            else if(newConn != netIdentity.connectionToClient)
            {
                netIdentity.RemoveClientAuthority();
                netIdentity.AssignClientAuthority(newConn);
            }
        }

        NetworkConnection FindNearestPlayer()
        {
            float minDistance = float.MaxValue;
            NetworkConnection result = null;
            var plist = KNetworkManager.AllPlayersOnServer;

            foreach(var a in plist)
            {
                var ps = a.GetComponent<PlayerSync>();
                if(ps.CurFloor != netIdentity.FloorIndex)
                    continue;

                var conn = a.GetComponent<NetworkIdentity>().connectionToClient;
                var dis = Vector2.Distance((Vector2)a.transform.position, (Vector2)transform.position);
                // The first player on the floor is taken even outside the box and sets the
                // distance to beat.
                if(result == null)
                {
                    minDistance = dis;
                    result = conn;
                    continue;
                }

                //within authority range
                var pos = netIdentity.transform.position - a.transform.position;
                // Later players replace the result only when inside the box and no farther, ties
                // going to the later one. Example: A first at distance 4 outside the box, then B
                // at 5 inside, keeps A; with A at 30, B wins, and a later C at 3 outside the box
                // does not.
                if(Mathf.Abs(pos.x) <= AiController.MaxStopDistanceX 
                    && Mathf.Abs(pos.y) <= AiController.MaxStopDistanceY
                    && dis <= minDistance
                    )
                {
                    minDistance = dis;
                    result = conn;
                    continue;
                }
            }
            return result;
        }
    }
}
