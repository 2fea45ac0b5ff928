/*
 * Builds creatures on a Character component from config tables: it picks random model, body, hair,
 * armour and weapon ids for monsters, restores players from a saved CharacterState, and rebuilds
 * remote players from PlayerSync data. All three paths go through setAtBase for stats and buffs
 * and then applyModel, which reads the bodyId, hairId and armourId fields, so those fields must be
 * set before applyModel runs. Save writes the character's state to the multiplayer file, then
 * writes it to the character archive with position fields taken from the stored record. The
 * instance fields act as shared scratch state between these calls.
 */
using DataBase;
using System.Collections.Generic;
using UnityEngine;


namespace Keplerth
{
    public class CharacterCreator : MonoBehaviour
    {
        /// <summary>
        /// Creature id read by CreateAt and RandomModelByCreatureId to look up config; defaults to
        /// 1.
        /// </summary>
        public int creatureId = 1;

        public int modelId;    // 模型Id

        public int bodyId;     // 身体Id

        public int hairTypeId; // 头发类型Id  

        public int hairId;     // 头发Id

        public int hatId;      // 头部中的可拆头帽  

        public int armourId;   // 护甲Id

        public int weaponId;   // 武器Id

        public string charName;// 名称

        public int characterisicId; // 特征Id
        public int sex;        //性别 0:女 1:男  
        
        public int[] PartIds = new int[4];

        /// <summary>
        /// Set in Awake; each instance that wakes overwrites it, so it holds the latest one.
        /// </summary>
        public static CharacterCreator This;
        void Awake()
        {
            This = this;
        }

        /// <summary>
        /// Selects the texture table by model type: 1 reads the human table, 2 the monster table,
        /// and any other value, including 0 or negatives, falls to the animal table.
        /// </summary>
        public static string GetBodyTexturePath(int modelType, int bodyId)
        {
            if (modelType == 1)
            {
                return ConfigHumanBodyTextureInfo.getBodyTexturePath(bodyId);
            }
            else if (modelType == 2)
            {
                return ConfigMonsterBodyTextureInfo.getBodyTexturePath(bodyId);
            }
            else
            {
                return ConfigAnimalBodyTextureInfo.getBodyTexturePath(bodyId);
            }
        }
        /// <summary>
        /// The appearance fields are randomized before CreateAt, because CreateAt reaches
        /// applyModel, which reads bodyId, hairId and armourId from this instance.
        /// </summary>
        public void RandomMonsterAt(Character character, ConfigCreature c)
        {
            RandomModelByCreatureId(character, c);
            CreateAt(character);
        }
        void RandomModelByCreatureId(Character character, ConfigCreature c)
        {
            int[] diyModels = ConfigCreature.getModel(creatureId);
            // Each choice is a uniform index: Random.Range with int bounds excludes the upper
            // bound, so a list of 3 models yields index 0, 1 or 2.
            modelId = diyModels[Random.Range(0, diyModels.Length)];
            ConfigModel diyModel = ConfigModel.get(modelId);
            bodyId = diyModel.BodyId[Random.Range(0, diyModel.BodyId.Length)];
            hairTypeId = diyModel.HairType[Random.Range(0, diyModel.HairType.Length)];;
            // Hair is picked in two steps: a hair type from the chosen model, then a concrete hair
            // id from that type's list.
            ConfigHair diyHairType = ConfigHair.get(hairTypeId);
            hairId = diyHairType.HairId[Random.Range(0, diyHairType.HairId.Length)];

            int[] equipArmours = ConfigCreature.getEquipArmour(creatureId);
            int[] armourChances = ConfigCreature.getArmourChance(creatureId);
            // RandomIn on the chance list returns an index into equipArmours, so the two config
            // arrays are read by position and must line up.
            armourId = equipArmours[Utility.RandomIn(armourChances)];
            weaponId = Utility.RandomIn(c.EquipWeapon, c.WeaponChance);
            // Sex is taken from the chosen model rather than drawn at random.
            this.sex = diyModel.Sex;
        }


        /// <summary>
        /// Combines the archive record for the current player with the last session's record from
        /// the multiplayer file, then applies the result through loadAt.
        /// </summary>
        public void Load(Character character)
        {
            CharacterState s = LoadCharInfo(PlayerStates.CurrentState());
            CharacterState lastSessionState = Data.LoadFromMultiplayerFile<CharacterState>(Config.CharacterDataFileName);

            // A missing record or one with CreatureId 0 counts as no earlier session, so current
            // and relive positions reset to the fixed coordinates below and DeadDatas is cleared;
            // loadAt later replaces that null with an empty list.
            if (lastSessionState == null || lastSessionState.CreatureId == 0)
            {
                //此时说明本关卡从未进入游戏，应使用档案中的数据
                s.CurFloor = 0;
                s.CurPosX = 56.749f;
                s.CurPosY = 55.315f;

                s.ReliveFloor = 0;
                s.RelivePosX = 56.749f;
                s.RelivePosY = 55.315f;

                s.ReliveBedX = 113;
                s.ReliveBedY = 111;
                s.DeadDatas = null;
            }
            else
            {
                //此时说明本关卡进入过游戏，应使用本节中的数据
                s.CopyPos(lastSessionState);
            }
            loadAt(character, s);
        }

        /// <summary>
        /// Reads the character record keyed by the given player state, from the backup when
        /// IsLoadFromBackup is set.
        /// </summary>
        public static CharacterState LoadCharInfo(PlayerState state)
        {
            CharacterState s = Data.LoadFromCharacter<CharacterState>(state.Key, Config.CharacterDataFileName, state.IsLoadFromBackup);
            return s;
        }
        public static void Save(Character character, string key, bool isCreateBackUp = false)
        {
            // Refuses to write when the character is null or has CreatureId 0, logging an error
            // instead.
            if (character == null || character.CreatureId == 0)
            {
                Debug.LogError("Character 数据损坏 不存档");
                return;
            }
            CharacterState state = character.Save();                                                    //数据全部保存到 state 里来
            CharacterState origin = LoadCharInfo(PlayerStates.CurrentState());                          //需要回写的角色信息因为是直接读取的，没有坐标数据
            // The multiplayer file is written before CopyPos changes state's position fields to
            // those of origin; the archive write after it then receives origin's positions.
            Data.SaveToMultiplayerFile(Config.CharacterDataFileName, state);                            //这份数据存到联机档案
            state.CopyPos(origin);                                                                      //上传时数据最新并且包含坐标数据
            Data.SaveToCharacter(Config.CharacterDataFileName, state, isCreateBackUp);                  //回写档案
        }
        /// <summary>
        /// Writes an already built state straight to the character archive, without touching the
        /// multiplayer file.
        /// </summary>
        public static void Save(CharacterState state, bool isCreateBackUp = false)
        {
            Data.SaveToCharacter(Config.CharacterDataFileName, state, isCreateBackUp);                  //回写档案
        }

        /// <summary>
        /// Rebuilds a character from network sync data: base stats come from config through
        /// setAtBase, then identity, force, armour and floor come from the sync data, and body,
        /// hair and armour are staged in the fields for applyModel.
        /// </summary>
        public void SyncPlayerInit(Character character, PlayerSync  playerSync)
        {
            ConfigCreature configCreature = ConfigCreature.get(playerSync.CreatureId);
            character.CreatureId = playerSync.CreatureId;
            character.Sex= playerSync.Sex;
            setAtBase(character, configCreature);
            character.Name = playerSync.Name;
            character.Force = playerSync.Force;
            character.ArmourId = playerSync.ArmourId;
            character.CurFloor = playerSync.CurFloor;
            // A list is created only when none exists, so an existing list is kept.
            if (character.DeadDatas == null)
            {
                character.DeadDatas = new List<DeadData>();
            }
            bodyId = playerSync.BodyId;
            hairId = playerSync.HairId;
            armourId = playerSync.ArmourId;
            applyModel(character);
        }



        /// <summary>
        /// CreatureId and Sex are set before setAtBase so it works on the right creature; the saved
        /// values then overwrite the base ones it set.
        /// </summary>
        void loadAt(Character character, CharacterState state)
        {
            ConfigCreature configCreature = ConfigCreature.get(state.CreatureId);
            character.CreatureId = state.CreatureId;
            character.Sex = state.Sex;
            

            setAtBase(character, configCreature);
            character.EquipWeapon(state.WeaponId);
            character.Name = state.Name;
            character.Force = state.Force;

            character.WeaponId = state.WeaponId;
            character.ArmourId = state.ArmourId;
            // A MaxHp of 0 in the record is filled in from the creature config; this changes only
            // the state object.
            if (state.MaxHp == 0)
            {
                state.MaxHp = configCreature.Hp;
            }
            // Hp is clamped to at least 1, so a saved 0 or negative value, such as -5, loads as 1.
            character.Hp = state.Hp < 1 ? 1 : state.Hp;
            character.InitCreatureHpSlider();
            
            if(state.MaxHunger == 0)
            {
                state.MaxHunger = configCreature.Hunger;
            }
            character.MaxHunger = state.MaxHunger;
            character.SetHunger(state.Hunger);
            
            character.CurPosX = state.CurPosX;
            character.CurPosY = state.CurPosY;
            character.CurFloor = state.CurFloor;

            // A floor that lies in the player space range is replaced by the space floor index
            // from PlayerSpace.
            if (PlayerSpace.IsInSpaceFloor(character.CurFloor))
            {
                character.CurFloor = PlayerSpace.SpaceFloorIndex();
            }
            character.ReliveFloor = state.ReliveFloor;
            character.RelivePosX = state.RelivePosX;
            character.RelivePosY = state.RelivePosY;
            character.ReliveBedX = state.ReliveBedX;
            character.ReliveBedY = state.ReliveBedY;
            character.DeadFloor = state.DeadFloor;
            character.DeadDatas = state.DeadDatas;
            if (character.DeadDatas == null)
            {
                character.DeadDatas = new List<DeadData>();
            }
            // Level 0 is treated as invalid and replaced by 2; every other value passes through
            // unchanged, even if out of range.
            if(state.DifficultyLevel == 0)
            {
                Debug.Log("存档难度异常,设为普通难度");
                character.DifficultyLevel = 2;
            }
            else
            {
                character.DifficultyLevel = state.DifficultyLevel;
            }            

            // PartIds[0] is always read as the body; hair and hat come from slots 1 and 2 only
            // when the array has at least four entries, otherwise the previous field values stay.
            bodyId = state.PartIds[0];
            if (state.PartIds.Length >= 4)
            {
                hairId = state.PartIds[1];
                hatId = state.PartIds[2];
            }
            applyModel(character);
            StateBarUI.This.SetPlayerName();
        }
        //初始化数据
        void setAtBase(Character character, ConfigCreature c)
        {
            
            // The HP scale comes from Config.DifficultHp: levels 1 to 3 map to indexes 0 to 2, and
            // any other level, such as 0 or 5, uses index 1.
            int curDiffiLevel = WorldStates.CurrentState().DifficultyLevel;
            float scale = 0;
            if (curDiffiLevel <= 0 || curDiffiLevel > 3)
            {
                scale = Config.DifficultHp[1];
            }
            else
            {
                scale = Config.DifficultHp[curDiffiLevel - 1];
            }
            
            // Players get the unscaled config HP; all other creatures get it scaled by difficulty.
            if (character.IsPlayer)
            {
                character.MaxHp = c.Hp;
            }
            else if (KNetworkManager.IsMultiple() && KNetworkManager.GetPlayersCount() > 1)
            {
                if (c.IsBoss == 0)
                {
                    // With more than one player, HP grows per extra player, capped at four extras:
                    // with 3 players Min(4, 2) = 2, so Hp 100 becomes Ceil(100 × (1 + 2 ×
                    // MultiplayerNormalHp) × scale); bosses use MultiplayerBossHp instead.
                    character.MaxHp = Mathf.CeilToInt(c.Hp * (1 + Mathf.Min(4, KNetworkManager.GetPlayersCount() - 1) * Config.MultiplayerNormalHp) * scale);
                }
                else
                {
                    character.MaxHp = Mathf.CeilToInt(c.Hp * (1 + Mathf.Min(4, KNetworkManager.GetPlayersCount() - 1) * Config.MultiplayerBossHp) * scale);
                }
            }
            else
            {
                character.MaxHp = Mathf.CeilToInt(c.Hp * scale);
            }

            // Hp and hunger start full.
            character.Hp = character.MaxHp;
            character.MaxHunger = c.Hunger;
            character.Hunger = character.MaxHunger;
            // The values are mirrored into the CreatureSync component, with hunger narrowed to
            // ushort.
            CreatureSync creatureSync = character.GetComponent<CreatureSync>();
            creatureSync.NetworkMaxHp = character.MaxHp;
            creatureSync.NetworkHp = character.Hp;
            creatureSync.NetworkMaxHunger = (ushort)character.MaxHunger;
            creatureSync.NetworkHunger = (ushort)character.Hunger;
            character.Attack.ToCreatual = c.AttackCreature;
            character.Attack.ToTree = c.AttackTree;
            character.Attack.ToWall = c.AttackWall;
            character.Attack.ToBuild = c.AttackBuild;
            character.Attack.KnockBack = c.KonckBack;
            character.Attack.DestroyLevel = c.DestroyLevel;
            character.Race = c.Race;
            character.IsHumanModel = c.IsHumanModel;
            character.FriendlyForce = c.FriendlyForce;
            // The four buff lists are cleared first so that repeated calls do not pile up buffs
            // from earlier setups.
            character.AttackAttachBuffSelf.Clear();
            character.OnHitAttachBuffSelf.Clear();
            character.AttackAttachBuffTarget.Clear();
            character.OnHitAttachBuffTarget.Clear();
            // Skill id 0 is skipped; for each other skill, each of its four buff lists is added
            // only when its first entry is nonzero, so a list starting with 0 means no buffs of
            // that kind.
            int[] skillIds = c.CreatureSkill;
            if (skillIds.Length != 0)
            {
                foreach (int skillId in skillIds)
                {
                    if (skillId != 0)
                    {
                        if (ConfigCreatureSkill.getAttackAttachBuffTarget(skillId)[0] != 0)
                        {
                            character.AttackAttachBuffTarget.AddRange(ConfigCreatureSkill.getAttackAttachBuffTarget(skillId));
                        }
                        if (ConfigCreatureSkill.getAttackAttachBuffSelf(skillId)[0] != 0)
                        {
                            character.AttackAttachBuffSelf.AddRange(ConfigCreatureSkill.getAttackAttachBuffSelf(skillId));
                        }
                        if (ConfigCreatureSkill.getOnHitAttachBuffTarget(skillId)[0] != 0)
                        {
                            character.OnHitAttachBuffTarget.AddRange(ConfigCreatureSkill.getOnHitAttachBuffTarget(skillId));
                        }
                        if (ConfigCreatureSkill.getOnHitAttachBuffSelf(skillId)[0] != 0)
                        {
                            character.OnHitAttachBuffSelf.AddRange(ConfigCreatureSkill.getOnHitAttachBuffSelf(skillId));
                        }
                    }
                }
            }
            character.Defence = c.Defence;
            character.MoveSpeed = c.Speed;
            //load sound
            character.GetComponent<SoundsController>().LoadSounds();

            character.CharacterMind.SetMindPos(character.CreatureId) ;
            character.WarnRange = c.WarnRange;
            // The warning collider's radius follows the config WarnRange.
            character.Warn.GetComponent<CircleCollider2D>().radius = c.WarnRange;

        }

        /// <summary>
        /// Setup for freshly created creatures: base stats, then the model from the staged fields,
        /// then a weapon drawn from EquipWeapon with WeaponChance, then the body animator.
        /// </summary>
        void setAt(Character character, ConfigCreature c)
        {
            setAtBase(character, c);

            applyModel(character);
            //直接对于怪物来说需要随机装备
            int weaponId = Utility.RandomIn(c.EquipWeapon, c.WeaponChance);
            character.EquipWeapon(weaponId);
            LoadBodyAni(character);
        }
        /// <summary>
        /// Reads the creatureId field, so set it before calling; the name comes from config.
        /// </summary>
        public void CreateAt(Character character)
        {
            ConfigCreature c = ConfigCreature.get(creatureId);
            character.CreatureId = creatureId;
            character.Name = c.Name;
            setAt(character, c);
        }

        /// <summary>
        /// Coroutine that waits one frame, then hides the model node, walk box, mutex box and
        /// shadow.
        /// </summary>
        IEnumerator<YieldInstruction> CloseBodyNode(Character character)
        {
            yield return null;
            character.CharacterModel.ModelNode.SetActive(false);
            character.WalkBox.SetActive(false);
            character.BodyMutexBox.SetActive(false);
            character.Shadow.SetActive(false);
        }

        /// <summary>
        /// Each call first resets rotation freezing and destroys any previous extra model, so
        /// reapplying does not stack instances.
        /// </summary>
        public void applyExModel(Character character)
        {
            character.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
            if (character.ExBodyModels != null)
            {
                Object.Destroy(character.ExBodyModels);
                character.ExBodyModels = null;
            }
            int exBodyModel = ConfigCreature.getExBodyModel(character.CreatureId);
            // An extra model id above 0 picks the prefab at index id - 1 in MonsterSpawn's list,
            // e.g. id 3 uses ExModels[2]; a config hide value of 1 hides the normal model node and
            // walk box.
            if (exBodyModel > 0)
            {
                int hide = ConfigCreature.getExModelHide(character.CreatureId);
                if (hide == 1)
                {
                    character.CharacterModel.ModelNode.SetActive(false);
                    character.WalkBox.SetActive(false);
                }
                else
                {
                    character.CharacterModel.ModelNode.SetActive(true);
                    character.WalkBox.SetActive(true);
                }
                GameObject instan = Object.Instantiate(MonsterSpawn.This.ExBodyModels.ExModels[exBodyModel - 1]);
                character.ExBodyModels = instan;
                character.ExBodyModels.transform.SetParent(character.transform);
                character.ExBodyModels.transform.localPosition = new Vector3(0, 0, 0);
                character.ExBodyModels.GetComponent<MonsterExModel>().Init(character);
                // Ids 1, 9 and 10 freeze the rigidbody completely; 3 is nudged on z and starts
                // inactive; 4 hides the mutex box and shadow at once and the rest of the body one
                // frame later through CloseBodyNode.
                if (exBodyModel == 1)
                {
                    character.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
                }
                else if (exBodyModel == 3)
                {
                    Vector3 instanPos = character.ExBodyModels.transform.localPosition;
                    instanPos.z = -0.00025f;//卷毛模型
                    character.ExBodyModels.transform.localPosition = instanPos;
                    character.ExBodyModels.SetActive(false);
                }
                else if(exBodyModel == 4)//冰毛模型
                {
                    StartCoroutine(CloseBodyNode(character));
                    character.BodyMutexBox.SetActive(false);
                    character.Shadow.SetActive(false);
                }
                else if(exBodyModel == 9)//针毛
                {
                    character.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
                }
                else if (exBodyModel == 10)//二段腿 蝎毛
                {
                    character.GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
                }
            }
        }
        /// <summary>
        /// Rebuilds the visible model from bodyId, hairId and armourId: extra model first, then the
        /// body texture chosen by the type of the creature's first model id, then hair, armour
        /// visuals and data, particles and hand height.
        /// </summary>
        public void applyModel(Character character)
        {
            applyExModel(character);

            CharacterModel b = character.CharacterModel;
            int m = ConfigCreature.getModel(character.CreatureId)[0]; //获取对应的Model Id

            string bodyTexture = GetBodyTexturePath(ConfigModel.getType(m), bodyId);
            b.SetBody(bodyId, bodyTexture);

            b.SetHair(hairId);
            character.SetArmourModel(armourId);
            character.EquipArmourData(armourId);

            // Only the local player character refreshes the status bar portrait.
            if (character == Config.PlayerCharacter)
            {
                StateBarUI.This.RefreshPlayerImage();
            }
            //处理环境粒子
            if (b.BodyEffect != null)
            {
                UnityEngine.Object.Destroy(b.BodyEffect);
                b.BodyEffect = null;
            }
            string particle = ConfigCreature.getParticle(character.CreatureId);
            if (particle != "0")
            {
                GameObject useobj = CustomResources.Load(particle, typeof(GameObject)) as GameObject;
                b.BodyEffect = Object.Instantiate(useobj);
                b.BodyEffect.transform.SetParent(character.transform);
                b.BodyEffect.transform.localPosition = new Vector3(0, 0, 0);
            }

            // Only the hand's y changes, set from the first hand position entry in config.
            Vector3 v3 = b.hand.localPosition;
            v3.y = ConfigCreature.getHandPos(character.CreatureId)[0];
            b.hand.localPosition = v3;
        }

        /// <summary>
        /// The animator controller is loaded from "Animator/" plus the creature's animation name.
        /// </summary>
        public void LoadBodyAni(Character character)
        {
            string path = "Animator/" + ConfigCreature.getAnimation(character.CreatureId);
            character.BodyAnimator.runtimeAnimatorController = CustomResources.Load<RuntimeAnimatorController>(path);
        }
    }

}
