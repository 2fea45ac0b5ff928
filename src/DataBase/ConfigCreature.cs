/*
 * Stores creature settings as a static table: initData reads a JSON file into Table, a dictionary
 * of ConfigCreature entries keyed by integer ID, and the static getters fetch one entry through
 * get and return one setting. Each entry keeps its settings in protected fields that start at an
 * unset marker: null for strings and arrays, int.MaxValue for numbers. Each setting's property
 * swaps an unset field for the matching static Default value. OverrideData layers one entry over
 * another by copying only set fields. initData must run before any getter, and unionGet reads a
 * separate table through a composite string key.
 */
using DataBase;
using Keplerth;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DataBase
{
    /// <summary>
    /// Each instance is one creature row. Numeric fields begin at int.MaxValue and reference fields
    /// at null, and those values mean "not given"; every property getter maps them to the class's
    /// static Default for that field. Because the raw field stays unset instead of holding the
    /// default, OverrideData can tell a value that was set from one that is absent. As a result, a
    /// real value equal to int.MaxValue can never be stored: it reads back as the default.
    /// </summary>
    public class ConfigCreature : DBBase
    {
        /// <summary>
        /// Starts at the same int.MaxValue marker as the numeric settings, but OverrideData and
        /// ToString leave it out, so an entry built with the copy constructor keeps int.MaxValue
        /// here rather than the source's value.
        /// </summary>
        public int BaseDataID = int.MaxValue;

        /// <summary>
        /// Maps creature ID to its entry and is read by get and every static getter. It begins as
        /// an empty dictionary, and initData replaces the whole object with the parsed JSON, so a
        /// reference to Table taken before initData keeps pointing at the old, cleared dictionary.
        /// </summary>
        public static Dictionary<int, ConfigCreature> Table = new Dictionary<int, ConfigCreature>();
        /// <summary>
        /// Starts null and is read only by unionGet, which indexes it with a composite string key.
        /// It has to be filled before unionGet is called, or that call throws
        /// NullReferenceException.
        /// </summary>
        public static Dictionary<string, ConfigCreature> s_unionTable;

        /// <summary>
        /// Backing value returned by the static Count property.
        /// </summary>
        public static short DataCount = 0;
        /// <summary>
        /// Strings treat only null as unset, so an empty string read from JSON counts as set and is
        /// returned as-is rather than being replaced by DefaultName.
        /// </summary>
        protected string name;
        public static string DefaultName = "Creature-100";
        protected int[] model;
        /// <summary>
        /// Defaults are shared static objects. The Model property hands out this very array
        /// whenever model is unset, so writing into the returned array changes the default seen by
        /// every creature that omits model. The same holds for every array default below.
        /// </summary>
        public static int[] DefaultModel = new int[] { 1 };
        protected string race;
        public static string DefaultRace = "CreatureRace1";
        /// <summary>
        /// Numeric settings use int.MaxValue as the unset marker. The IsBoss property compares
        /// against it and returns DefaultIsBoss, which is 0, while the marker is still in place.
        /// </summary>
        protected int isBoss = int.MaxValue;
        public static int DefaultIsBoss = 0;
        protected int[] missionListIds;
        /// <summary>
        /// new int[1] is a one-element array holding 0, not an empty array, so iterating an unset
        /// missionListIds yields a single 0 entry.
        /// </summary>
        public static int[] DefaultMissionListIds = new int[1];
        protected int canCage = int.MaxValue;
        public static int DefaultCanCage = 0;
        protected int petType = int.MaxValue;
        public static int DefaultPetType = 0;
        protected int captureRate = int.MaxValue;
        public static int DefaultCaptureRate = 0;
        protected int rangeType = int.MaxValue;
        /// <summary>
        /// RangeType and Force (below) default to 1 rather than 0, so an entry that omits either
        /// reads 1 through its property.
        /// </summary>
        public static int DefaultRangeType = 1;
        protected int force = int.MaxValue;
        public static int DefaultForce = 1;
        protected int[] friendlyForce;
        public static int[] DefaultFriendlyForce = new int[1];
        protected int isHumanModel = int.MaxValue;
        public static int DefaultIsHumanModel = 0;
        protected int exBodyModel = int.MaxValue;
        public static int DefaultExBodyModel = 0;
        protected int exModelHide = int.MaxValue;
        public static int DefaultExModelHide = 0;
        protected int hpSliderType = int.MaxValue;
        public static int DefaultHpSliderType = 0;
        protected int hpSliderShowType = int.MaxValue;
        public static int DefaultHpSliderShowType = 0;
        protected float[] hpSliderOffset;
        /// <summary>
        /// Two values, 0 then 75. Every entry without hpSliderOffset gets this same array object.
        /// </summary>
        public static float[] DefaultHpSliderOffset = new float[] { 0, 75 };
        protected int needDamageShow = int.MaxValue;
        public static int DefaultNeedDamageShow = 0;
        protected int functionType = int.MaxValue;
        public static int DefaultFunctionType = 0;
        protected int hp = int.MaxValue;
        /// <summary>
        /// For example, an entry whose JSON leaves out hp keeps the field at int.MaxValue, and Hp
        /// returns 10000; an entry with hp 250 returns 250.
        /// </summary>
        public static int DefaultHp = 10000;
        protected int hunger = int.MaxValue;
        /// <summary>
        /// Hunger and PetHunger (below) default to 36000 and 6000, so an entry that omits them does
        /// not read as zero.
        /// </summary>
        public static int DefaultHunger = 36000;
        protected int petHunger = int.MaxValue;
        public static int DefaultPetHunger = 6000;
        protected int characterisic = int.MaxValue;
        public static int DefaultCharacterisic = 0;
        protected int attackCreature = int.MaxValue;
        public static int DefaultAttackCreature = 0;
        protected int attackTree = int.MaxValue;
        public static int DefaultAttackTree = 0;
        protected int attackWall = int.MaxValue;
        public static int DefaultAttackWall = 0;
        protected int attackBuild = int.MaxValue;
        public static int DefaultAttackBuild = 0;
        protected int konckBack = int.MaxValue;
        public static int DefaultKonckBack = 0;
        protected int destroyLevel = int.MaxValue;
        public static int DefaultDestroyLevel = 0;
        /// <summary>
        /// Float fields reuse the int marker: int.MaxValue (2147483647) converts to the float
        /// 2147483648. The comparisons in OverrideData and the property getters convert
        /// int.MaxValue the same way, so they match. Any float that rounds to 2147483648, for
        /// example 2147483600, is therefore treated as unset.
        /// </summary>
        protected float fistCD = int.MaxValue;
        public static float DefaultFistCD = 0;
        protected int defence = int.MaxValue;
        public static int DefaultDefence = 0;
        protected int resKnockBack = int.MaxValue;
        public static int DefaultResKnockBack = 0;
        protected float baseCriticalChance = int.MaxValue;
        public static float DefaultBaseCriticalChance = 0;
        protected float baseCriticalDamage = int.MaxValue;
        /// <summary>
        /// The only float setting whose default is not 0: BaseCriticalDamage returns 2 when the
        /// field is unset.
        /// </summary>
        public static float DefaultBaseCriticalDamage = 2;
        protected float[] handPos;
        public static float[] DefaultHandPos = new float[1];
        protected float[] attackRangeCompensate;
        /// <summary>
        /// Four-element default, 0.4, 0.07, 0.0 and 0.1, returned by AttackRangeCompensate whenever
        /// the field is null.
        /// </summary>
        public static float[] DefaultAttackRangeCompensate = new float[] { 0.4f, 0.07f, 0.0f, 0.1f };
        protected float[] onHitBox;
        /// <summary>
        /// Eight values made of the group 0.4, 0.6, 0.0, 0.25 written twice.
        /// </summary>
        public static float[] DefaultOnHitBox = new float[] { 0.4f, 0.6f, 0.0f, 0.25f, 0.4f, 0.6f, 0.0f, 0.25f };
        protected float walkBox = int.MaxValue;
        /// <summary>
        /// Used by WalkBox when walkBox is still at the float form of int.MaxValue.
        /// </summary>
        public static float DefaultWalkBox = 0.1f;
        protected float[] bodyMutexBox;
        /// <summary>
        /// Four values, returned for any entry without bodyMutexBox.
        /// </summary>
        public static float[] DefaultBodyMutexBox = new float[] { 0.3f, 0.4f, 0.0f, 0.15f };
        protected int ai = int.MaxValue;
        public static int DefaultAi = 0;
        protected int[] creatureSkill;
        public static int[] DefaultCreatureSkill = new int[1];
        protected int petBase = int.MaxValue;
        public static int DefaultPetBase = 0;
        protected int petAi = int.MaxValue;
        /// <summary>
        /// PetAi defaults to 11, not 0, so an entry without petAi reads 11.
        /// </summary>
        public static int DefaultPetAi = 11;
        protected int[] petAffix;
        public static int[] DefaultPetAffix = new int[1];
        protected int horseAi = int.MaxValue;
        public static int DefaultHorseAi = 0;
        protected float speed = int.MaxValue;
        public static float DefaultSpeed = 0;
        protected int horseSpeed = int.MaxValue;
        public static int DefaultHorseSpeed = 0;
        protected int[] equipWeapon;
        public static int[] DefaultEquipWeapon = new int[1];
        protected int[] weaponChance;
        public static int[] DefaultWeaponChance = new int[1];
        protected int[] equipArmour;
        public static int[] DefaultEquipArmour = new int[1];
        protected int[] armourChance;
        public static int[] DefaultArmourChance = new int[1];
        protected int[] pet;
        public static int[] DefaultPet = new int[1];
        protected int[] petChance;
        public static int[] DefaultPetChance = new int[1];
        protected int[] horse;
        public static int[] DefaultHorse = new int[1];
        protected int[] horseChange;
        public static int[] DefaultHorseChange = new int[1];
        protected int[] dropItem;
        public static int[] DefaultDropItem = new int[1];
        protected int[] dropChance;
        public static int[] DefaultDropChance = new int[1];
        protected int[] dropNumber;
        public static int[] DefaultDropNumber = new int[1];
        protected int[] sDropItem;
        public static int[] DefaultSDropItem = new int[1];
        protected int[] sDropNumber;
        public static int[] DefaultSDropNumber = new int[1];
        protected int dropMoney = int.MaxValue;
        public static int DefaultDropMoney = 0;
        protected int dropMoneyChance = int.MaxValue;
        public static int DefaultDropMoneyChance = 0;
        protected int[] dropClue;
        public static int[] DefaultDropClue = new int[1];
        protected int dropClueChance = int.MaxValue;
        public static int DefaultDropClueChance = 0;
        protected float warnRange = int.MaxValue;
        public static float DefaultWarnRange = 0;
        protected int[] appearChance;
        /// <summary>
        /// new int[2] gives two zeros. The AppearChance, MultiplyID and GrowTime defaults are
        /// two-element arrays, while most other int array defaults here hold a single zero.
        /// </summary>
        public static int[] DefaultAppearChance = new int[2];
        protected int[] appearNumber;
        public static int[] DefaultAppearNumber = new int[1];
        protected int multiplyCD = int.MaxValue;
        public static int DefaultMultiplyCD = 0;
        protected int multiplyMax = int.MaxValue;
        public static int DefaultMultiplyMax = 0;
        protected int[] sameKindId;
        public static int[] DefaultSameKindId = new int[1];
        protected int[] multiplyID;
        public static int[] DefaultMultiplyID = new int[2];
        protected int[] growTime;
        public static int[] DefaultGrowTime = new int[2];
        protected int[] growId;
        public static int[] DefaultGrowId = new int[1];
        protected int feedType = int.MaxValue;
        public static int DefaultFeedType = 0;
        protected int[] friendlyChance;
        public static int[] DefaultFriendlyChance = new int[1];
        protected int attractBuffId = int.MaxValue;
        public static int DefaultAttractBuffId = 0;
        protected int onDieEffect = int.MaxValue;
        public static int DefaultOnDieEffect = 0;
        protected int rideLayer = int.MaxValue;
        /// <summary>
        /// RideLayer defaults to 1 rather than 0.
        /// </summary>
        public static int DefaultRideLayer = 1;
        protected float[] ridePos;
        public static float[] DefaultRidePos = new float[1];
        protected float[] mindPos;
        /// <summary>
        /// Eight values forming four pairs; each pair has 0.2 or -0.2 first and 0.65 second.
        /// </summary>
        public static float[] DefaultMindPos = new float[] { 0.2f, 0.65f, 0.2f, 0.65f, -0.2f, 0.65f, -0.2f, 0.65f };
        protected string lightColor;
        /// <summary>
        /// Several string defaults are the text "0" rather than null, so LightColor and similar
        /// properties return "0" for an unset field, not null.
        /// </summary>
        public static string DefaultLightColor = "0";
        protected int lightMaterial = int.MaxValue;
        public static int DefaultLightMaterial = 0;
        protected float lightRange = int.MaxValue;
        public static float DefaultLightRange = 0;
        protected float[] lightOffset;
        /// <summary>
        /// Two zeros, returned by LightOffset for entries without lightOffset.
        /// </summary>
        public static float[] DefaultLightOffset = new float[2];
        protected string headMark;
        public static string DefaultHeadMark = "0";
        protected string miniMapIcon;
        public static string DefaultMiniMapIcon = "0";
        protected string animation;
        /// <summary>
        /// String defaults such as this one are returned unchanged by the matching property;
        /// nothing in ConfigCreature checks or loads them.
        /// </summary>
        public static string DefaultAnimation = "Creature/BodyAnimator";
        protected string soundHit;
        public static string DefaultSoundHit = "Sounds/OnHitMeat1";
        protected string soundCreatureHit;
        public static string DefaultSoundCreatureHit = "0";
        protected string soundDie;
        public static string DefaultSoundDie = "0";
        protected string soundSpecial;
        public static string DefaultSoundSpecial = "0";
        protected string particle;
        public static string DefaultParticle = "0";
        protected string particleHit;
        public static string DefaultParticleHit = "CreatureOnHitParticle";
        protected string particleHitTexture;
        public static string DefaultParticleHitTexture = "Particle/Blood/1";
        protected string particleHitTarget;
        public static string DefaultParticleHitTarget = "Particle/Perferb/HitParticle/Default";
        /// <summary>
        /// Returns the entry for key. When the key is absent, it logs a message and returns the
        /// first value the dictionary enumerates, so a bad ID yields some other creature's
        /// settings, not the Default values. The static getters rely on this: their null check
        /// takes the Default branch only if Table holds null as a value.
        /// </summary>
        public static ConfigCreature get(int key)
        {
            if (!Table.ContainsKey(key))
            {
                // MonoBehaviour.print writes to the Unity console; the lookup then goes on to the
                // fallback entry.
                MonoBehaviour.print("ConfigCreature not contains key:" + key);
                // With an empty Table, for instance before initData has run, First throws
                // InvalidOperationException, so in that case the getters never reach their default
                // fallback.
                return Table.Values.First();
            }
            // Returns the stored object itself, not a copy, so changes made through it show up in
            // every later get of that ID.
            return Table[key];
        }
        /// <summary>
        /// Looks up s_unionTable by joining all 27 arguments with underscores in parameter order,
        /// so the argument order and text format must match how the table's keys were built. For
        /// example, missionListIds 3, canCage 1 and every other argument 0 give the key "3_1"
        /// followed by twenty-five "_0" segments. Unlike get, this method does not catch a missing
        /// key: the dictionary indexer throws KeyNotFoundException.
        /// </summary>
        public static ConfigCreature unionGet(int missionListIds, int canCage, int petType, int captureRate, int rangeType, int force, int friendlyForce, int functionType, int hp, int attackCreature, float fistCD, int defence, int resKnockBack, float baseCriticalChance, float baseCriticalDamage, int petBase, float speed, int dropItem, int dropChance, int dropNumber, int sDropItem, int sDropNumber, int dropMoney, int dropMoneyChance, int dropClue, int dropClueChance, float warnRange)
        {
            // Ints render as plain digits, with a leading minus when negative. The float arguments
            // (fistCD, baseCriticalChance, baseCriticalDamage, speed, warnRange) go through
            // float.ToString under the current culture, so 1.5 becomes "1,5" where the decimal
            // separator is a comma, and a key built under another culture would not match.
            return s_unionTable[missionListIds + "_" + canCage + "_" + petType + "_" + captureRate + "_" + rangeType + "_" + force + "_" + friendlyForce + "_" + functionType + "_" + hp + "_" + attackCreature + "_" + fistCD + "_" + defence + "_" + resKnockBack + "_" + baseCriticalChance + "_" + baseCriticalDamage + "_" + petBase + "_" + speed + "_" + dropItem + "_" + dropChance + "_" + dropNumber + "_" + sDropItem + "_" + sDropNumber + "_" + dropMoney + "_" + dropMoneyChance + "_" + dropClue + "_" + dropClueChance + "_" + warnRange];
        }

        /// <summary>
        /// Every static getter follows this shape: fetch the entry through get, then read its
        /// property, which already applies the field's default when the entry left it unset. The
        /// class default after the null check applies only when get returns null.
        /// </summary>
        public static string getName(int key)
        {
            ConfigCreature data = get(key);
            // For example, getName(7) with ID 7 present and name omitted returns DefaultName
            // through the property; with ID 7 absent it returns the name of the first entry in
            // Table.
            if (data != null) return data.Name;
            return DefaultName;
        }
        public static int[] getModel(int key)
        {
            ConfigCreature data = get(key);
            // Returns the entry's stored array or the shared DefaultModel, never a copy, so
            // modifying the result changes the table entry or the default.
            if (data != null) return data.Model;
            return DefaultModel;
        }
        public static string getRace(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.Race;
            return DefaultRace;
        }
        public static int getIsBoss(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.IsBoss;
            // For an unset isBoss, the property path and the line after the null check both return
            // DefaultIsBoss. Every getter pairs its property with the same Default field in this
            // way, so both paths agree.
            return DefaultIsBoss;
        }
        public static int[] getMissionListIds(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.MissionListIds;
            return DefaultMissionListIds;
        }
        public static int getCanCage(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.CanCage;
            return DefaultCanCage;
        }
        public static int getPetType(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.PetType;
            return DefaultPetType;
        }
        public static int getCaptureRate(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.CaptureRate;
            return DefaultCaptureRate;
        }
        public static int getRangeType(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.RangeType;
            // An ID that exists but omits rangeType returns 1 through the property, not 0.
            return DefaultRangeType;
        }
        public static int getForce(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.Force;
            return DefaultForce;
        }
        public static int[] getFriendlyForce(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.FriendlyForce;
            return DefaultFriendlyForce;
        }
        public static int getIsHumanModel(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.IsHumanModel;
            return DefaultIsHumanModel;
        }
        public static int getExBodyModel(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.ExBodyModel;
            return DefaultExBodyModel;
        }
        public static int getExModelHide(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.ExModelHide;
            return DefaultExModelHide;
        }
        public static int getHpSliderType(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.HpSliderType;
            return DefaultHpSliderType;
        }
        public static int getHpSliderShowType(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.HpSliderShowType;
            return DefaultHpSliderShowType;
        }
        public static float[] getHpSliderOffset(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.HpSliderOffset;
            return DefaultHpSliderOffset;
        }
        public static int getNeedDamageShow(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.NeedDamageShow;
            return DefaultNeedDamageShow;
        }
        public static int getFunctionType(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.FunctionType;
            return DefaultFunctionType;
        }
        public static int getHp(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.Hp;
            // For example, getHp(5), where entry 5 stores hp 0, returns 0, because 0 is a real
            // value; only int.MaxValue counts as unset and turns into 10000.
            return DefaultHp;
        }
        public static int getHunger(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.Hunger;
            // Returns 36000 for an entry without hunger; a stored 0 stays 0.
            return DefaultHunger;
        }
        public static int getPetHunger(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.PetHunger;
            return DefaultPetHunger;
        }
        public static int getCharacterisic(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.Characterisic;
            return DefaultCharacterisic;
        }
        public static int getAttackCreature(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.AttackCreature;
            return DefaultAttackCreature;
        }
        public static int getAttackTree(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.AttackTree;
            return DefaultAttackTree;
        }
        public static int getAttackWall(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.AttackWall;
            return DefaultAttackWall;
        }
        public static int getAttackBuild(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.AttackBuild;
            return DefaultAttackBuild;
        }
        public static int getKonckBack(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.KonckBack;
            return DefaultKonckBack;
        }
        public static int getDestroyLevel(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.DestroyLevel;
            return DefaultDestroyLevel;
        }
        public static float getFistCD(int key)
        {
            ConfigCreature data = get(key);
            // FistCD compares the float field against int.MaxValue, so a field still at
            // 2147483648f yields DefaultFistCD, which is 0.
            if (data != null) return data.FistCD;
            return DefaultFistCD;
        }
        public static int getDefence(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.Defence;
            return DefaultDefence;
        }
        public static int getResKnockBack(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.ResKnockBack;
            return DefaultResKnockBack;
        }
        public static float getBaseCriticalChance(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.BaseCriticalChance;
            return DefaultBaseCriticalChance;
        }
        public static float getBaseCriticalDamage(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.BaseCriticalDamage;
            return DefaultBaseCriticalDamage;
        }
        public static float[] getHandPos(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.HandPos;
            return DefaultHandPos;
        }
        public static float[] getAttackRangeCompensate(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.AttackRangeCompensate;
            return DefaultAttackRangeCompensate;
        }
        public static float[] getOnHitBox(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.OnHitBox;
            return DefaultOnHitBox;
        }
        public static float getWalkBox(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.WalkBox;
            return DefaultWalkBox;
        }
        public static float[] getBodyMutexBox(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.BodyMutexBox;
            return DefaultBodyMutexBox;
        }
        public static int getAi(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.Ai;
            return DefaultAi;
        }
        public static int[] getCreatureSkill(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.CreatureSkill;
            return DefaultCreatureSkill;
        }
        public static int getPetBase(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.PetBase;
            return DefaultPetBase;
        }
        public static int getPetAi(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.PetAi;
            // For an unknown ID this returns the first entry's PetAi, which is 11 only if that
            // entry also omits petAi.
            return DefaultPetAi;
        }
        public static int[] getPetAffix(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.PetAffix;
            return DefaultPetAffix;
        }
        public static int getHorseAi(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.HorseAi;
            return DefaultHorseAi;
        }
        public static float getSpeed(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.Speed;
            return DefaultSpeed;
        }
        public static int getHorseSpeed(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.HorseSpeed;
            return DefaultHorseSpeed;
        }
        public static int[] getEquipWeapon(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.EquipWeapon;
            return DefaultEquipWeapon;
        }
        public static int[] getWeaponChance(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.WeaponChance;
            return DefaultWeaponChance;
        }
        public static int[] getEquipArmour(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.EquipArmour;
            return DefaultEquipArmour;
        }
        public static int[] getArmourChance(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.ArmourChance;
            return DefaultArmourChance;
        }
        public static int[] getPet(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.Pet;
            return DefaultPet;
        }
        public static int[] getPetChance(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.PetChance;
            return DefaultPetChance;
        }
        public static int[] getHorse(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.Horse;
            return DefaultHorse;
        }
        public static int[] getHorseChange(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.HorseChange;
            return DefaultHorseChange;
        }
        public static int[] getDropItem(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.DropItem;
            // The drop arrays (DropItem, DropChance, DropNumber and the SDropItem/SDropNumber
            // pair) are stored and defaulted independently. One can be set while its partner falls
            // back to a single-zero default, so the two arrays can differ in length.
            return DefaultDropItem;
        }
        public static int[] getDropChance(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.DropChance;
            return DefaultDropChance;
        }
        public static int[] getDropNumber(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.DropNumber;
            return DefaultDropNumber;
        }
        public static int[] getSDropItem(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.SDropItem;
            return DefaultSDropItem;
        }
        public static int[] getSDropNumber(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.SDropNumber;
            return DefaultSDropNumber;
        }
        public static int getDropMoney(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.DropMoney;
            // A stored dropMoney of 0 and an omitted one both read 0 here; only the raw field
            // keeps the difference.
            return DefaultDropMoney;
        }
        public static int getDropMoneyChance(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.DropMoneyChance;
            return DefaultDropMoneyChance;
        }
        public static int[] getDropClue(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.DropClue;
            return DefaultDropClue;
        }
        public static int getDropClueChance(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.DropClueChance;
            return DefaultDropClueChance;
        }
        public static float getWarnRange(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.WarnRange;
            return DefaultWarnRange;
        }
        public static int[] getAppearChance(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.AppearChance;
            return DefaultAppearChance;
        }
        public static int[] getAppearNumber(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.AppearNumber;
            return DefaultAppearNumber;
        }
        public static int getMultiplyCD(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.MultiplyCD;
            return DefaultMultiplyCD;
        }
        public static int getMultiplyMax(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.MultiplyMax;
            return DefaultMultiplyMax;
        }
        public static int[] getSameKindId(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.SameKindId;
            return DefaultSameKindId;
        }
        public static int[] getMultiplyID(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.MultiplyID;
            return DefaultMultiplyID;
        }
        public static int[] getGrowTime(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.GrowTime;
            // Returns two zeros when growTime is unset; for an unknown ID it returns the first
            // entry's GrowTime instead.
            return DefaultGrowTime;
        }
        public static int[] getGrowId(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.GrowId;
            return DefaultGrowId;
        }
        public static int getFeedType(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.FeedType;
            return DefaultFeedType;
        }
        public static int[] getFriendlyChance(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.FriendlyChance;
            return DefaultFriendlyChance;
        }
        public static int getAttractBuffId(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.AttractBuffId;
            return DefaultAttractBuffId;
        }
        public static int getOnDieEffect(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.OnDieEffect;
            return DefaultOnDieEffect;
        }
        public static int getRideLayer(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.RideLayer;
            return DefaultRideLayer;
        }
        public static float[] getRidePos(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.RidePos;
            return DefaultRidePos;
        }
        public static float[] getMindPos(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.MindPos;
            // The MindPos default has eight values, so an entry without mindPos returns an
            // eight-element array.
            return DefaultMindPos;
        }
        public static string getLightColor(int key)
        {
            ConfigCreature data = get(key);
            // For an entry without lightColor this returns the string "0", not null.
            if (data != null) return data.LightColor;
            return DefaultLightColor;
        }
        public static int getLightMaterial(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.LightMaterial;
            return DefaultLightMaterial;
        }
        public static float getLightRange(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.LightRange;
            return DefaultLightRange;
        }
        public static float[] getLightOffset(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.LightOffset;
            return DefaultLightOffset;
        }
        public static string getHeadMark(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.HeadMark;
            return DefaultHeadMark;
        }
        public static string getMiniMapIcon(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.MiniMapIcon;
            return DefaultMiniMapIcon;
        }
        public static string getAnimation(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.Animation;
            return DefaultAnimation;
        }
        public static string getSoundHit(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.SoundHit;
            return DefaultSoundHit;
        }
        public static string getSoundCreatureHit(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.SoundCreatureHit;
            return DefaultSoundCreatureHit;
        }
        public static string getSoundDie(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.SoundDie;
            return DefaultSoundDie;
        }
        public static string getSoundSpecial(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.SoundSpecial;
            return DefaultSoundSpecial;
        }
        public static string getParticle(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.Particle;
            return DefaultParticle;
        }
        public static string getParticleHit(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.ParticleHit;
            return DefaultParticleHit;
        }
        public static string getParticleHitTexture(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.ParticleHitTexture;
            return DefaultParticleHitTexture;
        }
        public static string getParticleHitTarget(int key)
        {
            ConfigCreature data = get(key);
            if (data != null) return data.ParticleHitTarget;
            return DefaultParticleHitTarget;
        }
        /// <summary>
        /// Leaves every field at its unset marker, so when JsonConvert builds an entry, only keys
        /// present in the JSON become set.
        /// </summary>
        public ConfigCreature()
        {
        }
        /// <summary>
        /// Builds an entry from data. Because this instance starts fully unset, OverrideData copies
        /// exactly the fields data has set. The array fields end up referencing the same arrays as
        /// data, and a null data throws NullReferenceException on the first field read.
        /// </summary>
        public ConfigCreature(ConfigCreature data)
        {
            OverrideData(data);
        }
        /// <summary>
        /// Layers data over this entry: each set field of data replaces the current value, and each
        /// unset field leaves it alone. For example, if this has hp 500 and race "A", and data has
        /// hp unset and race "B", then afterwards hp stays 500 and race becomes "B". Fields are
        /// read raw rather than through properties, so defaults are never copied in as if they had
        /// been set.
        /// </summary>
        public void OverrideData(ConfigCreature data)
        {
            // Only null counts as unset for strings, so an empty string in data still overwrites
            // name.
            if (data.name != null) this.name = data.name;
            if (data.model != null) this.model = data.model;
            if (data.race != null) this.race = data.race;
            // Numeric fields are compared against int.MaxValue; a data value of 0 is a real
            // setting and overwrites.
            if (data.isBoss != int.MaxValue) this.isBoss = data.isBoss;
            if (data.missionListIds != null) this.missionListIds = data.missionListIds;
            if (data.canCage != int.MaxValue) this.canCage = data.canCage;
            if (data.petType != int.MaxValue) this.petType = data.petType;
            if (data.captureRate != int.MaxValue) this.captureRate = data.captureRate;
            if (data.rangeType != int.MaxValue) this.rangeType = data.rangeType;
            if (data.force != int.MaxValue) this.force = data.force;
            if (data.friendlyForce != null) this.friendlyForce = data.friendlyForce;
            if (data.isHumanModel != int.MaxValue) this.isHumanModel = data.isHumanModel;
            if (data.exBodyModel != int.MaxValue) this.exBodyModel = data.exBodyModel;
            if (data.exModelHide != int.MaxValue) this.exModelHide = data.exModelHide;
            if (data.hpSliderType != int.MaxValue) this.hpSliderType = data.hpSliderType;
            if (data.hpSliderShowType != int.MaxValue) this.hpSliderShowType = data.hpSliderShowType;
            if (data.hpSliderOffset != null) this.hpSliderOffset = data.hpSliderOffset;
            if (data.needDamageShow != int.MaxValue) this.needDamageShow = data.needDamageShow;
            if (data.functionType != int.MaxValue) this.functionType = data.functionType;
            if (data.hp != int.MaxValue) this.hp = data.hp;
            if (data.hunger != int.MaxValue) this.hunger = data.hunger;
            if (data.petHunger != int.MaxValue) this.petHunger = data.petHunger;
            if (data.characterisic != int.MaxValue) this.characterisic = data.characterisic;
            if (data.attackCreature != int.MaxValue) this.attackCreature = data.attackCreature;
            if (data.attackTree != int.MaxValue) this.attackTree = data.attackTree;
            if (data.attackWall != int.MaxValue) this.attackWall = data.attackWall;
            if (data.attackBuild != int.MaxValue) this.attackBuild = data.attackBuild;
            if (data.konckBack != int.MaxValue) this.konckBack = data.konckBack;
            if (data.destroyLevel != int.MaxValue) this.destroyLevel = data.destroyLevel;
            // For float fields, int.MaxValue converts to 2147483648f on both sides of the
            // comparison, matching the marker these fields start with.
            if (data.fistCD != int.MaxValue) this.fistCD = data.fistCD;
            if (data.defence != int.MaxValue) this.defence = data.defence;
            if (data.resKnockBack != int.MaxValue) this.resKnockBack = data.resKnockBack;
            if (data.baseCriticalChance != int.MaxValue) this.baseCriticalChance = data.baseCriticalChance;
            if (data.baseCriticalDamage != int.MaxValue) this.baseCriticalDamage = data.baseCriticalDamage;
            // Arrays are copied by reference, so after the call both entries share handPos, and
            // writing into one entry's array shows up in the other.
            if (data.handPos != null) this.handPos = data.handPos;
            if (data.attackRangeCompensate != null) this.attackRangeCompensate = data.attackRangeCompensate;
            if (data.onHitBox != null) this.onHitBox = data.onHitBox;
            if (data.walkBox != int.MaxValue) this.walkBox = data.walkBox;
            if (data.bodyMutexBox != null) this.bodyMutexBox = data.bodyMutexBox;
            if (data.ai != int.MaxValue) this.ai = data.ai;
            if (data.creatureSkill != null) this.creatureSkill = data.creatureSkill;
            if (data.petBase != int.MaxValue) this.petBase = data.petBase;
            if (data.petAi != int.MaxValue) this.petAi = data.petAi;
            if (data.petAffix != null) this.petAffix = data.petAffix;
            if (data.horseAi != int.MaxValue) this.horseAi = data.horseAi;
            if (data.speed != int.MaxValue) this.speed = data.speed;
            if (data.horseSpeed != int.MaxValue) this.horseSpeed = data.horseSpeed;
            if (data.equipWeapon != null) this.equipWeapon = data.equipWeapon;
            if (data.weaponChance != null) this.weaponChance = data.weaponChance;
            if (data.equipArmour != null) this.equipArmour = data.equipArmour;
            if (data.armourChance != null) this.armourChance = data.armourChance;
            if (data.pet != null) this.pet = data.pet;
            if (data.petChance != null) this.petChance = data.petChance;
            if (data.horse != null) this.horse = data.horse;
            if (data.horseChange != null) this.horseChange = data.horseChange;
            if (data.dropItem != null) this.dropItem = data.dropItem;
            if (data.dropChance != null) this.dropChance = data.dropChance;
            if (data.dropNumber != null) this.dropNumber = data.dropNumber;
            if (data.sDropItem != null) this.sDropItem = data.sDropItem;
            if (data.sDropNumber != null) this.sDropNumber = data.sDropNumber;
            if (data.dropMoney != int.MaxValue) this.dropMoney = data.dropMoney;
            if (data.dropMoneyChance != int.MaxValue) this.dropMoneyChance = data.dropMoneyChance;
            if (data.dropClue != null) this.dropClue = data.dropClue;
            if (data.dropClueChance != int.MaxValue) this.dropClueChance = data.dropClueChance;
            if (data.warnRange != int.MaxValue) this.warnRange = data.warnRange;
            if (data.appearChance != null) this.appearChance = data.appearChance;
            if (data.appearNumber != null) this.appearNumber = data.appearNumber;
            if (data.multiplyCD != int.MaxValue) this.multiplyCD = data.multiplyCD;
            if (data.multiplyMax != int.MaxValue) this.multiplyMax = data.multiplyMax;
            if (data.sameKindId != null) this.sameKindId = data.sameKindId;
            if (data.multiplyID != null) this.multiplyID = data.multiplyID;
            if (data.growTime != null) this.growTime = data.growTime;
            if (data.growId != null) this.growId = data.growId;
            if (data.feedType != int.MaxValue) this.feedType = data.feedType;
            if (data.friendlyChance != null) this.friendlyChance = data.friendlyChance;
            if (data.attractBuffId != int.MaxValue) this.attractBuffId = data.attractBuffId;
            if (data.onDieEffect != int.MaxValue) this.onDieEffect = data.onDieEffect;
            if (data.rideLayer != int.MaxValue) this.rideLayer = data.rideLayer;
            if (data.ridePos != null) this.ridePos = data.ridePos;
            if (data.mindPos != null) this.mindPos = data.mindPos;
            if (data.lightColor != null) this.lightColor = data.lightColor;
            if (data.lightMaterial != int.MaxValue) this.lightMaterial = data.lightMaterial;
            if (data.lightRange != int.MaxValue) this.lightRange = data.lightRange;
            if (data.lightOffset != null) this.lightOffset = data.lightOffset;
            if (data.headMark != null) this.headMark = data.headMark;
            if (data.miniMapIcon != null) this.miniMapIcon = data.miniMapIcon;
            if (data.animation != null) this.animation = data.animation;
            if (data.soundHit != null) this.soundHit = data.soundHit;
            if (data.soundCreatureHit != null) this.soundCreatureHit = data.soundCreatureHit;
            if (data.soundDie != null) this.soundDie = data.soundDie;
            if (data.soundSpecial != null) this.soundSpecial = data.soundSpecial;
            if (data.particle != null) this.particle = data.particle;
            if (data.particleHit != null) this.particleHit = data.particleHit;
            if (data.particleHitTexture != null) this.particleHitTexture = data.particleHitTexture;
            // A field added to the class needs its own line here, or overrides will skip it
            // without any error.
            if (data.particleHitTarget != null) this.particleHitTarget = data.particleHitTarget;
        }
        /// <summary>
        /// Returns the static DataCount, not Table.Count; the two are separate values.
        /// </summary>
        public static int Count { get { return DataCount; } }
        /// <summary>
        /// The getter swaps null for DefaultName, while the setter stores the raw value, so
        /// assigning null makes Name read as the default again.
        /// </summary>
        public string Name { get { return name == null ? DefaultName : name; } set { name = value; } }
        public int[] Model { get { return model == null ? DefaultModel : model; } set { model = value; } }
        public string Race { get { return race == null ? DefaultRace : race; } set { race = value; } }
        /// <summary>
        /// Setting IsBoss to int.MaxValue puts the field back to unset, and OverrideData will then
        /// skip it when this entry is the source.
        /// </summary>
        public int IsBoss { get { return isBoss == int.MaxValue ? DefaultIsBoss : isBoss; } set { isBoss = value; } }
        public int[] MissionListIds { get { return missionListIds == null ? DefaultMissionListIds : missionListIds; } set { missionListIds = value; } }
        public int CanCage { get { return canCage == int.MaxValue ? DefaultCanCage : canCage; } set { canCage = value; } }
        public int PetType { get { return petType == int.MaxValue ? DefaultPetType : petType; } set { petType = value; } }
        public int CaptureRate { get { return captureRate == int.MaxValue ? DefaultCaptureRate : captureRate; } set { captureRate = value; } }
        public int RangeType { get { return rangeType == int.MaxValue ? DefaultRangeType : rangeType; } set { rangeType = value; } }
        public int Force { get { return force == int.MaxValue ? DefaultForce : force; } set { force = value; } }
        public int[] FriendlyForce { get { return friendlyForce == null ? DefaultFriendlyForce : friendlyForce; } set { friendlyForce = value; } }
        public int IsHumanModel { get { return isHumanModel == int.MaxValue ? DefaultIsHumanModel : isHumanModel; } set { isHumanModel = value; } }
        public int ExBodyModel { get { return exBodyModel == int.MaxValue ? DefaultExBodyModel : exBodyModel; } set { exBodyModel = value; } }
        public int ExModelHide { get { return exModelHide == int.MaxValue ? DefaultExModelHide : exModelHide; } set { exModelHide = value; } }
        public int HpSliderType { get { return hpSliderType == int.MaxValue ? DefaultHpSliderType : hpSliderType; } set { hpSliderType = value; } }
        public int HpSliderShowType { get { return hpSliderShowType == int.MaxValue ? DefaultHpSliderShowType : hpSliderShowType; } set { hpSliderShowType = value; } }
        public float[] HpSliderOffset { get { return hpSliderOffset == null ? DefaultHpSliderOffset : hpSliderOffset; } set { hpSliderOffset = value; } }
        public int NeedDamageShow { get { return needDamageShow == int.MaxValue ? DefaultNeedDamageShow : needDamageShow; } set { needDamageShow = value; } }
        public int FunctionType { get { return functionType == int.MaxValue ? DefaultFunctionType : functionType; } set { functionType = value; } }
        public int Hp { get { return hp == int.MaxValue ? DefaultHp : hp; } set { hp = value; } }
        public int Hunger { get { return hunger == int.MaxValue ? DefaultHunger : hunger; } set { hunger = value; } }
        public int PetHunger { get { return petHunger == int.MaxValue ? DefaultPetHunger : petHunger; } set { petHunger = value; } }
        public int Characterisic { get { return characterisic == int.MaxValue ? DefaultCharacterisic : characterisic; } set { characterisic = value; } }
        public int AttackCreature { get { return attackCreature == int.MaxValue ? DefaultAttackCreature : attackCreature; } set { attackCreature = value; } }
        public int AttackTree { get { return attackTree == int.MaxValue ? DefaultAttackTree : attackTree; } set { attackTree = value; } }
        public int AttackWall { get { return attackWall == int.MaxValue ? DefaultAttackWall : attackWall; } set { attackWall = value; } }
        public int AttackBuild { get { return attackBuild == int.MaxValue ? DefaultAttackBuild : attackBuild; } set { attackBuild = value; } }
        public int KonckBack { get { return konckBack == int.MaxValue ? DefaultKonckBack : konckBack; } set { konckBack = value; } }
        public int DestroyLevel { get { return destroyLevel == int.MaxValue ? DefaultDestroyLevel : destroyLevel; } set { destroyLevel = value; } }
        public float FistCD { get { return fistCD == int.MaxValue ? DefaultFistCD : fistCD; } set { fistCD = value; } }
        public int Defence { get { return defence == int.MaxValue ? DefaultDefence : defence; } set { defence = value; } }
        public int ResKnockBack { get { return resKnockBack == int.MaxValue ? DefaultResKnockBack : resKnockBack; } set { resKnockBack = value; } }
        public float BaseCriticalChance { get { return baseCriticalChance == int.MaxValue ? DefaultBaseCriticalChance : baseCriticalChance; } set { baseCriticalChance = value; } }
        public float BaseCriticalDamage { get { return baseCriticalDamage == int.MaxValue ? DefaultBaseCriticalDamage : baseCriticalDamage; } set { baseCriticalDamage = value; } }
        public float[] HandPos { get { return handPos == null ? DefaultHandPos : handPos; } set { handPos = value; } }
        public float[] AttackRangeCompensate { get { return attackRangeCompensate == null ? DefaultAttackRangeCompensate : attackRangeCompensate; } set { attackRangeCompensate = value; } }
        public float[] OnHitBox { get { return onHitBox == null ? DefaultOnHitBox : onHitBox; } set { onHitBox = value; } }
        public float WalkBox { get { return walkBox == int.MaxValue ? DefaultWalkBox : walkBox; } set { walkBox = value; } }
        public float[] BodyMutexBox { get { return bodyMutexBox == null ? DefaultBodyMutexBox : bodyMutexBox; } set { bodyMutexBox = value; } }
        public int Ai { get { return ai == int.MaxValue ? DefaultAi : ai; } set { ai = value; } }
        public int[] CreatureSkill { get { return creatureSkill == null ? DefaultCreatureSkill : creatureSkill; } set { creatureSkill = value; } }
        public int PetBase { get { return petBase == int.MaxValue ? DefaultPetBase : petBase; } set { petBase = value; } }
        public int PetAi { get { return petAi == int.MaxValue ? DefaultPetAi : petAi; } set { petAi = value; } }
        public int[] PetAffix { get { return petAffix == null ? DefaultPetAffix : petAffix; } set { petAffix = value; } }
        public int HorseAi { get { return horseAi == int.MaxValue ? DefaultHorseAi : horseAi; } set { horseAi = value; } }
        public float Speed { get { return speed == int.MaxValue ? DefaultSpeed : speed; } set { speed = value; } }
        public int HorseSpeed { get { return horseSpeed == int.MaxValue ? DefaultHorseSpeed : horseSpeed; } set { horseSpeed = value; } }
        public int[] EquipWeapon { get { return equipWeapon == null ? DefaultEquipWeapon : equipWeapon; } set { equipWeapon = value; } }
        public int[] WeaponChance { get { return weaponChance == null ? DefaultWeaponChance : weaponChance; } set { weaponChance = value; } }
        public int[] EquipArmour { get { return equipArmour == null ? DefaultEquipArmour : equipArmour; } set { equipArmour = value; } }
        public int[] ArmourChance { get { return armourChance == null ? DefaultArmourChance : armourChance; } set { armourChance = value; } }
        public int[] Pet { get { return pet == null ? DefaultPet : pet; } set { pet = value; } }
        public int[] PetChance { get { return petChance == null ? DefaultPetChance : petChance; } set { petChance = value; } }
        public int[] Horse { get { return horse == null ? DefaultHorse : horse; } set { horse = value; } }
        public int[] HorseChange { get { return horseChange == null ? DefaultHorseChange : horseChange; } set { horseChange = value; } }
        public int[] DropItem { get { return dropItem == null ? DefaultDropItem : dropItem; } set { dropItem = value; } }
        public int[] DropChance { get { return dropChance == null ? DefaultDropChance : dropChance; } set { dropChance = value; } }
        public int[] DropNumber { get { return dropNumber == null ? DefaultDropNumber : dropNumber; } set { dropNumber = value; } }
        public int[] SDropItem { get { return sDropItem == null ? DefaultSDropItem : sDropItem; } set { sDropItem = value; } }
        public int[] SDropNumber { get { return sDropNumber == null ? DefaultSDropNumber : sDropNumber; } set { sDropNumber = value; } }
        public int DropMoney { get { return dropMoney == int.MaxValue ? DefaultDropMoney : dropMoney; } set { dropMoney = value; } }
        public int DropMoneyChance { get { return dropMoneyChance == int.MaxValue ? DefaultDropMoneyChance : dropMoneyChance; } set { dropMoneyChance = value; } }
        public int[] DropClue { get { return dropClue == null ? DefaultDropClue : dropClue; } set { dropClue = value; } }
        public int DropClueChance { get { return dropClueChance == int.MaxValue ? DefaultDropClueChance : dropClueChance; } set { dropClueChance = value; } }
        public float WarnRange { get { return warnRange == int.MaxValue ? DefaultWarnRange : warnRange; } set { warnRange = value; } }
        public int[] AppearChance { get { return appearChance == null ? DefaultAppearChance : appearChance; } set { appearChance = value; } }
        public int[] AppearNumber { get { return appearNumber == null ? DefaultAppearNumber : appearNumber; } set { appearNumber = value; } }
        public int MultiplyCD { get { return multiplyCD == int.MaxValue ? DefaultMultiplyCD : multiplyCD; } set { multiplyCD = value; } }
        public int MultiplyMax { get { return multiplyMax == int.MaxValue ? DefaultMultiplyMax : multiplyMax; } set { multiplyMax = value; } }
        public int[] SameKindId { get { return sameKindId == null ? DefaultSameKindId : sameKindId; } set { sameKindId = value; } }
        public int[] MultiplyID { get { return multiplyID == null ? DefaultMultiplyID : multiplyID; } set { multiplyID = value; } }
        public int[] GrowTime { get { return growTime == null ? DefaultGrowTime : growTime; } set { growTime = value; } }
        public int[] GrowId { get { return growId == null ? DefaultGrowId : growId; } set { growId = value; } }
        public int FeedType { get { return feedType == int.MaxValue ? DefaultFeedType : feedType; } set { feedType = value; } }
        public int[] FriendlyChance { get { return friendlyChance == null ? DefaultFriendlyChance : friendlyChance; } set { friendlyChance = value; } }
        public int AttractBuffId { get { return attractBuffId == int.MaxValue ? DefaultAttractBuffId : attractBuffId; } set { attractBuffId = value; } }
        public int OnDieEffect { get { return onDieEffect == int.MaxValue ? DefaultOnDieEffect : onDieEffect; } set { onDieEffect = value; } }
        public int RideLayer { get { return rideLayer == int.MaxValue ? DefaultRideLayer : rideLayer; } set { rideLayer = value; } }
        public float[] RidePos { get { return ridePos == null ? DefaultRidePos : ridePos; } set { ridePos = value; } }
        public float[] MindPos { get { return mindPos == null ? DefaultMindPos : mindPos; } set { mindPos = value; } }
        public string LightColor { get { return lightColor == null ? DefaultLightColor : lightColor; } set { lightColor = value; } }
        public int LightMaterial { get { return lightMaterial == int.MaxValue ? DefaultLightMaterial : lightMaterial; } set { lightMaterial = value; } }
        public float LightRange { get { return lightRange == int.MaxValue ? DefaultLightRange : lightRange; } set { lightRange = value; } }
        public float[] LightOffset { get { return lightOffset == null ? DefaultLightOffset : lightOffset; } set { lightOffset = value; } }
        public string HeadMark { get { return headMark == null ? DefaultHeadMark : headMark; } set { headMark = value; } }
        public string MiniMapIcon { get { return miniMapIcon == null ? DefaultMiniMapIcon : miniMapIcon; } set { miniMapIcon = value; } }
        public string Animation { get { return animation == null ? DefaultAnimation : animation; } set { animation = value; } }
        public string SoundHit { get { return soundHit == null ? DefaultSoundHit : soundHit; } set { soundHit = value; } }
        public string SoundCreatureHit { get { return soundCreatureHit == null ? DefaultSoundCreatureHit : soundCreatureHit; } set { soundCreatureHit = value; } }
        public string SoundDie { get { return soundDie == null ? DefaultSoundDie : soundDie; } set { soundDie = value; } }
        public string SoundSpecial { get { return soundSpecial == null ? DefaultSoundSpecial : soundSpecial; } set { soundSpecial = value; } }
        public string Particle { get { return particle == null ? DefaultParticle : particle; } set { particle = value; } }
        public string ParticleHit { get { return particleHit == null ? DefaultParticleHit : particleHit; } set { particleHit = value; } }
        public string ParticleHitTexture { get { return particleHitTexture == null ? DefaultParticleHitTexture : particleHitTexture; } set { particleHitTexture = value; } }
        public string ParticleHitTarget { get { return particleHitTarget == null ? DefaultParticleHitTarget : particleHitTarget; } set { particleHitTarget = value; } }
        /// <summary>
        /// Lists raw field values rather than the properties, so unset numbers print their marker
        /// value and unset strings print as empty text, while array fields go through listDesc. It
        /// is declared without override, so it runs only when called on a ConfigCreature-typed
        /// reference; calls through object use the inherited ToString.
        /// </summary>
        public string ToString()
        {
            return "{ name = " + name + " model = " + listDesc(model) + " race = " + race + " isBoss = " + isBoss + " missionListIds = " + listDesc(missionListIds) + " canCage = " + canCage + " petType = " + petType + " captureRate = " + captureRate + " rangeType = " + rangeType + " force = " + force + " friendlyForce = " + listDesc(friendlyForce) + " isHumanModel = " + isHumanModel + " exBodyModel = " + exBodyModel + " exModelHide = " + exModelHide + " hpSliderType = " + hpSliderType + " hpSliderShowType = " + hpSliderShowType + " hpSliderOffset = " + listDesc(hpSliderOffset) + " needDamageShow = " + needDamageShow + " functionType = " + functionType + " hp = " + hp + " hunger = " + hunger + " petHunger = " + petHunger + " characterisic = " + characterisic + " attackCreature = " + attackCreature + " attackTree = " + attackTree + " attackWall = " + attackWall + " attackBuild = " + attackBuild + " konckBack = " + konckBack + " destroyLevel = " + destroyLevel + " fistCD = " + fistCD + " defence = " + defence + " resKnockBack = " + resKnockBack + " baseCriticalChance = " + baseCriticalChance + " baseCriticalDamage = " + baseCriticalDamage + " handPos = " + listDesc(handPos) + " attackRangeCompensate = " + listDesc(attackRangeCompensate) + " onHitBox = " + listDesc(onHitBox) + " walkBox = " + walkBox + " bodyMutexBox = " + listDesc(bodyMutexBox) + " ai = " + ai + " creatureSkill = " + listDesc(creatureSkill) + " petBase = " + petBase + " petAi = " + petAi + " petAffix = " + listDesc(petAffix) + " horseAi = " + horseAi + " speed = " + speed + " horseSpeed = " + horseSpeed + " equipWeapon = " + listDesc(equipWeapon) + " weaponChance = " + listDesc(weaponChance) + " equipArmour = " + listDesc(equipArmour) + " armourChance = " + listDesc(armourChance) + " pet = " + listDesc(pet) + " petChance = " + listDesc(petChance) + " horse = " + listDesc(horse) + " horseChange = " + listDesc(horseChange) + " dropItem = " + listDesc(dropItem) + " dropChance = " + listDesc(dropChance) + " dropNumber = " + listDesc(dropNumber) + " sDropItem = " + listDesc(sDropItem) + " sDropNumber = " + listDesc(sDropNumber) + " dropMoney = " + dropMoney + " dropMoneyChance = " + dropMoneyChance + " dropClue = " + listDesc(dropClue) + " dropClueChance = " + dropClueChance + " warnRange = " + warnRange + " appearChance = " + listDesc(appearChance) + " appearNumber = " + listDesc(appearNumber) + " multiplyCD = " + multiplyCD + " multiplyMax = " + multiplyMax + " sameKindId = " + listDesc(sameKindId) + " multiplyID = " + listDesc(multiplyID) + " growTime = " + listDesc(growTime) + " growId = " + listDesc(growId) + " feedType = " + feedType + " friendlyChance = " + listDesc(friendlyChance) + " attractBuffId = " + attractBuffId + " onDieEffect = " + onDieEffect + " rideLayer = " + rideLayer + " ridePos = " + listDesc(ridePos) + " mindPos = " + listDesc(mindPos) + " lightColor = " + lightColor + " lightMaterial = " + lightMaterial + " lightRange = " + lightRange + " lightOffset = " + listDesc(lightOffset) + " headMark = " + headMark + " miniMapIcon = " + miniMapIcon + " animation = " + animation + " soundHit = " + soundHit + " soundCreatureHit = " + soundCreatureHit + " soundDie = " + soundDie + " soundSpecial = " + soundSpecial + " particle = " + particle + " particleHit = " + particleHit + " particleHitTexture = " + particleHitTexture + " particleHitTarget = " + particleHitTarget + " }";
        }
        /// <summary>
        /// Loads the table and must run before any getter. The steps depend on their order: read
        /// the file, parse it into a new dictionary, release the request, then pass the result to
        /// Workshop.LoadModsConfig.
        /// </summary>
        public static void initData()
        {
            // Empties the dictionary Table currently refers to. The parse step then swaps in a new
            // object, so the clearing only matters to code holding the old reference.
            Table.Clear();
            // Config.filepath is joined to the relative path by plain concatenation, so it must
            // already end in a separator for the path to resolve.
            WWW www = new WWW(Config.filepath + "Config/ConfigCreature.json");
            // Spins until the request finishes, blocking the calling thread. There is no timeout,
            // so a request that never completes hangs here.
            while (!www.isDone) { }
            // Newtonsoft turns each JSON property name into an int key, throwing if one isn't
            // numeric, and fills each entry through its public settable properties, since it
            // ignores protected fields by default. Any key a row leaves out keeps its unset
            // marker, so that entry reports the default for it.
            Table = JsonConvert.DeserializeObject<Dictionary<int, ConfigCreature>>(www.text);
            www.Dispose();
            // Runs after the parse, so it receives the new dictionary; calling it before the
            // assignment above would hand it the object that then gets replaced.
            Workshop.LoadModsConfig(Table, "ConfigCreature");
        }
    }
}
