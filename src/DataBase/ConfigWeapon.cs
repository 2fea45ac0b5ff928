/*
 * Loads the weapon configuration table from Config/ConfigWeapon.json into a static dictionary
 * keyed by weapon id, and answers per-field lookups with fallbacks. initData has to fill Table
 * before any lookup, because get throws while Table is empty. Each static getX(key) resolves the
 * id through get and then reads the matching instance property. Each property returns its stored
 * field unless the field still holds its "unset" marker (int.MaxValue for numbers, null for arrays
 * and strings); in that case it returns the static DefaultX value. OverrideData uses the same
 * markers to merge one entry's set fields onto another.
 */
using Keplerth;
namespace DataBase{

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
//武器配置表
public class ConfigWeapon : DBBase {
	/// <summary>
	/// Every numeric field starts at int.MaxValue, which marks it as not given by the data. The
	/// matching property swaps in the DefaultX value, and OverrideData skips the field. A real
	/// value equal to int.MaxValue therefore cannot be stored; it would read back as the default.
	/// </summary>
	protected int type = int.MaxValue;        //分类标签 POS_N
	/// <summary>
	/// For float fields the int.MaxValue marker is converted to 2147483648f, and the getter's
	/// comparison is also done in float. A configured value that rounds to 2147483648f counts as
	/// unset.
	/// </summary>
	protected float attackRange = int.MaxValue;        //攻击范围
	protected int attack = int.MaxValue;        //攻击力
	protected float attackSpeed = int.MaxValue;        //攻速,多少秒攻击一次
	protected int knockBack = int.MaxValue;        //击退距离（系数）
	protected int destroyLevel = int.MaxValue;        //破坏等级
	protected float exHp = int.MaxValue;        //额外HP回复： 他穿戴的装备增加了一共10生命回复（按 天 或者 秒 回复，看需求）
	protected int exHunger = int.MaxValue;        //额外饥饿回复
	/// <summary>
	/// Arrays and strings use null as their unset marker. An empty array is a real value: it is
	/// returned as is, not replaced by the default.
	/// </summary>
	protected int[] exItem;        //挖掘时, 额外获得的道具游戏id与概率（百分比）
	protected int exploedDamage = int.MaxValue;        //爆炸伤害
	protected int exploedType = int.MaxValue;        //可以穿透的方块种类  FC_C 1无 2小块  3中块 4大块
	protected int equipBuffId = int.MaxValue;        //穿戴时作为衣服buff添加     
	protected int[] specialEffectId;        //武器的特殊行为    武器Id
	protected int[] affix;        //武器词缀
	protected int flyObj = int.MaxValue;        //武器飞行对象    武器Id
	protected float[] flyObjHitBox;        //飞行器碰撞体的细节
	protected float flyObjSpeed = int.MaxValue;        //飞行器的速度
	protected float flyObjDistance = int.MaxValue;        //飞行器的飞行距离
	protected float penetrate = int.MaxValue;        //护甲穿透
	protected float criticalRate = int.MaxValue;        //暴击率
	protected float criticalDamage = int.MaxValue;        //暴击伤害
	protected float bulletDamageScale = int.MaxValue;        //子弹伤害比例
	protected string flyObjParticle;        //飞行粒子    粒子资源
	protected string flyObjParticleTexture;        //粒子材质    资源名
	protected string texture;        //原型图片    资源名
	protected string lightColor;        //灯光色彩    颜色或 R,G,B
	protected int lightMaterial = int.MaxValue;        //灯光材质    现阶段只提供0和1 0为圆形的光,1为比较普通的方形的光
	protected float lightRange = int.MaxValue;        //灯光范围     光影的范围
	protected string animation;        //动画    
	protected string prefab;        //预制体    资源名
	protected string attackTrailM;        //攻击时的拖尾    资源名
	protected string attackSound;        //攻击音效    资源名
	protected int attackSoundContinuous = int.MaxValue;        //攻击音效是否连续
	protected string specialSound;        //音效    资源名
	protected int[] dropItem;        //武器被破坏之后的掉落物资的 ID
	protected int[] dropChance;        //武器被破坏之后的掉落物资的概率
	protected int[] dropNumber;        //每个掉落物资的掉落个数
	protected string particleHitTarget;        //击中目标粒子    粒子资源

	
	/// <summary>
	/// Maps weapon id to its entry. initData replaces this reference with a freshly deserialized
	/// dictionary, so code holding the old dictionary keeps the instance that initData cleared.
	/// </summary>
	public static Dictionary<int, ConfigWeapon> Table = new Dictionary<int, ConfigWeapon>();
	/// <summary>
	/// Backing value for Count. initData does not change it, so it does not follow the number of
	/// entries in Table.
	/// </summary>
	public static short DataCount=0;
	/// <summary>
	/// Resolves an id to its entry. For an unknown id it prints a message and returns whichever
	/// entry the dictionary enumerates first. For example, get(999) with no key 999 yields that
	/// first weapon's data, not the defaults. If Table is empty, First throws
	/// InvalidOperationException.
	/// </summary>
	public static ConfigWeapon get(int key) {
		if (!Table.ContainsKey(key)) {
			MonoBehaviour.print("ConfigWeapon not contains key:"+key);
		    // This fallback only succeeds when Table has at least one entry. The entry returned
		    // depends on dictionary enumeration order, not on the id asked for.
		    return Table.Values.First<ConfigWeapon>();
		}
	    return Table[key];
	}
	/// <summary>
	/// Every static getter follows this shape. get does not return null for a missing key, so the
	/// DefaultX branch runs only when the stored entry itself is null. Otherwise the property
	/// applies its own default, e.g. an entry without a "type" value yields DefaultType 1.
	/// </summary>
	public static int getType(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.Type;
	    } else {
	        return DefaultType;
		}
	}
	
	public static float getAttackRange(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.AttackRange;
	    } else {
	        return DefaultAttackRange;
		}
	}
	
	public static int getAttack(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.Attack;
	    } else {
	        return DefaultAttack;
		}
	}
	
	public static float getAttackSpeed(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.AttackSpeed;
	    } else {
	        return DefaultAttackSpeed;
		}
	}
	
	public static int getKnockBack(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.KnockBack;
	    } else {
	        return DefaultKnockBack;
		}
	}
	
	public static int getDestroyLevel(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.DestroyLevel;
	    } else {
	        return DefaultDestroyLevel;
		}
	}
	
	public static float getExHp(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.ExHp;
	    } else {
	        return DefaultExHp;
		}
	}
	
	public static int getExHunger(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.ExHunger;
	    } else {
	        return DefaultExHunger;
		}
	}
	
	/// <summary>
	/// Array getters return the stored array or the shared Default array by reference. Changing
	/// elements in the result changes the table entry, or the default seen by every entry.
	/// </summary>
	public static int[] getExItem(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.ExItem;
	    } else {
	        return DefaultExItem;
		}
	}
	
	public static int getExploedDamage(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.ExploedDamage;
	    } else {
	        return DefaultExploedDamage;
		}
	}
	
	public static int getExploedType(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.ExploedType;
	    } else {
	        return DefaultExploedType;
		}
	}
	
	public static int getEquipBuffId(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.EquipBuffId;
	    } else {
	        return DefaultEquipBuffId;
		}
	}
	
	public static int[] getSpecialEffectId(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.SpecialEffectId;
	    } else {
	        return DefaultSpecialEffectId;
		}
	}
	
	public static int[] getAffix(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.Affix;
	    } else {
	        return DefaultAffix;
		}
	}
	
	public static int getFlyObj(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.FlyObj;
	    } else {
	        return DefaultFlyObj;
		}
	}
	
	public static float[] getFlyObjHitBox(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.FlyObjHitBox;
	    } else {
	        return DefaultFlyObjHitBox;
		}
	}
	
	public static float getFlyObjSpeed(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.FlyObjSpeed;
	    } else {
	        return DefaultFlyObjSpeed;
		}
	}
	
	public static float getFlyObjDistance(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.FlyObjDistance;
	    } else {
	        return DefaultFlyObjDistance;
		}
	}
	
	public static float getPenetrate(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.Penetrate;
	    } else {
	        return DefaultPenetrate;
		}
	}
	
	public static float getCriticalRate(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.CriticalRate;
	    } else {
	        return DefaultCriticalRate;
		}
	}
	
	public static float getCriticalDamage(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.CriticalDamage;
	    } else {
	        return DefaultCriticalDamage;
		}
	}
	
	public static float getBulletDamageScale(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.BulletDamageScale;
	    } else {
	        return DefaultBulletDamageScale;
		}
	}
	
	public static string getFlyObjParticle(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.FlyObjParticle;
	    } else {
	        return DefaultFlyObjParticle;
		}
	}
	
	public static string getFlyObjParticleTexture(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.FlyObjParticleTexture;
	    } else {
	        return DefaultFlyObjParticleTexture;
		}
	}
	
	public static string getTexture(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.Texture;
	    } else {
	        return DefaultTexture;
		}
	}
	
	public static string getLightColor(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.LightColor;
	    } else {
	        return DefaultLightColor;
		}
	}
	
	public static int getLightMaterial(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.LightMaterial;
	    } else {
	        return DefaultLightMaterial;
		}
	}
	
	public static float getLightRange(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.LightRange;
	    } else {
	        return DefaultLightRange;
		}
	}
	
	public static string getAnimation(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.Animation;
	    } else {
	        return DefaultAnimation;
		}
	}
	
	public static string getPrefab(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.Prefab;
	    } else {
	        return DefaultPrefab;
		}
	}
	
	public static string getAttackTrailM(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.AttackTrailM;
	    } else {
	        return DefaultAttackTrailM;
		}
	}
	
	public static string getAttackSound(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.AttackSound;
	    } else {
	        return DefaultAttackSound;
		}
	}
	
	public static int getAttackSoundContinuous(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.AttackSoundContinuous;
	    } else {
	        return DefaultAttackSoundContinuous;
		}
	}
	
	public static string getSpecialSound(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.SpecialSound;
	    } else {
	        return DefaultSpecialSound;
		}
	}
	
	public static int[] getDropItem(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.DropItem;
	    } else {
	        return DefaultDropItem;
		}
	}
	
	public static int[] getDropChance(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.DropChance;
	    } else {
	        return DefaultDropChance;
		}
	}
	
	public static int[] getDropNumber(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.DropNumber;
	    } else {
	        return DefaultDropNumber;
		}
	}
	
	public static string getParticleHitTarget(int key) {
	    ConfigWeapon item=get(key);
	    if (item != null) {
	        return item.ParticleHitTarget;
	    } else {
	        return DefaultParticleHitTarget;
		}
	}
	
	/// <summary>
	/// Reports DataCount as stored, not Table.Count.
	/// </summary>
	public static int Count {
		get{ return DataCount; }
	}
	
	/// <summary>
	/// Each property getter returns DefaultX while its field still holds the unset marker. The
	/// setter stores the value as given, so assigning int.MaxValue (or null for reference types)
	/// makes the field read as unset again.
	/// </summary>
	public int Type {
	    get { 
			if (type==int.MaxValue) {
				return DefaultType;
			}
			return type; 
		}
	    set { type = value; }
	}
	
	/// <summary>
	/// Float properties compare against int.MaxValue after conversion to 2147483648f. A weapon
	/// whose JSON omits attackRange reports DefaultAttackRange 0.
	/// </summary>
	public float AttackRange {
	    get { 
			if (attackRange==int.MaxValue) {
				return DefaultAttackRange;
			}
			return attackRange; 
		}
	    set { attackRange = value; }
	}
	
	public int Attack {
	    get { 
			if (attack==int.MaxValue) {
				return DefaultAttack;
			}
			return attack; 
		}
	    set { attack = value; }
	}
	
	public float AttackSpeed {
	    get { 
			if (attackSpeed==int.MaxValue) {
				return DefaultAttackSpeed;
			}
			return attackSpeed; 
		}
	    set { attackSpeed = value; }
	}
	
	public int KnockBack {
	    get { 
			if (knockBack==int.MaxValue) {
				return DefaultKnockBack;
			}
			return knockBack; 
		}
	    set { knockBack = value; }
	}
	
	public int DestroyLevel {
	    get { 
			if (destroyLevel==int.MaxValue) {
				return DefaultDestroyLevel;
			}
			return destroyLevel; 
		}
	    set { destroyLevel = value; }
	}
	
	public float ExHp {
	    get { 
			if (exHp==int.MaxValue) {
				return DefaultExHp;
			}
			return exHp; 
		}
	    set { exHp = value; }
	}
	
	public int ExHunger {
	    get { 
			if (exHunger==int.MaxValue) {
				return DefaultExHunger;
			}
			return exHunger; 
		}
	    set { exHunger = value; }
	}
	
	/// <summary>
	/// A null exItem falls back to DefaultExItem, a one-element array holding 0, so callers get a
	/// non-null array.
	/// </summary>
	public int[] ExItem {
	    get { 
			if (exItem==null) {
				return DefaultExItem;
			}
			return exItem; 
		}
	    set { exItem = value; }
	}
	
	public int ExploedDamage {
	    get { 
			if (exploedDamage==int.MaxValue) {
				return DefaultExploedDamage;
			}
			return exploedDamage; 
		}
	    set { exploedDamage = value; }
	}
	
	public int ExploedType {
	    get { 
			if (exploedType==int.MaxValue) {
				return DefaultExploedType;
			}
			return exploedType; 
		}
	    set { exploedType = value; }
	}
	
	public int EquipBuffId {
	    get { 
			if (equipBuffId==int.MaxValue) {
				return DefaultEquipBuffId;
			}
			return equipBuffId; 
		}
	    set { equipBuffId = value; }
	}
	
	public int[] SpecialEffectId {
	    get { 
			if (specialEffectId==null) {
				return DefaultSpecialEffectId;
			}
			return specialEffectId; 
		}
	    set { specialEffectId = value; }
	}
	
	public int[] Affix {
	    get { 
			if (affix==null) {
				return DefaultAffix;
			}
			return affix; 
		}
	    set { affix = value; }
	}
	
	public int FlyObj {
	    get { 
			if (flyObj==int.MaxValue) {
				return DefaultFlyObj;
			}
			return flyObj; 
		}
	    set { flyObj = value; }
	}
	
	public float[] FlyObjHitBox {
	    get { 
			if (flyObjHitBox==null) {
				return DefaultFlyObjHitBox;
			}
			return flyObjHitBox; 
		}
	    set { flyObjHitBox = value; }
	}
	
	public float FlyObjSpeed {
	    get { 
			if (flyObjSpeed==int.MaxValue) {
				return DefaultFlyObjSpeed;
			}
			return flyObjSpeed; 
		}
	    set { flyObjSpeed = value; }
	}
	
	public float FlyObjDistance {
	    get { 
			if (flyObjDistance==int.MaxValue) {
				return DefaultFlyObjDistance;
			}
			return flyObjDistance; 
		}
	    set { flyObjDistance = value; }
	}
	
	public float Penetrate {
	    get { 
			if (penetrate==int.MaxValue) {
				return DefaultPenetrate;
			}
			return penetrate; 
		}
	    set { penetrate = value; }
	}
	
	public float CriticalRate {
	    get { 
			if (criticalRate==int.MaxValue) {
				return DefaultCriticalRate;
			}
			return criticalRate; 
		}
	    set { criticalRate = value; }
	}
	
	public float CriticalDamage {
	    get { 
			if (criticalDamage==int.MaxValue) {
				return DefaultCriticalDamage;
			}
			return criticalDamage; 
		}
	    set { criticalDamage = value; }
	}
	
	public float BulletDamageScale {
	    get { 
			if (bulletDamageScale==int.MaxValue) {
				return DefaultBulletDamageScale;
			}
			return bulletDamageScale; 
		}
	    set { bulletDamageScale = value; }
	}
	
	public string FlyObjParticle {
	    get { 
			if (flyObjParticle==null) {
				return DefaultFlyObjParticle;
			}
			return flyObjParticle; 
		}
	    set { flyObjParticle = value; }
	}
	
	public string FlyObjParticleTexture {
	    get { 
			if (flyObjParticleTexture==null) {
				return DefaultFlyObjParticleTexture;
			}
			return flyObjParticleTexture; 
		}
	    set { flyObjParticleTexture = value; }
	}
	
	public string Texture {
	    get { 
			if (texture==null) {
				return DefaultTexture;
			}
			return texture; 
		}
	    set { texture = value; }
	}
	
	public string LightColor {
	    get { 
			if (lightColor==null) {
				return DefaultLightColor;
			}
			return lightColor; 
		}
	    set { lightColor = value; }
	}
	
	public int LightMaterial {
	    get { 
			if (lightMaterial==int.MaxValue) {
				return DefaultLightMaterial;
			}
			return lightMaterial; 
		}
	    set { lightMaterial = value; }
	}
	
	public float LightRange {
	    get { 
			if (lightRange==int.MaxValue) {
				return DefaultLightRange;
			}
			return lightRange; 
		}
	    set { lightRange = value; }
	}
	
	public string Animation {
	    get { 
			if (animation==null) {
				return DefaultAnimation;
			}
			return animation; 
		}
	    set { animation = value; }
	}
	
	public string Prefab {
	    get { 
			if (prefab==null) {
				return DefaultPrefab;
			}
			return prefab; 
		}
	    set { prefab = value; }
	}
	
	public string AttackTrailM {
	    get { 
			if (attackTrailM==null) {
				return DefaultAttackTrailM;
			}
			return attackTrailM; 
		}
	    set { attackTrailM = value; }
	}
	
	public string AttackSound {
	    get { 
			if (attackSound==null) {
				return DefaultAttackSound;
			}
			return attackSound; 
		}
	    set { attackSound = value; }
	}
	
	public int AttackSoundContinuous {
	    get { 
			if (attackSoundContinuous==int.MaxValue) {
				return DefaultAttackSoundContinuous;
			}
			return attackSoundContinuous; 
		}
	    set { attackSoundContinuous = value; }
	}
	
	public string SpecialSound {
	    get { 
			if (specialSound==null) {
				return DefaultSpecialSound;
			}
			return specialSound; 
		}
	    set { specialSound = value; }
	}
	
	public int[] DropItem {
	    get { 
			if (dropItem==null) {
				return DefaultDropItem;
			}
			return dropItem; 
		}
	    set { dropItem = value; }
	}
	
	public int[] DropChance {
	    get { 
			if (dropChance==null) {
				return DefaultDropChance;
			}
			return dropChance; 
		}
	    set { dropChance = value; }
	}
	
	public int[] DropNumber {
	    get { 
			if (dropNumber==null) {
				return DefaultDropNumber;
			}
			return dropNumber; 
		}
	    set { dropNumber = value; }
	}
	
	public string ParticleHitTarget {
	    get { 
			if (particleHitTarget==null) {
				return DefaultParticleHitTarget;
			}
			return particleHitTarget; 
		}
	    set { particleHitTarget = value; }
	}
	
	/// <summary>
	/// Leaves every field at its unset marker, so each property reports its default until data is
	/// assigned.
	/// </summary>
	public ConfigWeapon() {}

	/// <summary>
	/// Builds an entry whose set fields equal those of data. Fields unset in data stay unset here,
	/// so the copy reads the same defaults. BaseDataID is not copied and stays int.MaxValue.
	/// </summary>
	public ConfigWeapon(ConfigWeapon data) {
		OverrideData(data);
	}

	/// <summary>
	/// Merges data onto this entry field by field. A field is overwritten only when data's field is
	/// set, so unset fields in data leave the current value alone. For example, this.attack 5 and
	/// data.attack 8 gives 8, while data.prefab null keeps this prefab. Array and string references
	/// are assigned directly, so both entries then share the same array objects.
	/// </summary>
	public void OverrideData(ConfigWeapon data) {
		if (data.type != int.MaxValue) {
			type = data.type;
		}
		if (data.attackRange != int.MaxValue) {
			attackRange = data.attackRange;
		}
		if (data.attack != int.MaxValue) {
			attack = data.attack;
		}
		if (data.attackSpeed != int.MaxValue) {
			attackSpeed = data.attackSpeed;
		}
		if (data.knockBack != int.MaxValue) {
			knockBack = data.knockBack;
		}
		if (data.destroyLevel != int.MaxValue) {
			destroyLevel = data.destroyLevel;
		}
		if (data.exHp != int.MaxValue) {
			exHp = data.exHp;
		}
		if (data.exHunger != int.MaxValue) {
			exHunger = data.exHunger;
		}
		// The array reference is shared rather than copied, so later element changes through
		// either entry affect both.
		if (data.exItem != null) {
			exItem = data.exItem;
		}
		if (data.exploedDamage != int.MaxValue) {
			exploedDamage = data.exploedDamage;
		}
		if (data.exploedType != int.MaxValue) {
			exploedType = data.exploedType;
		}
		if (data.equipBuffId != int.MaxValue) {
			equipBuffId = data.equipBuffId;
		}
		if (data.specialEffectId != null) {
			specialEffectId = data.specialEffectId;
		}
		if (data.affix != null) {
			affix = data.affix;
		}
		if (data.flyObj != int.MaxValue) {
			flyObj = data.flyObj;
		}
		if (data.flyObjHitBox != null) {
			flyObjHitBox = data.flyObjHitBox;
		}
		if (data.flyObjSpeed != int.MaxValue) {
			flyObjSpeed = data.flyObjSpeed;
		}
		if (data.flyObjDistance != int.MaxValue) {
			flyObjDistance = data.flyObjDistance;
		}
		if (data.penetrate != int.MaxValue) {
			penetrate = data.penetrate;
		}
		if (data.criticalRate != int.MaxValue) {
			criticalRate = data.criticalRate;
		}
		if (data.criticalDamage != int.MaxValue) {
			criticalDamage = data.criticalDamage;
		}
		if (data.bulletDamageScale != int.MaxValue) {
			bulletDamageScale = data.bulletDamageScale;
		}
		if (data.flyObjParticle != null) {
			flyObjParticle = data.flyObjParticle;
		}
		if (data.flyObjParticleTexture != null) {
			flyObjParticleTexture = data.flyObjParticleTexture;
		}
		if (data.texture != null) {
			texture = data.texture;
		}
		if (data.lightColor != null) {
			lightColor = data.lightColor;
		}
		if (data.lightMaterial != int.MaxValue) {
			lightMaterial = data.lightMaterial;
		}
		if (data.lightRange != int.MaxValue) {
			lightRange = data.lightRange;
		}
		if (data.animation != null) {
			animation = data.animation;
		}
		if (data.prefab != null) {
			prefab = data.prefab;
		}
		if (data.attackTrailM != null) {
			attackTrailM = data.attackTrailM;
		}
		if (data.attackSound != null) {
			attackSound = data.attackSound;
		}
		if (data.attackSoundContinuous != int.MaxValue) {
			attackSoundContinuous = data.attackSoundContinuous;
		}
		if (data.specialSound != null) {
			specialSound = data.specialSound;
		}
		if (data.dropItem != null) {
			dropItem = data.dropItem;
		}
		if (data.dropChance != null) {
			dropChance = data.dropChance;
		}
		if (data.dropNumber != null) {
			dropNumber = data.dropNumber;
		}
		if (data.particleHitTarget != null) {
			particleHitTarget = data.particleHitTarget;
		}
	}
	
	/// <summary>
	/// Prints the raw fields, including unset markers such as 2147483647 or empty text for null,
	/// not the defaults the properties would return. Without the override keyword this method hides
	/// object.ToString, so it runs only when called through a ConfigWeapon reference.
	/// </summary>
	public string ToString() {
		return "{ type = " + type + " attackRange = " + attackRange + " attack = " + attack + " attackSpeed = " + attackSpeed + " knockBack = " + knockBack + " destroyLevel = " + destroyLevel + " exHp = " + exHp + " exHunger = " + exHunger + " exItem = " + listDesc(exItem) + " exploedDamage = " + exploedDamage + " exploedType = " + exploedType + " equipBuffId = " + equipBuffId + " specialEffectId = " + listDesc(specialEffectId) + " affix = " + listDesc(affix) + " flyObj = " + flyObj + " flyObjHitBox = " + listDesc(flyObjHitBox) + " flyObjSpeed = " + flyObjSpeed + " flyObjDistance = " + flyObjDistance + " penetrate = " + penetrate + " criticalRate = " + criticalRate + " criticalDamage = " + criticalDamage + " bulletDamageScale = " + bulletDamageScale + " flyObjParticle = " + flyObjParticle + " flyObjParticleTexture = " + flyObjParticleTexture + " texture = " + texture + " lightColor = " + lightColor + " lightMaterial = " + lightMaterial + " lightRange = " + lightRange + " animation = " + animation + " prefab = " + prefab + " attackTrailM = " + attackTrailM + " attackSound = " + attackSound + " attackSoundContinuous = " + attackSoundContinuous + " specialSound = " + specialSound + " dropItem = " + listDesc(dropItem) + " dropChance = " + listDesc(dropChance) + " dropNumber = " + listDesc(dropNumber) + " particleHitTarget = " + particleHitTarget + " }";
	}
	
	/// <summary>
	/// Starts at the unset marker. Neither OverrideData nor the copy constructor touches it.
	/// </summary>
	public int BaseDataID=int.MaxValue;
    /// <summary>
    /// Fallback values that the properties return for unset fields. They are mutable statics, so
    /// changing one alters the result for every entry that leaves that field unset.
    /// </summary>
    public static int DefaultType = 1;
    public static float DefaultAttackRange = 0F;
    public static int DefaultAttack = 0;
    public static float DefaultAttackSpeed = 1F;
    public static int DefaultKnockBack = 0;
    public static int DefaultDestroyLevel = 0;
    public static float DefaultExHp = 0F;
    public static int DefaultExHunger = 0;
    /// <summary>
    /// new int[1] is a single element holding 0. The same instance is handed to every caller that
    /// falls back to it.
    /// </summary>
    public static int[] DefaultExItem = new int[1];
    public static int DefaultExploedDamage = 0;
    public static int DefaultExploedType = 0;
    public static int DefaultEquipBuffId = 0;
    public static int[] DefaultSpecialEffectId = new int[1];
    public static int[] DefaultAffix = new int[1];
    public static int DefaultFlyObj = 0;
    public static float[] DefaultFlyObjHitBox = new float[1];
    public static float DefaultFlyObjSpeed = 1F;
    public static float DefaultFlyObjDistance = 0F;
    public static float DefaultPenetrate = 0F;
    public static float DefaultCriticalRate = 0F;
    public static float DefaultCriticalDamage = 0F;
    public static float DefaultBulletDamageScale = 0F;
    public static string DefaultFlyObjParticle = "0";
    public static string DefaultFlyObjParticleTexture = "0";
    public static string DefaultTexture = "Weapon/fist";
    public static string DefaultLightColor = "0";
    public static int DefaultLightMaterial = 0;
    public static float DefaultLightRange = 0F;
    public static string DefaultAnimation = "Fist";
    public static string DefaultPrefab = "Fist";
    public static string DefaultAttackTrailM = "0";
    public static string DefaultAttackSound = "Sounds/ActionWeaponDash";
    public static int DefaultAttackSoundContinuous = 0;
    public static string DefaultSpecialSound = "0";
    public static int[] DefaultDropItem = new int[1];
    public static int[] DefaultDropChance = new int[1];
    public static int[] DefaultDropNumber = new int[1];
    public static string DefaultParticleHitTarget = "Particle/Perferb/HitParticle/Default";
	
    /// <summary>
    /// Rebuilds the weapon table synchronously. It clears the current dictionary, downloads the
    /// JSON file, waits until the download completes, and deserializes the text into a new
    /// dictionary. It then passes that dictionary to Workshop.LoadModsConfig under the name
    /// "ConfigWeapon".
    /// </summary>
    public static void initData() {
    	Table.Clear();
    	// The path is Config.filepath followed by Config/ConfigWeapon.json; the prefix decides
    	// where WWW reads from.
    	UnityEngine.WWW www = new UnityEngine.WWW(Keplerth.Config.filepath+"Config/ConfigWeapon.json");
        // Spins on the calling thread until the request finishes, so initData blocks until the
        // file has been read.
        while (!(www.isDone)) {} //do nothing
    	// Json.NET matches JSON keys to the public property setters without regard to case, and
    	// converts the object's keys to int ids. Properties absent from an entry keep their
    	// int.MaxValue or null markers, which later resolve to defaults.
    	Table = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<int, ConfigWeapon>>(www.text);
    	www.Dispose();
		// Runs after the base table is in place, so LoadModsConfig receives the already
		// deserialized entries.
		Keplerth.Workshop.LoadModsConfig(Table,"ConfigWeapon");
    }
}
}
