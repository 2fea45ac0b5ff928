using System;
using Mirror;
using Quavora;

namespace Keplerth
{
    /// <summary>
    /// Combat stats and durability come from the wrapped item; name, bonuses, image and effects
    /// come from this wrapper.
    /// </summary>
    [System.Serializable]
    public class ItemWeaponProto : IWeaponProto
    {
        public int Id; 
        public string WeaponName;
        public float AttackRange; // Attack range.
        public float AttackSpeed; // Delay until the next attack.
        public double ExHp; // item hp to be increase when you wear it.
        public double ExHunger; // item hunger gain to be increased when you wear it.
        public string Texture; // Item image used when shown on UI.
        public int[] SpecialEffect;
        public ItemData item;

        int IWeaponProto.Id
        {
            get
            {
                return Id;
            }
        }

        string IWeaponProto.WeaponName
        {
            get
            {
                return WeaponName;
            }
        }

        /// <summary>
        /// Read from the item's attack data, not the AttackRange field.
        /// </summary>
        float IWeaponProto.AttackRange
        {
            get
            {
                return item.Attack.Range;
            }
        }

        /// <summary>
        /// Read from item.Attack, not the AttackSpeed field.
        /// </summary>
        float IWeaponProto.AttackSpeed
        {
            get
            {
                return item.Attack.Speed;
            }
        }

        double IWeaponProto.ExHp
        {
            get
            {
                return ExHp;
            }
        }

        double IWeaponProto.ExHunger
        {
            get
            {
                return ExHunger;
            }
        }

        string IWeaponProto.Texture
        {
            get
            {
                return Texture;
            }
        }

        int IWeaponProto.Durability
        {
            get
            {
                // Read live from the item, so wear from DamageWhenAttack shows on the next read.
                return item.curDurability;
            }
        }

        int[] IWeaponProto.SpecialEffect
        {
            get
            {
                return SpecialEffect;
            }
        }

        WeaponAttack IWeaponProto.Attack
        {
            get
            {
                return item.Attack;
            }
        }

        void IWeaponProto.DamageWhenAttack(int ItemIndex)
        {
            // Each attack costs exactly one durability point.
            item.DecDurabilityWhenAttack(ItemIndex, 1);
        }

        /// <summary> 생성자에서 ItemData에 대한 정보를 받아옵니다 </summary>
        /// <param name="item">ItemData를 받아옵니다</param>
        public ItemWeaponProto(ItemData item)
        {
            // The item-backed getters dereference this, so a null item makes them throw.
            this.item = item;
        }
    }
}
