using System;
using System.Collections.Generic;
using System.Linq;
using DataBase;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

namespace Keplerth
{
    public class MonsterSpawn : MonoBehaviour
    {
        public static MonsterSpawn This;
        public ExBodyModels ExBodyModels;
        public MonsterCaches MonsterCaches;
        public MonsterCaches HumanoidCaches;
        public MonsterCaches AniamlCaches;
        public GameObject Light;
        public int SpwanInterval;
        public int SpawnRate;
        public float DisallowRangeX;
        public float DisallowRangeY;
        public float ActiveRangeX;
        public float ActiveRangeY;
        public float ReliveDisallowRange;
        public TiledMap TiledMap;
        public MonsterActives Actives;
        public CharacterCreator CharacterCreator;
        private int curTicks;

        private void Awake()
        {
            This = this;
        }

        private void FixedUpdate()
        {
            if (!Init.This) return;
            if (curTicks++ > SpwanInterval)
            {
                curTicks = 0;
                CreateTempCreature();
            }
        }


        public Character Create(int id)
        {
            ConfigCreature cc = ConfigCreature.get(id);
            if (cc == null)
            {
                Debug.LogError(" ConfigCreature.get(id), id:" + id);
            }

            MonsterCaches mc;
            if (cc.IsHumanModel == 1)
            {
                mc = HumanoidCaches;
            }
            else if (cc.IsHumanModel == 2)
            {
                mc = AniamlCaches;
            }
            else
            {
                mc = MonsterCaches;
            }

            Character m = mc.Create();
            m.UneuipAllArmour();
            m.Tag = mc;

            m.Force = cc.Force;
            m.FriendlyForce = cc.FriendlyForce;
            m.CreatureId = id;
            m.IsBoss = cc.IsBoss == 1;
            m.IsCanUse = cc.CanCage == 1;
            m.Alive = true;
            m.CurFloor = Config.FloorIndex;
            m.Face(UnityEngine.Random.Range(0, 4));
            m.aiCon.ResetAiInfo();
            CreateAt(m, cc);
            m.Reset();
            m.CharacterMind.MindEnd();
            m.InitCreatureHpSlider();
            if (cc.IsHumanModel == 2)
            {
                m.BodyMutexBox.layer = 24;
            }
            else
            {
                if (cc.Force == 1)
                {
                    m.BodyMutexBox.layer = 27;
                }
                else
                {
                    m.BodyMutexBox.layer = 23;
                }
            }

            return m;
        }

        public void Free(Character m)
        {
            m.Free();
            ((MonsterCaches) m.Tag).Free(m);
        }

        private void CreateAt(Character character, ConfigCreature cc)
        {
            if (cc.IsHumanModel == 0)
            {
                character.type = CharacterType.Monster;
            }
            else if (cc.IsHumanModel == 1)
            {
                character.type = CharacterType.Humanoid;
            }
            else if (cc.IsHumanModel == 2)
            {
                character.type = CharacterType.Animal;
            }
            else
            {
                character.type = CharacterType.Monster;
                Debug.LogWarning("警告，怪物类型配置有误");
            }

            character.MoveSpeed = cc.Speed;
            if (character.MoveSpeed == 0)
            {
                Debug.LogWarning("警告，怪物的速度配置为0");
                character.MoveSpeed = 0.1f;
            }

            CharacterCreator.creatureId = character.CreatureId;
            character.aiCon.aiId = cc.Ai;
            character.aiCon.ai = Ai.Create(cc.Ai, character.aiCon);
            CharacterCreator.RandomMonsterAt(character, cc);
            character.SetCharLight();
        }

        private int[] ChangeSpawnPlacement = new int[]{3001, 3002, 3003, 3004, 3005, 3006, 3007, 3008, 3009, 3064, 3311, 3361, 6076};
        private int getMonsterId(Vector3 position)
        {
            int x = (int) ((position.x - 0.25f) * 2);
            int y = (int) ((position.y - 0.25f) * 2);

            int[] monsters = ConfigEcological.getMonsters((int) Config.GetTiledMapCreate()
                .GetEcological(x, y, Config.FloorIndex));

            if (monsters[0] == 0)
            {
                return -1;
            }


            int[] appearChance = new int[monsters.Length];
            int[] nightAppearChance = new int[monsters.Length];
            for (int i = 0; i < monsters.Length; i++)
            {
                appearChance[i] = ConfigCreature.getAppearChance(monsters[i])[0];
                nightAppearChance[i] = ConfigCreature.getAppearChance(monsters[i])[1];
            }

            if (Config.FloorIndex == 0)
            {
                if (Config.LightManagerScript.CurState == LightState.Dark)
                {
                    return Utility.RandomIn(monsters, nightAppearChance);
                }

                return Utility.RandomIn(monsters, appearChance);
            }

            return Utility.RandomIn(monsters, nightAppearChance);
        }

        private int[] T0RifterIds = new int[] {2401, 2411, 2421, 2431, 2441};
        private int[] T1RifterIds = new int[] {2402, 2412, 2422, 2432, 2442};
        private int[] T2RifterIds = new int[] {2403, 2413, 2423, 2433, 2443};
        private int[] T3RifterIds = new int[] {2404, 2414, 2424, 2434, 2444};
        private int[] T4RifterIds = new int[] {2405, 2415, 2425, 2435, 2445};

        private int ChangeRifter(int monsterId)
        {
            if (Config.FloorIndex >= 0)
            {
                if (UnityEngine.Random.Range(0, 1000) > 15)
                {
                    return monsterId;
                }
            }

            int indexRander = 0;
            float chance = UnityEngine.Random.Range(0f, 1f);
            if (chance <= 0.3)
            {
                indexRander = 0;
            }
            else if (chance <= 0.4)
            {
                indexRander = 1;
            }
            else if (chance <= 0.7)
            {
                indexRander = 2;
            }
            else if (chance <= 0.9)
            {
                indexRander = 3;
            }
            else if (chance <= 1)
            {
                indexRander = 4;
            }
            else
            {
                indexRander = 0;
            }

            if (Config.FloorIndex <= 0)
            {
                
                return T0RifterIds[indexRander];
            }
            else if (Config.FloorIndex < 5)
            {
                return T1RifterIds[indexRander];
            }
            else if (Config.FloorIndex < 10)
            {
                return T2RifterIds[indexRander];
            }
            else if (Config.FloorIndex < 15)
            {
                return T3RifterIds[indexRander];
            }
            else if (Config.FloorIndex < 20)
            {
                return T4RifterIds[indexRander];
            }
            else
            {
                Debug.Log("未配置的层数");
                return T0RifterIds[indexRander];
            }
        }

        private void CreateTempCreature()
        {
            if (!Config.PlayerCharacter) return;
            if (!Config.IsCreateTempCreature) return;
            Utility.SetRandom((Int32) Time.time);
            float rate = 1;
            int day = LightManager.GetGameDay();
            if (WorldStates.CurrentState().DifficultyLevel == (int) DifficultyLevel.Energency)
            {
                rate = Mathf.Min(1.3f, 1f + day * 0.1f);
            }
            else
            {
                rate = Mathf.Min(1f, 0.7f + day * 0.1f);
                
            }

            if (Config.FloorIndex > 0 && Config.FloorIndex < 5)
            {
                SpawnRate = 70;
            }
            else if (Config.FloorIndex >= 5)
            {
                SpawnRate = 90;
            }
            else if (Config.LightManagerScript.CurState == LightState.Light)
            {
                SpawnRate = Mathf.CeilToInt(25 * rate);
            }
            else if (Config.LightManagerScript.CurState == LightState.ToDark ||
                     Config.LightManagerScript.CurState == LightState.ToLight)
            {
                SpawnRate = Mathf.CeilToInt(40 * rate);
            }
            else
            {
                SpawnRate = Mathf.CeilToInt(60 * rate);
            }

            if (Utility.UnityRange(0, 100) <= SpawnRate && !Actives.IsFull())
            {
                for (int i = 0; i < 4; i++)
                {
                    Vector3 mp = GetSpawnPos();

                    bool isCovr = false;
                    
                    if (KNetworkManager.IsMultiple())
                    {
                        foreach (KeyValuePair<uint, Character> kvp in PlayerSync.playerDict)
                        {
                            if(kvp.Value == null)
                            {
                                continue;
                            }
                            if (Mathf.Abs(mp.x - kvp.Value.transform.position.x) < DisallowRangeX &&
                                Mathf.Abs(mp.y - kvp.Value.transform.position.y) < DisallowRangeY)
                            {
                                isCovr = true;
                                break;
                            }
                        }

                        if (isCovr)
                        {
                            continue;
                        }
                    }

                    if (!Structure.IsInPlayerChangePlace(mp.x, mp.y) && !ExistsPlacement(mp.x, mp.y, 1, 1))
                    {
                        if (ExistsTargetPlacement(mp.x, mp.y, 8, ChangeSpawnPlacement))
                        {
                            if (UnityEngine.Random.Range(0f, 1f) > 0.1f)
                            {
                                break;
                            }
                        }

                        if (Config.FloorIndex == Config.PlayerCharacter.ReliveFloor)
                        {
                            Vector3 rp = new Vector3(Config.PlayerCharacter.RelivePosX,
                                Config.PlayerCharacter.RelivePosY, 0);
                            if (Vector3.Distance(mp, rp) < ReliveDisallowRange)
                            {
                                continue;
                            }
                        }

                        int monsterId = Structure.GetMonsterId(mp.x, mp.y);


                        if (monsterId != 0)
                        {
                            if (monsterId == -1)
                            {
                                monsterId = getMonsterId(mp);
                            }

                            if (monsterId <= 0)
                            {
#if UNITY_EDITOR
                                EditorLog.All("monsterId <= 0 break");
#endif
                                break;
                            }

                            monsterId = ChangeRifter(monsterId);
                            CreateCreature(mp, monsterId);
                            return;
                        }
                    }
                }
            }
        }

        public Vector3 GetSpawnPos()
        {
            float y = Utility.Range(0, ActiveRangeY * 2) - ActiveRangeY;
            float x = 0;
            if (y < DisallowRangeY && y > -DisallowRangeY)
            {
                x = Utility.Range(0, (ActiveRangeX - DisallowRangeX) * 2) - (ActiveRangeX - DisallowRangeX);
                if (x > 0)
                {
                    x += DisallowRangeX;
                }
                else
                {
                    x -= DisallowRangeX;
                }
            }

            else
            {
                x = Utility.Range(0, ActiveRangeX * 2) - ActiveRangeX;
            }

            Vector3 p = Config.PlayerCharacter.transform.position;

            return new Vector3(0.25f + Mathf.FloorToInt((x + p.x) * 2) / 2f,
                0.25f + Mathf.FloorToInt((y + p.y) * 2) / 2f, 0);
        }

        //创建普通生物
        public Character CreateCreature(Vector3 mp, int id, bool isServerChange = false)
        {
            return DoCreateCreature(mp, id, isServerChange);
        }

        private Character DoCreateCreature(Vector3 mp, int id, bool isServerChange = false)
        {
            UnityEngine.Random.InitState((int) (mp.x * mp.y)); //初始化随机种子
            Character m = Create(id);
            m.IsNeedSave = false;
            m.transform.position = mp;
            if (KNetworkManager.IsMultiple())
            {
                m.GetComponent<NetworkTransform>().Teleport(mp);
            }

            Actives.Add(m, isServerChange);
            m.EquipWeapon(m.WeaponId);
            m.gameObject.SetActive(true);
            if (!isServerChange)
            {
                DoCreateHorse(m, isServerChange);
                DoCreatePet(m, isServerChange);
            }

            UnityEngine.Random.InitState((int) Config.WorldTicks); //随机种子恢复
            return m;
        }


        public void DoCreatePet(Character onwer, bool isServerChange = false)
        {
            int petId = 0;
            if (onwer.AnimalData == null)
            {
                int[] equipPet = ConfigCreature.getPet(onwer.CreatureId);
                if (equipPet.Length != 0)
                {
                    int[] petChance = ConfigCreature.getPetChance(onwer.CreatureId);
                    petId = Utility.RandomIn(equipPet, petChance);
                }
                else
                {
                    return;
                }
            }
            else if (onwer.AnimalData.PetId != 0)
            {
                petId = onwer.AnimalData.PetId;
            }

            if (petId <= 0)
            {
                return;
            }

            Character pet = Create(petId);
            pet.EquipWeapon(pet.WeaponId);

            int petAi = ConfigCreature.getPetAi(onwer.CreatureId);
            pet.aiCon.aiId = petAi;
            pet.aiCon.ai = Ai.Create(petAi, pet.aiCon);

            pet.IsNeedSave = false;
            pet.transform.position = onwer.transform.position;
            onwer.Pet = pet;
            pet.PetOnwer = onwer;

            Actives.Add(pet, isServerChange);
            pet.gameObject.SetActive(true);
        }

        public void DoCreateHorse(Character onwer, bool isServerChange = false)
        {
            int horseId = 0;
            if (onwer.AnimalData == null)
            {
                int[] equipHorse = ConfigCreature.getHorse(onwer.CreatureId);
                if (equipHorse.Length != 0)
                {
                    int[] horseChange = ConfigCreature.getHorseChange(onwer.CreatureId);
                    horseId = Utility.RandomIn(equipHorse, horseChange);
                }
                else
                {
                    return;
                }
            }
            else if (onwer.AnimalData.HorseId != 0)
            {
                horseId = onwer.AnimalData.HorseId;
            }

            if (horseId <= 0)
            {
                return;
            }

            Character horse = Create(horseId);
            horse.EquipWeapon(horse.WeaponId);

            int horseAi = ConfigCreature.getHorseAi(onwer.CreatureId);
            horse.aiCon.aiId = horseAi;
            horse.aiCon.ai = Ai.Create(horseAi, horse.aiCon);

            horse.IsNeedSave = false;
            horse.transform.position = onwer.transform.position;

            horse.BodyMutexBox.SetActive(true);
            onwer.BodyMutexBox.SetActive(false);
            onwer.WalkBox.SetActive(false);
            onwer.Horse = horse;
            horse.HorseOnwer = onwer;
            Actives.Add(horse, isServerChange);
            horse.gameObject.SetActive(true);
        }


        //创建保存过的动物
        public Character DoCreateAnimal(AnimalData ani, bool isNeedSave = true, bool isServerChange = false)
        {
            if (!Config.IsCreateStrutureCreature)
            {
                return null;
            }

            int animalAlreadyPassTime;
            //创建前检测，是否已存盘
            foreach (KeyValuePair<int, Character> kvp in Actives.Monsters(true))
            {
                if (kvp.Value.AnimalData != null)
                {
                    if (kvp.Value.AnimalData.BronTime == ani.BronTime)
                    {
                        Structure.DeleteCreature(ani, false);
                        Debug.Log("can not create creature again, this creature is exist! ani.BronTime:" + ani.CreatureId);
                        return null;
                    }
                }
            }

            Character m = Create(ani.CreatureId);
            if (m.IsHumanModel == 2)
            {
                //不能攻击
                m.AttackRange.SetActive(false);
                m.Warn.gameObject.SetActive(false);
            }
            else
            {
                m.AttackRange.SetActive(true);
                m.Warn.gameObject.SetActive(true);
            }

            //坐骑外观
            if (ani.HorseId == 0)
            {
                int[] equipHorse = ConfigCreature.getHorse(m.CreatureId);
                if (equipHorse.Length != 0)
                {
                    int[] horseChange = ConfigCreature.getHorseChange(m.CreatureId);
                    ani.HorseId = Utility.RandomIn(equipHorse, horseChange);
                }
            }

            //宠物外观
            if (ani.PetId == 0)
            {
                int[] equipPet = ConfigCreature.getPet(m.CreatureId);
                if (equipPet.Length != 0)
                {
                    int[] petChance = ConfigCreature.getPetChance(m.CreatureId);
                    ani.PetId = Utility.RandomIn(equipPet, petChance);
                }
            }

            m.AnimalData = ani;
            ani.HasCreate = true;
            m.IsNeedSave = isNeedSave;
            //若有自定义数据
            if (ani.SelfAnimalData != null)
            {
                if (ani.SelfAnimalData.PetBaseDataId == 0)
                {
                    ani.SelfAnimalData.PetBaseDataId = ConfigCreature.getPetBase(ani.CreatureId);
                }

                if (ani.SelfAnimalData.AddAtk == 0f)
                {
                    if (ani.SelfAnimalData.Kidney == 0)
                    {
                        int[] kidney = ConfigCreature.getPetAffix(m.CreatureId);
                        ani.SelfAnimalData.Kidney = kidney[UnityEngine.Random.Range(0, kidney.Length)];
                    }

                    ani.SelfAnimalData.AddAtk = ConfigPetAffix.getAttack(ani.SelfAnimalData.Kidney) +
                                                UnityEngine.Random.Range(0.8f, 1.3f);
                    ani.SelfAnimalData.AddDefend = ConfigPetAffix.getDefence(ani.SelfAnimalData.Kidney) +
                                                   UnityEngine.Random.Range(0.8f, 1.3f);
                    ani.SelfAnimalData.AddMoveSpeed = ConfigPetAffix.getSpeed(ani.SelfAnimalData.Kidney) +
                                                      UnityEngine.Random.Range(0.8f, 1.3f);
                }
            }

            m.CurFloor = ani.DataFloor;
            if (m.AnimalData.SelfAnimalData != null)
            {
                m.maxHp = m.AnimalData.SelfAnimalData.MaxHp;
                m.Hp = m.AnimalData.SelfAnimalData.CurHp;
            }

            if (ani.TransPosX == 0 && ani.TransPosY == 0)
            {
                m.transform.position =
                    new Vector3((ani.XTransPosX / 100f) * 0.5f, ani.XTransPosY / 100f * 0.5f, 0);
            }
            else
            {
                m.transform.position = new Vector3(ani.TransPosX, ani.TransPosY, 0);
            }


            if (KNetworkManager.IsMultiple())
            {
                m.GetComponent<NetworkTransform>().Teleport(m.transform.position);
            }

            //头、衣甲、武器
            if (ani.BodyId != 0)
            {
                CharacterCreator.bodyId = ani.BodyId;
                CharacterCreator.hairId = ani.HairId;
                CharacterCreator.armourId = ani.ArmourId;
                CharacterCreator.weaponId = ani.WeaponId;
            }
            else
            {
                ani.BodyId = CharacterCreator.bodyId;
                ani.HairId = CharacterCreator.hairId;
                ani.ArmourId = CharacterCreator.armourId;
                ani.WeaponId = CharacterCreator.weaponId;
                ani.Version = WorldStates.CurrentState().GetVersion();
            }

            Actives.Add(m, isServerChange);
            if (ani.Version == 0)
            {
                ConfigCreature cc = ConfigCreature.get(ani.CreatureId);
                ani.WeaponId = Utility.RandomIn(cc.EquipWeapon, cc.WeaponChance);
                ani.Version = WorldStates.CurrentState().GetVersion();
            }

            m.EquipWeapon(ani.WeaponId);
            CharacterCreator.applyModel(m);


            if (m.AnimalData.DisableTicks == 0)
            {
                m.AnimalData.DisableTicks = Config.WorldTicks;
            }

            animalAlreadyPassTime = (int) ((Config.WorldTicks - m.AnimalData.DisableTicks) / 50);
            m.AnimalData.LifeTime += animalAlreadyPassTime;

            if (m.IsHumanModel == 2)
            {
                //生产计数
                m.AnimalData.ProductSecs += animalAlreadyPassTime;
                m.AnimalData.GrowSecs += animalAlreadyPassTime;
                if (KNetworkManager.IsMultiple())
                {
                    if (m.netIdentity != null && m.netIdentity.hasAuthority)
                    {
                        if (Config.Messages != null)
                        {
                            DisableProduct(m, animalAlreadyPassTime);
                        }
                        else
                        {
                            Debug.LogError("多人模式离线补偿生物生崽，发现Config.Messages==null, CreatureId:" + m.CreatureId);
                        }
                    }
                }
                else
                {
                    DisableProduct(m, animalAlreadyPassTime);
                }
            }

            if (m.IsBeDying)
            {
                m.AnimalData.SelfAnimalData.BeDyingTime += animalAlreadyPassTime;
            }

            //任务
            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                m.CharacterMind.ShowMission(m.AnimalData.MissionId);
            }
            else
            {
                m.aiCon.DoSetMission();
            }

            //--注意要先设置数据
            m.gameObject.SetActive(true);

            //宠物,坐骑
            if (!isServerChange)
            {
                DoCreateHorse(m, isServerChange);
                DoCreatePet(m, isServerChange);
            }

            return m;
        }

        //离线补偿成萤,
        public static void DisableProduct(Character onwer, int disableTime)
        {
            if (onwer == null || onwer.AnimalData == null) return;

            int multiplyCd = ConfigCreature.getMultiplyCD(onwer.CreatureId);
            int productTime = Mathf.FloorToInt(onwer.AnimalData.ProductSecs / multiplyCd);
            if (productTime == 0) return;
            onwer.AnimalData.ProductSecs = onwer.AnimalData.ProductSecs % multiplyCd;

            int types = DataBase.ConfigCreature.getMultiplyID(onwer.CreatureId)[0];
            int id = DataBase.ConfigCreature.getMultiplyID(onwer.CreatureId)[1];
            int maxHunger = DataBase.ConfigCreature.getHunger(onwer.CreatureId);

            int eatTimes = EatDisableFoodToProduct(onwer, productTime, maxHunger);
            for (int index = 0; index < eatTimes; index++)
            {
                //吃一次死一次
                if (!CheckState.IsCanProduct(onwer))
                {
                    return;
                }

                int eclipseTime = multiplyCd * (eatTimes - index);
                //类型为生物
                if (types == 0)
                {
                    CreateDisableAnimal(onwer, id, eclipseTime);
                    Achievement.SetAchievement(id, AchievementType.CreateNewAnimal, 1);
                }
                else
                {
                    int[] monsterIds;
                    int[] refreshTimes;
                    int refreshTime;
                    monsterIds = ConfigMonsterEgg.getMonsterId(id);
                    refreshTimes = ConfigMonsterEgg.getRefreshTime(id);
                    refreshTime = Utility.UnityRange(refreshTimes[0], refreshTimes[1]);
                    if (eclipseTime > refreshTime && CheckState.IsCanProduct(monsterIds[0], onwer.transform.position))
                    {
                        CreateDisableAnimal(onwer, monsterIds[0], eclipseTime - refreshTime);
                        Achievement.SetAchievement(monsterIds[0], AchievementType.CreateNewAnimal, 1);
                    }
                    else
                    {
                        onwer.aiCon.CreateEgg(id, eclipseTime);
                    }
                }
            }
        }

        //吃骨头，变大，
        private static int EatDisableFoodToProduct(Character onwer, int times, int maxHunger)
        {
            int haveEatTimes = 0;

            while (haveEatTimes < times)
            {
                int hungerValue = 0;
                while (onwer.AnimalData.Hunger <= 0)
                {
                    hungerValue = CheckState.GetFeedHungerValue(onwer);
                    onwer.AnimalData.Hunger += hungerValue;

                    if (hungerValue == 0)
                    {
                        break;
                    }
                }


                if (onwer.AnimalData.Hunger > 0) //吃东西消耗饥饿
                {
                    onwer.AnimalData.Hunger -= maxHunger;
                    haveEatTimes++;
                }
                else if (hungerValue == 0)
                {
                    break;
                }
                else
                {
                    continue;
                }
            }

            return haveEatTimes;
        }

        //离线补偿产出动物，萤
        private static void CreateDisableAnimal(Character onwer, int creatureId, int disableSecs)
        {
            int x = Structure.WorldPosToAbsPos(onwer.transform.position.x);
            int y = Structure.WorldPosToAbsPos(onwer.transform.position.y);
            StructureArea curData = Structure.GetCurData(ref x, ref y);
            //如果本身是胚胎
            int growTime = 0;
            //获得胚胎的孵化时间
            int creatureTime1 = DataBase.ConfigCreature.getGrowTime(creatureId)[0];
            int creatureTime2 = DataBase.ConfigCreature.getGrowTime(creatureId)[1];
            //随机时间在范围内
            if (creatureTime1 != 0)
            {
                growTime = UnityEngine.Random.Range(creatureTime1, creatureTime2);
            }

            //判断胚胎是否需要长大
            if (disableSecs >= growTime && growTime != 0)
            {
                //需要成长，重新返回一个成长id
                int[] growIds = DataBase.ConfigCreature.getGrowId(creatureId);
                creatureId = growIds[UnityEngine.Random.Range(0, growIds.Length)];
            }

            AnimalData animal = new AnimalData
            {
                X = x,
                Y = y,
                TransPosX = onwer.transform.position.x,
                TransPosY = onwer.transform.position.y,
                DataFloor = curData.FloorIndex,
                CreatureId = creatureId,
                BronTime = Config.GetCreatureIndex(),
                BodyId = 0
            };

            //生成动物
            Config.MonsterSpawn.DoCreateAnimal(animal);
            curData.TileData(x, y).Animals.Add(animal);
        }

        public static bool ExistsPlacement(float targetX, float targetY, int width, int height)
        {
            int x = (int) ((targetX - 0.25f) * 2);
            int y = (int) ((targetY - 0.25f) * 2);

            return Config.TiledMap.ExistsPlacement(x, y, width, height) != 0;
        }

        public static bool ExistsTargetPlacement(float targetX, float targetY, int radius, int[] ids)
        {
            int x = (int) ((targetX - 0.25f) * 2);
            int y = (int) ((targetY - 0.25f) * 2);
            for (int Len = -radius; Len <= radius; Len++)
            {
                for (int Wid = -radius; Wid <= radius; Wid++)
                {
                    //方形变菱形,曼哈顿法
                    if (Mathf.Abs(Len) + Mathf.Abs(Wid) <= radius)
                    {
                        int id = Config.TiledMap.GetPlacementTile(x + Len, y + Wid).PlacementId;

                        if (id != 0 && ids.Contains(id))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
