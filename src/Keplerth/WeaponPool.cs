/*
 * Supplies configured weapon objects. WeaponPool, reached through the static This set in Awake,
 * keeps one WeaponCaches per prefab name, and a cache hands back its most recently freed weapon or
 * instantiates a new one. Create looks up the weapon's config row, takes an object from the
 * matching cache and calls Build, which sets ids, proto, animator controller, name, image and
 * sounds. Protos come in two kinds: MonsterWeaponProto filled from config tables by id, and
 * ItemWeaponProto built around the player's ItemData. Destroy clears the owner and returns the
 * weapon to its cache, or destroys it when it has none.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Quavora;

namespace Keplerth
{
    /// <summary>
    /// 怪物像玩家一样都是可以装备武器的
    /// 和怪物的模型概念一样所以把武器化做数据和模型分离
    /// 不同的武器有不同的预制件，但是不同WeaponId的武器也有相同的预制件
    /// </summary>
    [Serializable]
    public class MonsterWeaponProto : IWeaponProto
    {
        ////////////////基础数值
        public int Id;
        /// <summary>
        /// Explicit interface members expose the public fields read-only through IWeaponProto.
        /// </summary>
        int IWeaponProto.Id { get => Id; }

        public string WeaponName;
        string IWeaponProto.WeaponName { get => WeaponName; }

        public float AttackRange;

        public float AttackSpeed;

        public double ExHp;

        public double ExHunger;

        public string Texture;

        public int Durability;

        public int ConsumeBulletNumber;

        public int[] SpecialEffect;
        int[] IWeaponProto.SpecialEffect { get => SpecialEffect; }

        public WeaponAttack Attack = new WeaponAttack();

        float IWeaponProto.AttackRange { get => AttackRange; }

        float IWeaponProto.AttackSpeed { get => AttackSpeed; }
        double IWeaponProto.ExHp { get => ExHp; }
        double IWeaponProto.ExHunger { get => ExHunger; }
        string IWeaponProto.Texture { get => Texture; }
        int IWeaponProto.Durability { get => Durability; }
        WeaponAttack IWeaponProto.Attack { get => Attack; }

        /// <summary>
        /// Empty for this proto: an attack with it changes nothing through this call.
        /// </summary>
        void IWeaponProto.DamageWhenAttack(int ItemIndex)
        {
        }
    }

    /// <summary>
    /// 玩家武器存储池
    /// </summary>
    [Serializable]
    public class WeaponCaches
    {
        public GameObject Prefab;
        /// <summary>
        /// Once this many weapons are cached, Free destroys weapons instead of storing them.
        /// </summary>
        public int MaxCaches = 50;
        List<Weapon> caches = new List<Weapon>();

        public WeaponCaches(GameObject prefab)
        {
            Prefab = prefab;
        }

        public Weapon Create()
        {
            Weapon r;

            //取出
            if (caches.Count > 0)
            {
                // Cached weapons are reused last in, first out.
                r = caches[caches.Count - 1];
                caches.RemoveAt(caches.Count - 1);
            }
            else
            {
                // New weapons get Pool set so WeaponPool.Destroy routes them back here. A null
                // result, such as a cached weapon whose GameObject was destroyed elsewhere, is
                // discarded and Create tries again.
                r = GameObject.Instantiate(Prefab).GetComponent<Weapon>();
                r.Pool = this;
            }

            //容错
            if (r == null)
            {
                //存在Instantiate返回为null情况
                return Create();
            }

            return r;
        }

        public void Free(Weapon w)
        {
            //缓存太多了
            if (caches.Count >= MaxCaches)
            {
                // Past MaxCaches the object is destroyed, so the cache stops growing at that size.
                GameObject.Destroy(w.gameObject);
                return;
            }
            // Stored weapons are deactivated, and Create hands them out still inactive.
            w.gameObject.SetActive(false);
            caches.Add(w);
            if (w == null)
            {
                Debug.Log("存储时，W为空");
            }
            if (caches[caches.Count - 1] == null)
            {
                Debug.Log("存储时出错，存成空");
            }
        }
    }

    /// <summary>
    /// 文件内存储了帧数据中出现过的所有武器预制件
    /// </summary>
    public class WeaponPool : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so other code cannot reach the pool through it before this component has
        /// woken.
        /// </summary>
        public static WeaponPool This;

        public GameObject[] Prefabs;

        public Dictionary<string, WeaponCaches> PrefabDict = new Dictionary<string, WeaponCaches>();

        void Awake()
        {
            This = this;
            Init();
        }

        public void Init()
        {
            // Filled only while empty, so calling Init again keeps the existing caches; prefabs
            // sharing a name end up with the later one's cache.
            if (PrefabDict.Count == 0)
            {
                for (int i = 0; i < Prefabs.Length; i++)
                {
                 PrefabDict[Prefabs[i].name] = new WeaponCaches(Prefabs[i]);
                }
            }
        }

        Weapon oneWeapn(string name)
        {
            // The dictionary indexer throws KeyNotFoundException for a name that no prefab in
            // Prefabs carries.
            return PrefabDict[name].Create();
        }

        public Weapon Create(int id)
        {
            Weapon w;
            /*
            根据脚本数据库的内容配置武器参数
            */
            DataBase.ConfigWeapon t = DataBase.ConfigWeapon.get(id);
            w = oneWeapn(t.Prefab);
            if (w == null)
            {
                Debug.Log("武器为空 Weapon Create " + id);
                Debug.Log("尝试获取的武器预制件：" + t.Prefab);
            }

            Build(id, t, w);

            return w;
        }

        public Weapon Create(ItemData weapon)
        {
            Weapon w;
            DataBase.ConfigWeapon t = null;

            if (weapon.IsWeapon())
            {
                t = DataBase.ConfigWeapon.get(weapon.id);
                w = oneWeapn(t.Prefab);
                // BagIndex is taken from the bag's current selection at the moment of creation.
                w.BagIndex = Config.BagInfoScript.curChooseItemIndex;

                if (weapon.PlatingIds != null)
                {
                    w.WeaponPlatingIds = weapon.PlatingIds;
                }
            }
            else
            {
                // Items that are not weapons are held as the Fist prefab.
                w = oneWeapn("Fist");
            }

            if (w == null)
            {
                Debug.Log("武器为空 Weapon Create2 " + weapon.id);
            }

            // For a non-weapon item t stays null, so the fist is built from weapon id 0.
            if (t == null)
            {
                Build(0, DataBase.ConfigWeapon.get(0), w);
            }
            else
            {
                Build(weapon, t, w);
            }

            return w;
        }

        public void Destroy(Weapon weapon)
        {
            // The owner is cleared first so a pooled weapon does not keep pointing at its previous
            // holder.
            weapon.Master = null;
            // Pool is cast back to WeaponCaches; weapons not made by a cache have none and are
            // destroyed outright.
            if (weapon.Pool != null)
            {
                ((WeaponCaches)weapon.Pool).Free(weapon);
            }
            else
            {
                GameObject.Destroy(weapon.gameObject);
            }
        }

        public MonsterWeaponProto GetProto(DataBase.ConfigWeapon w, int id)
        {
            MonsterWeaponProto proto = new MonsterWeaponProto();
            proto.Id = id;
            // Id 0, used for the fist, has no item row, so its name, durability and tree, wall and
            // building attack values keep their defaults.
            if (id != 0)
            {
                DataBase.ConfigItem d = DataBase.ConfigItem.get(id);
                proto.WeaponName = d.Name;
                proto.Durability = d.Durability;
                proto.Attack.ToTree = d.AttTree;
                proto.Attack.ToWall = d.AttWall;
                proto.Attack.ToBuild = d.AttBuild;
            }
            proto.Attack.AttackType = w.Type;
            proto.AttackRange = w.AttackRange;//武器打击范围
            proto.AttackSpeed = w.AttackSpeed;

            proto.ExHp = w.ExHp;
            proto.ExHunger = w.ExHunger;

            proto.Attack.ToCreatual = w.Attack;
            proto.Attack.KnockBack = w.KnockBack;
            proto.Attack.DestroyLevel = w.DestroyLevel;
            proto.Attack.CriticalChance = w.CriticalRate;
            proto.Attack.CriticalDamage = w.CriticalDamage;

            proto.SpecialEffect = w.SpecialEffectId;

            proto.Texture = w.Texture;
            // Also activates the pool's own GameObject.
            this.gameObject.SetActive(true);
            return proto;
        }

        IWeaponProto GetProto(DataBase.ConfigWeapon w, ItemData item)
        {
            // Unlike the monster proto, no attack values, range, speed or durability are copied
            // from config here; only name, extra hp and hunger, texture and the item's special
            // effects are set.
            ItemWeaponProto proto = new ItemWeaponProto(item);
            DataBase.ConfigItem c = DataBase.ConfigItem.get(item.id);
            proto.Id = item.id;
            proto.WeaponName = c.Name;

            proto.ExHp = w.ExHp;
            proto.ExHunger = w.ExHunger;

            proto.Texture = w.Texture;
            proto.SpecialEffect = item.specialEffect;

            return proto;
        }

        public void Build(int id, DataBase.ConfigWeapon w, Weapon weapon)
        {
            weapon.WeaponId = id;
            weapon.Type = w.Type;

            weapon.ParticleHitTarget = w.ParticleHitTarget;

            weapon.Proto = GetProto(w, id);
            // Falls back to an Animator on the pool object when the weapon has none.
            if (weapon.Animator == null)
            {
                weapon.Animator = GetComponent<Animator>();
                Debug.Log("测试代码，此处animator为空");
            }
            // The controller is loaded by name under this folder, e.g. an Animation value of
            // "Sword" loads "Animator/WeaponAni/Sword".
            string controllerPath = "Animator/WeaponAni/" + w.Animation;

            weapon.Animator.runtimeAnimatorController = CustomResources.Load<RuntimeAnimatorController>(controllerPath);

            //重命名武器名称
            if (id != 0)
            {
                DataBase.ConfigItem d = DataBase.ConfigItem.get(id);
                weapon.name = d.Name;
            }

            weapon.SetWeaponImage();

            //设置发射子弹的声音音效
            if (w.AttackSound != "0")
            {
                // A sound path of "0" means no clip is loaded, leaving whatever clip the
                // AudioSource already had.
                weapon.AttackSound.clip = (AudioClip)CustomResources.Load(w.AttackSound, typeof(AudioClip));
            }
            // A nonzero AttackSoundContinuous makes the attack sound loop.
            if (w.AttackSoundContinuous == 0)
            {
                weapon.AttackSound.loop = false;
            }
            else
            {
                weapon.AttackSound.loop = true;
            }

            if (w.SpecialSound != "0")
            {
                weapon.SpecialSound.clip = (AudioClip)CustomResources.Load(w.SpecialSound, typeof(AudioClip));

            }

        }

        public void Build(ItemData item, DataBase.ConfigWeapon w, Weapon weapon)
        {
            // Mirrors the id-based Build, but the attack sound and its looping are read again from
            // config by item id, and there is no Animator fallback, so the weapon must already
            // have one.
            weapon.WeaponId = item.id;
            weapon.Type = w.Type;
            weapon.ParticleHitTarget = w.ParticleHitTarget;

            weapon.Proto = GetProto(w, item);

            string controllerPath = "Animator/WeaponAni/" + w.Animation;

            weapon.Animator.runtimeAnimatorController = CustomResources.Load<RuntimeAnimatorController>(controllerPath);

            // The name comes from the item table for every item, with no special case for id 0.
            weapon.name = DataBase.ConfigItem.getName(item.id);

            weapon.SetWeaponImage();

            //设置发射子弹的声音音效
            if (DataBase.ConfigWeapon.getAttackSound(item.id) != "0")
            {
                weapon.AttackSound.clip = (AudioClip)CustomResources.Load(DataBase.ConfigWeapon.getAttackSound(item.id), typeof(AudioClip));
            }

            if (DataBase.ConfigWeapon.getAttackSoundContinuous(item.id) == 0)
            {
                weapon.AttackSound.loop = false;
            }
            else
            {
                weapon.AttackSound.loop = true;
            }

            if (w.SpecialSound != "0")
            {
                weapon.SpecialSound.clip = (AudioClip)CustomResources.Load(w.SpecialSound, typeof(AudioClip));

            }
        }

    }

}
