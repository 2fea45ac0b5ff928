using System.Collections.Generic;
using DataBase;
using Mirror;
using Quavora;
using UnityEngine;

namespace Keplerth
{
    /// <summary>
    /// Weapon, equipment, the combat values and the damage a Character takes. The values a buff
    /// changes are properties, because Buff finds its target by property name (a path such as
    /// "CriticalChance" or "PlayerInfo.FlyLight") and adds to it on attach and takes it back on
    /// detach; DNA cards and gear act through such buffs.
    /// </summary>
    public partial class Character
    {
        public const string DefaultHitParticle = "Particle/Perferb/HitParticle/Default";

        #region Attack and defence
        /// <summary>
        /// The creature's own attack values from its table row (setAtBase); a creature fighting with
        /// its fists adds its creature attack to the fist's.
        /// </summary>
        public WeaponAttack Attack { get; set; } = new WeaponAttack();
        /// <summary>
        /// Defence used by the damage formula: the creature's own, its armour's and its buffs'.
        /// </summary>
        public int Defence { get; set; }
        public float CriticalChance { get; set; }
        /// <summary>
        /// Critical multiplier added to the weapon's (1.5 deals half again).
        /// </summary>
        public float CriticalDamage { get; set; }
        /// <summary>
        /// Share of the target's defence this character's attacks ignore (0..1).
        /// </summary>
        public float IgnoreDefence { get; set; }
        /// <summary>
        /// Share of damage taken that is taken off after defence; negative values add damage.
        /// </summary>
        public float ExDamageResistance { get; set; }
        /// <summary>
        /// Flat damage taken off every hit after the formula (a hit still deals at least 1).
        /// </summary>
        public int ArmorValue { get; set; }
        public int ArmorValueFinal
        {
            get { return Mathf.Max(0, ArmorValue); }
        }
        /// <summary>
        /// Chance to dodge a hit that can be dodged (melee, explosions, traps).
        /// </summary>
        public float Dodge { get; set; }
        /// <summary>
        /// Share of the damage taken from a hit that goes back to the attacker.
        /// </summary>
        public float RebountDmgPercent { get; set; }
        public float RebountDmgPercentFinal
        {
            get { return Mathf.Min(1f, Mathf.Max(0f, RebountDmgPercent)); }
        }
        /// <summary>
        /// Hp healed on each bullet hit this character lands.
        /// </summary>
        public int LeechLifePerHit { get; set; }
        #endregion

        #region Ion skin (a shield taken down before Hp, refilled after a quiet spell)
        public int IonSkinMaxPoints { get; set; }
        public int IonSkinMaxFinalPoints
        {
            get { return Mathf.Max(0, IonSkinMaxPoints); }
        }
        private int ionSkinPoints;
        public int IonSkinPoints
        {
            get { return ionSkinPoints; }
            set
            {
                ionSkinPoints = Mathf.Min(IonSkinMaxFinalPoints, Mathf.Max(0, value));
                if (IsLocalPlayerCharacter() && StateBarUI.This != null)
                {
                    StateBarUI.This.IonSkinBarRefresh(ionSkinPoints, IonSkinMaxFinalPoints);
                }
            }
        }
        /// <summary>
        /// Seconds without damage before the ion skin refills, and the share of it refilled each
        /// second after that.
        /// </summary>
        public float IonSkinRecoverDelay = 5f;
        public float IonSkinRecoverRate = 0.1f;
        private float ionSkinRecover;
        private float lastHurtTime = -100f;
        #endregion

        #region Attack bonuses
        public int AttackAddValue { get; set; }
        public int MeleeAttackAddValue { get; set; }
        public int RemoteAttackAddValue { get; set; }
        public int ExploedAttackAddValue { get; set; }
        public int TrapAttackAddValue { get; set; }
        public float AttackMultiplierVaule { get; set; }
        public float MeleeAttackMultiplierVaule { get; set; }
        public float RemoteAttackMultiplierVaule { get; set; }
        public float ExploedAttackMultiplierVaule { get; set; }
        public float TrapAttackMultiplierVaule { get; set; }
        public float AttackSpeedMultiplierVaule { get; set; }
        public float MeleeAttackSpeedMultiplierVaule { get; set; }
        public float RemoteAttackSpeedMultiplierVaule { get; set; }
        public int ExKnockBackValue { get; set; }
        public float ExKnockBackMultiplierVaule { get; set; }
        public float ExMeleeKnockBackMultiplierVaule { get; set; }
        public float ExRemoteKnockBackMultiplierVaule { get; set; }
        public float ExPenetrate { get; set; }
        /// <summary>
        /// Chance that a shot costs no ammunition.
        /// </summary>
        public float SaveBulletRate { get; set; }
        /// <summary>
        /// Chance that an attack wears the weapon by one point.
        /// </summary>
        public float WeaponDecDurability { get; set; } = 1f;

        /// <summary>
        /// Buff ids that DNA cards hand to this character's attacks: each one above 0 is attached
        /// to the target (Card02xx and Thug6 on melee hits, Shooter4 and Card02xx on shots);
        /// Shooter6 above 0 keeps the firing-stance buff off.
        /// </summary>
        public int Card0203 { get; set; }
        public int Card0204 { get; set; }
        public int Card0205 { get; set; }
        public int Card0206 { get; set; }
        public int Thug6 { get; set; }
        public int Shooter4 { get; set; }
        public int Shooter6 { get; set; }

        /// <summary>
        /// Buffs a creature's skills attach: to itself when it attacks or is hit, and to its target
        /// when it hits or to its attacker when it is hit.
        /// </summary>
        public List<int> AttackAttachBuffSelf { get; set; } = new List<int>();
        public List<int> OnHitAttachBuffSelf { get; set; } = new List<int>();
        public List<int> AttackAttachBuffTarget { get; set; } = new List<int>();
        public List<int> OnHitAttachBuffTarget { get; set; } = new List<int>();

        /// <summary>
        /// World ticks of the player's shots still waiting for their first hit (RemoteAttack) and
        /// for their first critical hit (RemoteCritical); each is taken out when it happens.
        /// </summary>
        public Dictionary<AttackEffectType, List<long>> AttackWorldTicks = new Dictionary<AttackEffectType, List<long>>();
        #endregion

        #region Immunities and control
        public int ImmuneBuffNoneType { get; set; }
        public int ImmuneDebuffNoneType { get; set; }
        public int ImmuneDebuffBleed { get; set; }
        public int ImmuneDebuffPoison { get; set; }
        public int ImmuneDebuffStun { get; set; }
        /// <summary>
        /// Counted up by stun and sleep debuffs while they last.
        /// </summary>
        public int DebuffStun { get; set; }
        public int DebuffSleep { get; set; }

        public bool IsStun()
        {
            return DebuffStun > 0 || DebuffSleep > 0;
        }

        /// <summary>
        /// True while something holds the character in place (stun, sleep debuff, a net); the
        /// player's movement runs only while this is false.
        /// </summary>
        public bool IsCanMove()
        {
            return IsStun() || IsInNet;
        }
        #endregion

        #region Movement and living
        private float moveSpeed;
        /// <summary>
        /// The base speed set from the creature table, scaled by the speed buffs (never below a
        /// tenth of it).
        /// </summary>
        public float MoveSpeed
        {
            get { return moveSpeed * Mathf.Max(0.1f, MoveSpeedMultiplierVauleAll()); }
            set { moveSpeed = value; }
        }
        public float MoveSpeedMultiplierVaule { get; set; }
        public float HungerDecMultiplierVaule { get; set; } = 1f;
        /// <summary>
        /// Multiplies the time of eating a meal; EatingSpeed2 and GatheringSpeed2 shorten eating and
        /// gathering bars (1 halves them).
        /// </summary>
        public float EatingSpeed { get; set; } = 1f;
        public float EatingSpeed2 { get; set; }
        public float GatheringSpeed2 { get; set; }
        /// <summary>
        /// Share added to the time of food and medicine buffs.
        /// </summary>
        public float FoodBuffTime { get; set; }
        public float MedicineBuffTime { get; set; }
        public float QuickGrow { get; set; }
        public float ShoppingDiscount { get; set; }
        public float SellingPrice { get; set; }
        public float MoreMissionMoney { get; set; }
        public float MoreMeatByKill { get; set; }
        public float MoreItemDropInBox { get; set; }
        public float MoreDropFromMine { get; set; }
        public float MoreDropFromTree { get; set; }
        public float BetterEquipByKill { get; set; }
        public float BetterPlating { get; set; }
        public float CreateBetterEquip { get; set; }

        public float PlacedDistance
        {
            get { return BasePlacedDistance * ActDistanceScale; }
        }

        public float MoveSpeedMultiplierVauleAll()
        {
            return 1f + MoveSpeedMultiplierVaule;
        }

        /// <summary>
        /// How much faster than on foot a rider goes on this mount: its pet speed bonus (a percent),
        /// or its table's horse speed for a mount that is nobody's pet.
        /// </summary>
        public float HorseMoveSpeedScale()
        {
            int speed = AnimalData != null && AnimalData.SelfAnimalData != null
                ? AnimalData.SelfAnimalData.Speed
                : ConfigCreature.getHorseSpeed(CreatureId);
            return (1f + speed / 100f) * Mathf.Max(0.1f, MoveSpeedMultiplierVauleAll());
        }

        public float DodgeAll()
        {
            return Mathf.Min(1f, Mathf.Max(0f, Dodge));
        }

        /// <summary>
        /// Rolls the target's dodge; true means the hit misses. Anything that is not a Character
        /// never dodges.
        /// </summary>
        public static bool DodgeJudge(Character target)
        {
            if (target == null)
            {
                return false;
            }
            float dodge = target.DodgeAll();
            return dodge > 0 && Random.Range(0f, 1f) < dodge;
        }

        private void SetBaseCritical()
        {
            CriticalChance = ConfigCreature.getBaseCriticalChance(CreatureId);
            CriticalDamage = ConfigCreature.getBaseCriticalDamage(CreatureId);
        }
        #endregion

        #region Attack bonus totals
        private static bool IsMeleeHit(int hitTypeExt)
        {
            return !hitTypeExt.IsContainHitTypeExt(HitTypeExtEnum.IsRemoteAttack)
                && !hitTypeExt.IsContainHitTypeExt(HitTypeExtEnum.IsExploed)
                && !hitTypeExt.IsContainHitTypeExt(HitTypeExtEnum.IsTrap);
        }

        /// <summary>
        /// Flat attack added to a hit of this kind (explosion, shot, trap or melee).
        /// </summary>
        public int AttackAddValueAll(int hitTypeExt)
        {
            int value = AttackAddValue;
            if (hitTypeExt.IsContainHitTypeExt(HitTypeExtEnum.IsExploed))
            {
                value += ExploedAttackAddValue;
            }
            if (hitTypeExt.IsContainHitTypeExt(HitTypeExtEnum.IsRemoteAttack))
            {
                value += RemoteAttackAddValue;
            }
            if (hitTypeExt.IsContainHitTypeExt(HitTypeExtEnum.IsTrap))
            {
                value += TrapAttackAddValue;
            }
            if (IsMeleeHit(hitTypeExt))
            {
                value += MeleeAttackAddValue;
            }
            return value;
        }

        /// <summary>
        /// Attack multiplier for a hit of this kind; 1 with no buffs, never below 0.
        /// </summary>
        public float AttackMultiplierVauleAll(int hitTypeExt)
        {
            float value = 1f + AttackMultiplierVaule;
            if (hitTypeExt.IsContainHitTypeExt(HitTypeExtEnum.IsExploed))
            {
                value += ExploedAttackMultiplierVaule;
            }
            if (hitTypeExt.IsContainHitTypeExt(HitTypeExtEnum.IsRemoteAttack))
            {
                value += RemoteAttackMultiplierVaule;
            }
            if (hitTypeExt.IsContainHitTypeExt(HitTypeExtEnum.IsTrap))
            {
                value += TrapAttackMultiplierVaule;
            }
            if (IsMeleeHit(hitTypeExt))
            {
                value += MeleeAttackMultiplierVaule;
            }
            return Mathf.Max(0f, value);
        }

        /// <summary>
        /// Attack speed multiplier for a weapon type: the general speed buffs plus the melee or the
        /// ranged ones.
        /// </summary>
        public float AttackSpeedMultiplierVauleAll(int weaponType)
        {
            float value = 1f + AttackSpeedMultiplierVaule;
            if (Quavora.Weapon.IsMeleeWeapon(weaponType))
            {
                value += MeleeAttackSpeedMultiplierVaule;
            }
            else if (Quavora.Weapon.IsRemoteWeapon(weaponType))
            {
                value += RemoteAttackSpeedMultiplierVaule;
            }
            return value;
        }
        #endregion

        #region Weapon
        public Weapon Weapon;
        public int WeaponId;
        private int weaponBuffId;
        private int weaponAffixId;

        /// <summary>
        /// Takes a weapon of the table's id from the pool into the hand (0 or an unknown id: the
        /// fists).
        /// </summary>
        public void EquipWeapon(int weaponId)
        {
            if (!ConfigWeapon.Table.ContainsKey(weaponId))
            {
                weaponId = 0;
            }
            Weapon w = Config.WeaponPoolScript.Create(weaponId);
            SetWeapon(w, ConfigWeapon.Table.ContainsKey(weaponId) ? ConfigWeapon.getEquipBuffId(weaponId) : 0, 0);
            WeaponId = weaponId;
        }

        /// <summary>
        /// Takes the player's bag item into the hand; nothing or an item that is not a weapon leaves
        /// the fists.
        /// </summary>
        public void EquipWeapon(ItemData item)
        {
            if (item == null || !item.IsWeapon())
            {
                EquipWeapon(0);
                return;
            }
            Weapon w = Config.WeaponPoolScript.Create(item);
            SetWeapon(w, item.equipBuff, item.affixId);
            WeaponId = item.id;
        }

        private void SetWeapon(Weapon w, int equipBuffId, int affixId)
        {
            if (Weapon != null)
            {
                if (weaponBuffId != 0 && BuffCtrl != null)
                {
                    BuffCtrl.DetachBuff(weaponBuffId, BuffTypeIndex.Weapon);
                }
                ApplyAffix(weaponAffixId, -1);
                Weapon.CloseLaser();
                Weapon.IsAttack = false;
                Config.WeaponPoolScript.Destroy(Weapon);
            }
            weaponBuffId = 0;
            weaponAffixId = 0;
            Weapon = w;
            if (w == null)
            {
                return;
            }
            w.Master = this;
            w.WeaponForce = Force;
            w.IsAttack = false;
            Transform hand = CharacterModel != null && CharacterModel.hand != null ? CharacterModel.hand : transform;
            w.transform.SetParent(hand);
            w.transform.localPosition = Vector3.zero;
            w.transform.localRotation = Quaternion.identity;
            w.gameObject.SetActive(true);
            SpriteRenderer sr = w.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                // The weapon sprite shows only while attacking; the hand-held picture shows it
                // otherwise.
                sr.enabled = false;
            }
            if (CharacterModel != null && CharacterModel.HandWeapon != null)
            {
                CharacterModel.SetHandWeapon(w.Fist ? 0 : w.WeaponId);
            }
            w.GetBulletInBag();
            if (equipBuffId != 0 && BuffCtrl != null && !isLoadingPlayer)
            {
                weaponBuffId = equipBuffId;
                BuffCtrl.AttachBuff(equipBuffId, BuffTypeIndex.Weapon);
            }
            weaponAffixId = affixId;
            ApplyAffix(affixId, 1);
            SoundsController sounds = GetComponent<SoundsController>();
            if (sounds != null)
            {
                sounds.LoadWeaponSound(w.WeaponId);
            }
        }

        /// <summary>
        /// The affix of a piece of gear adds its pierce and ammunition saving while worn (its attack
        /// and defence share are already in the item's values).
        /// </summary>
        private void ApplyAffix(int affixId, int sign)
        {
            if (affixId == 0 || !ConfigAffix.Table.ContainsKey(affixId))
            {
                return;
            }
            ExPenetrate += sign * ConfigAffix.getPenetrate(affixId);
            SaveBulletRate += sign * ConfigAffix.getSaveBulletRate(affixId);
        }

        public bool IsAttacking()
        {
            return Weapon != null && Weapon.IsAttack;
        }

        /// <summary>
        /// Swings or fires the weapon at a point. isFaceTarget turns the body toward it (otherwise
        /// only the hand aims); isContinuous lets a laser or gatling keep firing while the call
        /// repeats instead of waiting for the attack to end. A character that is already attacking,
        /// stunned or dead does not start another attack.
        /// </summary>
        public void PlayAttack(Vector3 targetPos, bool isFaceTarget = true, bool isContinuous = true)
        {
            if (Weapon == null || !alive || IsPlayingDie || IsStun())
            {
                return;
            }
            bool continuousWeapon = Weapon.Type == 9 || Weapon.Type == 12;
            if (IsAttacking() && !(isContinuous && continuousWeapon))
            {
                return;
            }
            // A player's bag-ammo gun with no rounds looks in the bag again (it looked when chosen)
            // and does not fire without them.
            bool bagAmmoWeapon = Weapon.Type == 2 || Weapon.Type == 3 || Weapon.Type == 7 || Weapon.Type == 11 || Weapon.Type == 12;
            if (IsPlayer && bagAmmoWeapon && Weapon.BulletId == 0)
            {
                Weapon.GetBulletInBag();
                if (Weapon.BulletId == 0)
                {
                    return;
                }
            }
            if (isFaceTarget)
            {
                CharacterModel.FaceAttack(targetPos);
            }
            else if (CharacterModel.hand != null)
            {
                CharacterModel.hand.localRotation = Quaternion.Euler(0, 0, CharacterModel.Angle_360(CharacterModel.hand.position, targetPos));
            }
            if (Weapon.Type == 9)
            {
                Weapon.ShowLaser(targetPos);
            }
            else if (Weapon.Type == 12 && isContinuous)
            {
                Weapon.GatlingGunShootPrepare();
            }
            Weapon.Play(targetPos);
            if (IsPlayer)
            {
                PlayerController controller = GetComponent<PlayerController>();
                if (controller != null)
                {
                    controller.ContinuousAttack = isContinuous && (continuousWeapon || ConfigWeapon.getAttackSoundContinuous(Weapon.WeaponId) == 1);
                }
            }
        }
        #endregion

        #region Equipment
        public int ArmourId;
        private readonly Dictionary<EquipTypeIndex, ItemData> equips = new Dictionary<EquipTypeIndex, ItemData>();
        private int modelArmourId;

        /// <summary>
        /// Wears a piece of gear in a slot of the equipment bag (null takes the slot off): its
        /// defence, its equip buff (tied to the slot) and its affix count while it is worn.
        /// </summary>
        public void SetEquip(EquipTypeIndex index, ItemData item)
        {
            ItemData old;
            equips.TryGetValue(index, out old);
            if (ReferenceEquals(old, item))
            {
                return;
            }
            if (old != null)
            {
                Defence -= old.defence;
                if (old.equipBuff != 0 && BuffCtrl != null)
                {
                    BuffCtrl.DetachBuff(old.equipBuff, (BuffTypeIndex)(int)index);
                }
                ApplyAffix(old.affixId, -1);
                equips.Remove(index);
            }
            if (item != null)
            {
                equips[index] = item;
                Defence += item.defence;
                if (item.equipBuff != 0 && BuffCtrl != null)
                {
                    BuffCtrl.AttachBuff(item.equipBuff, (BuffTypeIndex)(int)index);
                }
                ApplyAffix(item.affixId, 1);
            }
        }

        /// <summary>
        /// The clothes slot only changes the look.
        /// </summary>
        public void SetCloth(ItemData item)
        {
            SetArmourModel(item != null ? item.id : 0);
            if (IsLocalPlayerCharacter() && StateBarUI.This != null)
            {
                StateBarUI.This.RefreshPlayerImage();
            }
        }

        /// <summary>
        /// Dresses a humanoid model in an armour of the armour table (0: none). Armour marked
        /// HiddenAll covers the hair.
        /// </summary>
        public void SetArmourModel(int armourId)
        {
            bool has = armourId != 0 && ConfigArmour.Table.ContainsKey(armourId);
            ArmourId = has ? armourId : 0;
            CharacterModel model = CharacterModel;
            if (model == null || !model.Humanity || model.parts == null || model.parts.Length < 4)
            {
                return;
            }
            if (has)
            {
                model.SetArmour(armourId);
                model.SetHat(armourId);
            }
            else
            {
                model.parts[3].Id = 0;
                model.parts[2].Id = 0;
                model.parts[0].SetSprite(3, "");
                model.parts[0].SetSprite(2, "");
            }
            if (model.parts[3].parent != null)
            {
                model.parts[3].parent.SetActive(has);
            }
            if (model.parts[2].parent != null)
            {
                model.parts[2].parent.SetActive(has && ConfigArmour.getHatTextureName(armourId) != 0);
            }
            if (model.parts[1].parent != null)
            {
                model.parts[1].parent.SetActive(!(has && ConfigArmour.getHiddenAll(armourId) == 1));
            }
        }

        /// <summary>
        /// The stats of the armour a creature is dressed in from its table row (defence and equip
        /// buff). The local player's armour counts through the equipment bag instead.
        /// </summary>
        public void EquipArmourData(int armourId)
        {
            if (IsPlayer && Config.PlayerCharacter == this)
            {
                return;
            }
            if (modelArmourId == armourId)
            {
                return;
            }
            if (modelArmourId != 0)
            {
                Defence -= ConfigArmour.getDefence(modelArmourId);
                int oldBuff = ConfigArmour.getEquipBuffId(modelArmourId);
                if (oldBuff != 0 && BuffCtrl != null)
                {
                    BuffCtrl.DetachBuff(oldBuff, BuffTypeIndex.Armour);
                }
                modelArmourId = 0;
            }
            if (armourId != 0 && ConfigArmour.Table.ContainsKey(armourId))
            {
                modelArmourId = armourId;
                Defence += ConfigArmour.getDefence(armourId);
                int buff = ConfigArmour.getEquipBuffId(armourId);
                if (buff != 0 && BuffCtrl != null)
                {
                    BuffCtrl.AttachBuff(buff, BuffTypeIndex.Armour);
                }
            }
        }

        /// <summary>
        /// Takes off everything a pooled creature wore in its last life.
        /// </summary>
        public void UneuipAllArmour()
        {
            List<EquipTypeIndex> slots = new List<EquipTypeIndex>(equips.Keys);
            foreach (EquipTypeIndex slot in slots)
            {
                SetEquip(slot, null);
            }
            EquipArmourData(0);
            ArmourId = 0;
        }

        /// <summary>
        /// Special effects of the weapon in hand and of the gear worn.
        /// </summary>
        private List<int> SpecialEffectIds()
        {
            List<int> ids = new List<int>();
            if (Weapon != null && Weapon.Proto != null && Weapon.Proto.SpecialEffect != null)
            {
                ids.AddRange(Weapon.Proto.SpecialEffect);
            }
            foreach (ItemData item in equips.Values)
            {
                if (item.specialEffect != null)
                {
                    ids.AddRange(item.specialEffect);
                }
            }
            if (modelArmourId != 0)
            {
                ids.AddRange(ConfigArmour.getSpecialEffectId(modelArmourId));
            }
            return ids;
        }

        private static void AddBuffIds(List<int> list, IEnumerable<int> ids)
        {
            if (ids == null)
            {
                return;
            }
            foreach (int id in ids)
            {
                if (id > 0)
                {
                    list.Add(id);
                }
            }
        }

        private static bool IsSpecialEffect(int id)
        {
            return id != 0 && ConfigSpecialEffect.Table.ContainsKey(id);
        }

        /// <summary>
        /// Buffs this character's attack puts on the target: its skills' and its gear's special
        /// effects'. A new list each call, so callers may add to it.
        /// </summary>
        public static List<int> AttackAttachBuffTargetList(Character c)
        {
            List<int> list = new List<int>();
            if (c == null)
            {
                return list;
            }
            AddBuffIds(list, c.AttackAttachBuffTarget);
            foreach (int id in c.SpecialEffectIds())
            {
                if (IsSpecialEffect(id))
                {
                    AddBuffIds(list, ConfigSpecialEffect.getAttackAttachBuffTarget(id));
                }
            }
            return list;
        }

        /// <summary>
        /// Buffs a weapon with nobody holding it puts on its target (its special effects).
        /// </summary>
        public static List<int> AttackAttachBuffTargetList(int weaponId)
        {
            List<int> list = new List<int>();
            if (!ConfigWeapon.Table.ContainsKey(weaponId))
            {
                return list;
            }
            foreach (int id in ConfigWeapon.getSpecialEffectId(weaponId))
            {
                if (IsSpecialEffect(id))
                {
                    AddBuffIds(list, ConfigSpecialEffect.getAttackAttachBuffTarget(id));
                }
            }
            return list;
        }

        /// <summary>
        /// Buffs this character gives itself when it attacks.
        /// </summary>
        public static List<int> AttackAttachBuffSelfList(Character c)
        {
            List<int> list = new List<int>();
            if (c == null)
            {
                return list;
            }
            AddBuffIds(list, c.AttackAttachBuffSelf);
            foreach (int id in c.SpecialEffectIds())
            {
                if (IsSpecialEffect(id))
                {
                    AddBuffIds(list, ConfigSpecialEffect.getAttackAttachBuffSelf(id));
                }
            }
            return list;
        }

        private List<int> OnHitAttachBuffSelfList()
        {
            List<int> list = new List<int>();
            AddBuffIds(list, OnHitAttachBuffSelf);
            foreach (int id in SpecialEffectIds())
            {
                if (IsSpecialEffect(id))
                {
                    AddBuffIds(list, ConfigSpecialEffect.getOnHitAttachBuffSelf(id));
                }
            }
            return list;
        }

        private List<int> OnHitAttachBuffTargetList()
        {
            List<int> list = new List<int>();
            AddBuffIds(list, OnHitAttachBuffTarget);
            foreach (int id in SpecialEffectIds())
            {
                if (IsSpecialEffect(id))
                {
                    AddBuffIds(list, ConfigSpecialEffect.getOnHitAttachBuffTarget(id));
                }
            }
            return list;
        }
        #endregion

        #region Taking hits
        private Character lastAttacker;
        private int lastHitTypeExt;

        /// <summary>
        /// Damage formula side of a creature: player, a player's pet or mount, boss or monster.
        /// </summary>
        private static FormulaCharType FormulaType(Character c)
        {
            if (c == null)
            {
                return FormulaCharType.MonsterNotBoss;
            }
            if (c.IsPlayer)
            {
                return FormulaCharType.Player;
            }
            if (c.IsPlayerPetData() || (c.PetOnwer != null && c.PetOnwer.IsPlayer) || (c.HorseOnwer != null && c.HorseOnwer.IsPlayer))
            {
                return FormulaCharType.PlayerPet;
            }
            int boss = ConfigCreature.getIsBoss(c.CreatureId);
            if (boss == 2)
            {
                return FormulaCharType.KingBoss;
            }
            return boss == 1 ? FormulaCharType.MonsterIsBoss : FormulaCharType.MonsterNotBoss;
        }

        private bool IsPlayerPetData()
        {
            return AnimalData != null && AnimalData.SelfAnimalData != null && AnimalData.IsPlayerPet();
        }

        /// <summary>
        /// Creature attack used with the fists: a pet's comes from its pet data and level.
        /// </summary>
        private int CreatureAttack()
        {
            if (AnimalData != null && AnimalData.SelfAnimalData != null && AnimalData.SelfAnimalData.PetBaseDataId != 0)
            {
                return AnimalData.SelfAnimalData.Attack;
            }
            return Attack.ToCreatual;
        }

        /// <summary>
        /// A pet's own defence comes from its pet data and level in place of the table's.
        /// </summary>
        private int DefenceForDamage()
        {
            if (AnimalData != null && AnimalData.SelfAnimalData != null && AnimalData.SelfAnimalData.PetBaseDataId != 0)
            {
                return Defence - ConfigCreature.getDefence(CreatureId) + AnimalData.SelfAnimalData.Defend;
            }
            return Defence;
        }

        /// <summary>
        /// Takes a hit: the attack (with the attacker's bonuses, a critical roll, this character's
        /// defence, resistance and armour value; the ion skin takes it first) comes off Hp, the hit
        /// shows, knocks back, attaches the attack's buffs and this character's on-hit buffs, sends
        /// part of it back (rebound) and wakes the AI against the attacker. Online only the side
        /// that owns this character changes its Hp and buffs; the others show the hit.
        /// </summary>
        public void Hit(Character source, WeaponAttack wa, List<int> buffList = null, int hitTypeExt = 0, string particleHitTarget = DefaultHitParticle)
        {
            if (!alive || IsPlayingDie || wa == null)
            {
                return;
            }
            bool isExploed = hitTypeExt.IsContainHitTypeExt(HitTypeExtEnum.IsExploed);
            bool isRemote = hitTypeExt.IsContainHitTypeExt(HitTypeExtEnum.IsRemoteAttack);
            bool isTrap = hitTypeExt.IsContainHitTypeExt(HitTypeExtEnum.IsTrap);
            bool isRebound = hitTypeExt.IsContainHitTypeExt(HitTypeExtEnum.IsRebountDamage);
            bool authority = IsAuthorityHere();

            // The attack of this hit, with the attacker's bonuses for its kind.
            int attack = wa.ToCreatual;
            bool isCrit = false;
            int damage;
            if (isRebound)
            {
                // Rebound damage is already worked out by the one who sent it back.
                damage = Mathf.Max(0, attack);
            }
            else
            {
                if (source != null)
                {
                    if (IsMeleeHit(hitTypeExt) && source.Weapon != null && source.Weapon.Fist)
                    {
                        attack += source.CreatureAttack();
                    }
                    attack = Mathf.FloorToInt((attack + source.AttackAddValueAll(hitTypeExt)) * source.AttackMultiplierVauleAll(hitTypeExt));
                }
                isCrit = wa.CriticalChance > 0 && Random.Range(0f, 1f) < wa.CriticalChance;
                float crit = isCrit ? Mathf.Max(1f, wa.CriticalDamage) : 1f;
                float exploedValue = isCrit && isExploed ? crit : 1f;
                float remoteValue = isCrit && !isExploed && isRemote ? crit : 1f;
                float trapValue = isCrit && !isExploed && !isRemote && isTrap ? crit : 1f;
                float meleeValue = isCrit && IsMeleeHit(hitTypeExt) ? crit : 1f;
                damage = attack > 0
                    ? Formula.AttackDamage(attack, DefenceForDamage(), ExDamageResistance, source != null ? source.IgnoreDefence : 0,
                        exploedValue, remoteValue, trapValue, meleeValue, FormulaType(source), FormulaType(this))
                    : 0;
                if (damage > 0)
                {
                    damage = Mathf.Max(1, damage - ArmorValueFinal);
                }
            }

            if (source != null && !isRebound)
            {
                MarkAttackLanded(source, wa, isRemote, isCrit);
            }

            // The ion skin takes the damage first.
            int shown = damage;
            if (damage > 0)
            {
                lastHurtTime = Time.time;
                if (IonSkinPoints > 0)
                {
                    int absorbed = Mathf.Min(IonSkinPoints, damage);
                    if (authority)
                    {
                        IonSkinPoints -= absorbed;
                    }
                    damage -= absorbed;
                }
            }
            if (authority && damage > 0)
            {
                Hp -= damage;
            }
            lastAttacker = source;
            lastHitTypeExt = hitTypeExt;

            // What everybody sees of the hit.
            if (shown > 0)
            {
                ShowDamageText(shown);
                if (HpSliderScript != null && HpSliderScript.ShowType == 1)
                {
                    HpSliderScript.HpAlpha = 1;
                }
            }
            if (Config.ParticleManagerScript != null)
            {
                Config.ParticleManagerScript.CreatureOnHit(this, source, string.IsNullOrEmpty(particleHitTarget) ? DefaultHitParticle : particleHitTarget);
            }
            PlayHitSound(source);
            if (IsLocalPlayerCharacter() && hitTypeExt.IsContainHitTypeExt(HitTypeExtEnum.IsExplosiveBarrel))
            {
                Achievement.SetAchievement(AchievementType.ExplosiveBarrelHitPlayer, 1);
            }
            if (!authority)
            {
                return;
            }

            if (!isRebound)
            {
                KnockBack(source, wa.KnockBack);
            }
            if (IsSleeping && GetComponent<SliderControler>() != null)
            {
                GetComponent<SliderControler>().BreakSleep();
            }

            // Buffs of the attack and of this character's skills and gear.
            if (BuffCtrl != null)
            {
                BuffCtrl.DetachBuffByAction(true);
                if (buffList != null)
                {
                    foreach (int id in buffList)
                    {
                        BuffCtrl.AttachBuff(id);
                    }
                }
                if (!isRebound)
                {
                    foreach (int id in OnHitAttachBuffSelfList())
                    {
                        BuffCtrl.AttachBuff(id);
                    }
                }
            }
            if (source != null && source.alive && source.BuffCtrl != null && !isRebound)
            {
                foreach (int id in OnHitAttachBuffTargetList())
                {
                    source.BuffCtrl.AttachBuff(id);
                }
            }

            // Part of the damage goes back to the attacker.
            if (source != null && source != this && !isRebound && shown > 0 && RebountDmgPercentFinal > 0)
            {
                WeaponAttack rebound = new WeaponAttack();
                rebound.ToCreatual = Mathf.Max(1, Mathf.FloorToInt(shown * RebountDmgPercentFinal));
                rebound.ReboundDamage = rebound.ToCreatual;
                source.Hit(this, rebound, null, HitTypeExt.NewHitTypeExt(HitTypeExtEnum.IsRebountDamage));
            }

            // The AI turns on its attacker; a player's pet helps its owner.
            if (source != null && source != this)
            {
                if (aiCon != null && aiCon.ai != null && !IsPlayer)
                {
                    aiCon.ai.OnHit(aiCon, source);
                }
                if (Pet != null && Pet.alive && Pet.aiCon != null && Pet.aiCon.ai != null)
                {
                    Pet.aiCon.ai.OnHit(Pet.aiCon, source);
                }
            }
            if (hp <= 0)
            {
                CheckDeath();
            }
        }

        /// <summary>
        /// The first landed hit and the first critical of one attack: a swing of a weapon in hand
        /// (its flags), or a player's shot (its world tick). The first hit of a melee swing of the
        /// local player wears the weapon.
        /// </summary>
        private static void MarkAttackLanded(Character source, WeaponAttack wa, bool isRemote, bool isCrit)
        {
            if (isRemote)
            {
                List<long> ticks;
                if (source.AttackWorldTicks.TryGetValue(AttackEffectType.RemoteAttack, out ticks))
                {
                    ticks.Remove(wa.AttackWorldTick);
                }
                if (isCrit && source.AttackWorldTicks.TryGetValue(AttackEffectType.RemoteCritical, out ticks))
                {
                    ticks.Remove(wa.AttackWorldTick);
                }
                return;
            }
            Weapon w = source.Weapon;
            if (w == null || !w.IsAttack)
            {
                return;
            }
            if (!w.IsCurAttackHit)
            {
                w.IsCurAttackHit = true;
                if (source.IsPlayer && KNetworkManager.IsLocalPlayer(source) && Quavora.Weapon.IsMeleeWeapon(w.Type) && w.Proto != null)
                {
                    if (Random.Range(0f, 1f) < source.WeaponDecDurability)
                    {
                        w.Proto.DamageWhenAttack(w.BagIndex);
                    }
                }
            }
            if (isCrit)
            {
                w.IsCurAttackCri = true;
            }
        }

        private void PlayHitSound(Character source)
        {
            SoundsController sounds = GetComponent<SoundsController>();
            if (sounds == null)
            {
                return;
            }
            AudioSource audio = source != null && sounds.CreatureHitSound != null && sounds.CreatureHitSound.clip != null
                ? sounds.CreatureHitSound
                : sounds.HitSound;
            if (audio != null && audio.clip != null)
            {
                SoundsPublic.PlaySound(audio, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume, true);
            }
        }

        /// <summary>
        /// Pushes the body (the mount's when riding) away from the attacker by the knockback left
        /// after the creature's resistance.
        /// </summary>
        private void KnockBack(Character source, int knockBack)
        {
            if (source == null || source == this)
            {
                return;
            }
            float force = knockBack - ConfigCreature.getResKnockBack(CreatureId);
            if (force <= 0)
            {
                return;
            }
            Character mover = Horse != null ? Horse : this;
            Rigidbody2D body = mover.GetComponent<Rigidbody2D>();
            if (body == null || body.bodyType != RigidbodyType2D.Dynamic || body.mass <= 0)
            {
                return;
            }
            Vector3 from = source.CharacterModel != null && source.CharacterModel.hand != null ? source.CharacterModel.hand.position : source.transform.position;
            Vector2 dir = ((Vector2)(mover.transform.position - from)).normalized;
            body.velocity += dir * force / body.mass * Time.deltaTime;
            if (body.velocity.magnitude > 15)
            {
                body.velocity = body.velocity.normalized * 15;
            }
        }
        #endregion

        #region Death
        /// <summary>
        /// At 0 Hp a player's pet falls dying; anything else dies.
        /// </summary>
        private void CheckDeath()
        {
            if (!alive || hp > 0 || maxHp <= 0)
            {
                return;
            }
            if (IsPlayerPetData())
            {
                UpdateBeDying();
            }
            else if (!IsPlayingDie)
            {
                OnDie();
            }
        }

        /// <summary>
        /// Starts dying: the creature stops, plays its death and its death sound, and the death is
        /// carried out (DoOnDie) when the animation is over. Boss scripts call this when their own
        /// death animation ends.
        /// </summary>
        public void OnDie()
        {
            if (IsPlayingDie)
            {
                return;
            }
            IsPlayingDie = true;
            alive = false;
            IsWalking = false;
            Rigidbody2D body = GetComponent<Rigidbody2D>();
            if (body != null && body.bodyType == RigidbodyType2D.Dynamic)
            {
                body.velocity = Vector2.zero;
            }
            if (Weapon != null)
            {
                Weapon.IsAttack = false;
                Weapon.CloseLaser();
                Weapon.CloseContinuesAttackSound();
            }
            if (BodyAnimator != null && BodyAnimator.runtimeAnimatorController != null)
            {
                BodyAnimator.SetTrigger("Die");
            }
            SoundsController sounds = GetComponent<SoundsController>();
            if (sounds != null && sounds.DieSound != null && sounds.DieSound.clip != null)
            {
                sounds.PlayDieSound();
            }
            if (HpSliderScript != null)
            {
                HpSliderScript.HiddenHpSlider();
            }
            if (IsLocalPlayerCharacter())
            {
                if (lastHitTypeExt.IsContainHitTypeExt(HitTypeExtEnum.IsExplosiveBarrel))
                {
                    Achievement.SetAchievement(AchievementType.ExplosiveBarrelLastHit, 1);
                }
                if (lastHitTypeExt.IsContainHitTypeExt(HitTypeExtEnum.IsPoisonTrap))
                {
                    Achievement.SetAchievement(AchievementType.PoisonTrapLastHit, 1);
                }
            }
            Invoke("DoOnDie", DieAnimationSecs);
        }

        /// <summary>
        /// Carries out a death begun by OnDie (at once when the network removes a creature that is
        /// still playing it). The side that owns a creature drops its loot, counts the kill and
        /// removes it; a player falls and waits for reliving.
        /// </summary>
        public void DoOnDie()
        {
            CancelInvoke("DoOnDie");
            if (!IsPlayingDie)
            {
                return;
            }
            IsPlayingDie = false;
            if (IsPlayer)
            {
                PlayerDie();
                return;
            }
            if (!IsAuthorityHere() || !gameObject.activeInHierarchy)
            {
                return;
            }
            Config.DropItems.CreatureDeadDrop(CreatureId, transform.position, IsNeedSave);
            Character killer = lastAttacker;
            if (killer != null && (killer.PetOnwer != null || killer.HorseOnwer != null))
            {
                killer = killer.PetOnwer != null ? killer.PetOnwer : killer.HorseOnwer;
            }
            if (killer != null && killer.IsPlayer && KNetworkManager.IsLocalPlayer(killer))
            {
                Achievement.SetAchievement(CreatureId, AchievementType.KillMoster, 1);
            }
            Config.MonsterSpawn.Actives.Delete(this, true);
        }

        private void PlayerDie()
        {
            DeadFloor = CurFloor;
            bool isLocal = IsLocalPlayerCharacter() && KNetworkManager.IsLocalPlayer(this);
            if (isLocal)
            {
                if (PlayerInfo.IsInDungeons == 1)
                {
                    Config.DungeonManager.AddDeadData(transform.position.x, transform.position.y, CurFloor);
                }
                else
                {
                    DeadData deadData = new DeadData
                    {
                        DeadPosX = transform.position.x,
                        DeadPosY = transform.position.y,
                        DeadFloor = CurFloor,
                        DeadWorldTick = Config.WorldTicks
                    };
                    DeadDatas.Add(deadData);
                    Config.MiniMapManagerScript.AddDeadDataGps(deadData);
                }
                SliderControler slider = GetComponent<SliderControler>();
                if (slider != null)
                {
                    slider.CancleProgress(true);
                }
                if (Horse != null)
                {
                    PetManager.This.SetHorseOnPlayerDie(Horse);
                }
                if (Pet != null)
                {
                    PetManager.This.SetPetOnPlayerDie(Pet);
                }
                Config.DropItems.PlayerDeadDrop();
            }
            if (BuffCtrl != null)
            {
                BuffCtrl.DeadClearAllBuff();
            }
            ShowBody(false);
            if (!isLocal)
            {
                return;
            }
            // On the hardest level death is for good.
            if (DifficultyLevel == (int)Keplerth.DifficultyLevel.Hell)
            {
                Config.GlobalDataMgr.ForeverDeadUI.GetComponent<ForeverDead>().OnShow();
                return;
            }
            GameObject deadUi = Config.GlobalDataMgr.DeadUi;
            deadUi.SetActive(true);
            DeadUI deadScript = deadUi.GetComponent<DeadUI>();
            float wait = deadScript != null && deadScript.DT != null ? deadScript.DT.maxValue : 1f;
            Invoke("Relive", wait);
        }

        /// <summary>
        /// The fallen player comes back at its respawn point with full Hp.
        /// </summary>
        private void Relive()
        {
            Config.GlobalDataMgr.DeadUi.SetActive(false);
            alive = true;
            IsPlayingDie = false;
            lastAttacker = null;
            lastHitTypeExt = 0;
            Hp = MaxHp;
            if (Hunger < MaxHunger / 2)
            {
                SetHunger(MaxHunger / 2);
            }
            ShowBody(true);
            SetPlayerPosFar(new Vector3(RelivePosX, RelivePosY, transform.position.z), ReliveFloor);
        }
        #endregion

        #region Dying pets
        /// <summary>
        /// A dying pet: on the first step it leaves its owner and shows where it fell; its dying
        /// time counts up, and PetModelUI lets it die for good when the time is out.
        /// </summary>
        private void UpdateBeDying()
        {
            SelfAnimalData data = AnimalData.SelfAnimalData;
            if (!wasBeDying)
            {
                wasBeDying = true;
                Rigidbody2D body = GetComponent<Rigidbody2D>();
                if (body != null && body.bodyType == RigidbodyType2D.Dynamic)
                {
                    body.velocity = Vector2.zero;
                }
                if (PetOnwer != null && PetOnwer == Config.PlayerCharacter)
                {
                    PetManager.This.OnPetDie(this);
                }
                if (HorseOnwer != null && HorseOnwer == Config.PlayerCharacter)
                {
                    PetManager.This.OnHorseDie(this);
                }
                Config.MiniMapManagerScript.PetUpdateDying(AnimalData.BronTime, data.BeDyingTime);
                if (KNetworkManager.IsMultiple() && IsSyncOwner() && Config.Messages != null)
                {
                    Config.Messages.CmdSetBeDyingTime(netIdentity, data.BeDyingTime);
                }
            }
            if (IsAuthorityHere())
            {
                data.BeDyingTime += Time.deltaTime;
            }
            if (PetModelUI != null)
            {
                PetModelUI plate = PetModelUI.GetComponent<PetModelUI>();
                if (plate != null)
                {
                    if (!PetModelUI.activeSelf)
                    {
                        plate.ShowName(this);
                    }
                    if (plate.BeDyingSlider != null)
                    {
                        plate.BeDyingSlider.gameObject.SetActive(true);
                    }
                    plate.UpdateBeDyingUI(this);
                }
            }
        }

        /// <summary>
        /// A dying pet that was not saved in time dies for good: its bag falls where it lies, its
        /// map mark goes and it is removed.
        /// </summary>
        public void PetTrueDie()
        {
            if (!alive)
            {
                return;
            }
            alive = false;
            wasBeDying = false;
            if (AnimalData != null)
            {
                if (AnimalData.SelfAnimalData != null && AnimalData.SelfAnimalData.ChestId != 0 && IsAuthorityHere())
                {
                    Config.DropItems.PetDead(AnimalData.SelfAnimalData.ChestId, transform.position);
                }
                Config.MiniMapManagerScript.PetRemove(AnimalData.BronTime);
            }
            if (PetModelUI != null)
            {
                PetModelUI.SetActive(false);
            }
            if (IsAuthorityHere())
            {
                Config.MonsterSpawn.Actives.Delete(this, true);
            }
        }

        /// <summary>
        /// A dying pet saved by a player (SliderControler's saving bar) gets up with a third of its
        /// Hp. isServerChange is true when the save comes from the network, which is then not sent
        /// on again.
        /// </summary>
        public void PetSaved(bool isServerChange)
        {
            if (AnimalData == null || AnimalData.SelfAnimalData == null)
            {
                return;
            }
            AnimalData.SelfAnimalData.BeDyingTime = 0;
            wasBeDying = false;
            SavedByWho = null;
            Hp = Mathf.Max(1, Mathf.CeilToInt(MaxHp / 3f));
            Config.MiniMapManagerScript.PetUpdateDying(AnimalData.BronTime, 0);
            if (PetModelUI != null)
            {
                PetModelUI plate = PetModelUI.GetComponent<PetModelUI>();
                if (plate != null && plate.BeDyingSlider != null)
                {
                    plate.BeDyingSlider.gameObject.SetActive(false);
                }
                ShowPetPlate();
            }
            if (!isServerChange)
            {
                Achievement.SetAchievement(CreatureId, AchievementType.SavePet, 1);
                if (KNetworkManager.IsMultiple() && Config.Messages != null)
                {
                    Config.Messages.CmdPetSaved(netIdentity);
                }
            }
        }
        #endregion

        /// <summary>
        /// A fallen player's body is hidden until it lives again.
        /// </summary>
        private void ShowBody(bool isShow)
        {
            if (CharacterModel != null && CharacterModel.ModelNode != null)
            {
                CharacterModel.ModelNode.SetActive(isShow);
            }
            if (Shadow != null)
            {
                Shadow.SetActive(isShow);
            }
        }

        /// <summary>
        /// Shots that never hit anything are forgotten after ten seconds (500 world ticks).
        /// </summary>
        private void PruneAttackWorldTicks()
        {
            if (AttackWorldTicks.Count == 0)
            {
                return;
            }
            long oldest = Config.WorldTicks - 500;
            foreach (List<long> ticks in AttackWorldTicks.Values)
            {
                ticks.RemoveAll(t => t < oldest || t > Config.WorldTicks);
            }
        }

        #region Ion skin refill
        private void UpdateIonSkin()
        {
            int max = IonSkinMaxFinalPoints;
            if (ionSkinPoints > max)
            {
                IonSkinPoints = max;
            }
            if (max <= 0 || ionSkinPoints >= max || !alive)
            {
                ionSkinRecover = 0;
                return;
            }
            if (Time.time - lastHurtTime < IonSkinRecoverDelay)
            {
                return;
            }
            ionSkinRecover += max * IonSkinRecoverRate * Time.deltaTime;
            int add = (int)ionSkinRecover;
            if (add > 0)
            {
                ionSkinRecover -= add;
                IonSkinPoints += add;
            }
        }
        #endregion
    }
}
