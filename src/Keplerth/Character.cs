using System.Collections;
using System.Collections.Generic;
using DataBase;
using Mirror;
using Quavora;
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    /// <summary>
    /// Model kind of a creature, the IsHumanModel column of the creature table: 0 a monster sprite,
    /// 1 a humanoid drawn facing left and right, 2 an animal drawn facing up and down.
    /// </summary>
    public enum IsHumanModel
    {
        Monster = 0,
        LeftRight = 1,
        UpDown = 2
    }

    /// <summary>
    /// Every creature of the world: the player, the other players, animals, pets, mounts, NPCs and
    /// monsters. The identity and save data, life, hunger, facing, floor and position, the links to
    /// pet and mount, and the child objects of the prefab live here (this file); weapon, equipment,
    /// the combat values that buffs, DNA cards and gear add up to, and the damage taken live in
    /// Character.Combat.cs. A creature is driven by its AiController (aiCon) and, online, kept in step by
    /// CreatureSync (and PlayerSync for players).
    /// </summary>
    public partial class Character : NetworkBehaviour, IFightTarget
    {
        /// <summary>
        /// Birth bed and birth point of a new character; a destroyed respawn bed falls back to them.
        /// </summary>
        public const int BornBedX = 113;
        public const int BornBedY = 111;
        public const float BornX = 56.749f;
        public const float BornY = 55.315f;

        /// <summary>
        /// Creature kinds that can be compared with the character type; monster eggs only take
        /// bullets from enemies.
        /// </summary>
        public static class MonsterType
        {
            public const CharacterType Enemy = CharacterType.Monster;
        }

        #region Identity and save data
        public int CreatureId;
        /// <summary>
        /// The creature's record in the world data; null for temporary creatures and players.
        /// </summary>
        public AnimalData AnimalData;
        public string Name = "";
        public string Race = "";
        public int Sex;
        public CharacterType type = CharacterType.Monster;
        public bool IsPlayer;
        public bool IsBoss;
        /// <summary>
        /// The creature can be put in a cage or collared.
        /// </summary>
        public bool IsCanUse;
        public int IsHumanModel;
        /// <summary>
        /// The MonsterCaches pool the creature came from.
        /// </summary>
        public object Tag;
        public int cacheIndex;
        public bool IsNeedSave;
        public bool IsUnrecyclable;
        public int DifficultyLevel = 2;
        /// <summary>
        /// The placement the creature came out of; put back or cleared when the creature goes.
        /// </summary>
        public CreaturePlacement CreatePlacementInfo;

        public int Force { get; set; }
        public int[] FriendlyForce { get; set; } = new int[1];
        public CharacterType Type { get { return type; } }
        #endregion

        #region Floor and position
        public int CurFloor;
        public float CurPosX;
        public float CurPosY;
        public int ReliveFloor;
        public float RelivePosX = BornX;
        public float RelivePosY = BornY;
        public int ReliveBedX = BornBedX;
        public int ReliveBedY = BornBedY;
        public int DeadFloor;
        public List<DeadData> DeadDatas = new List<DeadData>();
        #endregion

        #region Model and UI nodes (prefab children)
        public CharacterModel CharacterModel;
        public GameObject ExBodyModels;
        public GameObject Shadow;
        public GameObject WalkBox;
        public GameObject BodyMutexBox;
        public TargetRange Warn;
        public GameObject AttackRange;
        public GameObject SameForceRange;
        public GameObject ParticleNode;
        public GameObject CharInfoCanvase;
        public GameObject PetModelUI;
        public CharacterHpSlider HpSliderScript;
        public Animator BodyAnimator;
        public Mind CharacterMind;
        public BuffControl BuffCtrl;
        public AiController aiCon;
        public GameObject PoisonBugObj;
        public GameObject FlyLightObj;
        public GameObject FlashLightObj;
        public GameObject CollectionDroneObj;
        /// <summary>
        /// Hit effects kept on the creature and replayed (ParticleManager.PlayEffectInCreature).
        /// </summary>
        public GameObject AsceticOnHit;
        public GameObject Ascetic6Target;
        public GameObject AsceticPlayerHit;
        public GameObject ProtectorPlayerHit;
        /// <summary>
        /// The creature's own light, made from MonsterSpawn.Light when its config has a colour.
        /// </summary>
        public GameObject CharLight;
        /// <summary>
        /// Seconds the death animation plays before the death is carried out.
        /// </summary>
        public float DieAnimationSecs = 0.5f;
        /// <summary>
        /// Largest distance from the player at which a placement can be put down, before
        /// ActDistanceScale.
        /// </summary>
        public float BasePlacedDistance = 3f;

        /// <summary>
        /// The player's extra gadgets (fly light, flash light, mine light, drone, ...); buffs reach
        /// them through the path "PlayerInfo.X".
        /// </summary>
        public PlayerExItem PlayerInfo { get; set; }
        #endregion

        #region Pet and mount
        public Character Pet;
        public Character PetOnwer;
        public Character Horse;
        public Character HorseOnwer;
        /// <summary>
        /// The creature the player is using an item on (cage, collar) or saving.
        /// </summary>
        public Character UsingTarget;
        /// <summary>
        /// Which item is being used on this creature.
        /// </summary>
        public ItemSubType InUsingType = ItemSubType.Other;
        /// <summary>
        /// The player saving this dying pet.
        /// </summary>
        public Character SavedByWho;
        #endregion

        #region State
        public bool IsWalking;
        public bool IsSleeping;
        public bool IsInNet;
        public bool IsPlayingDie;
        public bool IsNeedChangeWeapon;
        public bool IsNeedAfterimage;
        public float AfterimageTimeInterval = 0.1f;
        /// <summary>
        /// Facing last applied from the network on a copy without authority; -1 makes the next
        /// movement set it again.
        /// </summary>
        public int lastSyncFaceIndex = -1;
        public float WarnRange;
        public float MoveForce = 80;
        public float ActDistanceScale = 1;

        private bool alive = true;
        private bool wasBeDying;
        // Set while the local player's save is loaded, before its saved buffs come back: nothing
        // attaches buffs meanwhile, since loading the buffs replaces the list.
        private bool isLoadingPlayer;
        private float afterimageTime;
        private Vector3 lastSyncPos;
        private CharacterHpSlider hpSliderBound;
        #endregion

        #region Life
        /// <summary>
        /// Maximum Hp (hundredths of a point, like Hp).
        /// </summary>
        public int maxHp;
        private int hp;

        public int MaxHp
        {
            get { return maxHp; }
            set
            {
                maxHp = value;
                if (maxHp > 0 && hp > maxHp)
                {
                    hp = maxHp;
                }
                OnHpChanged();
                if (IsSyncOwner())
                {
                    GetComponent<CreatureSync>().NetworkMaxHp = maxHp;
                }
            }
        }

        /// <summary>
        /// Kept between 0 and MaxHp. A creature left at 0 dies on its next physics step (a player's
        /// pet falls dying instead). Pets keep their Hp in their save data too.
        /// </summary>
        public int Hp
        {
            get { return hp; }
            set
            {
                int v = value < 0 ? 0 : value;
                if (maxHp > 0 && v > maxHp)
                {
                    v = maxHp;
                }
                hp = v;
                if (AnimalData != null && AnimalData.SelfAnimalData != null)
                {
                    AnimalData.SelfAnimalData.CurHp = hp;
                }
                OnHpChanged();
                if (IsSyncOwner())
                {
                    GetComponent<CreatureSync>().NetworkHp = hp;
                }
            }
        }

        public bool Alive
        {
            get { return alive; }
            set { alive = value; }
        }

        /// <summary>
        /// A player's pet or kept animal at 0 Hp does not die at once: it lies dying until saved or
        /// until its dying time runs out (PetTrueDie).
        /// </summary>
        public bool IsBeDying
        {
            get
            {
                return alive && hp <= 0 && IsPlayerPetData();
            }
        }
        #endregion

        #region Hunger
        private int maxHunger;
        private int hunger;

        public int MaxHunger
        {
            get { return maxHunger; }
            set
            {
                maxHunger = value;
                OnHungerChanged();
                if (IsSyncOwner())
                {
                    GetComponent<CreatureSync>().NetworkMaxHunger = (ushort)maxHunger;
                }
            }
        }

        /// <summary>
        /// A change that crosses a hunger threshold swaps the hunger buffs (PlayerHunger) before the
        /// value is stored.
        /// </summary>
        public int Hunger
        {
            get { return hunger; }
            set
            {
                PlayerHunger playerHunger = GetComponent<PlayerHunger>();
                if (playerHunger != null && BuffCtrl != null && BuffCtrl.onwer != null && value != hunger && !isLoadingPlayer)
                {
                    playerHunger.SetHungerShow(value - hunger);
                }
                hunger = value;
                OnHungerChanged();
                if (IsSyncOwner())
                {
                    GetComponent<CreatureSync>().NetworkHunger = (ushort)hunger;
                }
            }
        }

        /// <summary>
        /// Sets hunger to a stored value, kept between 0 and MaxHunger.
        /// </summary>
        public void SetHunger(int value)
        {
            Hunger = Mathf.Min(MaxHunger, Mathf.Max(0, value));
        }
        #endregion

        #region Facing
        /// <summary>
        /// 0 down, 1 left, 2 up, 3 right.
        /// </summary>
        public int CurFaceIndex
        {
            get { return CharacterModel.FaceIndex; }
        }

        public void Face(int direction)
        {
            if (direction < 0 || direction > 3)
            {
                return;
            }
            CharacterModel.Face(direction);
            CharacterModel.CurFaceIndex = direction;
        }
        #endregion

        #region Lifecycle
        private void Awake()
        {
            if (CharacterModel == null)
            {
                CharacterModel = GetComponent<CharacterModel>();
            }
            if (BuffCtrl == null)
            {
                BuffCtrl = GetComponent<BuffControl>();
            }
            if (BuffCtrl != null)
            {
                BuffCtrl.onwer = this;
            }
            if (aiCon == null)
            {
                aiCon = GetComponent<AiController>();
            }
            if (HpSliderScript == null)
            {
                HpSliderScript = GetComponentInChildren<CharacterHpSlider>();
            }
            if (CharacterMind == null)
            {
                CharacterMind = GetComponentInChildren<Mind>();
            }
            PlayerInfo = new PlayerExItem { Onwer = this };
            if (GetComponent<PlayerSync>() != null)
            {
                IsPlayer = true;
                type = CharacterType.Player;
            }
            if (Warn != null && Warn.Self == null)
            {
                Warn.Self = this;
            }
            BindRange<AttackRange>(AttackRange);
            BindRange<SameForceRange>(SameForceRange);
            lastSyncPos = transform.position;
        }

        private void OnEnable()
        {
            if (IsPlayerPetData())
            {
                ShowPetPlate();
            }
        }

        private void BindRange<T>(GameObject node) where T : TargetRange
        {
            if (node == null)
            {
                return;
            }
            T range = node.GetComponent<T>();
            if (range != null && range.Self == null)
            {
                range.Self = this;
            }
        }

        private void Update()
        {
            if (IsNeedAfterimage)
            {
                afterimageTime += Time.deltaTime;
                if (afterimageTime >= AfterimageTimeInterval)
                {
                    afterimageTime = 0;
                    CreateAfterimage();
                }
            }
            else
            {
                afterimageTime = 0;
            }
            if (KNetworkManager.IsMultiple() && !IsAuthorityHere())
            {
                FaceByNetworkMove();
            }
        }

        private void FixedUpdate()
        {
            if (gameObject.activeInHierarchy)
            {
                CurPosX = transform.position.x;
                CurPosY = transform.position.y;
            }
            UpdateIonSkin();
            PruneAttackWorldTicks();
            if (!alive)
            {
                // Another player's copy comes back when its owner relives it.
                if (IsPlayer && !IsPlayingDie && hp > 0 && !IsLocalPlayerCharacter())
                {
                    alive = true;
                    ShowBody(true);
                }
                return;
            }
            if (hp > 0 || maxHp <= 0)
            {
                wasBeDying = false;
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
        /// Online, the side that owns the creature (its client with authority, or the host for
        /// creatures nobody owns) decides; offline everything is decided here.
        /// </summary>
        private bool IsAuthorityHere()
        {
            if (!KNetworkManager.IsMultiple())
            {
                return true;
            }
            if (GetComponent<NetworkIdentity>() == null || netId == 0)
            {
                return true;
            }
            return hasAuthority;
        }

        private bool IsSyncOwner()
        {
            if (!KNetworkManager.IsMultiple())
            {
                return false;
            }
            if (GetComponent<NetworkIdentity>() == null || netId == 0 || GetComponent<CreatureSync>() == null)
            {
                return false;
            }
            return hasAuthority || isServer;
        }

        /// <summary>
        /// A copy moved by the network turns the way it moves.
        /// </summary>
        private void FaceByNetworkMove()
        {
            Vector3 pos = transform.position;
            Vector3 delta = pos - lastSyncPos;
            lastSyncPos = pos;
            if (((Vector2)delta).magnitude < 0.001f || IsAttacking())
            {
                return;
            }
            int face;
            if (Mathf.Abs(delta.x) > 0.6f * Mathf.Abs(delta.y))
            {
                face = delta.x > 0 ? 3 : 1;
            }
            else
            {
                face = delta.y > 0 ? 2 : 0;
            }
            if (face != lastSyncFaceIndex)
            {
                lastSyncFaceIndex = face;
                Face(face);
            }
        }

        /// <summary>
        /// Leaves a fading copy of the body sprite behind (charges and dashes).
        /// </summary>
        private void CreateAfterimage()
        {
            if (CharacterModel == null || CharacterModel.parts == null || CharacterModel.parts.Length == 0)
            {
                return;
            }
            GameObject node = CharacterModel.parts[0].direction[CharacterModel.FaceIndex];
            SpriteRenderer body = node != null ? node.GetComponent<SpriteRenderer>() : null;
            if (body == null || body.sprite == null)
            {
                return;
            }
            GameObject ghost = new GameObject("Afterimage");
            ghost.transform.position = node.transform.position + new Vector3(0, 0, 0.001f);
            ghost.transform.localScale = node.transform.localScale;
            SpriteRenderer sr = ghost.AddComponent<SpriteRenderer>();
            sr.sprite = body.sprite;
            sr.flipX = body.flipX;
            sr.color = new Color(1, 1, 1, 0.5f);
            StartCoroutine(FadeAfterimage(sr, 0.3f));
        }

        private IEnumerator FadeAfterimage(SpriteRenderer sr, float secs)
        {
            float t = 0;
            while (t < secs && sr != null)
            {
                t += Time.deltaTime;
                sr.color = new Color(1, 1, 1, 0.5f * (1 - t / secs));
                yield return null;
            }
            if (sr != null)
            {
                Destroy(sr.gameObject);
            }
        }

        /// <summary>
        /// Makes a pooled creature fresh after its data has been set up (MonsterSpawn.Create): the
        /// state of its last life is cleared, its critical values come from the creature table and
        /// the base buffs of its skills are attached.
        /// </summary>
        public void Reset()
        {
            alive = true;
            wasBeDying = false;
            IsPlayingDie = false;
            IsInNet = false;
            IsSleeping = false;
            IsWalking = false;
            IsNeedAfterimage = false;
            IsNeedChangeWeapon = false;
            lastSyncFaceIndex = -1;
            UsingTarget = null;
            SavedByWho = null;
            InUsingType = ItemSubType.Other;
            AttackWorldTicks.Clear();
            ClearRanges();
            CancelInvoke("DoOnDie");
            // Nodes an earlier creature of this pooled object hid; the ex models of this one hide
            // them again (CharacterCreator.applyExModel).
            bool hiddenByExModel = ConfigCreature.getExBodyModel(CreatureId) > 0 && ConfigCreature.getExModelHide(CreatureId) == 1;
            bool iceModel = ConfigCreature.getExBodyModel(CreatureId) == 4;
            if (CharacterModel != null && CharacterModel.ModelNode != null && !hiddenByExModel)
            {
                CharacterModel.ModelNode.SetActive(true);
            }
            if (WalkBox != null && !hiddenByExModel && Horse == null && PetOnwer == null)
            {
                WalkBox.SetActive(true);
            }
            if (BodyMutexBox != null && !iceModel && Horse == null && PetOnwer == null)
            {
                BodyMutexBox.SetActive(true);
            }
            if (Shadow != null && !iceModel)
            {
                Shadow.SetActive(true);
            }
            if (PetModelUI != null)
            {
                PetModelUI.SetActive(false);
            }
            SetBaseCritical();
            IonSkinPoints = IonSkinMaxFinalPoints;
            if (BuffCtrl != null)
            {
                BuffCtrl.onwer = this;
                BuffCtrl.AttachBaseBuffs();
            }
            if (IsPlayerPetData() || (AnimalData != null && AnimalData.SelfAnimalData != null && AnimalData.SelfAnimalData.ActionType != 0))
            {
                ShowPetPlate();
            }
            lastSyncPos = transform.position;
        }

        /// <summary>
        /// Ends the creature's life before it goes back to its pool: timers stop, the effects of
        /// its buffs are taken back, its gear and links are dropped and its UI is hidden.
        /// </summary>
        public void Free()
        {
            CancelInvoke();
            StopAllCoroutines();
            alive = false;
            IsPlayingDie = false;
            IsNeedAfterimage = false;
            UneuipAllArmour();
            if (BuffCtrl != null)
            {
                for (int i = BuffCtrl.Buffs.Count - 1; i >= 0; i--)
                {
                    BuffCtrl.Buffs[i].Detach();
                }
                BuffCtrl.Buffs.Clear();
                BuffCtrl.RangeBuffs.Clear();
            }
            // The weapon's buff went with the others.
            weaponBuffId = 0;
            ClearRanges();
            UsingTarget = null;
            SavedByWho = null;
            CreatePlacementInfo = null;
            AttackWorldTicks.Clear();
            if (CharLight != null)
            {
                CharLight.SetActive(false);
            }
            if (PetModelUI != null)
            {
                PetModelUI.SetActive(false);
            }
            if (HpSliderScript != null)
            {
                HpSliderScript.HiddenHpSlider();
            }
            if (CharacterMind != null)
            {
                CharacterMind.MindEnd();
            }
        }

        private void ClearRanges()
        {
            if (Warn != null)
            {
                Warn.ClearTargets();
            }
            if (AttackRange != null && AttackRange.GetComponent<AttackRange>() != null)
            {
                AttackRange.GetComponent<AttackRange>().ClearTargets();
            }
            if (SameForceRange != null && SameForceRange.GetComponent<SameForceRange>() != null)
            {
                SameForceRange.GetComponent<SameForceRange>().ClearTargets();
            }
            if (aiCon != null)
            {
                aiCon.LastTarget = null;
            }
        }

        /// <summary>
        /// Forgets a creature that is going away: it stops being a target of this one.
        /// </summary>
        public void ClearTarget(Character target)
        {
            if (target == null)
            {
                return;
            }
            if (Warn != null)
            {
                Warn.ClearTarget(target);
            }
            if (AttackRange != null && AttackRange.GetComponent<AttackRange>() != null)
            {
                AttackRange.GetComponent<AttackRange>().ClearTarget(target);
            }
            if (SameForceRange != null && SameForceRange.GetComponent<SameForceRange>() != null)
            {
                SameForceRange.GetComponent<SameForceRange>().ClearTarget(target);
            }
            if (aiCon != null && ReferenceEquals(aiCon.LastTarget, target))
            {
                aiCon.LastTarget = null;
            }
            if (UsingTarget == target)
            {
                UsingTarget = null;
            }
        }
        #endregion

        #region Player
        /// <summary>
        /// Makes this character the local player and loads it: saved state, model and position
        /// (CharacterCreator), buffs and DNA, then tells the scripts waiting for the player
        /// (Init.OnPlayerCreate: equipment bag, minimap, first start, ...).
        /// </summary>
        public void SetPlayerData()
        {
            IsPlayer = true;
            type = CharacterType.Player;
            IsNeedSave = false;
            alive = true;
            Config.PlayerObj = gameObject;
            Config.PlayerCharacter = this;
            if (BuffCtrl != null)
            {
                BuffCtrl.onwer = this;
            }
            CharacterCreator creator = CharacterCreator.This != null ? CharacterCreator.This : Config.MonsterSpawn.CharacterCreator;
            isLoadingPlayer = true;
            creator.Load(this);
            SetBaseCritical();
            if (BuffCtrl != null)
            {
                BuffCtrl.LoadData();
            }
            isLoadingPlayer = false;
            // Again now that the buffs are back, so the weapon's equip buff is in the list.
            EquipWeapon(WeaponId);
            IonSkinPoints = IonSkinMaxFinalPoints;
            DNAManager.LoadData();
            PlayerController controller = GetComponent<PlayerController>();
            if (controller != null)
            {
                controller.InitPlayerPos();
            }
            else
            {
                SetPlayerPosFar(new Vector3(CurPosX, CurPosY, transform.position.z), CurFloor);
            }
            InitCreatureHpSlider();
            RefreshPlayerBars();
            Init.OnPlayerCreate?.Invoke();
        }

        /// <summary>
        /// Moves the player (and the pet and mount with it) to a point on a floor, changing floor
        /// when it differs from the one shown.
        /// </summary>
        public void SetPlayerPosFar(Vector3 pos, int floor)
        {
            pos.z = transform.position.z;
            MoveTo(this, pos);
            if (Horse != null)
            {
                MoveTo(Horse, pos);
                Horse.CurFloor = floor;
            }
            if (Pet != null)
            {
                MoveTo(Pet, pos);
                Pet.CurFloor = floor;
            }
            if (IsPlayer && KNetworkManager.IsLocalPlayer(this) && floor != Config.FloorIndex)
            {
                Config.FloorIndex = floor;
            }
            CurFloor = floor;
        }

        private static void MoveTo(Character c, Vector3 pos)
        {
            c.transform.position = new Vector3(pos.x, pos.y, c.transform.position.z);
            c.CurPosX = pos.x;
            c.CurPosY = pos.y;
            Rigidbody2D body = c.GetComponent<Rigidbody2D>();
            if (body != null)
            {
                body.velocity = Vector2.zero;
            }
            if (KNetworkManager.IsMultiple() && c.GetComponent<NetworkTransform>() != null)
            {
                c.GetComponent<NetworkTransform>().Teleport(c.transform.position);
            }
        }

        /// <summary>
        /// The character's data as saved (CharacterCreator.Save), with the part ids of its model.
        /// </summary>
        public CharacterState Save()
        {
            CharacterState state = new CharacterState();
            state.Name = Name;
            state.Force = Force;
            state.WeaponId = WeaponId;
            state.ArmourId = ArmourId;
            state.MaxHp = MaxHp;
            state.Hp = Hp;
            state.MaxHunger = MaxHunger;
            state.Hunger = Hunger;
            state.CreatureId = CreatureId;
            state.CurFloor = CurFloor;
            state.CurPosX = CurPosX;
            state.CurPosY = CurPosY;
            state.ReliveFloor = ReliveFloor;
            state.RelivePosX = RelivePosX;
            state.RelivePosY = RelivePosY;
            state.ReliveBedX = ReliveBedX;
            state.ReliveBedY = ReliveBedY;
            state.DeadFloor = DeadFloor;
            if (DeadDatas != null && DeadDatas.Count > 0)
            {
                DeadData last = DeadDatas[DeadDatas.Count - 1];
                state.DeadPosX = last.DeadPosX;
                state.DeadPosY = last.DeadPosY;
            }
            state.DeadDatas = DeadDatas;
            state.Sex = Sex;
            state.DifficultyLevel = DifficultyLevel;
            CharacterModelPart[] parts = CharacterModel.parts;
            state.PartIds = new int[parts.Length < 4 ? 4 : parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                state.PartIds[i] = parts[i].Id;
            }
            return state;
        }

        /// <summary>
        /// The player's bars at the top of the screen.
        /// </summary>
        private void RefreshPlayerBars()
        {
            if (StateBarUI.This == null)
            {
                return;
            }
            StateBarUI.This.HpBarRefresh(hp, maxHp);
            if (StateBarUI.This.HpSlider != null && maxHp > 0)
            {
                StateBarUI.This.HpSlider.value = (float)hp / maxHp;
            }
            if (maxHunger > 0)
            {
                StateBarUI.This.HungerBarRefresh((float)hunger / maxHunger);
                if (StateBarUI.This.HungerSlider != null)
                {
                    StateBarUI.This.HungerSlider.value = (float)hunger / maxHunger;
                }
            }
            StateBarUI.This.IonSkinBarRefresh(IonSkinPoints, IonSkinMaxFinalPoints);
        }

        private bool IsLocalPlayerCharacter()
        {
            return IsPlayer && Config.PlayerCharacter == this;
        }
        #endregion

        #region UI
        /// <summary>
        /// Sets the creature's hp bar from its table row (sprite set, when it shows, offset) and
        /// shows its current Hp.
        /// </summary>
        public void InitCreatureHpSlider()
        {
            if (HpSliderScript == null)
            {
                return;
            }
            HpSliderScript.HpType = ConfigCreature.getHpSliderType(CreatureId);
            HpSliderScript.ShowType = ConfigCreature.getHpSliderShowType(CreatureId);
            float[] offset = ConfigCreature.getHpSliderOffset(CreatureId);
            if (offset != null && offset.Length >= 2)
            {
                HpSliderScript.transform.localPosition = new Vector3(offset[0], offset[1], HpSliderScript.transform.localPosition.z);
            }
            HpSliderScript.InitHpSlider();
            UpdateHpSliderFill();
        }

        private void UpdateHpSliderFill()
        {
            if (HpSliderScript != null && HpSliderScript.FillImage != null && maxHp > 0)
            {
                HpSliderScript.FillImage.fillAmount = (float)hp / maxHp;
            }
        }

        private void OnHpChanged()
        {
            UpdateHpSliderFill();
            if (IsLocalPlayerCharacter())
            {
                RefreshPlayerBars();
            }
            if (PetModelUI != null && PetModelUI.activeSelf && maxHp > 0)
            {
                PetModelUI plate = PetModelUI.GetComponent<PetModelUI>();
                if (plate != null)
                {
                    if (IsPlayer)
                    {
                        plate.UpdatePlayerUI(this);
                    }
                    else if (AnimalData != null && AnimalData.SelfAnimalData != null && AnimalData.SelfAnimalData.MaxHunger > 0)
                    {
                        plate.UpdateUI(this);
                    }
                }
            }
        }

        private void OnHungerChanged()
        {
            if (IsLocalPlayerCharacter())
            {
                RefreshPlayerBars();
            }
        }

        /// <summary>
        /// Floats a damage number (or a heal, for negative damage) over the creature.
        /// </summary>
        public void ShowDamageText(int damage)
        {
            if (!DebugFunc.IsShowDamage && ConfigCreature.getNeedDamageShow(CreatureId) != 1)
            {
                return;
            }
            if (CharInfoCanvase == null || !gameObject.activeInHierarchy)
            {
                return;
            }
            GameObject node = new GameObject("DamageText", typeof(RectTransform));
            node.transform.SetParent(CharInfoCanvase.transform);
            node.transform.localPosition = new Vector3(Random.Range(-10f, 10f), 60, 0);
            node.transform.localScale = Vector3.one;
            Text text = node.AddComponent<Text>();
            // Hp is kept in hundredths; at least 1 is shown for any damage.
            int shown = damage / 100;
            if (shown == 0)
            {
                shown = damage > 0 ? 1 : (damage < 0 ? -1 : 0);
            }
            text.text = shown >= 0 ? shown.ToString() : "+" + (-shown);
            text.color = damage >= 0 ? (IsPlayer ? Color.red : Color.white) : Color.green;
            StartCoroutine(FloatDamageText(text, 0.8f));
        }

        private IEnumerator FloatDamageText(Text text, float secs)
        {
            float t = 0;
            Color color = text.color;
            while (t < secs && text != null)
            {
                t += Time.deltaTime;
                text.transform.localPosition += new Vector3(0, 40 * Time.deltaTime, 0);
                text.color = new Color(color.r, color.g, color.b, 1 - t / secs);
                yield return null;
            }
            if (text != null)
            {
                Destroy(text.gameObject);
            }
        }

        /// <summary>
        /// A tamed creature shows that it is glad to go with its new owner.
        /// </summary>
        public void ShowResultSuccessInfo()
        {
            CharacterMind.StartMind(MindEnum.Happy);
            ShowPetPlate();
        }

        /// <summary>
        /// A creature that slipped a collar shows it is angry.
        /// </summary>
        public void ShowResultFailtInfo()
        {
            CharacterMind.StartMind(MindEnum.Angry);
        }

        /// <summary>
        /// Name plate of a pet: the full plate while it follows or carries its owner, the name only
        /// otherwise.
        /// </summary>
        private void ShowPetPlate()
        {
            if (PetModelUI == null || AnimalData == null || AnimalData.SelfAnimalData == null)
            {
                return;
            }
            PetModelUI plate = PetModelUI.GetComponent<PetModelUI>();
            if (plate == null)
            {
                return;
            }
            if (PetOnwer != null || HorseOnwer != null)
            {
                plate.ShowUI(this);
            }
            else
            {
                plate.ShowName(this);
            }
        }

        /// <summary>
        /// Lights the creature when its table row gives a light colour (glowing monsters), placed
        /// at the row's light offset and sized by its light range.
        /// </summary>
        public void SetCharLight()
        {
            string color = ConfigCreature.getLightColor(CreatureId);
            if (color == "0")
            {
                if (CharLight != null)
                {
                    CharLight.SetActive(false);
                }
                return;
            }
            if (CharLight == null)
            {
                GameObject prefab = MonsterSpawn.This != null ? MonsterSpawn.This.Light : null;
                if (prefab == null)
                {
                    return;
                }
                CharLight = Instantiate(prefab);
                CharLight.transform.SetParent(transform);
            }
            float[] offset = ConfigCreature.getLightOffset(CreatureId);
            CharLight.transform.localPosition = new Vector3(offset.Length > 0 ? offset[0] : 0, offset.Length > 1 ? offset[1] : 0, 0);
            float size = ConfigCreature.getLightRange(CreatureId);
            CharLight.transform.localScale = new Vector3(size, size, 1);
            SpriteRenderer sr = CharLight.GetComponent<SpriteRenderer>() ?? CharLight.GetComponentInChildren<SpriteRenderer>();
            if (sr != null)
            {
                sr.sprite = CustomResources.Load<Sprite>(color);
            }
            CharLight.SetActive(true);
        }

        /// <summary>
        /// Sets the creature's body boxes from its table row. The hit box row holds two boxes of
        /// four values (size x, size y, offset x, offset y); the range type picks the first (1) or
        /// the second (2). Type 0 leaves the creature without body collision.
        /// </summary>
        public void SetRangeType(int rangeType)
        {
            float[] hitBox = ConfigCreature.getOnHitBox(CreatureId);
            int start = rangeType == 2 && hitBox.Length >= 8 ? 4 : 0;
            BoxCollider2D box = GetComponent<BoxCollider2D>();
            if (box != null && hitBox.Length >= start + 4)
            {
                box.size = new Vector2(hitBox[start], hitBox[start + 1]);
                box.offset = new Vector2(hitBox[start + 2], hitBox[start + 3]);
            }
            if (WalkBox != null && WalkBox.GetComponent<CircleCollider2D>() != null)
            {
                WalkBox.GetComponent<CircleCollider2D>().radius = ConfigCreature.getWalkBox(CreatureId);
            }
            if (BodyMutexBox != null)
            {
                float[] mutex = ConfigCreature.getBodyMutexBox(CreatureId);
                BoxCollider2D mutexBox = BodyMutexBox.GetComponent<BoxCollider2D>();
                if (mutexBox != null && mutex.Length >= 4)
                {
                    mutexBox.size = new Vector2(mutex[0], mutex[1]);
                    mutexBox.offset = new Vector2(mutex[2], mutex[3]);
                }
                if (Horse == null && PetOnwer == null && HorseOnwer == null)
                {
                    BodyMutexBox.SetActive(rangeType != 0);
                }
            }
        }
        #endregion
    }
}
