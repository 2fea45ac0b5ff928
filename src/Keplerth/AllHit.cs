/*
 * Filters and applies hits for a weapon, bullet or explosion. filterTarget refreshes Force from a
 * Weapon, else a Bullet, else master, then accepts targets by comparing forces against HitFriend
 * and HitEnemy. hit skips the owner, its friendly forces, stair tiles, dying targets and dodged
 * attacks, then calls target.Hit. On a bullet, a hit returns the bullet to BulletManager unless
 * its penetrate roll lets it continue.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Quavora;
//hitchecker是唯一的  一个武器上的hitchecker实现类只有一个，检测类型和检测逻辑都不同

namespace Keplerth
{
    public class AllHit : HitChecker<IFightTarget>
    {
        /// <summary>
        /// 是不是发现敌人
        /// </summary>
        public bool HitEnemy;
        /// <summary>
        /// 是不是发现友人
        /// </summary>
        public bool HitFriend;
        public Character master;
        public WeaponAttack wa;
        public bool IsExploed;
		public bool isMusketBullet;
        /// <summary>
        /// Starts at -1 and keeps its last value when none of a Weapon, Bullet or master is found.
        /// </summary>
        public int Force = -1;
		public int hitTypeExt = 0;
        // Start is called before the first frame update
        void Start()
        {

        }

        /// <summary>
        /// 过滤条件
        /// </summary>
        /// <param name="collider"></param>
        /// <returns></returns>
        public override bool filterTarget(IFightTarget target)
        {
            // 如果武器上有weapon组件，WeaponForce = weapon.WeaponForce
            if (transform.GetComponent<Weapon>() != null)
            {
                Force = transform.GetComponent<Weapon>().WeaponForce;
            }
            // 否则如果子弹上有bullet组件，WeaponForce = bullet.WeaponForce
            else if (transform.GetComponent<Bullet>() != null)
            {
                Force = transform.GetComponent<Bullet>().WeaponForce;
            }
            // 再否则，如果master存在，Force = master.Force
            else if (master != null)
            {
                Force = master.Force;
            }

            // 发现友人且同阵营，或者发现敌人且不同阵营，返回true
            if (HitFriend && Force == target.Force)
            {
                return true;
            }
            if (HitEnemy && Force != target.Force)
            {
                return true;
            }
            return false;
        }

        // ：大括号里面的代码，只会在碰撞触发后，假设过滤条件通过后触发形成效果
        /// <summary>
        /// target 是火球爆炸碰到的角色，target的类型是IFightTarget，不是gameobject，是一个可攻击的玩家/小怪/宝箱/树根
        /// </summary>
        /// <param name="target"></param>
        public override void hit(IFightTarget target)
        {

            // Without a master the self and friendly-force checks are skipped entirely.
            if (master != null)
            {
                if (target.transform.gameObject == master.transform.gameObject)//Target就是自己
                {
                    return;
                }

                if (master.FriendlyForce.Contains(target.Force))
                {
                    return;
                }
            }

            // The code assumes every layer 12 target has a TiledObject; stair tiles on that layer
            // are never hit.
            if (target.transform.gameObject.layer == 12)
            {
                if (target.transform.GetComponent<TiledObject>().Tile.Type == TileType.Stairs)
                {
                    return;
                }
            }

            if (target.IsBeDying)
            {
                return;
            }

            if (Character.DodgeJudge(target.gameObject.GetComponent<Character>()))
            {
                return;
            }

            // The buff list comes from the master and is passed to the target together with a
            // fixed exploded hit type.
            List<int> tempList = Character.AttackAttachBuffTargetList(this.master);

            target.Hit(master, wa, tempList, HitTypeExt.NewHitTypeExt(HitTypeExtEnum.IsExploed), "Particle/Perferb/HitParticle/Default");

            // Targets skipped above return early, so they do not consume the bullet.
            if (transform.GetComponent<Bullet>() != null)//处理子弹
            {
				var penetrate = transform.GetComponent<Bullet>().penetrate;
				//多数子弹不穿透
				if(penetrate > 0 && UnityEngine.Random.Range(0f,1f) <= penetrate)
				{
					return;
				}
				else if (transform.gameObject.activeSelf)
                {
                    Config.GlobalDataMgr.GetComponent<BulletManager>().FreeBullet(transform.gameObject);//打击过后的子弹回收

                }
            }
        }

    }
}
