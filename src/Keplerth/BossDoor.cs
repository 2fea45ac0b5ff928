/*
 * Controls a boss-room door placement: its two door objects, the animators of a black and a white
 * boss, and the spawning of the black boss. In multiplayer, ActiveBlackManBoss sends a network
 * command. In single player it marks the door's tile as used and spawns the boss only if the tile
 * was not already marked. When the object is re-parented under a tiled object, the door and boss
 * animations are restored from the tile's StateSwtich.
 */
using Mirror;
using UnityEngine;
using Quavora;
namespace Keplerth
{
    public class BossDoor : MonoBehaviour
    {
        public Animator BlackBossAni;
        public Animator WhiteBossAni;
        public GameObject Door0;
        public GameObject Door1;
        public void ClickDoorStartFight()
        {
            Door0.SetActive(true);
            Door1.SetActive(true);
        }

        public void OpenDoor()
        {
            Door1.SetActive(false);
        }
        public void CreatBlackBoss()
        {
            ClickDoorStartFight();
        }

        public void ActiveBlackManBoss()
        {
            // In multiplayer nothing is changed locally here; the command carries this door's
            // position and the current floor.
            if (KNetworkManager.IsMultiple() == true)
            {
                Config.Messages.CmdActiveBlackManBoss(transform.position.x, transform.position.y, Config.FloorIndex);
            }
            else
            {
                if (DoBossDoorSetState(transform.position.x, transform.position.y,Config.FloorIndex))
                {
                    DoCreateBlackBoss(transform.position.x, transform.position.y, Config.FloorIndex);
                }
            }
        }

        /// <summary>
        /// Returns true only when the tile's Default1 value was still 0 or below and has now been
        /// switched on; false means the door was already used.
        /// </summary>
        public static bool DoBossDoorSetState(float x,float y,int floor)
        {
            int absX = Structure.WorldPosToAbsPos(x);
            int absY = Structure.WorldPosToAbsPos(y);
            // GetCurData takes these by reference, so copies are passed to keep absX and absY for
            // the calls below.
            int curX = absX;
            int curY = absY;
            if (Structure.GetCurData(ref curX, ref curY, floor).TileData(curX,curY).Default1 <= 0)
            {
                Tile tile = Config.TiledMap.GetPlacementTile(absX, absY, floor);

                if (tile != null)
                {
                    tile.SetStateSwtich(absX, absY, true, 1, floor);
                }
                else
                {
                    // With no placement tile, the value is written straight into the structure
                    // data; a repeat call then finds 1 and returns false.
                    Structure.SetData(absX, absY, 1, StructureType.Default1, floor);
                }
                
                    return true;
                
            }
            return false;
        }

        public static void DoCreateBlackBoss(float x, float y, int floor)
        {
            // Spawns only when the given floor is the one currently loaded; calls for other floors
            // do nothing.
            if (floor == Config.FloorIndex)
            {
                CreaturePlacement creaturePlacement = new CreaturePlacement();
                // The placement info records the door's position and floor, not the spawn point,
                // which sits 0.5 below.
                creaturePlacement.placementId = 8040;
                creaturePlacement.x = x;
                creaturePlacement.y = y;
                creaturePlacement.floor = floor;
                int creatureId = 5009;
                Vector2 pos = new Vector2(x, y - 0.5f);
                var boss = Config.MonsterSpawn.CreateCreature(pos, (int)creatureId, false);
                boss.CreatePlacementInfo = creaturePlacement;
            }
        }



        /// <summary>
        /// Every re-parenting reapplies the door state with isSwitchDoor false, so the closed-state
        /// reset can run.
        /// </summary>
        private void OnTransformParentChanged()
        {
            Id8040(false);
        }

        public void Id8040(bool isSwitchDoor)
        {
            TiledObject tiled = transform.parent?.GetComponent<TiledObject>();

            if(tiled == null)
            {
                return;
            }
            if (tiled.Tile.PlacementId == 8040)
            {

                // The door component is taken from the first extra model of the parent's
                // PlacementParticle, which may not be this instance.
                BossDoor bossdoor = tiled.transform.GetComponent<PlacementParticle>().ExMods[0].GetComponent<BossDoor>();
                

                if (tiled.Tile.StateSwtich)
                {

                    //打开门后进入开怪状态
                    bossdoor.BlackBossAni.Play("BlackBoss10-14FightIdle", 0, 0f);
                    bossdoor.WhiteBossAni.Play("WhiteBoss10-14FightIdle", 0, 0f);
                    bossdoor.Door0.SetActive(true);
                    bossdoor.Door1.SetActive(true);
                    
                }
                else
                {
                    //关闭门后进入初识状态
                    if(!isSwitchDoor)
                    {
                        bossdoor.BlackBossAni.Play("BlackBoss10-14Start", 0, 0f);
                        bossdoor.WhiteBossAni.Play("WhiteBoss10-14Start", 0, 0f);
                        bossdoor.Door0.SetActive(true);
                        bossdoor.Door1.SetActive(false);
                        // Also sets the HideSurvey value at the door's tile to 0.
                        Structure.SetData(tiled.X, tiled.Y, 0, StructureType.HideSurvey, int.MaxValue);
                    }
                    
                }
                
            }
        }

    }
}
