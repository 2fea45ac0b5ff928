/*
 * Applies explosion damage in hit, skipping the shooter, its own and friendly forces, stair tiles
 * and dodged targets. Each hit is tagged with the IsExploed flag and shown with the default hit
 * particle.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Keplerth
{
    public class ExploedHit : AllHit
    {
        //分裂时是否赋予离子自疗
        public bool isIonSkinExploed;

        public override void hit(IFightTarget target)
        {
            if (master != null)
            {
                //击中的目标就是发射者
                if (target.transform.gameObject == master.transform.gameObject)
                {
                    return;
                }
                //子弹发射者是本阵营的则不会打自己（但是如果本阵营是AI，还是会打玩家）
                if (target.Force == master.Force ||
                    master.FriendlyForce.Contains(target.Force)
                    )
                {
                    return;
                }
            }

            //爆炸不能打到楼梯
            if (target.transform.gameObject.layer == 12 && target.transform.GetComponent<TiledObject>().Tile.Type == TileType.Stairs)
            {
                return;
            }
            if (Character.DodgeJudge(target.gameObject.GetComponent<Character>()))
            {
                return;
            }

            // When set, buff 82 is added to the shared BuffList before that list is passed to
            // target.Hit.
            if (isIonSkinExploed)
            {
                BuffList.Add(82);
            }

            target.Hit(master, wa, BuffList, Keplerth.HitTypeExt.AddHitTypeExt(hitTypeExt, HitTypeExtEnum.IsExploed), "Particle/Perferb/HitParticle/Default");
        }

        public List<int> BuffList = new List<int>();
    }
}
