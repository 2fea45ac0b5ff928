/*
 * Hit detection for a weapon or the object it fired. As a HitChecker it first filters targets by
 * comparing force values, then hit turns one contact into one call of the target's Hit. The weapon
 * comes from the inspector or, in Start, from a Weapon or WeaponFire on the same object. hit
 * rejects the owner, its friendly forces, tiles the attack type cannot strike, dying targets,
 * targets already in HitedList and dodged melee hits, in that order. It then fills the reused
 * WeaponAttack wa from the weapon's proto and owner stats and passes it on with the buff ids from
 * ExAttachBuffs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Quavora;

namespace Keplerth
{
    public class WeaponHit : HitChecker<IFightTarget>
    {
        public bool HitEnemy = false;//是否敌对
        public bool HitFriend = false;//是否已方
        public Weapon Weapon;//可以攻击的武器
        public WeaponAttack wa; //武器攻击属性
        public bool IsExploed; //爆炸范围内
        public bool isMusketBullet; //燧发枪子弹
        public bool IsRemoteAttack; //远程炸弹
        /// <summary>
        /// Refreshed on every filterTarget call; -1 means this object has neither a Weapon nor a
        /// Bullet.
        /// </summary>
        private int Force = -1;
        public bool IsTrap;
        /// <summary>
        /// Entries are never removed here, so each GameObject is struck at most once while this
        /// list lasts.
        /// </summary>
        public List<GameObject> HitedList = new List<GameObject>(); //范围性武器不会重复命中过的目标

        private void Start()
        {
            if (Weapon == null)
            {
                bindWeapon();
            }
        }
        //获取所属武器
        private void bindWeapon()
        {
            // A Weapon on the same object wins; otherwise the one recorded on a WeaponFire is
            // used, and finding neither throws so a hit box without a weapon shows up at Start.
            Weapon = GetComponent<Weapon>();
            if (Weapon != null)
            {
                return;
            }
            WeaponFire weaponFire = GetComponent<WeaponFire>();
            if (weaponFire != null)
            {
                Weapon = weaponFire.BindWeapon();
            }
            if (Weapon != null)
            {
                return;
            }
            throw new ArgumentException("武器打击框未绑定到武器");
        }
        public override bool filterTarget(IFightTarget target)
        {
            if (Weapon == null)
            {
                throw new Exception("武器打击框没有绑定对应得武器");
            }
            if (transform.GetComponent<Weapon>() != null)
            {
                Force = transform.GetComponent<Weapon>().WeaponForce;
            }
            else if (transform.GetComponent<Bullet>() != null)
            {
                Force = transform.GetComponent<Bullet>().WeaponForce;
            }
            else
            {
                Force = -1;
            }
            // With both flags set every target passes; with neither set none does.
            if (HitFriend == true && Force == target.Force)
            {
                return true;
            }
            if (HitEnemy == true && Force != target.Force)
            {
                return true;
            }
            return false;
        }
        public override void hit(IFightTarget target)
        {
            // Reset on each hit because it is a field: only attack type 9 sets it again, and
            // ExAttachBuffs reads it later in this call.
            IsRemoteAttack = false;

            //打的目标不能是自己
            if (Weapon.Master != null && target.transform.gameObject == Weapon.Master.transform.gameObject)
            {
                return;
            }

            //Weapon为当前击打武器，Master为武器持有者
            if (Weapon.Master != null && Weapon.Master.FriendlyForce.Contains(target.Force) == true)
            {
                return;
            }

            // Layers 11 and 12 hold tiles, which are expected to carry a TiledObject. Type 9
            // attacks are stopped by tiles with IsBulletAttack 0 and by doors whose StateSwtich is
            // true; every other type is stopped only by tiles with IsAttack 0.
            if (target.transform.gameObject.layer == 11
                || target.transform.gameObject.layer == 12)
            {
                Tile tile = target.transform.GetComponent<TiledObject>().Tile;
                if (Weapon.Proto.Attack.AttackType == 9) //火枪子弹攻击枪弹可击中
                {
                    if (tile.IsBulletAttack == 0)
                    {
                        return;
                    }
                    else if (tile.Type == TileType.Door && tile.StateSwtich == true)
                    {
                        return;
                    }
                }
                else if (tile.IsAttack == 0)
                {
                    return;
                }
            }

            var chara = Weapon.Master;
            //属性加成
            float direct_force = 0;
            if (chara != null)
            {
                direct_force = chara.ExKnockBackValue;
            }
            // Type 9 keeps only a tenth of the owner's bonus knockback. With KnockBack 5,
            // ExKnockBackValue 20 and multipliers 0.5 and -0.2, melee gives (5 + 20) * 1.3 = 32.5,
            // stored as 32; type 9 gives (5 + 2) * 1.3 = 9.1, stored as 9.
            if (Weapon.Proto.Attack.AttackType == 9) //判定为远程攻击炸弹当前判定
            {
                IsRemoteAttack = true;
                if (chara != null) direct_force = chara.ExKnockBackValue / 10f;
            }
            //返回条件
            if (target.IsBeDying)
            {
                return;
            }
            if (HitedList.Contains(target.transform.gameObject))
            {
                return;
            }
            //添加进被击打队列
            HitedList.Add(target.transform.gameObject);
            //扣血处
            Character cct = target.gameObject.GetComponent<Character>();
            // The target was recorded before this dodge roll, so a dodged target is not tried
            // again by this checker; dodging is rolled only for non-type-9 attacks.
            if (IsRemoteAttack == false && Character.DodgeJudge(cct) == true)
            {
                return;
            }
            // Buff ids start from the owner's attack buffs, then ExAttachBuffs appends extras to
            // that same list.
            List<int> buffList = Character.AttackAttachBuffTargetList(chara);
            buffList = ExAttachBuffs(buffList);

            int crit = HitTypeExt.NewHitTypeExt(IsExploed, IsRemoteAttack, IsTrap);
            if (Weapon.Proto.Attack.AttackType == 9)
            {
                HitTypeExt.AddHitTypeExt(crit, HitTypeExtEnum.IsRemoteAttack);
            }
            // wa is one object reused for every hit, so each field is rewritten here before it is
            // handed to the target.
            wa.ToCreatual = Weapon.Proto.Attack.ToCreatual;
            wa.ToBuild = Weapon.Proto.Attack.ToBuild;
            wa.ToTree = Weapon.Proto.Attack.ToTree;
            wa.ToWall = Weapon.Proto.Attack.ToWall;
            if (chara != null)
            {
                // Max(0, ...) stops the multiplier going negative: if the two multiplier bonuses
                // sum below -1, knockback becomes 0.
                wa.KnockBack = (int)((Weapon.Proto.Attack.KnockBack + direct_force) * Mathf.Max(0, (1f + chara.ExKnockBackMultiplierVaule + chara.ExMeleeKnockBackMultiplierVaule)));
            }
            else
            {
                wa.KnockBack = Weapon.Proto.Attack.KnockBack;
            }
            wa.DestroyLevel = Weapon.Proto.Attack.DestroyLevel;
            wa.ExploedDamage = Weapon.Proto.Attack.ExploedDamage;
            wa.ExploedType = Weapon.Proto.Attack.ExploedType;
            wa.AttackType = Weapon.Proto.Attack.AttackType;
            if (chara != null)
            {
                wa.CriticalChance = Weapon.Proto.Attack.CriticalChance + chara.CriticalChance;
                wa.CriticalDamage = Weapon.Proto.Attack.CriticalDamage + chara.CriticalDamage;
            } else
            {
                // Without an owner the critical chance is the weapon's alone, and 2 is added to
                // its critical damage in place of owner stats.
                wa.CriticalChance = Weapon.Proto.Attack.CriticalChance;
                wa.CriticalDamage = Weapon.Proto.Attack.CriticalDamage + 2f;     
            }
            target.Hit(chara, wa, buffList, crit, Weapon.ParticleHitTarget);
        }


        /// <summary>
        /// Appends to and returns the list it is given, which comes back unchanged when there is no
        /// owner. Type 9 hits defer to the weapon's ExRemoteAttachBuffs; melee hits add Thug6 and
        /// each card value above zero as a buff id.
        /// </summary>
        public List<int> ExAttachBuffs(List<int> buffList)
        {
            var c = Weapon.Master;
            if (c == null) return buffList;

            if (IsRemoteAttack) //远程
            {
                Weapon.ExRemoteAttachBuffs(c, buffList);
            }
            else //近战
            {
                if (c.Thug6 > 0)
                {
                    buffList.Add(c.Thug6);
                }
                //6 废土将军 
                if (c.Card0203 > 0) buffList.Add(c.Card0203);
                //7 流氓：枳 造枳
                if (c.Card0204 > 0) buffList.Add(c.Card0204);
                //8 啦啦队长 少女 促进您
                if (c.Card0205 > 0) buffList.Add(c.Card0205);
                //9 宇宙爱情
                if (c.Card0206 > 0) buffList.Add(c.Card0206);
            }

            return buffList;
        }
    }



}
