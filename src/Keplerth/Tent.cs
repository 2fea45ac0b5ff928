/*
 * A tent spawns creatures from a fixed id pool while a nearby character of force 107 is in its
 * move-and-attack state, and spawns the rest of its quota when it dies. Per-tent state lives in a
 * static dictionary keyed by "floor,X,Y" and shared by every tent. In multiplayer, clients forward
 * both actions to the server as commands, so only the server or a single-player game changes the
 * dictionary. After four spawns the placement is replaced with thing 4332 and the tent's entry is
 * cleared.
 */
using System;
using System.Collections.Generic;
using Mirror;
using UnityEngine;

namespace Keplerth
{
    public class Tent : RangeChecker<IFightTarget>
    {

        private float scoutTime = 0f;

        /// <summary>
        /// Each spawn picks one id from this pool uniformly at random.
        /// </summary>
        private static int[] TentMonsterIds = new int[]{461,462,463,464,465};


        private static int maxCount = 4;

        /// <summary>
        /// Each value packs the last spawn tick times ten plus the spawn count, so tick 1200 with 3
        /// spawns is stored as 12003.
        /// </summary>
        private static Dictionary<string, long> TentCreatureDataDict = new Dictionary<string, long>();

        /// <summary>
        /// The range checker keeps only living targets whose Force is 107.
        /// </summary>
        public override bool filterTarget(IFightTarget target)
        {
            if (!target.Alive || target.Force != 107)
            {
                return false;
            }

            return true;
        }

        public void PlacementDie()
        {
            var tiledObj =  transform.parent.GetComponent<TiledObject>();
            TentDie(Config.FloorIndex, tiledObj.X, tiledObj.Y, tiledObj.transform.position.x, tiledObj.transform.position.y);
            
        }

        /// <summary>
        /// Spawns the creatures still owed, 4 minus the stored count: an entry with count 1 yields
        /// 3 creatures, and no entry yields 4. The entry is removed afterwards.
        /// </summary>
        public static void TentDie(int floor, int X, int Y, float posX, float posY)
        {
            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                Config.Messages.CmdTentDie(floor, X, Y, posX, posY);
                return;
            }
            
            var key = $"{floor},{X},{Y}";
            var num = (TentCreatureDataDict.ContainsKey(key) ? TentCreatureDataDict[key] : 0) % 10;
            for (long i = num; i < 4; i++)
            {
                var rndId = TentMonsterIds[UnityEngine.Random.Range(0, TentMonsterIds.Length)];
                CreateCreature(floor, X, Y, posX, posY, rndId);
            }

            TentCreatureDataDict.Remove(key);
        }


        private void Update()
        {
            scoutTime += Time.deltaTime;
            // Time accumulates across frames, so targets are scanned about every half second
            // rather than every frame.
            if (scoutTime < 0.5f)
            {
                return;
            }
            
            scoutTime = 0;

            var targets = SelectTargetAll();
            foreach (IFightTarget target in targets)
            {
                var game_target = (target as Character);
                // One attacking target is enough, so the scan stops at the first one.
                if (game_target.aiCon.CurState == ActionStateType.HumanoidMoveAndAttack)
                {
                    OnHit();
                    break;
                }
            }
        }

        public void OnHit()
        {
            var tiledObj =  transform.parent.GetComponent<TiledObject>();
            var rndId = TentMonsterIds[UnityEngine.Random.Range(0, TentMonsterIds.Length)];
            CheckCreature(Config.FloorIndex, tiledObj.X, tiledObj.Y, tiledObj.transform.position.x, tiledObj.transform.position.y, rndId);
        }
        
        public static void CheckCreature(int floor, int X, int Y, float posX, float posY, int creatureId)
        {
            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                Config.Messages.CmdTentCheckCreature(floor, X, Y, posX, posY, creatureId);

                return;
            }

            
            var key = $"{floor},{X},{Y}";
            long longValue = (TentCreatureDataDict.ContainsKey(key) ? TentCreatureDataDict[key] : 0);
            // 12003 splits into tick 1200 and count 3.
            long posLong =  longValue / 10;
            long countLong = longValue % 10;
            //在狩獵中不生產
            if (posLong > Config.WorldTicks - 50)
            {
                return;
            }

            if (countLong < maxCount)
            {

                Character character = CreateCreature(floor, X, Y, posX, posY, creatureId);
                
                // The count rises and the entry is written only when creation actually produced a
                // character.
                if (character != null)
                {
                    countLong++;

                    // Multiplayer sends the fade-in to clients as an RPC, while single player runs
                    // it locally.
                    if (KNetworkManager.IsMultiple())
                    {
                        character.GetComponent<CreatureSync>().RpcTentCreatureFadeIn(posX, posY);
                    }
                    else
                    {
                        character.GetComponent<CreatureSync>().TentCreatureFadeIn(posX, posY);
                    }
                    
                    TentCreatureDataDict[key] = (Config.WorldTicks * 10) + countLong;

                    // On the fourth spawn, the tent is swapped for thing 4332 in both the
                    // structure data and the tiled map.
                    if (countLong >= maxCount)
                    {
                        Structure.SetPlacementData(X, Y, 4332, floor, false);
                        Config.TiledMap.SetPlacement(X, Y, Tile.Tiles.GetThing(4332u), floor, false);
                        TentCreatureDataDict.Remove(key);
                    }
                }
            }
        }
        
        

        private static Character CreateCreature(int floor, int X, int Y, float posX, float posY, int creatureId)
        {
            // X and Y are passed by ref and may be rewritten, and the AnimalData and TileData
            // lookup below use the adjusted values.
            var structureArea = Structure.GetCurData(ref X,ref Y, floor);
            
            AnimalData data = new AnimalData
            {
                X = X,
                Y = Y,
                TransPosX = posX,
                TransPosY = posY,
                CreatureId = creatureId,
                DataFloor = structureArea.FloorIndex,
                BronTime = Config.GetCreatureIndex(),
                BodyId = 0
            };

            Character character = Config.MonsterSpawn.DoCreateAnimal(data,true);
            if (character == null)
            {
                return null;
            }

            // The record is added to the tile's animal list only after DoCreateAnimal returns a
            // character.
            structureArea.TileData(X, Y).Animals.Add(data);

            return character;
        }
    }

}
