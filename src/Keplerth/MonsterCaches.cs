/*
 * Object pool for one creature prefab. Create hands out an inactive Character, reusing a freed one
 * when any are held and otherwise instantiating a new one under CreatureList with a fresh
 * cacheIndex. Free deactivates and stores a creature for reuse, or destroys it when the pool is
 * full or the creature is unrecyclable.
 */
using Mirror;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Keplerth
{
    [System.Serializable]
    public class MonsterCaches
    {
        /// <summary>
        /// Static, so indices stay unique across every MonsterCaches instance; the first new
        /// creature gets 1.
        /// </summary>
        private static int cacheIndex;
        public int MaxCaches = 50;
        public GameObject Prefab;
        public GameObject CreatureList;
        private Dictionary<int, Character> caches = new Dictionary<int, Character>();

        public Dictionary<int, Character> Caches { get => caches; set => caches = value; }

        public Character Create()
        {
            Character cacheMonster;
            if (Caches.Count > 0)
            {
                // Takes whichever entry the dictionary enumerates last. Both reused and new
                // creatures are returned inactive, so the caller must activate them.
                cacheMonster = Caches.Last().Value;
                Caches.Remove(Caches.Last().Key);
                cacheMonster.gameObject.SetActive(false);
            }
            else
            {
                GameObject temp= Object.Instantiate(Prefab);
                temp.gameObject.SetActive(false);
                temp.transform.SetParent(CreatureList.transform);
                cacheMonster = temp.GetComponent<Character>();
                cacheIndex++;
                cacheMonster.cacheIndex = cacheIndex;
            }
            return cacheMonster;
        }

        public void Free(Character monster)
        {
            if (monster == null || monster.gameObject == null) return;
            // For example, with MaxCaches 50 and 50 already stored, the next freed creature is
            // destroyed.
            if (Caches.Count >= MaxCaches || monster.IsUnrecyclable)
            {
                Object.Destroy(monster.gameObject);
            }
            else
            {
                monster.gameObject.SetActive(false);
                // A creature already stored is left as it is. In multiplayer, a newly stored one
                // has its net id and synced vars reset so its reuse starts fresh.
                if (!Caches.ContainsKey(monster.cacheIndex))
                {
                    Caches.Add(monster.cacheIndex, monster);
                    if (KNetworkManager.IsMultiple())
                    {
                        monster.netIdentity?.ResetNetId();
                        monster.GetComponent<CreatureSync>().ResetVars();
                    }
                }
            }
        }
    }
    [System.Serializable]
    public class ExBodyModels
    {
        public List<GameObject> ExModels;
    }
}
