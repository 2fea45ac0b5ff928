/*
 * Drives a character's held weapon through each attack. Play picks a left or right animator
 * trigger and an attack speed. The animation callbacks StartAttack and EndAttack then switch
 * IsAttack, buffs, sprites and durability around the swing. The Shoot methods take bullets from
 * the BulletManager pool and aim them at AttackTagPos. Every bullet, including those from the
 * static barrage and no-master helpers, is set up by SetBulletPropetry from the weapon and bullet
 * config tables, plus the owning Character's bonuses when one is set. GetBulletInBag fills
 * BulletId and BulletIndex, and ConsumeBullet later draws ammo from the slot that search chose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DataBase;
using Keplerth;

namespace Quavora
{

    public class Weapon : MonoBehaviour
    {

        /// <summary>
        /// Key passed to the ConfigWeapon lookups for speed, penetration, crit, light and sound; it
        /// is also the fallback key for attack buffs when Master is null.
        /// </summary>
        public int WeaponId;//武器配置中的id     
        /// <summary>
        /// Numeric category that picks behaviour throughout the class. For example, 9 uses
        /// WeaponLaser, 12 passes isGatling to SetBulletPropetry, and 13 copies the master's attack
        /// values onto its bullets.
        /// </summary>
        public int Type;//武器类型

        /// <summary>
        /// Read for attack speed, attack range, texture, id and, for type 4, the bullet's creature
        /// damage. Start tolerates null, but the other readers do not.
        /// </summary>
        public IWeaponProto Proto;

        public Animator Animator;//武器动画机
        public bool Fist;//是否空手
        public int WeaponForce;
        /// <summary>
        /// Set true by StartAttack and GatlingGunShootPrepare. EndAttack clears it, either at once
        /// or after the fist cooldown through SetAttackStateEnd.
        /// </summary>
        public bool IsAttack = false;

        /// <summary>
        /// Bag slot of this weapon, used to reduce durability during remote attacks and to run the
        /// durability check after each attack.
        /// </summary>
        public int BagIndex;

        public object Pool;


        public List<int> WeaponPlatingIds = new List<int>();

        public AudioSource AttackSound;//攻击音效
        public AudioSource SpecialSound;

        public static string[] DirectionName = new string[] { "_Left", "_Right" };
        /// <summary>
        /// Joined with a DirectionName entry to form the trigger name, e.g. "Attack" + "_Right"
        /// gives "Attack_Right".
        /// </summary>
        public string AttackAnimatorName = "Attack";//Attack or AttackPrepare

        public GameObject GunPoint;//枪口(枪头位置)
        public GameObject Bullet;

        public int BulletId = 1601;//子弹Id
        public GameObject[] MultipleGunPoint; //双枪的枪口(枪头位置)
        /// <summary>
        /// BulletId 0 with BulletIndex -1 is also what FindBullteInBag leaves when no matching ammo
        /// exists. ConsumeBullet then draws nothing.
        /// </summary>
        public int BulletIndex = -1;//子弹在背包中的索引位置,-1表示无限子弹
        public ArrayList BulletList = new ArrayList();

        /// <summary>
        /// Chooses where ConsumeBullet removes ammo from: EquipUI for the equipped ammo slot (index
        /// 3), or the bag otherwise.
        /// </summary>
        public bool IsBulletEquip = false;//子弹在背包中还是已经装备
        public bool HadBullet = false;

        /// <summary>
        /// Counts GatlingGunShootPrepare calls. After 15 calls the animator may fire, and
        /// StopGatlingGunShoot resets it to 0.
        /// </summary>
        public int GatlingGunShootPrepareCount = 0;

        public GameObject LightArea;
        public GameObject LightColor;//灯光颜色
        public Material[] LightMaterialsList; //灯光材质

        public Character Master;
        /// <summary>
        /// Aim point stored by Play. Every shooting method computes its bullet angle toward it, so
        /// Play must run before a shot.
        /// </summary>
        public Vector3 AttackTagPos;

        public MeleeWeaponTrail WeaponTrail;//武器的拖尾效果

        /// <summary>
        /// Fetched lazily in Start and SetWeaponImage. Other methods assume it has already been
        /// set.
        /// </summary>
        private SpriteRenderer curSpriteRenderer;

        public bool IsAtkWall = false;

        public string ParticleHitTarget;

        /// <summary>
        /// Both flags are reset at the start and end of each attack, so they only describe the
        /// swing in progress.
        /// </summary>
        public bool IsCurAttackHit = false;
        public bool IsCurAttackCri = false;


        /// <summary>
        /// Falls back to the sibling Animator and SpriteRenderer when none were assigned, then
        /// seeds AttackSpeed. A null Proto gives speed 0 here.
        /// </summary>
        private void Start()
        {
            if (Animator == null)
            {
                Animator = GetComponent<Animator>();
            }
            if (curSpriteRenderer == null)
            {
                curSpriteRenderer = GetComponent<SpriteRenderer>();
            }

            Animator.SetFloat("AttackSpeed", Proto?.AttackSpeed ?? 0);

        }

        // 获得角色武器的攻击速度
        public float GetAttackSpeed()
        {
            float plus = 1;
            // The character's multiplier for this weapon type scales the base speed. For example,
            // a base of 1.2 with a multiplier of 0.5 gives 0.6.
            plus = Master.AttackSpeedMultiplierVauleAll(Type);
            // The floor of 0.1 stops the animation from freezing or reversing. For example, 0.2 ×
            // 0.25 = 0.05 is raised to 0.1.
            return Mathf.Max(0.1f, Proto.AttackSpeed * plus);
        }

        //启动一次攻击状态的动画机
        public void Play(Vector3 target, float attackSpeed = 0)
        {
            // The trigger faces right only when the target is strictly to the right. A target with
            // an equal x gets index 0, which is "_Left".
            int dirIndex = target.x - transform.position.x > 0 ? 1 : 0;

            //记录鼠标的位置
            AttackTagPos = target;

            // A speed of 0 means "not supplied", so the caller cannot request a literal zero speed
            // here.
            if (attackSpeed == 0)
            {
                //当传入的数为0时，重新计算角色武器的攻速
                attackSpeed = GetAttackSpeed();
            }

            // The trigger is set before the speed in the same frame. Both take effect on the next
            // animator update.
            Animator.SetTrigger(AttackAnimatorName + DirectionName[dirIndex]);
            Animator.SetFloat("AttackSpeed", attackSpeed);
        }

        //喷火管，开始射线
        public void ShowLaser(Vector3 target)
        {
            // Only type 9 has a WeaponLaser component. Other types ignore the call.
            if (Type == 9)
            {
                gameObject.GetComponent<WeaponLaser>().ShootBeamInDir(target);
            }
        }

        //关闭喷火管射线
        public void CloseLaser()
        {
            // Closing is skipped when no beam is active, so repeated calls are harmless.
            if (Type == 9 && gameObject.GetComponent<WeaponLaser>().IsShooting)
            {
                gameObject.GetComponent<WeaponLaser>().CloseLine();
            }
        }

        //判断目标是否在攻击范围内
        public bool InAttackRange(Vector3 target)
        {

            // The comparison is inclusive: a target exactly at AttackRange counts as in range.
            return Utility.DistanceBetween(target, transform.position) <= Proto.AttackRange;
        }

        public bool InAttackRange(IFightTarget target)
        {
            return Utility.DistanceBetween(target.transform.position, transform.position) <= Proto.AttackRange;
        }

        //设置武器的场景图像
        public void SetWeaponImage()
        {
            // Proto.Texture is a resource path for CustomResources.Load. The renderer is fetched
            // first in case this runs before Start.
            string weaponTexture = Proto.Texture;

            if (curSpriteRenderer == null)
            {
                curSpriteRenderer = GetComponent<SpriteRenderer>();
            }
            curSpriteRenderer.sprite = CustomResources.Load<Sprite>(weaponTexture);

        }

        //机枪的射击准备状态
        public void GatlingGunShootPrepare()
        {
            // Each call keeps the weapon in its attack state and shows the weapon sprite instead
            // of the hand-held one, so it can be called every frame while the fire button is held.
            IsAtkWall = false;
            IsAttack = true;
            curSpriteRenderer.enabled = true;
            Master.CharacterModel.HideWeaponHold();
            // Shooter6 == 0 gates the buff. The same check appears in DetachGatlingGunBuff and
            // StartAttack.
            if (Master.Shooter6 == 0)
            {
                Master.GetComponent<BuffControl>().AttachBuff(2001, BuffTypeIndex.None);
            }


            GatlingGunShootPrepareCount++;


            // Firing is enabled only after 15 calls. For example, the 15th consecutive call sets
            // CanAttack, and StopGatlingGunShoot resets the count so the next burst must warm up
            // again.
            if (GatlingGunShootPrepareCount >= 15)
            {
                Animator.SetBool("CanAttack", true);
            }


            SpecialSound.volume = Config.SoundEffectVolume;
            // UnPause resumes a sound paused by DetachGatlingGunBuff. Play runs only when the
            // sound is not already playing, so the loop is not restarted each call.
            SpecialSound.UnPause();
            if (!SpecialSound.isPlaying)
            {
                SpecialSound.loop = true;
                SpecialSound.Play();
            }

        }

        //机枪停止射击
        public void StopGatlingGunShoot()
        {
            // Resetting the counter forces the full 15-call warm-up before the next burst.
            GatlingGunShootPrepareCount = 0;
            Animator.SetBool("CanAttack", false);
        }

        //暂停预热声音,卸除buff
        public void DetachGatlingGunBuff()
        {
            // The sound is paused rather than stopped, so GatlingGunShootPrepare can resume it
            // through UnPause.
            SpecialSound.Pause();
            if (Master.Shooter6 == 0)
            {
                Master.GetComponent<BuffControl>().DetachBuff(2004, BuffTypeIndex.None);
            }
        }

        //攻击动画启动帧回调
        public void StartAttack()
        {
            // Per-swing flags are reset so hit and crit results from the previous attack do not
            // carry over.
            IsAtkWall = false;
            IsAttack = true;
            IsCurAttackHit = false;
            IsCurAttackCri = false;
            curSpriteRenderer.enabled = true;
            if (Fist)
            {
                // An animal or monster fist hides the body model and borrows the sprite of its
                // first model part in the current facing. The hand is then dropped to y 0.
                // EndAttack restores the model and a hand y of 0.2.
                if (Master.type == CharacterType.Animal || Master.type == CharacterType.Monster)
                {
                    Master.CharacterModel.ModelNode.SetActive(false);
                    int charDirIndex = Master.CharacterModel.FaceIndex;
                    curSpriteRenderer.sprite = Master.CharacterModel.parts[0].direction[charDirIndex].GetComponent<SpriteRenderer>().sprite;

                    Quaternion currentQ = Master.CharacterModel.hand.transform.localRotation;
                    Vector3 currentPos = Master.CharacterModel.hand.transform.localPosition;
                    Master.CharacterModel.hand.transform.localPosition = new Vector3(currentPos.x, 0, currentPos.z);

                    transform.rotation = new Quaternion(0, 0, 0, currentQ.w);
                }
                else
                {
                    Master.CharacterModel.HideWeaponHold();
                    transform.localRotation = new Quaternion(0, 0, 0, 0);
                }
            }
            else
            {
                Master.CharacterModel.HideWeaponHold();
                transform.localRotation = new Quaternion(0, 0, 0, 0);
            }

            // Buff and durability handling applies only to the types listed in IsRemoteAttack.
            // Type 13 is not among them, even though IsRemoteWeapon counts it.
            if (IsRemoteAttack())
            {
                // Type 9 skips these buffs. EndAttack skips removing buff 2001 for type 9 in the
                // same way.
                if (Type != 9)
                {
                    if (Master.Shooter6 == 0)
                    {
                        Master.GetComponent<BuffControl>().AttachBuff(2001, BuffTypeIndex.None);//攻击时自动添加状态增益
                        if (Type == 12)
                        {
                            Master.GetComponent<BuffControl>().AttachBuff(2004, BuffTypeIndex.None);
                        }
                    }
                }

                // Only the local player's own weapon loses durability. For example, a
                // WeaponDecDurability of 0.3 reduces it on about 30% of remote attacks.
                if (Master.IsPlayer == true && KNetworkManager.IsLocalPlayer(Master))
                {
                    if (Random.Range(0f, 1f) < Master.WeaponDecDurability)
                    {
                        Config.BagInfoScript.GetItem(BagIndex).DecDurabilityWhenAttack(BagIndex);
                    }
                }
            }

            // Type 12 keeps SpecialSound looping through the attack.
            if (Type == 12 && !SpecialSound.isPlaying)
            {
                SpecialSound.loop = true;
                SpecialSound.Play();
            }

            //攻击时给自己添加的buff
            List<int> atkSelfBuffList = Character.AttackAttachBuffSelfList(Master);

            // A null or empty list adds nothing. Each id is attached to the master with
            // BuffTypeIndex.None.
            if (atkSelfBuffList != null && atkSelfBuffList.Count > 0)
            {
                for (int i = 0; i < atkSelfBuffList.Count; i++)
                {
                    Master.transform.GetComponent<BuffControl>().AttachBuff(atkSelfBuffList[i], BuffTypeIndex.None);
                }
            }
        }

        //控制攻击时间
        public void SetAttackStateEnd()
        {
            // Target of the Invoke in EndAttack, so the name string there must match this method.
            IsAttack = false;
        }

        //攻击动画完成帧回调
        public void EndAttack()
        {
            // Clearing HitedList lets the next swing hit the same targets again.
            transform.GetComponent<WeaponHit>().HitedList.Clear();
            IsCurAttackHit = false;
            IsCurAttackCri = false;

            if (IsRemoteAttack())
            {
                if (Type != 9)
                {
                    // Buff 2001 is removed here without checking Shooter6.
                    Master.GetComponent<BuffControl>().DetachBuff(2001, BuffTypeIndex.None);//攻击结束后自动去除状态增益
                }

            }
            // Fists and type 6 keep IsAttack true for a creature-specific cooldown. For example, a
            // fist CD of 1.0 with a speed multiplier of 2 ends the attack state after 0.5 s.
            if (Fist || Type == 6)
            {
                if (ConfigCreature.getFistCD(Master.CreatureId) != 0)
                {
                    float plus = Master.AttackSpeedMultiplierVauleAll(Type);
                    float cd = ConfigCreature.getFistCD(Master.CreatureId) / plus;
                    // A pending cooldown is cancelled first so back-to-back attacks do not leave
                    // several timers that end the state early.
                    CancelInvoke("SetAttackStateEnd");
                    Invoke("SetAttackStateEnd", cd);
                }
                else
                {
                    IsAttack = false;
                }
            }
            else
            {
                IsAttack = false;

            }

            // Fist visuals are undone by owner kind. A player keeps the fist sprite visible while
            // the left mouse button is still held, so continuous punching does not flicker.
            if (Fist)
            {
                if (Master.type == CharacterType.Animal || Master.type == CharacterType.Monster)
                {
                    //隐藏空手武器
                    curSpriteRenderer.enabled = false;

                    Master.CharacterModel.ModelNode.SetActive(true);

                    Vector3 handPos = Master.CharacterModel.hand.transform.localPosition;
                    Master.CharacterModel.hand.transform.localPosition = new Vector3(handPos.x, 0.2f, handPos.z);
                }
                else if (Master.type == CharacterType.Player)
                {
                    if (!Input.GetMouseButton(0))
                    {
                        curSpriteRenderer.enabled = false;
                    }
                }
                else if (Master.type == CharacterType.Humanoid)
                {
                    curSpriteRenderer.enabled = false;
                }
            }
            else
            {
                if (Master.IsPlayer == false)
                {
                    // The coroutine waits one frame before deciding whether to hide the weapon,
                    // which gives the AI a chance to start another attack first.
                    StartCoroutine(MonsterCheckHideWeapon());
                }
            }


            //武器造成伤害后，再对装备耐久进行判断
            if (Config.BagInfoScript.GetItem(BagIndex) != null)
            {
                Config.BagInfoScript.GetItem(BagIndex).DurabilityJudge(BagIndex);
            }

            // A weapon change requested mid-attack is applied here. The active laser is closed
            // first, then the bag's currently chosen item is equipped.
            if (Master != null && Master.IsNeedChangeWeapon)
            {
                if (Type == 9)
                {
                    gameObject.GetComponent<WeaponLaser>().CloseLine();
                }
                Master.IsNeedChangeWeapon = false;
                ItemData itemdata = Config.BagInfoScript.GetItem(Config.BagInfoScript.curChooseItemIndex);
                Master.EquipWeapon(itemdata);
            }

        }

        //射击一发子弹
        public void ShootOneBullet()
        {
            // Ammo is taken before the pool check, and each shot consumes at most one bullet.
            ConsumeBullet();
            if (Config.GlobalDataMgr == null) return;
            GameObject go = Config.GlobalDataMgr.GetComponent<BulletManager>().GetBullet();

            go.SetActive(true);

            go.GetComponent<BulletHit>().Master = Master;

            // The sprite starts disabled. SetBulletPropetry then assigns the image and hit box for
            // this bullet id.
            go.GetComponent<SpriteRenderer>().enabled = false;

            float attackRot = CharacterModel.Angle_360(transform.position, AttackTagPos);
            //怪物发射固定位置子弹时 
            if (Master != null && (Master.CreatureId == 409 || Master.CreatureId == 20409))
            {
                Vector3 tempPos = transform.position;
                tempPos.y += 0.25f;
                go.transform.position = tempPos;

            }
            else if (Type == 13)
            {
                Vector3 tempPos = transform.position;
                tempPos.y += 0.12f;
                go.transform.position = tempPos;
            }
            else if (Type == 12)
            {
                float randomX = Random.Range(-0.1f, 0.1f);
                Vector3 offset = transform.localPosition;
                offset.x += randomX;
                Vector3 pos = Vector3.zero;
                if (Master != null)
                {
                    // TransformPoint converts the offset from hand space to world space. Without a
                    // master the bullet spawns at the world origin.
                    pos = Master.CharacterModel.hand.TransformPoint(offset);
                }
                go.transform.position = pos;

                float randomAngle = Random.Range(-7f, 7f);
                attackRot += randomAngle;
            }
            else
            {
                go.transform.position = transform.position; //武器position
            }

            // The heading is measured from the bullet's actual spawn point to AttackTagPos, so the
            // spawn offset also shifts the aim.
            attackRot = CharacterModel.Angle_360(go.transform.position, AttackTagPos);
            SetBulletPropetry(go, transform.position, attackRot, BulletId, WeaponId, WeaponForce, 0, 0, false, Type == 12, GetBulletAttackAttachBuffList());

            // These overrides come after SetBulletPropetry because it overwrites the same damage
            // fields. Type 4 takes creature damage from Proto, and type 13 takes every damage
            // field from the master.
            if (Type == 4)
            {
                go.GetComponent<BulletHit>().wa.ToCreatual = Proto.Attack.ToCreatual;
            }
            else if (Type == 13)
            {
                BulletHit bl = go.GetComponent<BulletHit>();
                bl.wa.ToCreatual = Master.Attack.ToCreatual;
                bl.wa.ToBuild = Master.Attack.ToBuild;
                bl.wa.ToTree = Master.Attack.ToTree;
                bl.wa.ToWall = Master.Attack.ToWall;
                bl.wa.KnockBack = Master.Attack.KnockBack;
                bl.wa.DestroyLevel = Master.Attack.DestroyLevel;
            }

            // The explosion point sits at the bullet's centre for type 13 and 0.5 up for all other
            // types.
            if (Type == 13)
            {
                go.transform.Find("ExploedPos").localPosition = Vector3.zero;
            }
            else
            {
                go.transform.Find("ExploedPos").localPosition = new Vector3(0, .5f, 0);
            }


            SoundsPublic.PlaySound(AttackSound, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);
        }

        /// <summary>
        /// 发射单个无主人子弹
        /// </summary>
        public static void ShootOneNoMasterBullet(int masterInstanceId, float angle, Vector3 startPos, float flySpeed
            , int bulletId, int force)
        {
            if (Config.GlobalDataMgr == null) return;
            GameObject go = Config.GlobalDataMgr.GetComponent<BulletManager>().GetBullet();
            go.SetActive(true);
            go.GetComponent<SpriteRenderer>().enabled = false;
            go.GetComponent<BulletHit>().Master = null;
            go.GetComponent<BulletHit>().MasterInstanceId = masterInstanceId;
            go.transform.position = startPos; //武器position
            SetBulletPropetry(go, startPos, angle, bulletId, 0, force, flySpeed);
        }

        /// <summary>
        /// 360弹幕效果
        /// </summary>
        public static void Berrage360(Character source, float startAngle, float endAngle, int num, float beginWaitTime, float waitTime
            , Vector3 startPos, float flySpeed, int bulletId, bool isRandomAngle = false)
        {
            // The bullets fan evenly from startAngle. For example, with 0 to 360 and num 12, delta
            // is 30, giving angles 0, 30, …, 330. Bullet i waits beginWaitTime + waitTime × i
            // before flying. With num 0 nothing is fired.
            float tempAngle = startAngle;
            float delta = (endAngle - startAngle) / num;
            if (Config.GlobalDataMgr == null) return;
            for (int i = 0; i < num; i++)
            {
                GameObject go = Config.GlobalDataMgr.GetComponent<BulletManager>().GetBullet();
                go.SetActive(true);
                go.GetComponent<BulletHit>().Master = source;
                go.GetComponent<SpriteRenderer>().enabled = false;
                go.transform.position = startPos; //武器position
                // In random mode each bullet gets an independent angle in the range, and delta has
                // no effect.
                if (isRandomAngle)
                {
                    tempAngle = Random.Range(startAngle, endAngle);
                }
                SetBulletPropetry(go, startPos, tempAngle, bulletId, 0, source.Force, flySpeed, beginWaitTime + waitTime * i,
                    false, false, Character.AttackAttachBuffTargetList(source));
                tempAngle += delta;
            }
        }

        //发射五发子弹
        public void ShootFiveBullet()
        {
            // Five bullets spread in 15-degree steps, at offsets −30, −15, 0, 15 and 30 from the
            // aim direction.
            int gunAngle = -30;
            for (int i = 0; i < 5; i++)
            {
                GameObject go = Config.GlobalDataMgr.GetComponent<BulletManager>().GetBullet();
                go.SetActive(true);
                go.GetComponent<BulletHit>().Master = Master;
                go.transform.position = transform.position; //武器position
                float gunRot = CharacterModel.Angle_360(transform.position, AttackTagPos);
                SetBulletPropetry(go, transform.position, gunRot + gunAngle, BulletId, WeaponId, WeaponForce, 0, 0, false, false, GetBulletAttackAttachBuffList());
                gunAngle += 15;  //子弹发射的角度间隔
            }
            SoundsPublic.PlaySound(AttackSound, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);
        }



        //发射三发子弹
        public void ShootThreeBullet()
        {

            // All three bullets are consumed up front, each with its own save-rate roll.
            for (int i = 0; i < 3; i++)
            {
                ConsumeBullet();
            }
            // The three offsets are −15, 0 and 15 degrees.
            int gunAngle = -15;
            for (int i = 0; i < 3; i++)
            {
                GameObject go = Config.GlobalDataMgr.GetComponent<BulletManager>().GetBullet();
                go.SetActive(true);
                go.GetComponent<BulletHit>().Master = Master;
                go.transform.position = transform.position; //武器position
                float gunRot = CharacterModel.Angle_360(transform.position, AttackTagPos);
                SetBulletPropetry(go, transform.position, gunRot + gunAngle, BulletId, WeaponId, WeaponForce, 0, 0, false, false, GetBulletAttackAttachBuffList());
                gunAngle += 15;  //子弹发射的角度间隔
            }
            SoundsPublic.PlaySound(AttackSound, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);
        }

        //发射两发子弹
        public void ShootTwoBullet()
        {
            for (int i = 0; i < 2; i++)
            {
                ConsumeBullet();
            }

            // Each bullet leaves its own muzzle in MultipleGunPoint, so the array needs at least
            // two entries. Both share the heading measured from the weapon's centre.
            for (int i = 0; i < 2; i++)
            {
                GameObject go = Config.GlobalDataMgr.GetComponent<BulletManager>().GetBullet();
                go.SetActive(true);
                go.GetComponent<BulletHit>().Master = Master;
                go.transform.position = transform.position; //武器position
                float gunRot = CharacterModel.Angle_360(transform.position, AttackTagPos);

                List<int> attachBuffTargetList = GetBulletAttackAttachBuffList();
                SetBulletPropetry(go, MultipleGunPoint[i].transform.position, gunRot, BulletId, WeaponId, WeaponForce, 0, 0, false, false, attachBuffTargetList);
                go.transform.position = MultipleGunPoint[i].transform.position;
            }
            SoundsPublic.PlaySound(AttackSound, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);

        }

        //滑膛枪的射击
        public void MusketShootBullet()
        {
            // One shell consumes one bullet but spawns 20 pellets.
            ConsumeBullet();
            float attackrot = 0;
            for (int i = 0; i < 20; i++)
            {
                // About 60% of pellets land within ±20 degrees, and the rest within ±35, which
                // gives a denser centre.
                if (Random.Range(0f, 1f) < 0.6)
                {
                    attackrot = Random.Range(-20f, 20f);
                }
                else
                {
                    attackrot = Random.Range(-35f, 35f);
                }
                GameObject go = Config.GlobalDataMgr.GetComponent<BulletManager>().GetBullet();

                go.SetActive(true);
                go.GetComponent<BulletHit>().Master = Master;
                go.transform.position = transform.position; //武器position
                float charRot = CharacterModel.Angle_360(transform.position, AttackTagPos);
                SetBulletPropetry(go, transform.position, charRot + attackrot, BulletId, WeaponId, WeaponForce, 0, 0, true, false, GetBulletAttackAttachBuffList());
            }
            string particleName = "Particle/Perferb/MusketParticle"; //滑膛枪的枪火粒子特效
            // The muzzle particle uses the hand's world rotation so it faces along the barrel.
            Quaternion tempQ = Master.CharacterModel.hand.transform.rotation;
            Config.ParticleManagerScript.LoadParticleSysWithPath(particleName, transform.position, tempQ);
            SoundsPublic.PlaySound(AttackSound, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);
        }

        //设置子弹属性
        public static void SetBulletPropetry(GameObject bullet, Vector3 localPos, float deg, int bulletId, int weaponId, int weaponForce
            , float flySpeed = 0, float waitTime = 0, bool isMusket = false, bool isGatling = false,
            List<int> bulletAttackAttachBuffs = null)
        {
            // Fills every combat field of a pooled bullet, so no value from its previous use
            // survives. The bullet's Master must be set beforehand because crit, penetration,
            // knockback and buffs read it.
            Bullet bulletScript = bullet.GetComponent<Bullet>();
            int realBulletId = bulletId;
            Character character = bullet.GetComponent<BulletHit>().Master;
            bulletScript.BulletId = bulletId;
            // The bullet's speed is multiplied by the value stored under the weapon's id. For
            // example, 5 × 1.2 gives 6.
            bulletScript.speed = ConfigWeapon.getFlyObjSpeed(realBulletId) * ConfigWeapon.getFlyObjSpeed(weaponId);
            //从基础参数中获得距离
            bulletScript.distance = ConfigWeapon.getFlyObjDistance(realBulletId);

            // Penetration adds the bullet's value to the weapon's value when a weapon id is given,
            // plus the owner's ExPenetrate when there is an owner. For example, 1 + 2 + 1 gives 4.
            if (weaponId != 0)
            {
                if (character != null)
                {
                    bulletScript.penetrate = ConfigWeapon.getPenetrate(weaponId) + ConfigWeapon.getPenetrate(realBulletId) + character.ExPenetrate;
                }
                else
                {
                    bulletScript.penetrate = ConfigWeapon.getPenetrate(weaponId) + ConfigWeapon.getPenetrate(realBulletId);
                }
            }
            else
            {
                if (character != null)
                {
                    bulletScript.penetrate = ConfigWeapon.getPenetrate(realBulletId) + character.ExPenetrate;
                }
                else
                {
                    bulletScript.penetrate = ConfigWeapon.getPenetrate(realBulletId);
                }

            }


            bulletScript.WeaponForce = weaponForce;
            bulletScript.BulletSet(localPos, deg, flySpeed, waitTime);
            SetBulletImage(bullet, realBulletId);
            BulletHit bulletHit = bullet.GetComponent<BulletHit>();
            // Pooled bullets reset their hit and explosion flags so a reused bullet can hit again.
            bulletHit.AlreadyHit = false;
            bulletHit.AlreadyExploed = false;

            // The weapon's damage scale raises bullet damage, truncated to an int. For example, 10
            // × (1 + 0.25) = 12.5 becomes 12.
            if (weaponId != 0)
            {
                float scale = ConfigWeapon.getBulletDamageScale(weaponId);
                bulletHit.wa.ToCreatual = (int)(ConfigWeapon.getAttack(realBulletId) * (1f + scale));
            }
            else
            {
                bulletHit.wa.ToCreatual = ConfigWeapon.getAttack(realBulletId);
            }
            bulletHit.wa.ToBuild = ConfigItem.getAttBuild(realBulletId);
            bulletHit.wa.ToTree = ConfigItem.getAttTree(realBulletId);
            bulletHit.wa.ToWall = ConfigItem.getAttWall(realBulletId);
            bulletHit.wa.KnockBack = ConfigWeapon.getKnockBack(realBulletId);
            bulletHit.wa.DestroyLevel = ConfigWeapon.getDestroyLevel(realBulletId);
            bulletHit.wa.ExploedDamage = ConfigWeapon.getExploedDamage(realBulletId);
            bulletHit.wa.ExploedType = ConfigWeapon.getExploedType(realBulletId);
            bulletHit.wa.AttackType = ConfigWeapon.getType(weaponId);
            // Owned bullets add the owner's crit stats. Unowned bullets add a flat 2 to crit
            // damage.
            if (character != null)
            {
                bulletHit.wa.CriticalChance = ConfigWeapon.getCriticalRate(weaponId) + character.CriticalChance;
                bulletHit.wa.CriticalDamage = ConfigWeapon.getCriticalDamage(weaponId) + character.CriticalDamage;
            }
            else
            {
                bulletHit.wa.CriticalChance = ConfigWeapon.getCriticalRate(weaponId);
                bulletHit.wa.CriticalDamage = ConfigWeapon.getCriticalDamage(weaponId) + 2;
            }

            // This adds the owner's extra buff ids to the same list before it is stored on the
            // bullet, so the list passed in is modified.
            ExRemoteAttachBuffs(character, bulletAttackAttachBuffs);//额外增加的远程buff


            bulletHit.BulletAttackAttachBuffTargetList = bulletAttackAttachBuffs;
            bulletHit.ParticleHitTarget = ConfigWeapon.getParticleHitTarget(realBulletId);

            if (character != null)
            {
                bulletHit.wa.KnockBack += character.ExKnockBackValue;
            }


            // Scale is reset because a pooled bullet may still carry the 0.35 musket scale from an
            // earlier use.
            bullet.transform.localScale = Vector3.one;
            Config.ParticleManagerScript.LoadBulletParticleSys(realBulletId, bullet);


            //子弹照明
            bulletScript.SetBulletLight();

            if (isMusket)
            {
                float scale = 0;
                if (weaponId != 0)
                {
                    scale = ConfigWeapon.getBulletDamageScale(weaponId);
                }

                float damagePlus = 1 + scale;

                Character charScript = bullet.GetComponent<BulletHit>().Master;

                int hitTypeExt = 0;
                hitTypeExt = HitTypeExt.AddHitTypeExt(hitTypeExt, HitTypeExtEnum.IsRemoteAttack);

                // Per-pellet damage multiplies by 100 / 20 = 5. For example, an attack of 10 with
                // an add of 0, a scale of 0.2 and a multiplier of 1 gives 10 × 1.2 × 1 × 5 = 60.
                float baseDamage = (ConfigWeapon.getAttack(realBulletId) + charScript.AttackAddValueAll(hitTypeExt))
                    * damagePlus * charScript.AttackMultiplierVauleAll(hitTypeExt) * 100f / 20f;//滑膛枪单发子弹的攻击力
                bulletHit.wa.ToCreatual = Mathf.FloorToInt(baseDamage);
                // Integer division halves the knockback, so 5 becomes 2. The owner's flat bonus is
                // then added at 1/20 and scaled by the multiplier, which never drops below 0.
                bulletHit.wa.KnockBack = ConfigWeapon.getKnockBack(realBulletId) / 2;//击退数值减半

                if (character != null)
                {
                    float multiplier = Mathf.Max(0, 1 + (character.ExKnockBackMultiplierVaule + character.ExRemoteKnockBackMultiplierVaule));
                    bulletHit.wa.KnockBack = (int)((bulletHit.wa.KnockBack + character.ExKnockBackValue / 20f) * multiplier);
                }
                // In integer arithmetic this multiplies by 25. For example, 4 × 100 × 5 / 20 =
                // 100.
                bulletHit.wa.ToBuild = bulletHit.wa.ToBuild * 100 * 5 / 20;//滑膛枪对建筑的伤害
                bulletHit.wa.ToTree = bulletHit.wa.ToTree * 100 * 5 / 20;//滑膛枪对树木的伤害
                bulletHit.wa.ToWall = bulletHit.wa.ToWall * 100 * 5 / 20;//滑膛枪对墙体的伤害

                bullet.transform.localScale = Vector3.one * 0.35f;

                // Pellets get a random 1.4–1.7× speed and 1/3.5 of the normal range. These values
                // replace the ones set earlier.
                bulletScript.speed = ConfigWeapon.getFlyObjSpeed(realBulletId) * Random.Range(1.4f, 1.7f);
                bulletScript.distance = ConfigWeapon.getFlyObjDistance(realBulletId) / 3.5f;
            }
            else if (isGatling)
            {
                //机枪子弹图片
                int BulletId = 1672;
                // The image and hit box are replaced with those of bullet 1672, while damage stays
                // tied to the original bullet id.
                SetBulletImage(bullet, BulletId);

                //对树木和墙体的伤害
                bulletHit.wa.ToTree = 2;
                bulletHit.wa.ToWall = 2;

            }
        }

        //设置子弹图片
        private static void SetBulletImage(GameObject bullet, int BulletId)
        {
            // The hit-box array holds offset x, offset y, width and height at indices 0 to 3.
            Sprite sprite = CustomResources.Load<Sprite>(ConfigWeapon.getTexture(BulletId).ToString());
            bullet.GetComponent<SpriteRenderer>().sprite = sprite;
            bullet.GetComponent<BoxCollider2D>().offset = new Vector2(ConfigWeapon.getFlyObjHitBox(BulletId)[0], ConfigWeapon.getFlyObjHitBox(BulletId)[1]);
            bullet.GetComponent<BoxCollider2D>().size = new Vector2(ConfigWeapon.getFlyObjHitBox(BulletId)[2], ConfigWeapon.getFlyObjHitBox(BulletId)[3]);
        }



        /// <summary>
        /// Non-players fire their weapon's configured bullet without ammo. Players search the
        /// equipped slot and then the bag for an item of type 102 or 103, depending on weapon type.
        /// Types 4 and 13 use the configured bullet with unlimited ammo. Every other type gets
        /// BulletId 0.
        /// </summary>
        public void GetBulletInBag()
        {
            if (!Master.IsPlayer)
            {
                BulletId = ConfigWeapon.getFlyObj(Proto.Id);
                BulletIndex = -1;
                return;
            }

            switch (Type)
            {
                case 2:
                    FindBullteInBag(102);
                    break;
                case 3:
                    FindBullteInBag(103);
                    break;
                case 7:
                    FindBullteInBag(103);
                    break;
                case 11:
                    FindBullteInBag(103);
                    break;
                case 12:
                    FindBullteInBag(103);
                    break;
                case 4:
                    BulletId = ConfigWeapon.getFlyObj(Proto.Id);
                    BulletIndex = -1;
                    break;
                case 13:
                    BulletId = ConfigWeapon.getFlyObj(Proto.Id);
                    BulletIndex = -1;
                    break;
                default:
                    BulletId = 0;
                    break;
            }
        }

        /// <summary>
        /// The equipped ammo slot (bag 1, key 3) wins over the inventory, and the first matching
        /// bag slot wins after that. With no match the result is BulletId 0 and index -1, and
        /// IsBulletEquip keeps its old value.
        /// </summary>
        private void FindBullteInBag(int bulletType)
        {
            BulletId = 0;
            BulletIndex = -1;

            //先查找子弹装备栏
            ItemData eItem;
            if (BaseBag.GetBagItems(1).TryGetValue(3, out eItem))
            {
                if (DataBase.ConfigItem.getItemType(eItem.id) == bulletType)
                {
                    BulletId = eItem.id;
                    BulletIndex = 3;
                    IsBulletEquip = true;
                    return;
                }
            }

            //查找子弹所有背包
            BagInfo bag = Config.BagInfoScript;
            for (int i = 0; i < bag.MaxBagCount; i++)
            {
                if (bag.GetItem(i) != null)
                {
                    if (ConfigItem.getItemType(bag.GetItem(i).id) == bulletType)
                    {
                        BulletId = bag.GetItem(i).id;
                        BulletIndex = i;
                        IsBulletEquip = false;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Runs one frame after EndAttack. If the AI has not re-entered Attack, the weapon sprite
        /// is hidden. For types other than 6, the hand-held weapons are shown again.
        /// </summary>
        private IEnumerator MonsterCheckHideWeapon()
        {
            yield return null;
            if (Master.aiCon.CurState != ActionStateType.Attack)
            {
                curSpriteRenderer.enabled = false;
                if (Type != 6)
                {
                    for (int i = 0; i < Master.CharacterModel.HandWeapon.Length; i++)
                    {
                        Master.CharacterModel.HandWeapon[i].SetActive(true);
                    }
                }
            }
        }

        /// <summary>
        /// A weapon without a trail component ignores both trail calls.
        /// </summary>
        public void StartTrail()
        {
            if (WeaponTrail != null)
            {
                WeaponTrail.Emit = true;
            }
        }


        public void EndTrail()
        {
            if (WeaponTrail != null)
            {
                WeaponTrail.Emit = false;
            }
        }

        //设置武器灯光
        private void SetWeaponLight()
        {
            // The string "0" marks a weapon with no light. Otherwise the config supplies the
            // colour sprite, an index into LightMaterialsList and a scale applied to both light
            // objects.
            if (ConfigWeapon.getLightColor(WeaponId) != "0")
            {
                LightArea.SetActive(true);
                LightColor.SetActive(true);
                //获得当前颜色
                LightColor.GetComponent<SpriteRenderer>().sprite = CustomResources.Load<Sprite>(ConfigWeapon.getLightColor(WeaponId));
                //获得亮度材质
                LightArea.GetComponent<MeshRenderer>().material = LightMaterialsList[ConfigWeapon.getLightMaterial(WeaponId)];
                //设置灯光大小
                float size = ConfigWeapon.getLightRange(WeaponId);
                LightArea.transform.localScale = new Vector3(size, size, 1);
                LightColor.transform.localScale = new Vector3(size, size, 1);
                SetLightPos();
            }
            else
            {
                LightArea.SetActive(false);
                LightColor.SetActive(false);
            }
        }

        //设置光源
        private void SetLightPos()
        {
            // Unity's bool conversion makes this return when LightArea is unassigned or destroyed.
            if (LightArea == false) return;
            if (LightArea.activeSelf)
            {
                // The light is placed at the weapon's offset from the player object, at a fixed z
                // of 9.5.
                Vector3 realLightPos = transform.position - Config.PlayerObj.transform.position;
                LightArea.transform.position = new Vector3(realLightPos.x, realLightPos.y, 9.5f);
            }
        }

        //判断武器种类是否远程武器
        private bool IsRemoteAttack()
        {
            // Type 13 is not in this list, so StartAttack and EndAttack skip their remote handling
            // for it.
            if (Type == 2 || Type == 3 || Type == 4 || Type == 6 || Type == 7 || Type == 9 || Type == 11 || Type == 12)
            {
                return true;
            }
            return false;
        }

        //关闭连续攻击声音
        public void CloseContinuesAttackSound()
        {
            // A continuous sound (config value 1) is paused, so PlayAttackSound can resume it
            // without restarting.
            if (ConfigWeapon.getAttackSoundContinuous(WeaponId) == 1)
            {
                AttackSound.Pause();
            }
        }

        //消耗子弹
        public void ConsumeBullet()
        {
            // Index -1 means unlimited or no ammo, so nothing is taken.
            if (BulletIndex != -1)
            {
                // SaveBulletRate is the chance to keep the bullet. For example, a rate of 0.25
                // consumes on about 75% of shots.
                if (Random.Range(0f, 1f) < 1f - Master.SaveBulletRate)
                {
                    if (IsBulletEquip)
                    {
                        EquipUI.This.ConsumeItem(BulletIndex, 1);
                    }
                    else
                    {
                        Config.BagInfoScript.ConsumeItem(BulletIndex, 1);
                    }
                }
            }
        }

        public void PlayAttackSound()
        {
            // A continuous sound is resumed and started only once. Other sounds are played as a
            // one-shot through SoundsPublic at the weapon's position.
            if (ConfigWeapon.getAttackSoundContinuous(WeaponId) == 1)
            {
                AttackSound.volume = Config.SoundEffectVolume; //设置音效大小
                AttackSound.UnPause();
                if (!AttackSound.isPlaying)
                {
                    AttackSound.Play();
                }
            }
            else
            {
                SoundsPublic.PlaySound(AttackSound, transform.position, Config.SoundEffectEnable, Config.SoundEffectVolume);
            }
        }

        /// <summary>
        /// Melee types are 1, 8, 14, 15, 16, 17 and 18. Any other value returns false.
        /// </summary>
        public static bool IsMeleeWeapon(int weaponType)
        {
            if (weaponType == 14 || weaponType == 8 || weaponType == 1 ||
            weaponType == 15 || weaponType == 16 || weaponType == 17 || weaponType == 18)
            {
                return true;
            }
            return false;
        }

        public static bool IsRemoteWeapon(int weaponType)
        {
            // Remote types are 2, 3, 4, 6, 7, 9, 11, 12 and 13. Unlike IsRemoteAttack, this
            // includes type 13.
            if (weaponType == 2 || weaponType == 4 || weaponType == 12 ||
            weaponType == 3 || weaponType == 9 || weaponType == 6 || weaponType == 13 ||
            weaponType == 7 || weaponType == 11)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// The buff list comes from the master when one exists, otherwise from the weapon id.
        /// </summary>
        public List<int> GetBulletAttackAttachBuffList()
        {
            if (Master != null)
            {
                return Character.AttackAttachBuffTargetList(Master);
            }
            else
            {
                return Character.AttackAttachBuffTargetList(WeaponId);
            }
        }

        /// <summary>
        /// Each positive card or Shooter4 value is appended as a buff id, and values of 0 or below
        /// are skipped. A null master leaves the list unchanged.
        /// </summary>
        public static void ExRemoteAttachBuffs(Character master, List<int> buffList)
        {
            if (master != null)
            {
                if (master.Shooter4 > 0)
                {
                    buffList.Add(master.Shooter4);
                }
                if (master.Card0203 > 0)
                {
                    buffList.Add(master.Card0203);
                }
                if (master.Card0204 > 0)
                {
                    buffList.Add(master.Card0204);
                }
                if (master.Card0205 > 0)
                {
                    buffList.Add(master.Card0205);
                }
                if (master.Card0206 > 0)
                {
                    buffList.Add(master.Card0206);
                }
            }
        }
    }
}
