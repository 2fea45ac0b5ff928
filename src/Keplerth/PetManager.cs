/*
 * Turns wild creatures into player pets and moves them between the pet states: follow, stand,
 * garrison, ride and release. Each state change stores an ActionType code on SelfAnimalData,
 * replaces the AI with Ai.Create using an id from the creature table, and toggles colliders, the
 * UI and the camera. In multiplayer, each change is also broadcast through Config.Messages. Pet
 * creature ids are wild ids plus 20000: CreatePlayerPet adds the offset and EmancipatePet removes
 * it. The file also holds a protobuf death record and a placement helper that can place objects
 * and reset or replace a boss door.
 */
using ProtoBuf;
using System;
using UnityEngine;
using UnityEngine.UI;
using Quavora;
namespace Keplerth
{
	public class PetManager: MonoBehaviour
	{
		public PetInfoUI PetInfoUI;
		public PetRenameUI PetRenameUI;
		public PetFeedUI PetFeedUI;
		public PetLevelUpUI PetLevelUpUI;
		/// <summary>
		/// Set by CreatePlayerPet to the creature it just made, and read and cleared by
		/// ShowPetRenameUI, so it is null again after the rename UI opens.
		/// </summary>
		public static Character NewPet;
		/// <summary>
		/// Static handle assigned in Awake; if several instances wake, the last one to do so wins.
		/// </summary>
		public static PetManager This;

		private void Awake()
		{
			This = this;
		}

		#region 宠物功能

		/// <summary>
		/// 给宠物加食物值
		/// </summary>
		/// <param name="Pet"></param>
		/// <param name="item"></param>
		public void AddPetHunger(Character Pet, ItemData item)
		{
			// Adds a fixed 10 per call whatever the item is, and applies no cap against MaxHunger
			// here.
			Pet.AnimalData.SelfAnimalData.CurHunger += 10;
		}

		/// <summary>
		/// 使用宠物食物值
		/// </summary>
		/// <param name="Pet"></param>
		public void UsePetHunger(Character Pet)
		{
			// Subtracts 1 per call, with no floor at zero in this method.
			Pet.AnimalData.SelfAnimalData.CurHunger -= 1;
		}

		/// <summary>
		/// 解放宠物
		/// </summary>
		/// <param name="Pet"></param>
		public static void EmancipatePet(Character Pet)
		{
			if(Pet == null)
				return;

			//如果是联机,检查权柄锁是否被他人拥有
			if(KNetworkManager.IsMultiple())
			{
				CreatureSync creatureSync = Pet.GetComponent<CreatureSync>();
				// Only a lock held by another player blocks release; a lock held by the local
				// player lets it proceed.
				if(creatureSync.IsAuthorityLocked() && !creatureSync.IsAuthorityLockedByPlayer(Config.PlayerCharacter))
				{
					SysytemTips.Script.ShowTips("UIGameInfo52"); //目标正在交互中
					return;
				}
			}

			Pet.aiCon.CurState = ActionStateType.DoNothing;

			//脱离骑乘或跟随
			if(Config.PlayerCharacter.Horse == Pet)
			{
				// Detaching first restores the wild AI, collider boxes and camera through the
				// normal unride and unfollow paths, which also send their own broadcasts.
				SetUnRideHorse(Config.PlayerCharacter.Horse);
			}
			if(Config.PlayerCharacter.Pet == Pet)
			{
				SetPetUnFollow(Config.PlayerCharacter.Pet);
			}

			//宠物ID转换为野生ID
			int PetId = Pet.AnimalData.CreatureId - 20000;

			// Example: pet id 20105 maps back to wild id 105. If 105 is not in the table, the
			// method returns after the pet has been detached but before its id is changed.
			if(!DataBase.ConfigCreature.Table.ContainsKey(PetId))
				return;

			Pet.CreatureId = PetId;
			Pet.AnimalData.CreatureId = PetId;

			// 0 marks a wild owner and 1 a player owner, matching the values set in
			// CreatePlayerPet.
			Pet.AnimalData.OnwerType = 0;
			Pet.AnimalData.SelfAnimalData.ActionType = 0;//行动类型为脱离宠物状态(野生)
			int Ai = DataBase.ConfigCreature.getAi(Pet.AnimalData.CreatureId);//获取野生AI
			Pet.aiCon.aiId = Ai;
			// The global:: qualifier is needed because the local int named Ai hides the Ai type
			// inside this method.
			Pet.aiCon.ai = global::Keplerth.Ai.Create(Ai, Pet.aiCon);

			//模型UI
			Pet.PetModelUI.SetActive(false);

			//重置生命值
			int Hp = DataBase.ConfigPetBase.getHp(Pet.AnimalData.SelfAnimalData.PetBaseDataId);
			// HP is reset to full, using the pet base entry stored on SelfAnimalData rather than
			// the wild table.
			Pet.MaxHp = Hp;
			Pet.Hp = Hp;
			// This must run after CreatureId is rewritten, because SetPetInfoOld reads force and
			// range type for the now-wild id.
			SetPetInfoOld(Pet);

			//丢弃占卜换色效果
			Config.MonsterSpawn.CharacterCreator.applyExModel(Pet);

			//移除小地图的宠物标记
			Config.MiniMapManagerScript.PetRemove(Pet.AnimalData.BronTime);

			//广播
			if(KNetworkManager.IsMultiple())
			{
				// The broadcast sends the wild id, not the pet id.
				Config.Messages.CmdEmancipatePet(PetId, Pet.netIdentity);
			}
		}

		/// <summary>
		/// 跟随死亡
		/// </summary>
		/// <param name="Pet"></param>
		public void OnPetDie(Character Pet)
		{
			// Puts a minimap marker, keyed by BronTime, at the spot where the pet died;
			// EmancipatePet removes a marker by the same key.
			Config.MiniMapManagerScript.PetAdd(Pet.AnimalData.BronTime, Pet.CurFloor, Pet.CurPosX, Pet.CurPosY, Pet.AnimalData.SelfAnimalData.Name, 1);

			SetPetUnFollow(Pet);
		}

		/// <summary>
		/// 玩家死亡
		/// </summary>
		/// <param name="Pet"></param>
		public void SetPetOnPlayerDie(Character Pet)
		{
			SetPetUnFollow(Pet);
		}

		/// <summary>
		/// 骑乘死亡
		/// </summary>
		/// <param name="Pet"></param>
		public void OnHorseDie(Character Pet)
		{
			Config.MiniMapManagerScript.PetAdd(Pet.AnimalData.BronTime, Pet.CurFloor, Pet.CurPosX, Pet.CurPosY, Pet.AnimalData.SelfAnimalData.Name, 1);

			SetUnRideHorse(Pet);
		}

		/// <summary>
		/// 玩家死亡
		/// </summary>
		/// <param name="Pet"></param>
		public void SetHorseOnPlayerDie(Character Pet)
		{
			SetUnRideHorse(Pet);
		}

		/// <summary>
		/// 打开宠物背包
		/// </summary>
		public static void OpenPetBag()
		{
			// Toggles the shared chest UI through the mouse manager.
			Config.MouseManagerScript.ChestSwich(Config.GlobalDataMgr.chestUI);
		}

		/// <summary>
		/// 驻守
		/// </summary>
		/// <param name="Pet"></param>
		public static void SetPetWaitDefend(Character Pet)
		{
			Pet.aiCon.CurState = ActionStateType.DoNothing;

			//如果当前是驻守状态
			if(Pet.AnimalData.SelfAnimalData.ActionType == 5)
			{
				// Calling this on a pet that is already garrisoned (ActionType 5) acts as a
				// toggle: it releases the garrison instead.
				SetPetUnWaitDefend(Pet);
				return;
			}

			//脱离骑乘或跟随
			if(Config.PlayerCharacter.Horse == Pet)
			{
				SetUnRideHorse(Config.PlayerCharacter.Horse);
			}
			if(Config.PlayerCharacter.Pet == Pet)
			{
				SetPetUnFollow(Config.PlayerCharacter.Pet);
			}

			// The current position becomes the anchor stored for the garrison.
			Pet.AnimalData.SelfAnimalData.StandX = Pet.transform.position.x;
			Pet.AnimalData.SelfAnimalData.StandY = Pet.transform.position.y;
			Pet.AnimalData.SelfAnimalData.ActionType = 5; // 行动类型为驻守状态

			//广播
			if(KNetworkManager.IsMultiple())
			{
				Config.Messages.CmdPetWaitDefend(Pet.netIdentity, true, Pet.transform.position.x, Pet.transform.position.y);
			}
		}

		/// <summary>
		/// 脱离驻守
		/// </summary>
		/// <param name="Pet"></param>
		public static void SetPetUnWaitDefend(Character Pet)
		{
			// Leaving garrison means standing at the current spot (ActionType 2), so the anchor is
			// rewritten to where the pet is now.
			SetPetStand(Pet);

			//广播
			if(KNetworkManager.IsMultiple())
			{
				Config.Messages.CmdPetWaitDefend(Pet.netIdentity, false, Pet.transform.position.x, Pet.transform.position.y);
			}
		}

		/// <summary>
		/// 停留
		/// </summary>
		/// <param name="Pet"></param>
		public static void SetPetStand(Character Pet)
		{
			// Changes only the state code and the anchor; callers that also change owner or AI do
			// so themselves.
			Pet.aiCon.CurState = ActionStateType.DoNothing;

			Pet.AnimalData.SelfAnimalData.StandX = Pet.transform.position.x;
			Pet.AnimalData.SelfAnimalData.StandY = Pet.transform.position.y;
			Pet.AnimalData.SelfAnimalData.ActionType = 2;//行动类型为停留状态
		}

		/// <summary>
		/// 跟随
		/// </summary>
		/// <param name="Pet"></param>
		public static void SetPetFollow(Character Pet)
		{
			Pet.aiCon.CurState = ActionStateType.DoNothing;

			//脱离骑乘
			if(Config.PlayerCharacter.Horse == Pet)
			{
				// If the creature is the current mount, it is dismounted first. Any pet already
				// following is then released, and this includes the same creature, which is
				// released and then bound again below.
				SetUnRideHorse(Pet);
			}

			if(Config.PlayerCharacter.Pet != null)
			{
				SetPetUnFollow(Config.PlayerCharacter.Pet);
			}

			// getPetAi takes the follow AI, while the unbind paths use getAi for the wild AI.
			int ai = DataBase.ConfigCreature.getPetAi(Pet.CreatureId);
			Pet.AnimalData.SelfAnimalData.ActionType = 1;//行动类型为跟随状态

			// In single player the owner is the current save slot index; in multiplayer 0 is
			// stored and ownership goes through the CmdBindPet broadcast.
			if(!KNetworkManager.IsMultiple())
				Pet.AnimalData.SelfAnimalData.OnwerId = PlayerStates.CurrentState().Index;
			else
				Pet.AnimalData.SelfAnimalData.OnwerId = 0;

			// The link runs both ways: the pet points at its owner and the player points at the
			// pet.
			Pet.PetOnwer = Config.PlayerCharacter;
			Config.PlayerCharacter.Pet = Pet;
			Pet.PetModelUI.GetComponent<PetModelUI>().ShowUI(Pet);//模型UI

			//修改AI
			Pet.aiCon.aiId = ai;
			Pet.aiCon.ai = Ai.Create(ai, Pet.aiCon);
			Pet.CharacterMind.StartMind(MindEnum.Happy);//宠物笑
			// Both boxes stay off while the pet follows; SetPetUnFollow turns them back on.
			Pet.WalkBox.SetActive(false);
			Pet.BodyMutexBox.SetActive(false);

			//广播
			if(KNetworkManager.IsMultiple())
			{
				Config.Messages.CmdBindPet(Config.PlayerCharacter.netId, Pet.netId);
			}
		}

		/// <summary>
		/// 脱离跟随
		/// </summary>
		/// <param name="Pet"></param>
		public static void SetPetUnFollow(Character Pet)
		{
			SetPetStand(Pet);

			int ai = DataBase.ConfigCreature.getAi(Pet.CreatureId);
			Pet.PetOnwer = null;
			// This clears the player's pet slot without checking that Pet is the current pet, so
			// callers pass the current pet.
			Config.PlayerCharacter.Pet = null;
			Pet.PetModelUI.GetComponent<PetModelUI>().ShowName(Pet);//名字UI

			//修改AI
			Pet.aiCon.aiId = ai;
			Pet.aiCon.ai = Ai.Create(ai, Pet.aiCon);
			Pet.WalkBox.SetActive(true);
			Pet.BodyMutexBox.SetActive(true);

			//广播
			if(KNetworkManager.IsMultiple())
			{
				Config.Messages.CmdUnbindPet(Config.PlayerCharacter.netId, Pet.netId);
			}
		}

		/// <summary>
		/// 骑乘
		/// </summary>
		/// <param name="Pet"></param>
		public static void SetRideHorse(Character Pet)
		{
			// Riding is refused while the player or the creature is in a net.
			if(Config.PlayerCharacter.IsInNet || Pet.IsInNet)
				return;

			Pet.aiCon.CurState = ActionStateType.DoNothing;

			//脱离跟随宠物
			if(Config.PlayerCharacter.Pet == Pet)
			{
				SetPetUnFollow(Pet);
			}

			//有骑乘已经骑乘
			if(Config.PlayerCharacter.Horse != null)
			{
				// An existing mount is not just dismounted: SetPetFollow dismounts it and makes it
				// the following pet.
				SetPetFollow(Config.PlayerCharacter.Horse);
			}

			int ai = DataBase.ConfigCreature.getHorseAi(Pet.CreatureId);
			Pet.AnimalData.SelfAnimalData.ActionType = 4;//行动类型为骑乘状态

			if(!KNetworkManager.IsMultiple())
				Pet.AnimalData.SelfAnimalData.OnwerId = PlayerStates.CurrentState().Index;
			else
				Pet.AnimalData.SelfAnimalData.OnwerId = 0;

			Pet.HorseOnwer = Config.PlayerCharacter;
			Config.PlayerCharacter.Horse = Pet;
			// While riding, the player's boxes are off and the camera follows the mount instead of
			// the player.
			Config.PlayerCharacter.BodyMutexBox.SetActive(false);
			Config.PlayerCharacter.WalkBox.SetActive(false);
			Camera.main.GetComponent<CameraManager>().SetFollowCharacter(Pet);
			Pet.PetModelUI.GetComponent<PetModelUI>().ShowUI(Pet);//模型UI

			//修改AI
			Pet.aiCon.aiId = ai;
			Pet.aiCon.ai = Ai.Create(ai, Pet.aiCon);

			//广播
			if(KNetworkManager.IsMultiple())
			{
				Config.Messages.CmdBindHorse(Config.PlayerCharacter.netId, Pet.netId);
			}
		}

		/// <summary>
		/// 强制跟随
		/// </summary>
		/// <param name="Pet"></param>
		public static void SetHorseToPet(Character Pet)
		{
			// With no pet following, the mount becomes the follower, because SetPetFollow also
			// dismounts it. Otherwise it is only dismounted and left standing.
			if(Config.PlayerCharacter.Pet == null)
			{
				SetPetFollow(Pet);
			}
			else
			{
				SetUnRideHorse(Pet);
			}
		}

		/// <summary>
		/// 脱离骑乘
		/// </summary>
		/// <param name="Pet"></param>
		public static void SetUnRideHorse(Character Pet)
		{
			SetPetStand(Pet);

			int ai = DataBase.ConfigCreature.getAi(Pet.CreatureId);
			Pet.HorseOnwer = null;
			Config.PlayerCharacter.Horse = null;

			//和骑乘同个位置
			Config.PlayerCharacter.transform.position = Pet.transform.position;
			Config.PlayerCharacter.BodyMutexBox.SetActive(true);
			Config.PlayerCharacter.WalkBox.SetActive(true);
			Camera.main.GetComponent<CameraManager>().SetFollowCharacter(Config.PlayerCharacter);
			Pet.PetModelUI.GetComponent<PetModelUI>().ShowName(Pet);//名字UI

			//修改AI
			Pet.aiCon.aiId = ai;
			Pet.aiCon.ai = Ai.Create(ai, Pet.aiCon);

			//广播
			if(KNetworkManager.IsMultiple())
			{
				Config.Messages.CmdUnbindHorse(Config.PlayerCharacter.netId, Pet.netId);
			}
		}
		#endregion

		/// <summary>
		/// 创建玩家宠物
		/// </summary>
		/// <param name="character"></param>
		public void CreatePlayerPet(Character character)
		{
			Vector3 DeadPos = character.transform.position;
			// Example: a wild creature with id 105 becomes pet id 20105, and creation is skipped
			// if that id is not in the table.
			int newCreatureId = character.CreatureId + 20000;
			int X = Structure.WorldPosToAbsPos(DeadPos.x);
			int Y = Structure.WorldPosToAbsPos(DeadPos.y);
			// X and Y are passed by ref, so the AnimalData coordinates and the TileData lookup
			// below use whatever GetCurData leaves in them.
			StructureArea Area = Structure.GetCurData(ref X, ref Y);

			//如果宠物ID不合法
			if(!DataBase.ConfigCreature.Table.ContainsKey(newCreatureId))
				return;

			//获取怪物本体信息
			DataBase.ConfigCreature cc = DataBase.ConfigCreature.get(newCreatureId);

			int hairlId = 0;
			// Part 1 is used as the hair id when present, otherwise 0; part 0 is always the body.
			if(character.CharacterModel.parts.Length > 1)
			{
				hairlId = character.CharacterModel.parts[1].Id;
			}

			int bodyId = character.CharacterModel.parts[0].Id;
			// The body is overridden only when the pet config lists exactly one model and that
			// model maps to exactly one body id.
			if(cc.Model.Length == 1)
			{
				int[] ids = DataBase.ConfigModel.getBodyId(cc.Model[0]);

				if(ids.Length == 1)
				{
					bodyId = ids[0];
				}
			}

			AnimalData ad = new AnimalData
			{
				X = X,
				Y = Y,
				TransPosX = DeadPos.x,
				TransPosY = DeadPos.y,
				CreatureId = newCreatureId,
				BronTime = Config.GetCreatureIndex(),
				DataFloor = Area.FloorIndex,
				BodyId = bodyId,
				HairId = hairlId,
				WeaponId = character.WeaponId,
				ArmourId = character.ArmourId,
				OnwerType = 1//0为野生,//1为玩家
			};

			// A creature that already carries SelfAnimalData keeps its stats; otherwise new ones
			// are rolled.
			if(character.AnimalData == null || (character.AnimalData != null && character.AnimalData.SelfAnimalData == null))
			{
				SelfAnimalData sa = CreatPetData(newCreatureId, cc);
				ad.SelfAnimalData = sa;
			}
			else
			{
				ad.SelfAnimalData = character.AnimalData.SelfAnimalData;
			}

			//生成怪物
			Character NewCreature = Config.MonsterSpawn.DoCreateAnimal(ad, true);
			// If spawning fails, nothing is registered and the original creature stays alive.
			if(NewCreature == null)
				return;

			// The new creature's data is added to the tile's animal list so that it belongs to
			// that area.
			Area.TileData(X, Y).Animals.Add(ad);

			NewCreature.gameObject.transform.localScale = Vector3.one;
			SetPetInfo(NewCreature);

			//强制跟随
			if(Config.PlayerCharacter.Pet == null)
			{
				SetPetFollow(NewCreature);
			}

			//死亡
			character.Alive = false;
			Config.MonsterSpawn.Actives.DeleteByLocal(character);
			NewCreature.aiCon.CurState = ActionStateType.DoNothing;

			//展示宠物
			NewPet = NewCreature;
			NewPet.ShowResultSuccessInfo();

			//添加成就
			Achievement.SetAchievement(newCreatureId, AchievementType.CatchCreature, 1);
		}

		/// <summary>
		/// Builds fresh pet stats. The affix list must be non-empty, since an index is picked from
		/// it at random; an affix of 0 adds no bonus.
		/// </summary>
		public static SelfAnimalData CreatPetData(int newCreatureId, DataBase.ConfigCreature cc)
		{
			//随机宠物词条
			int[] PertAffixs = DataBase.ConfigCreature.getPetAffix(newCreatureId);
			int petAffix = PertAffixs[UnityEngine.Random.Range(0, PertAffixs.Length)];

			float addAtk = 0;
			float addDefend = 0;
			float addMoveSpeed = 0;

			if(petAffix != 0)
			{
				addAtk = DataBase.ConfigPetAffix.getAttack(petAffix);
				addDefend = DataBase.ConfigPetAffix.getDefence(petAffix);
				addMoveSpeed = DataBase.ConfigPetAffix.getSpeed(petAffix);
			}

			//添加浮动
			addAtk += UnityEngine.Random.Range(0.8f, 1.3f);
			addDefend += UnityEngine.Random.Range(0.8f, 1.3f);
			addMoveSpeed += UnityEngine.Random.Range(0.8f, 1.3f);

			//基础配置
			if(cc.PetBase == 0)
			{
				cc.PetBase = 1;
			}
			DataBase.ConfigPetBase cpb = DataBase.ConfigPetBase.get(cc.PetBase);

			// A new pet starts with full hunger (CurHunger equals MaxHunger) and HP from the pet
			// base entry.
			SelfAnimalData sa = new SelfAnimalData
			{
				ActionType = 3,
				CurHp = cpb.Hp,
				MaxHunger = cc.PetHunger,
				CurHunger = cc.PetHunger,
				Kidney = petAffix,
				BeDyingTime = 0,
				AddAtk = addAtk,
				AddDefend = addDefend,
				AddMoveSpeed = addMoveSpeed,
				PetBaseDataId = cc.PetBase,
				Name = Config.GetLangText(DataBase.ConfigCreature.getName(newCreatureId))
			};
			return sa;
		}

		/// <summary>
		/// 展示宠物重命名界面
		/// </summary>
		public void ShowPetRenameUI()
		{
			// NewPet is cleared right after being passed on, so a second call passes null.
			PetRenameUI.ShowUI(NewPet);
			NewPet = null;
		}

		/// <summary>
		/// 设置宠物信息
		/// </summary>
		/// <param name="Pet"></param>
		public static void SetPetInfo(Character Pet)
		{
			// Applies the pet force values from the table and fixed physics layers; SetPetInfoOld
			// is the counterpart used on release.
			Pet.Force = DataBase.ConfigCreature.getForce(Pet.CreatureId);
			Pet.FriendlyForce = DataBase.ConfigCreature.getFriendlyForce(Pet.CreatureId);
			Pet.Weapon.WeaponForce = 1;
			Pet.gameObject.layer = 14;
			Pet.Warn.gameObject.layer = 15;
			Pet.SameForceRange.layer = 16;
			Pet.AttackRange.gameObject.layer = 15;
		}

		/// <summary>
		/// 设置宠物信息
		/// </summary>
		/// <param name="Pet"></param>
		public static void SetPetInfoOld(Character Pet)
		{
			// Sets WeaponForce from the wild creature's Force, where SetPetInfo sets 1, and
			// changes no layers.
			DataBase.ConfigCreature cc = DataBase.ConfigCreature.get(Pet.CreatureId);
			Pet.Force = cc.Force;
			Pet.FriendlyForce = cc.FriendlyForce;
			Pet.Weapon.WeaponForce = cc.Force;

			//设置体格类型
			int RangeType = cc.RangeType;
			Pet.SetRangeType(RangeType);
		}

		/// <summary>
		/// 设置颜色
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static Color GetProbilityColor(float value)
		{
			Color color;

			// The bands are below 0.95, from 0.95 up to 1.25, from 1.25 up to 1.40, and 1.40 or
			// above. Example: 1.3 falls in the third band and gives (1, 0.4, 0).
			if(value < 0.95)
			{
				color = new Color(0.8660f, 1.0000f, 0.5840f);
			}
			else if(value >= 0.95 && value < 1.25)
			{
				color = new Color(0.0000f, 1.0000f, 0.0000f);
			}
			else if(value >= 1.25 && value < 1.40)
			{
				color = new Color(1.0000f, 0.4000f, 0.0000f);
			}
			else
			{
				color = new Color(1.0000f, 0.2000f, 0.6000f);
			}

			return color;
		}
	}

	/// <summary>
	/// Protobuf contract: the member numbers identify fields in saved data, so changing them breaks
	/// data that was saved before.
	/// </summary>
	[ProtoContract]
	public class DeadData
	{
		[ProtoMember(1)]
		public float DeadPosX;

		[ProtoMember(2)]
		public float DeadPosY;

		[ProtoMember(3)]
		public long DeadWorldTick;
		[ProtoMember(4)]
		public int DeadFloor;
	}

	[System.Serializable]
	public class CreaturePlacement
	{
		public int placementId;
		public float x;
		public float y;
		public int floor;

		public void SetPlacement()
		{
			// A placementId of 0 means there is nothing to place, and the cleanup is skipped too.
			if(placementId == 0)
				return;

			var absPos = Structure.WorldPosToAbsPos(x);
			var absPos2 = Structure.WorldPosToAbsPos(y);
			// World coordinates are turned into absolute tile coordinates before placing.
			PlacementSetup.SetThing(absPos, absPos2, placementId, floor);

			//删除需要删除的放置物
			DeleteUnSavePlacement();
		}

		/// <summary>
		/// 重置BOSS门状态
		/// </summary>
		public void SetBlackBossDoorState()
		{
			var absPos = Structure.WorldPosToAbsPos(x);
			var Y = Structure.WorldPosToAbsPos(y);

			//如果获取到的id不正确
			int PlacementId = Structure.GetPlacementId(absPos, Y, floor);
			// Aborts unless the tile holds id 8040, the id the log message treats as the boss
			// door.
			if(PlacementId != 8040)
			{
				Debug.LogError("目标放置物不是BOSS门,PlacementId:" + PlacementId);
				return;
			}

			//获取游戏对象
			GameObject DoorGameObject = null;
			// A live object is looked up only on the current floor; other floors always take the
			// data path below.
			if(floor == Config.FloorIndex)
			{
				DoorGameObject = Config.TiledMap.GetPlacementGameObject(absPos, Y);
			}

			//如果存在游戏对象，通过游戏对象设置
			if(DoorGameObject != null && DoorGameObject.activeSelf)
			{
				// For a loaded door, this switches the tile state, opens the door and starts both
				// boss animations on ExMods[0].
				DoorGameObject.GetComponent<TiledObject>().Tile.SetStateSwtich(absPos, Y, false, 1);
				DoorGameObject.GetComponent<PlacementParticle>().ExMods[0].GetComponent<BossDoor>().OpenDoor();
				DoorGameObject.GetComponent<PlacementParticle>().ExMods[0].GetComponent<BossDoor>().BlackBossAni.Play("BlackBoss10-14Start");
				DoorGameObject.GetComponent<PlacementParticle>().ExMods[0].GetComponent<BossDoor>().WhiteBossAni.Play("WhiteBoss10-14Start");
				Debug.Log("门加载了，重置成功");
			}
			else
			{
				//如果不存在游戏对象，通过传入tile设置
				var tile = Config.TiledMap.GetPlacementTile(absPos, Y, floor);
				// For an unloaded door, the state is set on the tile if one exists, and otherwise
				// the structure data is written as 0 with Default1.
				if(tile != null)
				{
					tile.SetStateSwtich(absPos, Y, false, 1, floor);
				}
				else
				{
					Structure.SetData(absPos, Y, 0, StructureType.Default1, floor);
				}

				Debug.Log("门未加载，仅重置状态");
			}
		}

		/// <summary>
		/// 删除旧门
		/// </summary>
		public void DeleteBlackBossDoor()
		{
			var absPos = Structure.WorldPosToAbsPos(x);
			var Y = Structure.WorldPosToAbsPos(y);
			// The old placement is cleared in both the structure data and the tile map before
			// furniture 8041 is written to both.
			Structure.SetPlacementData(absPos, Y, 0, floor);
			Config.TiledMap.SetPlacement(absPos, Y, Keplerth.Tile.Empty, floor);
			Tile Tile = Tile.Tiles.GetFurniture(8041, 1);

			//放下最终形态门
			Structure.SetFurnitureData(absPos, Y, 8041, 1, floor);
			Config.TiledMap.SetPlacement(absPos, Y, Tile, floor);
		}

		/// <summary>
		/// 删除不需要保存的升华物体
		/// </summary>
		public void DeleteUnSavePlacement()
		{
			//如果是炼成的升华物,删除范围内的不需要保存的升华物体
			if(placementId == 8001)
			{
				// Applies only to placement 8001; it deletes placements with id 7304 around x and
				// y, using range arguments 24 and 28.
				Structure.DeletePlacementInRange(floor, x, y, 24, 28, 7304);
			}
		}

		/// <summary>
		/// 放置指定的放置物
		/// </summary>
		/// <param name="p"></param>
		public void SetDaedPlacement(int p)
		{
			var absPos = Structure.WorldPosToAbsPos(x);
			var absPos2 = Structure.WorldPosToAbsPos(y);
			// Unlike SetPlacement, this passes Int32.MaxValue rather than the stored floor and
			// skips the zero check and the cleanup.
			PlacementSetup.SetThing(absPos, absPos2, p, Int32.MaxValue);
		}
	}
}
