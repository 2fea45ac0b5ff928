/*
 * Clears the trap's placement at (X, Y) in both the structure data and the tiled map. Then it
 * builds a WeaponAttack from the ConfigExplosive row for PlacementId, spawns an explosion at this
 * object's position tagged as a trap hit, and destroys itself. PlacementId, X and Y must be set
 * before CreatExploed is called.
 */
using UnityEngine;
using Quavora;

namespace Keplerth
{
    public class Trap11CreatExploed : MonoBehaviour
    {
        public int PlacementId;
        public int X;
        public int Y;
        public void CreatExploed()
        {
            Structure.SetPlacementData(X, Y, 0, int.MaxValue, false);
            Config.TiledMap.SetPlacement(X, Y, Tile.Empty, int.MaxValue, false);
            DataBase.ConfigExplosive con = DataBase.ConfigExplosive.get(PlacementId);

            WeaponAttack wa = new WeaponAttack();
            wa.ToCreatual = con.Attack;
            wa.ToBuild = con.AttBuild;
            wa.ToTree = con.AttTree;
            wa.ToWall = con.AttWall;
            wa.KnockBack = con.KnockBack;
            wa.DestroyLevel = con.DestroyLevel;
            wa.ExploedDamage = 0;
            wa.ExploedType = con.ExploedType;
            Explosive.CreatExploed(transform.position, wa, wa.ExploedType, null, HitTypeExtEnum.IsTrap);

            Destroy(transform.gameObject);
        }
    }
}
