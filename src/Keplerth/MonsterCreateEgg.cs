/*
 * Drives a spawner placed on a tile. Each render update of a placement of type 23 or 24 sizes the
 * Range trigger, restarts the spawn cycle and starts a one-second timer that adds to the tile's
 * GrowTime. StartCreate waits out a random refresh time minus the GrowTime already counted.
 * CheckCreate briefly enables Range so MonsterEggRange can count nearby creatures, and BeginCreate
 * checks limits, spawns through MonsterSpawn and starts the cycle again unless the egg is
 * single-use. GrowTime lives on the tile, so time already waited carries over when the cycle
 * restarts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DataBase;
using Quavora;

namespace Keplerth
{
    public class MonsterCreateEgg : MonoBehaviour
    {
      
        public TiledObject TiledObject;
        public GameObject Range;

        private void Awake()
        {
            TiledObject.OnRenderUpdated += Active;
        }

        /// <summary>
        /// Called on every render update; each valid call restarts the spawn coroutine and the
        /// repeating timer, while any other type cancels the timers.
        /// </summary>
        private void Active()
        {
            int placementId = TiledObject.Tile.PlacementId;
            var tileInfo=ConfigPlacement.get(placementId);
            if (tileInfo != null && (tileInfo.Type == 24 || tileInfo.Type == 23))
            {
                Range.GetComponent<MonsterEggRange>().GetComponent<CircleCollider2D>().radius = ConfigMonsterEgg.getRefreshArea(placementId);
                StopAllCoroutines();
                CancelInvoke();
                StartCoroutine(StartCreate());
                // The method is called by name, so renaming UpdateGrowTime would silently stop the
                // timer.
                InvokeRepeating("UpdateGrowTime", 1, 1);
            }
            else
            {
                CancelInvoke();
            }
        }

        private void UpdateGrowTime()
        {
            // Each tick stores GrowTime + 1 on the tile at this object's X and Y; for example, 45
            // becomes 46.
            TiledObject.Tile.SetGrowTime(TiledObject.X, TiledObject.Y, TiledObject.Tile.GrowTime + 1);
        }

        private IEnumerator StartCreate()
        {
            int[] arr = ConfigMonsterEgg.getRefreshTime(TiledObject.Tile.PlacementId);
            // The wait is drawn from the two configured bounds. For example, a draw of 60 with
            // GrowTime 45 waits 15 s. With GrowTime 70 spawning is checked at once, and with
            // GrowTime exactly 60 the wait is 0 s.
            long seconds = Utility.UnityRange(arr[0], arr[1]);
            if (TiledObject.Tile.GrowTime > seconds)
            {
                StartCoroutine(CheckCreate());
            }
            else
            {
                seconds -= TiledObject.Tile.GrowTime;
                yield return new WaitForSeconds(seconds);
                StartCoroutine(CheckCreate());
            }
            // GrowTime resets to 0 once the wait is over. This happens before BeginCreate, which
            // CheckCreate delays by one second.
            TiledObject.Tile.SetGrowTime(TiledObject.X, TiledObject.Y, 0);
        }

        IEnumerator CheckCreate()
        {
            int placementId = TiledObject.Tile.PlacementId;
            // Only eggs with NeedSave 0 read TargetList, so only they turn on Range. The
            // one-second wait lets trigger-enter events fill the list before BeginCreate counts
            // it, and turning Range off again empties it through MonsterEggRange.OnDisable.
            if (ConfigMonsterEgg.getNeedSave(placementId) == 0)
            {
                Range.SetActive(true);
            }
            yield return new WaitForSeconds(1);
            BeginCreate();
            if (ConfigMonsterEgg.getNeedSave(placementId) == 0)
            {
                Range.SetActive(false);
            }
        }

        private void BeginCreate()
        {
            int placementId =TiledObject.Tile.PlacementId;
            var data = ConfigMonsterEgg.get(placementId);
            int max = data.MaxValue;
            MonsterEggRange eggRange = Range.GetComponent<MonsterEggRange>();
            // Every early return restarts StartCreate, so a skipped spawn is retried on the next
            // cycle. In multiplayer, a spawn goes ahead only on the client for which
            // IsNeareastCharacter returns true at the egg position.
            if (KNetworkManager.IsMultiple()&&!PlayerSync.IsNeareastCharacter(TiledObject.transform.position.x, TiledObject.transform.position.y))
            {
                StartCoroutine(StartCreate());
                return;
            }
            if (data.NeedSave == 0 )
            {
                // For example, MaxValue 3 with three matching creatures in range skips this round.
                if (eggRange.TargetList.Count >= max)
                {
                    StartCoroutine(StartCreate());
                    return;
                }
            }
            else
            {
                var status=Structure.CheckEggCanProduct(placementId, transform.position.x, transform.position.y);
                if (!status)
                {
                    StartCoroutine(StartCreate());
                    return;
                }
            }
            int[] arr = data.MonsterId;
            // Random.Range with int arguments excludes the upper bound, so any index of MonsterId
            // can be picked.
            int id = arr[UnityEngine.Random.Range(0, arr.Length)];
            int[] arr2 = data.MonsterValue;
            int amount=0;
            // Both types take the first MonsterValue as the count, and type 24 also stops the grow
            // timer. Any other type gets a count of 0 and spawns nothing.
            if (ConfigPlacement.getType(placementId) == 24)
            {
                CancelInvoke();
                amount = arr2[0];
            }else if (ConfigPlacement.getType(placementId) == 23)
            {
                amount = arr2[0];
            }
            // Placement 7305 hands the chosen id to Tent.CheckCreature instead of spawning here.
            if (placementId == 7305)
            {
                Tent.CheckCreature(Config.FloorIndex, TiledObject.X, TiledObject.Y, TiledObject.transform.position.x, TiledObject.transform.position.y, id);
                StartCoroutine(StartCreate());
                return;
            }

            int absX = Structure.WorldPosToAbsPos(transform.position.x);
            int absY = Structure.WorldPosToAbsPos(transform.position.y);
            // absX and absY are passed by ref, so GetCurData may change them before they are
            // written into each AnimalData.
            var curData = Structure.GetCurData(ref absX, ref absY);
            for (int i = 0; i < amount; i++)
            {
                AnimalData aniData = new AnimalData()
                {
                    X = absX,
                    Y = absY,
                    TransPosX = transform.position.x,
                    TransPosY = transform.position.y,
                    CreatureId = id,
                    DataFloor = curData.FloorIndex,
                    BodyId = 0,
                    BronTime = Config.GetCreatureIndex()
                };
                // Both paths pass isNeedSave false. Eggs with NeedSave set also mark the spawn as
                // a server change and record the data in the tile's Animals list.
                if (data.NeedSave == 0)
                {
                    Config.MonsterSpawn.DoCreateAnimal(aniData, isServerChange: false, isNeedSave: false);
                }
                else
                {
                    Config.MonsterSpawn.DoCreateAnimal(aniData, isServerChange: true, isNeedSave: false);
                    curData.TileData(absX, absY).Animals.Add(aniData);
                }

            }

            // Single-use eggs collect their placement and stop all coroutines; all others loop
            // back into StartCreate.
            if (data.Disposable == 1)
            {
                PlacementSetup.CollectPlacement(TiledObject.X, TiledObject.Y);
                StopAllCoroutines();
            }
            else
            {
                StartCoroutine(StartCreate());
            }
        }
    }
}
