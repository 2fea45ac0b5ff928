/*
 * Decides what a projectile does on touching a fight target: filterTarget screens targets by
 * force, and hit runs early-return checks before applying damage through target.Hit. An accepted
 * hit is recorded in HitedList, may heal Master once by leech life and may spawn one explosion. It
 * then either lets the projectile fly on after a penetration roll or returns it to the
 * BulletManager pool. The AlreadyHit, AlreadyExploed and IsleechLifeCurHit flags carry state
 * between contacts.
 */
using Mirror;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Quavora;

namespace Keplerth
{
    public class BulletHit : HitChecker<IFightTarget>
    {
        //被这颗子弹击中的对象列表，避免本次碰撞重复击中同一个目标
        public List<GameObject> HitedList = new List<GameObject>();

        //子弹发射者
        public int MasterInstanceId;

        public bool HitEnemy;
        public bool HitFriend;
        Character master;

        /// <summary>
        /// -1 means no force was found; filterTarget then rejects every target.
        /// </summary>
        private int Force = -1;

        /// <summary>
        /// The Master setter writes into wa when the shooter is a player, so wa must be assigned
        /// before Master in that case.
        /// </summary>
        public WeaponAttack wa;

        /// <summary>
        /// For a player shooter, or a pet whose owner is a player, the current world tick is stored
        /// in wa and added once to the shooter's RemoteAttack and RemoteCritical tick lists, each
        /// list created on first use.
        /// </summary>
        public Character Master
        {
            get { return master; }
            set
            {
                master = value;
                if (master == null) return;
                if (master.IsPlayer || (master.PetOnwer != null && master.PetOnwer.IsPlayer))
                {
                    wa.AttackWorldTick = Config.WorldTicks;
                    if (!master.AttackWorldTicks.ContainsKey(AttackEffectType.RemoteAttack))
                    {
                        master.AttackWorldTicks.Add(AttackEffectType.RemoteAttack, new List<long>());
                    }
                    if (!master.AttackWorldTicks[AttackEffectType.RemoteAttack].Contains(wa.AttackWorldTick))
                    {
                        master.AttackWorldTicks[AttackEffectType.RemoteAttack].Add(wa.AttackWorldTick);
                    }
                    if (!master.AttackWorldTicks.ContainsKey(AttackEffectType.RemoteCritical))
                    {
                        master.AttackWorldTicks.Add(AttackEffectType.RemoteCritical, new List<long>());
                    }
                    if (!master.AttackWorldTicks[AttackEffectType.RemoteCritical].Contains(wa.AttackWorldTick))
                    {
                        master.AttackWorldTicks[AttackEffectType.RemoteCritical].Add(wa.AttackWorldTick);
                    }
                }
            }
        }

        public GameObject BulletParticle;

        public Bullet bullet;

        public Rigidbody2D rigidbody2D;

        //设置是否有过吸血效果，避免一颗子弹重复触发
        public bool IsleechLifeCurHit = false;
        //本次有没有击中过目标
        public bool AlreadyHit = false;

        //子弹是否爆炸过
        public bool IsExploed;

        //AOE爆炸子弹是否爆炸过
        public bool AlreadyExploed;

        //是否是火绳枪爆炸弹
        public bool isMusketBullet;

        public List<int> BulletAttackAttachBuffTargetList = new List<int>();

        public bool IsTrap;

        public string ParticleHitTarget;

        void Start()
        {
            bullet = this.gameObject.GetComponent<Bullet>();
            rigidbody2D = this.gameObject.GetComponent<Rigidbody2D>();
        }

        public bool IsRemoteAttack = true;

        /// <summary>
        /// Force is taken from a Weapon component first, then a Bullet component, then Master. With
        /// a Master, the shooter's force and friendly forces are checked against the target's
        /// force; without one, the arguments are swapped.
        /// </summary>
        public override bool filterTarget(IFightTarget target)
        {
            if (transform.GetComponent<Weapon>() != null)
            {
                Force = transform.GetComponent<Weapon>().WeaponForce;
            }
            else if (transform.GetComponent<Bullet>() != null)
            {
                Force = transform.GetComponent<Bullet>().WeaponForce;
            }
            else if (Master != null)
            {
                Force = Master.Force;
            }
            else
            {
                Force = -1;
            }
            if (Force == -1)
            {
                return false;
            }
            if (Master != null)
            {
                return TargetRange.filterTarget(Force, Master.FriendlyForce, target.Force);
            }
            else
            {
                return TargetRange.filterTarget(target.Force, target.FriendlyForce, Force);
            }
        }

        public override void hit(IFightTarget target)
        {
            if (Master != null)
            {
                //子弹击中的目标就是发射者
                if (target.transform.gameObject == Master.transform.gameObject)
                {
                    return;
                }
                //子弹发射者是本阵营的则不会打自己（但是如果本阵营是AI，还是会打玩家）
                if (Master.FriendlyForce.Contains(target.Force))
                {
                    return;
                }
            }
            else
            {
                //防止同一个子弹在有多个不同blider的时候，打到一个单位多次
                //MasterInstanceId是子弹发射者实例ID，如果是boss弹幕发射的子弹 这个ID会变成自己的ID
                if (this.bullet.GetComponent<BulletHit>().MasterInstanceId == target.transform.gameObject.GetComponent<BoxCollider2D>().GetInstanceID())
                {
                    return;
                }
            }
            if (target.IsBeDying)
            {
                return;
            }
            if (AlreadyHit)
            {
                return;
            }

            if (target.transform.GetComponent<SeldarioBall>() != null)
            {
                if (Master == null || !Master.IsPlayer)
                {
                    return;
                }
            }

            // Targets on layers 11 and 12 carry a TiledObject. The roll is 1 to 1000, and the hit
            // goes on only when it is at most IsBulletAttack, so 250 gives a 25% chance.
            if (target.transform.gameObject.layer == 11 || target.transform.gameObject.layer == 12)
            {
                Tile tile = target.transform.GetComponent<TiledObject>().Tile;
                if (KNetworkManager.IsMultiple())
                {
                    // Seeding from network time in fifth-of-a-second steps makes peers that roll
                    // in the same step agree; for example, 12.34 s gives seed 61.
                    UnityEngine.Random.InitState((int)(NetworkTime.time * 5f));
                }
                    if (UnityEngine.Random.Range(1, 1001) > tile.IsBulletAttack)
                    {
                        return;
                    }
                    if (tile.Type == TileType.Door)
                    {
                        if (tile.StateSwtich == true)
                        {
                            return;
                        }
                    }
                    else if (tile.Type == TileType.Snowman)
                    {
                        // This bullet id also triggers SnowballHitSnowman, then continues down the
                        // normal hit path.
                        if (transform.GetComponent<Bullet>() != null && transform.GetComponent<Bullet>().BulletId == 1751)
                        {
                            target.transform.GetComponent<TilePlacement>().SnowballHitSnowman();
                        }
                    }
                    else if (tile.Type == TileType.MosterEgg)
                    {
                    if (transform.GetComponent<Bullet>() != null && Master != null && Master.type != Character.MonsterType.Enemy)
                        {
                            return;
                        }
                    }
            }

            if (HitedList.Contains(target.transform.gameObject))
            {
                return;
            }

            // The target is recorded before the dodge roll, so a target that dodges is not hit
            // again by this projectile.
            HitedList.Add(target.transform.gameObject);

            // Leech life fires on the first accepted target, before the dodge roll, and the flag
            // is set even when there is no Master.
            if (!IsleechLifeCurHit)
            {
                if (Master != null)
                {
                    if (Master.LeechLifePerHit != 0)
                    {
                        Master.Hp += Master.LeechLifePerHit;
                    }
                }
                IsleechLifeCurHit = true;
            }

            //攻击附属的buff列表
            var BulletAttackAttachBuffTargetListTemp = BulletAttackAttachBuffTargetList;

            if (Character.DodgeJudge(target.gameObject.GetComponent<Character>()))
            {
                return;
            }

            int HitTypeExt = Keplerth.HitTypeExt.NewHitTypeExt(IsExploed, IsRemoteAttack, IsTrap);

            // With explosion damage, the direct hit is tagged IsExploedCarrier and carries no
            // buffs; the original list goes to BulletCreatExploed instead.
            if (wa.ExploedDamage > 0) {
                HitTypeExt = Keplerth.HitTypeExt.AddHitTypeExt(HitTypeExt, HitTypeExtEnum.IsExploedCarrier);
                BulletAttackAttachBuffTargetListTemp = new List<int>();
            }

            target.Hit(Master, wa, BulletAttackAttachBuffTargetListTemp, HitTypeExt, ParticleHitTarget);

            // A successful penetration clears AlreadyExploed, so a piercing projectile can explode
            // again at the next target.
            if (wa.ExploedType > 0 && !AlreadyExploed)
            {
                BulletCreatExploed(BulletAttackAttachBuffTargetList);
            }

            AlreadyHit = true;

            if (this.transform.GetComponent<Bullet>() != null)
            {
                float penetrate = this.transform.GetComponent<Bullet>().penetrate;
                if (penetrate > 0)
                {
                    if (KNetworkManager.IsMultiple())
                    {
                        UnityEngine.Random.InitState((int)(NetworkTime.time * 5f));
                    }
                    // The float roll includes both ends, so penetrate 0.3 passes about 30% of the
                    // time and 1 always passes.
                    if (UnityEngine.Random.Range(0, 1f) <= penetrate)
                    {
                        AlreadyExploed = false;
                        AlreadyHit = false;
                        return;
                    }
                }
                if (transform.gameObject.activeSelf)
                {
                    Config.GlobalDataMgr.GetComponent<BulletManager>().FreeBullet(transform.gameObject);
                }
            }
        }

        /// <summary>
        /// Creatures take ExploedDamage truncated to int; buildings, trees and walls take a third
        /// of it, at least 1, so 10 gives 10 and 3, and 2 gives 2 and 1. Zeroed ExploedDamage and
        /// ExploedType keep the blast from spawning another, and the blast is placed at the child
        /// named ExploedPos.
        /// </summary>
        public void BulletCreatExploed(List<int> bulletBuffList)
        {
            AlreadyExploed = true;

            WeaponAttack tempWa = new WeaponAttack();
            tempWa.ToCreatual = (int)wa.ExploedDamage;

            int tempNum = Mathf.Max(1, (int)wa.ExploedDamage/3);
            tempWa.ToBuild = tempNum;
            tempWa.ToTree = tempNum;
            tempWa.ToWall = tempNum;
            tempWa.KnockBack = 300;
            tempWa.DestroyLevel = 8;
            tempWa.ExploedDamage = 0;
            tempWa.ExploedType = 0;
            tempWa.AttackType = 10;

            tempWa.CriticalChance = wa.CriticalChance;
            tempWa.CriticalDamage = wa.CriticalDamage;
            Explosive.CreatExploed(transform.Find("ExploedPos").position, tempWa, wa.ExploedType, Master, HitTypeExtEnum.IsRemoteAttack, bulletBuffList);
        }
    }
}
