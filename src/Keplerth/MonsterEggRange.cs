/*
 * Trigger area around an egg tile that keeps TargetList: the characters inside whose CreatureId is
 * listed for that egg. MonsterCreateEgg reads the size of this list to cap spawning.
 */
using DataBase;
using System.Collections.Generic;
using UnityEngine;

namespace Keplerth
{
    public class MonsterEggRange : MonoBehaviour
    {
        public TiledObject TileEgg;
        private List<Character> targetList = new List<Character>();

        public List<Character> TargetList { get => targetList; set => targetList = value; }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            Character targetCharacter = collision.gameObject.GetComponent<Character>();
            if (targetCharacter != null)
            {
                // Characters are counted only while the tile is still an egg of either kind.
                if (TileEgg.Tile.Type != TileType.AnimalEgg && TileEgg.Tile.Type != TileType.MosterEgg)
                {
                    return;
                }
                if (System.Array.IndexOf(ConfigMonsterEgg.getSameCreatureId(TileEgg.Tile.PlacementId), targetCharacter.CreatureId) != -1)
                {
                    TargetList.Add(targetCharacter);
                }
            }
        }

        void OnTriggerExit2D(Collider2D collision)
        {
            Character targetCharacter = collision.gameObject.GetComponent<Character>();
            if (targetCharacter != null)
            {
                // Exits remove any character; List.Remove does nothing if the character was never
                // added.
                TargetList.Remove(targetCharacter);
            }
        }

        private void OnDisable()
        {
            // Clearing here means each activation of the range starts from an empty list.
            TargetList.Clear();
        }
    }
}
