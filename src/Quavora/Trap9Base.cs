/*
 * Removes its own placement from the map. PlacementHit clears the tile at the placement's X and Y,
 * both in Structure's data and in Config.TiledMap. DoAnim, a static helper, spawns the Trap9Anim
 * prefab as a child of a target. It places the prefab at the target's position, moved 0.1 units
 * down.
 */
using UnityEngine;
using Keplerth;

namespace Quavora
{
    public class Trap9Base : MonoBehaviour
    {
        private GameObject placement;

        public Trap9Effect TrapEffect;

        public void SetState(GameObject g, bool isPlayerSet)
        {
            TrapEffect.IsPlayerSet = isPlayerSet;
            placement = g;
        }

        public void PlacementHit(Transform target)
        {

            TilePlacement p = placement.GetComponent<TilePlacement>();
            Structure.SetPlacementData(p.TiledObject.X, p.TiledObject.Y, 0, int.MaxValue, false);
            Config.TiledMap.SetPlacement(p.TiledObject.X, p.TiledObject.Y, Tile.Empty, int.MaxValue, false);

        }

        public static void DoAnim(Transform target)
        {
           GameObject animobject= Object.Instantiate(Prefabs.This.Trap9Anim);
            animobject.transform.SetParent(target);

            animobject.transform.localScale = Vector3.one;
            animobject.transform.position = target.position;
            animobject.transform.Translate(Vector3.down * 0.1f);

        }

    }
}
