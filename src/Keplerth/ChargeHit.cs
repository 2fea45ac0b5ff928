/*
 * Hit filter and handler for a charge or projectile attack. filterTarget picks friends or enemies
 * by the force of the Weapon or Bullet on the same object. hit applies the master's damage at most
 * once per target object.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Quavora;
namespace Keplerth
{
    public class ChargeHit : HitChecker<IFightTarget>
    {
        public bool HitEnemy;
        public bool HitFriend;
        public Character master;
        public WeaponAttack wa;
        public bool IsExploed;
        public bool isMusketBullet;
        public bool IsRemoteAttack;
        public bool IsTrap;
        private int Force = -1;
        public List<GameObject> HitedList = new List<GameObject>();



        void Start()
        {

        }

        public override bool filterTarget(IFightTarget target)
        {

            // The force is looked up on every call. With neither component it is -1, so HitEnemy
            // then accepts any target whose force is not -1.
            if(transform.GetComponent<Weapon>()!= null)
            {
                Force = transform.GetComponent<Weapon>().WeaponForce;
            }
            else if(transform.GetComponent<Bullet>() != null)
            {
                Force = transform.GetComponent<Bullet>().WeaponForce;
            }
            else
            {
                Force = -1;
            }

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

        public override void hit(IFightTarget target)
        {
            if (target.transform.gameObject == master.transform.gameObject)
            {
                return;
            }

            // Objects on layer 12 are expected to carry a TiledObject; stairs tiles are never hit.
            if(target.transform.gameObject.layer == 12 && target.transform.GetComponent<TiledObject>().Tile.Type == TileType.Stairs)
            {
                return;
            }

            if(HitedList.Contains(target.transform.gameObject))
            {
                return;
            }
            else
            {
                // The target is recorded before the dodge roll, so a target that dodges is still
                // skipped for as long as it stays in the list; nothing here clears HitedList.
                HitedList.Add(target.transform.gameObject);
            }

            if (Character.DodgeJudge(target.gameObject.GetComponent<Character>()))
            {
                return;
            }



            List<int> attachBuffs = Character.AttackAttachBuffTargetList(master);
            // These four creature ids also attach buff 82 on top of the master's usual attack
            // buffs.
            if (master.CreatureId == 20117 || master.CreatureId == 117 || master.CreatureId == 25018 || master.CreatureId == 5018)
            {
                attachBuffs.Add(82);
            }
            
            target.Hit(master, wa, attachBuffs, HitTypeExt.NewHitTypeExt(IsExploed, IsRemoteAttack, IsTrap));
        }
    }

}
