/*
 * Turns loot tables, bag contents, discarded items and saved records into pickup objects on the
 * ground, grouped by floor. Loot methods build a keyed list of DropItemInfo entries. DropSomeItem
 * applies the player's bonus rolls and village lookups, and DropItem scatters each item near its
 * source. DoSetDropItem then either spawns the object locally or, in multiplayer outside the
 * personal space floor, sends it to the server. Spawned objects are parented under one container
 * per floor, and ChangeFloor shows only the current floor's container. Init must run before
 * loading, because it builds the containers and empties both static item stores.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Mirror;
using System;
using System.Collections.Generic;
using DataBase;
using Quavora;
namespace Keplerth
{
	public class DropItems:NetworkBehaviour
	{
		/// <summary>
		/// Loot entry passed from the table readers to DropSomeItem. Builders key these by
		/// items.Count, so keys run 0, 1, 2 and each Add appends.
		/// </summary>
		public struct DropItemInfo
		{
			public int ItemId;
			public int ItemNumber;
		}
		/// <summary>
		/// Singleton handle, assigned in Awake.
		/// </summary>
		public static DropItems This=null;
		/// <summary>
		/// Exclusive upper bound of the chance rolls in GetItemList and DropWroldClue, so table
		/// chances are read as parts of this value.
		/// </summary>
		public int maxRange=1000;
		public const int MoneyID = 9027;
		/// <summary>
		/// 所有地上物品的UID
		/// </summary>
		public static int DropItemIndex=0;
		/// <summary>
		/// Ground-item records for ordinary floors. Only the host or a single-player game saves and
		/// loads them with the map.
		/// </summary>
		public static Dictionary<int, ItemData> ItemDatas = new Dictionary<int, ItemData>();
		/// <summary>
		/// Ground-item records for the personal space floor, saved with the character rather than
		/// the map.
		/// </summary>
		public static Dictionary<int, ItemData> PlayerSpaceItemDatas = new Dictionary<int, ItemData>();
		public static Dictionary<int, ItemData> GetItemDatas(int floorIndex){
			if(PlayerSpace.IsInSpaceFloor(floorIndex)){
				return PlayerSpaceItemDatas;
			}
			return ItemDatas;
		}
		private BagInfo bag;
		/// <summary>
		/// One container per floor index. Every spawned drop is parented to its floor's container,
		/// so toggling the container hides or shows all of that floor's drops.
		/// </summary>
		public Dictionary<int,GameObject> floors = new Dictionary<int,GameObject>();
		public GameObject dropItemPrefabs;
		public List<Sprite> MoneyIcons = new List<Sprite>();

		private void Awake(){
			This=this;
		}
		/// <summary>
		/// Personal space items are always saved. A multiplayer client returns before the shared
		/// map file, so only the host or a single-player game writes it.
		/// </summary>
		public void SaveData(bool isCreateBackUp=false){
			Data.SaveToCharacter(Config.PlayerSpaceDropItemsDataFileName, PlayerSpaceItemDatas, isCreateBackUp);
			if(KNetworkManager.IsMultiple() && !NetworkServer.active){
				return;
			}
			Data.SaveToMap(Config.DropItemsDataFileName,ItemDatas,isCreateBackUp);
		}
		public void LoadData() {
			// Init empties both stores first, so records are replayed into empty stores.
			Init();
			Dictionary<int, ItemData> pdictionary = Data.LoadFromCharacter<Dictionary<int, ItemData>>(PlayerStates.CurrentState().Key, Config.PlayerSpaceDropItemsDataFileName, PlayerStates.CurrentState().IsLoadFromBackup);
			if(pdictionary != null)
			foreach(KeyValuePair<int, ItemData> kv in pdictionary){
				if(kv.Value.dropItemData != null)
					DoSetDropItem(kv.Value, new Vector3(kv.Value.dropItemData.PosX, kv.Value.dropItemData.PosY, 0), DropType.None);
			}

			if(KNetworkManager.IsMultiple() && !NetworkServer.active){
				return;
			}

			var dictionary = Data.LoadFromMap<Dictionary<int, ItemData>>(Config.DropItemsDataFileName,WorldStates.CurrentState().IsLoadFromBackup);
			if(dictionary == null)return;
			foreach(KeyValuePair<int, ItemData> kv in dictionary){
				var item = kv.Value;
				if(item.dropItemData != null){
					DoSetDropItem(item, new Vector3(item.dropItemData.PosX, item.dropItemData.PosY, 0), DropType.None);
				}
			}
		}

		/// <summary>
		/// An item with dropItemData keeps its stored floor; otherwise the current floor is used.
		/// In multiplayer, drops off the personal space floor are serialized and sent to the server
		/// with position, floor and TimeSecs filled in: int.MinValue for death drops and 0 for all
		/// others. Every other drop is built here and starts its drop animation.
		/// </summary>
		public void DoSetDropItem(ItemData item, Vector3 pos, DropType dt = DropType.None){
			int floorIndex = Config.FloorIndex;
			if(item.dropItemData != null){
				floorIndex = item.dropItemData.FloorIndex;
			}
			if(KNetworkManager.IsMultiple() && !PlayerSpace.IsInSpaceFloor(floorIndex)){
				if(item.dropItemData == null){
					item.dropItemData = new DropItemData();
					item.dropItemData.PosX = pos.x;
					item.dropItemData.PosY = pos.y;
					item.dropItemData.FloorIndex = Config.FloorIndex;
					if(dt == DropType.PlayerDeadDrop){
						item.dropItemData.TimeSecs = int.MinValue;
					}
					else{
						item.dropItemData.TimeSecs = 0;
					}
				}
				var msg = Messages.Serialize(item);
				Config.Messages.CmdSetDropItem(msg, pos);
			}
			else{
				SetLocalDropItem(item, pos, dt).GetComponent<DropItem>().StartDropAni();
			}
		}

		/// <summary>
		/// Builds and places the object without animation or network routing.
		/// </summary>
		public GameObject SetLocalDropItem(ItemData item, Vector3 pos, DropType dt = DropType.None){
			var drop = SetDropItem(item);
			drop.transform.position = pos;
			drop.GetComponent<DropItem>().SetItemData(item, dt);
			return drop;
		}
		private void Start()
		{
			Init();
		}
		/// <summary>
		/// Destroying a container also destroys the drops parented to it. The emptied dictionary
		/// makes the next Init rebuild the containers.
		/// </summary>
		public void Reset(){
			foreach(var kv in floors){
				GameObject.Destroy(kv.Value);
			}
			floors.Clear();
		}
		private void Init(){
			if(floors.Count == 0){
				// Containers are built only when none exist: one each for floors -2 up to
				// MaxFloors - 1, plus one for each dungeon floor id.
				for(int i = -2; i < TiledMapCreate.MaxFloors; i ++){
					AddNewDropItems(i);
				}
				foreach(int fid in DungeonManager.dungeonFloorIds){
					AddNewDropItems(fid);
				}
			}
			DropItemIndex = 0;
			PlayerSpaceItemDatas.Clear();
			ItemDatas.Clear();
			bag= Config.BagInfoScript;
			// Start and LoadData both call Init, so the handler is removed before it is added to
			// keep ChangeFloor from being registered twice.
			TiledMapCreate.AfterFloorChange -= this.ChangeFloor;
			TiledMapCreate.RegisterFloorChange(this.ChangeFloor,false);
		}
		/// <summary>
		/// New containers start inactive. Dictionary.Add throws if the index already has a
		/// container.
		/// </summary>
		void AddNewDropItems(int i){
			GameObject go = new GameObject();
			go.name = "DropItems" + i;
			go.transform.SetParent(this.transform);
			go.transform.localScale = Vector3.one;
			go.SetActive(false);
			floors.Add(i, go);
		}

		public void PlayerDeadDrop()
		{
			// Bag 0 is emptied before the bag and quick-bar UIs refresh. Money is then dropped,
			// and the selected quick-bar slot is re-applied after its contents changed.
			DropBag(0);
			Config.BagInfoScript.UpdateItems(0);
			QuickItemBar.This.UpdateItems();
			DropPlayerMoney();
			GameObject.Find("GlobalUI/Bag/ItemBar").GetComponent<QuickItemBar>().OnLeftClickQuickBarItem
				(Config.BagInfoScript.QuickItemIndex);
		}
		void DropPlayerMoney()
		{
			Dictionary<int, DropItemInfo> items = new Dictionary<int, DropItemInfo>();
			//金币掉落
			int DropCount = (int)(PlayerStates.CurrentState().Money * 0.15f);
			// Example: with 1000 money, the dropped piles total at most 150 and the balance
			// becomes 700.
			PlayerStates.CurrentState().Money = (int)(PlayerStates.CurrentState().Money * 0.7f);
			GetMoneyItems(DropCount,items,true);
			DropSomeItem(items, Config.PlayerObj.transform.position, false, DropType.PlayerDeadDrop);
		}
		public void DropMoney(int dropCount,Vector3 pos) {
			Dictionary<int, DropItemInfo> items = new Dictionary<int, DropItemInfo>();
			GetMoneyItems(dropCount,items);
			DropSomeItem(items,pos);
		}

		void DropBag(int bagId){
			Dictionary<int, ItemData> bagData = BaseBag.GetBagItems (bagId);
			foreach (KeyValuePair<int, ItemData> k in bagData) {
				if (k.Value != null) {
					DropItem(k.Value, Config.PlayerObj.transform.position, DropType.PlayerDeadDrop);
				}
			}
			// Clearing after the loop leaves the items only on the ground. Null slots are skipped.
			bagData.Clear ();
		}

		public void ChangeFloor(){
			if(!floors.ContainsKey(Config.FloorIndex)){
				AddNewDropItems(Config.FloorIndex);
			}
			if(!floors.ContainsKey(Config.GetTiledMapCreate().LastFloorIndex)){
				AddNewDropItems(Config.GetTiledMapCreate().LastFloorIndex);
			}
			// Hiding happens before showing, so when the last and current indices are equal the
			// container ends up visible.
			floors[Config.GetTiledMapCreate().LastFloorIndex].SetActive(false);
			floors[Config.FloorIndex].SetActive(true);
		}

		public void DropBagItem()
		{
			DiscardItem(BaseBag.PickItem);
			BaseBag.DeletePickItem();
		}

		public void MissionRewardItem(int missionListId,Vector3 pos)
		{
			int[] pids = DataBase.ConfigMissionList.getRewardItemIds(missionListId);
			// One id is picked uniformly, and a 0 entry yields nothing.
			int pid = pids[UnityEngine.Random.Range(0, pids.Length)];
			if(pid != 0)
			{
				var item = new ItemData(pid, 1, true, 0);
				DropItem(item, pos);
			}
		}

		public void CreatureDeadDrop(int creatureId, Vector3 pos, bool isNeedSaveCreature)
		{
			ConfigCreature SingleData = ConfigCreature.get (creatureId);
			var items = GetItemList (SingleData.DropItem, SingleData.DropChance, SingleData.DropNumber);

			// The roll runs 0 to 999 against DropMoneyChance. The amount is DropMoney ±10% rounded
			// up, so DropMoney 50 gives 45 to 55.
			if (UnityEngine.Random.Range (0, 1000) < SingleData.DropMoneyChance) {
				int DropCount = Mathf.CeilToInt(UnityEngine.Random.Range(SingleData.DropMoney* 0.9f,SingleData.DropMoney*1.1f));
				GetMoneyItems(DropCount,items);
			}
				
			DropWroldClue (SingleData, items);

			// A special drop exists only when the first entry is nonzero. One index is picked
			// uniformly and added if its id is positive.
			if(SingleData.SDropItem[0] != 0)
			{
				int SpecialIndex = UnityEngine.Random.Range (0, SingleData.SDropItem.Length);
				if(SingleData.SDropItem[SpecialIndex] > 0)
				{
					DropItems.DropItemInfo SpecialItem = new DropItemInfo ();
					SpecialItem.ItemId 		= SingleData.SDropItem 	[SpecialIndex];
					SpecialItem.ItemNumber 	= SingleData.SDropNumber[SpecialIndex];
					items.Add (items.Count, SpecialItem);
				}
			}
			//道具掉落
			DropSomeItem(items, pos,isNeedSaveCreature);
		}

		/// <summary>
		/// Adds at most one clue the player lacks. Each step draws an index below i and swaps an
		/// already recorded clue at that index into slot i. The first unrecorded clue drawn is
		/// added with count 1 and ends the search.
		/// </summary>
		public void DropWroldClue(ConfigCreature creatureData, Dictionary<int, DropItemInfo> items) 
		{
			int clueChance = creatureData.DropClueChance;
			//线索掉落
			if (clueChance > 0 && UnityEngine.Random.Range (0, maxRange) < clueChance) {
				List<int> clues = new List<int>(creatureData.DropClue);
				for (int i = clues.Count - 1; i >= 0; i --) {
					int idx = UnityEngine.Random.Range(0, i);
					if (Achievement.WorldClueDatas.ContainsKey(clues[idx])) {
						int temp = clues[i];
						clues[i] = clues[idx];
						clues[idx] = temp;
					} else {
						var ClueItem = new DropItemInfo ();
						ClueItem.ItemId = clues[idx];
						ClueItem.ItemNumber = 1;
						items.Add (items.Count, ClueItem);
						return;
					}
				}
			}
		}

		public void CreatureCatched(Character target)
		{
			// Animals and humanoids or monsters map to different cage ids, and other types keep 0.
			// The cage stores the body, the hair from a second part if there is one, the weapon
			// and the armour. The creature is removed locally after its cage drops.
			CharacterType ct = target.type;
			var Itemid =0;
			if (ct == CharacterType.Animal) {
				Itemid = 6302;
			} else if (ct == CharacterType.Humanoid || ct == CharacterType.Monster) {
				Itemid = 6303;
			}
			CageData data = new CageData();
			data.CreatureId = target.CreatureId;
			data.BodyId = target.CharacterModel.parts[0].Id;
			if (target.CharacterModel.parts.Length > 1) {
				data.HairId = target.CharacterModel.parts[1].Id;
			}
			data.WeaponId = target.WeaponId;
			data.ArmourId = target.ArmourId;
			ItemData item = new ItemData(Itemid, data);
			DropItem(item, target.transform.position, DropType.None);
			Config.MonsterSpawn.Actives.DeleteByLocal(target);
		}

		public void PetDead(int id,Vector3 pos)
		{
			Dictionary<int,ItemData> BagData = BaseBag.GetBagItems(id);
			foreach (KeyValuePair<int, ItemData> k in BagData) {
				DropItem(k.Value,pos);
			}
			BagData.Clear ();
		}

		/// <summary>
		/// 放置物品掉落，箱子此时必须为空的,放置物品被破坏构造物品被按x都会触发
		/// </summary>
		public void PlacementDead(Tile tile, Vector3 pos)
		{
			// Type 55 placements may add one extra entry, chosen uniformly from DropItem without
			// its chance roll.
			ConfigPlacement placeData = ConfigPlacement.get (tile.PlacementId);
			var items = GetItemList (placeData.DropItem, placeData.DropChance, placeData.DropNumber);
			if (placeData.Type == 55 && UnityEngine.Random.Range(0f, 1f) < Config.PlayerCharacter.MoreItemDropInBox) {
				int idx = UnityEngine.Random.Range (0, placeData.DropItem.Length);
				var item = new DropItemInfo ();
				item.ItemId = placeData.DropItem[idx];
				item.ItemNumber = placeData.DropNumber[idx];
				items.Add (items.Count, item);
			}
			AddClueDrop (tile.PlacementId, items);
			// DropMoney ±20% rounded up, so 10 gives 8 to 12. A result of 0 adds a zero pile that
			// DropSomeItem skips.
			int DropCount = Mathf.CeilToInt(UnityEngine.Random.Range(placeData.DropMoney * 0.8f,placeData.DropMoney * 1.2f));
			GetMoneyItems (DropCount,items);
			//需要采集的道具掉落的道具掉落
			DropSomeItem(items, pos);

			//箱子物品掉落
			if (tile.ChestId > 0) {
				// In multiplayer off the personal space floor, the server drops the chest
				// contents. Otherwise they drop here and the chest bag is emptied.
				if (KNetworkManager.IsMultiple() && PlayerSpace.SpaceFloorIndex() != Config.FloorIndex) {
					Config.Messages.CmdDropChestItems(tile.TiledObject.X, tile.TiledObject.Y, Config.FloorIndex, pos);
				} else {
					Dictionary<int, ItemData> BagData = BaseBag.GetBagItems (tile.ChestId);
					foreach (KeyValuePair<int, ItemData> k in BagData) {
						DropItem (k.Value, pos);
					}
					BagData.Clear ();
				}
			}//拾取传送门后掉落
			else if(tile.Type == TileType.ActivePortal && tile.Default1 != 0)
			{
				Config.PortalManager.RemovePortal(Config.FloorIndex, tile.TiledObject.X, tile.TiledObject.Y,false);
			}//箱子的创造物品掉落
			else if (tile.ChestId == 0 && tile.Type == TileType.Chest && tile.Default1 != 0)
			{
				// Flat triples of id, count and chance out of 1000. Example: (A, 2, 300) drops two
				// of A when the roll is below 300, a 30% chance.
				int[] itemList = DataBase.ConfigChestItemList.getItemList(DataBase.ConfigStructure.getChestItemListId(tile.Default1));
				if (itemList.Length >= 3)
				{
					int DropCount1 = 0;
					for (int i = 0; i < itemList.Length; i += 3)
					{
						//掉太多道具了，就不用继续掉落了
						if (DropCount1 >= 40){
							Debug.Log("掉足40件东西了，不继续掉落了");
							break;
						}

						int id = itemList[i];
						int number = itemList[i + 1];
						int chance = itemList[i + 2];
						if (UnityEngine.Random.Range(0, 1000) < chance)
						{
							var item = new ItemData(id, number, true, 0);
							DropItem(item, pos);
							DropCount1++;
						}
					}
				}
			}

			// A zero at the chosen index ends the method. Mine tiles carrying the 4 flag in
			// IsPlayerChange get nothing. Other mines must pass a per-id chance, 0.06 by default.
			if(placeData.SDropItem[0] != 0)
			{
				int SpecialIndex = UnityEngine.Random.Range(0,placeData.SDropItem.Length);
				if(placeData.SDropItem[SpecialIndex] == 0) return;

				if(TilePlacement.IsMine(tile.PlacementId)){
					int X = tile.TiledObject.X;
					int Y = tile.TiledObject.Y;
					StructureArea strData = Structure.GetCurData(ref X, ref Y);
					if ((strData.TileData(X, Y).IsPlayerChange & 4) != 0) {
						return;
					}
					float chance = 0.06f;
					switch(tile.PlacementId){
						case 1005:
							chance = 0.06f;
							break;
						case 1006:
							chance = 0.07f;
							break;
						case 1007:
							chance = 0.10f;
							break;
						case 1008:
							chance = 0.20f;
							break;
						case 1012:
							chance = 0.05f;
							break;
						case 1014:
							chance = 0.05f;
							break;
					}
					if(UnityEngine.Random.Range(0f, 1f) > chance)return;
				}

				DropItemInfo SpecialItem = new DropItemInfo ();
				SpecialItem.ItemId 		= placeData.SDropItem [SpecialIndex];
				SpecialItem.ItemNumber 	= placeData.SDropNumber[SpecialIndex];
				// Earlier entries were already dropped, so only the special entry is dropped now,
				// keyed by its index.
				items.Clear ();
				items.Add (SpecialIndex, SpecialItem);
				DropSomeItem (items, pos);
			}


		}

		public void PlacementGathing(TilePlacement placement)
		{
			var pos = placement.transform.position;
			int id = placement.TiledObject.Tile.PlacementId;
			var placeData = ConfigPlacement.get (id);
			// Uses the Gather tables, records the gather achievement, then replaces or clears the
			// placement.
			var items = GetItemList (placeData.GatherItem, placeData.GatherChance, placeData.GatherNumber);
			AddClueDrop (id, items);
			DropSomeItem(items, pos);
			Achievement.SetAchievement(id, AchievementType.GatherItem, 1);
			ChangePlacement (placement);
		}

		/// <summary>
		/// Counts gathering placements that have any covered cell within one tile, on both axes, of
		/// the target's origin. The target counts too if listed. The inner break counts each
		/// placement once, and counting stops at 8. Example: a 2×1 placement at (5,5) covers (6,5),
		/// which is one step from a target at (7,6).
		/// </summary>
		public static int GetBatPlacementGathingNum(TilePlacement placement){
			int num = 0;
			if (TilePlacement.Tiles.ContainsKey(TileType.Gathering)) {
				foreach (var item in TilePlacement.Tiles[TileType.Gathering]) {
					TilePlacement other = item.GetComponent<TilePlacement> ();
					if (other != null) {
						int placementX = other.TiledObject.X;
						int placementY = other.TiledObject.Y;
						int width = other.TiledObject.Tile.Width;
						int height = other.TiledObject.Tile.Height;
						int total = width * height;
						for (int i = 0; i < total; i++) {
							if (Mathf.Abs ((placementX + i % width) - placement.TiledObject.X) <= 1 && Mathf.Abs ((placementY + i / width) - placement.TiledObject.Y) <= 1) {
								num++;
								if (num < 8) break;
								else return num;
							}
						}
					}
				}
			}
			return num;
		}

		/// <summary>
		/// Gathers in the same neighbourhood, stopping after num placements.
		/// </summary>
		public void BatPlacementGathing(TilePlacement placement, int num = 8){
			if (TilePlacement.Tiles.ContainsKey(TileType.Gathering)) {
				var items = TilePlacement.Tiles[TileType.Gathering].ToArray();
				foreach(var item in items){
					TilePlacement other = item.GetComponent<TilePlacement>();
					if(other != null){
						int placementX = other.TiledObject.X;
						int placementY = other.TiledObject.Y;
						int width = other.TiledObject.Tile.Width;
						int height = other.TiledObject.Tile.Height;
						int total = width * height;
						for (int i = 0; i < total; i++) {
							if (Mathf.Abs ((placementX + i % width) - placement.TiledObject.X) <= 1 && Mathf.Abs ((placementY + i / width) - placement.TiledObject.Y) <= 1) {
								PlacementGathing (other);
								num--;
								if(num > 0) break;
								else return;
							}
						}
					}
				}
			}
		}

		private static void AddClueDrop(int placementId, Dictionary<int, DropItemInfo> items)
		{
			var placeData = ConfigPlacement.get (placementId);
			int type = ConfigPlacement.getType(placementId);
			// Only type 102 gives clues, and only the first listed clue the player lacks is added.
			if (type == 102) {
				for (int i = 0; i < placeData.ClueDrop.Length; i++) {
					if (!Achievement.WorldClueDatas.ContainsKey (placeData.ClueDrop[i])) {
						var item = new DropItemInfo ();
						item.ItemId = placeData.ClueDrop[i];
						item.ItemNumber = 1;
						items.Add (items.Count, item);
						return;
					}
				}
			}
		}

		public static void ChangePlacement(TilePlacement placement)
		{
			// A GrowId of 0 empties the tile in the structure data, the map and the placement. Any
			// other id transforms the placement. Either way the hover type is refreshed from the
			// last hovered placement, or set to Unknow if there is none.
			int[] ids = ConfigPlacement.get(placement.TiledObject.Tile.PlacementId).GrowId;
			int id = ids[UnityEngine.Random.Range(0, ids.Length)];

			if(id == 0)
			{
				Structure.SetPlacementData(placement.TiledObject.X, placement.TiledObject.Y, 0);
				Config.TiledMap.SetPlacement(placement.TiledObject.X, placement.TiledObject.Y, Tile.Empty);
				placement.TiledObject.Tile = Tile.Empty;
				if(MouseManager.LastMouseInPlacement != null)
					MouseManager.tagItemType = MouseManager.LastMouseInPlacement.TiledObject.Tile.Type;
				else MouseManager.tagItemType = TileType.Unknow;
			}
			else
			{
				TilePlacement.ChangePlacement(placement,id);
				if ((bool)MouseManager.LastMouseInPlacement) MouseManager.tagItemType = MouseManager.LastMouseInPlacement.TiledObject.Tile.Type;
				else MouseManager.tagItemType = TileType.Unknow;
			}
		}

		public void GetMoneyItems(int DropCount,Dictionary<int, DropItemInfo> items,bool isMultipleDrop = false) {
			// Splits the amount into at most ten piles, each from 10% up to, but not including,
			// 30% of the total. The last pile is clipped to the remainder, and anything left after
			// ten piles is not added. Example: 150 gives piles of 15 to 44. Totals below 7 add
			// nothing, and small low bounds can add zero piles.
			if(isMultipleDrop){
				int low = Mathf.FloorToInt(DropCount*0.1f);		//单次掉落变随机数下限
				int up = Mathf.FloorToInt(DropCount*0.3f);		//单次掉落变随机数上限
				int temp = 0;					//单次掉落数量
				int everDopCount = DropCount;	//为掉落的金币总和	
				int loopCount = 0;				//设定掉落上限
				while(everDopCount > 0 && loopCount < 10) {
					if(up <= 1) break;
					loopCount++;
					temp = UnityEngine.Random.Range(low,up);
					if(everDopCount - temp < 0) {
						temp = everDopCount;
					}
					var MoneyItem = new DropItemInfo();
					MoneyItem.ItemId 		= MoneyID;
					MoneyItem.ItemNumber 	= temp;
					items.Add(items.Count , MoneyItem);
					everDopCount -= temp;
				}
			}else{
				var MoneyItem = new DropItemInfo();
				MoneyItem.ItemId 		= MoneyID;
				MoneyItem.ItemNumber 	= DropCount;
				items.Add(items.Count , MoneyItem);
			}
		}

		public Dictionary<int, DropItemInfo> GetItemList (int[] DropItem,int[] DropChance,int[] DropNumber)
		{
			Dictionary<int, DropItemInfo> items = new Dictionary<int, DropItemInfo>();
			// Each entry rolls 1 to maxRange - 1 and drops when the roll is below its chance, so
			// chance 500 passes on 499 of 999 rolls. The chance and number arrays must be at least
			// as long as DropItem.
			for(int i = 0 ; i < DropItem.Length ; i++)
			{
				if(UnityEngine.Random.Range(1,maxRange) < DropChance[i] )//如果随机数小于掉落概率则掉落
				{
					var item = new DropItemInfo ();
					item.ItemId 		= DropItem[i];
					item.ItemNumber 	= DropNumber[i];
					items.Add (items.Count, item);
				}
			}
			return items;
		}

		public void DropSomeItem(Dictionary<int, DropItemInfo> items, Vector3 pos,bool isNeedSaveCreature = false, DropType dt = DropType.None)
		{
			foreach(KeyValuePair<int, DropItemInfo> k in items)
			{
				// Entries with count 0 or id 0 are skipped. BetterEquipByKill chooses 2 instead of
				// 0 as the last ItemData argument, and MoreMeatByKill may add one to subType 1
				// items.
				if (k.Value.ItemNumber > 0 && k.Value.ItemId != 0) {
					ItemData item;
					if (UnityEngine.Random.Range (0f, 1f) < Config.PlayerCharacter.BetterEquipByKill) {
						item = new ItemData (k.Value.ItemId, k.Value.ItemNumber, true, 2);
					} else {
						item = new ItemData (k.Value.ItemId, k.Value.ItemNumber, true, 0);
					}
					if (item.subType == 1) {
						if (UnityEngine.Random.Range (0f, 1f) < Config.PlayerCharacter.MoreMeatByKill) {
							item.count++;
						}
					}
					int village = 0;
					switch (k.Value.ItemId) {
						case 9502:
							village = 5000;
							break;
						case 9503:
							village = 4100;
							break;
						case 9504:
							village = 5200;
							break;
						case 9505:
							village = 5101;
							break;
						case 9506:
							village = 5300;
							break;
						case 9507:
							village = 5500;
							break;
						case 9508:
							village = 5700;
							break;
					}
					// Ids mapped to a village key need village data. With isNeedSaveCreature only
					// 9504 passes. A multiplayer client asks the server and drops nothing itself;
					// otherwise the drop is skipped if the village is missing.
					if(village != 0){
						if(isNeedSaveCreature && k.Value.ItemId != 9504){
							continue;
						}
						if(KNetworkManager.IsMultiple() && !NetworkServer.active){
							Config.Messages.CmdGetVilliageDataItem(Messages.Serialize<ItemData>(item), village, pos);
							continue;
						}else{
							item.VilliageData = WorldStates.CurrentState().GetVilliage(village);
							if(item.VilliageData == null){
								continue;
							}
						}
					}
					DropItem (item, pos, dt);
				}
			}
		}

		public void DropCreatureCage(Dictionary<int, DropItemInfo> items, Vector3 pos,Character target)
		{
			// Plain drops, without DropSomeItem's bonus rolls or village lookups.
			foreach(KeyValuePair<int, DropItemInfo> k in items) 
			{
				if(k.Value.ItemNumber > 0 && k.Value.ItemId != 0)
				{
					var item = new ItemData(k.Value.ItemId,  k.Value.ItemNumber, true, 0);
					DropItem (item, pos);
				}

			}
		}

		public void DiscardItem(ItemData item) 
		{
			var discardPos = RandomDiscardPos();
			// Clearing dropItemData makes DoSetDropItem place the item on the current floor at the
			// new position.
			item.dropItemData = null;
			DoSetDropItem(item, discardPos,  DropType.None);
		}

		static Vector3 RandomDiscardPos()
		{
			// Offsets 0.5 to 1.3 units from the camera centre on each axis, toward the mouse's
			// side. A mouse up and to the left of centre gives negative x and positive y.
			float x = Camera.main.ScreenToWorldPoint (Input.mousePosition).x;
			if (x - Camera.main.transform.position.x > 0) {
				x = UnityEngine.Random.Range (0.5f, 1.3f);
			} else {
				x = -UnityEngine.Random.Range (0.5f, 1.3f);
			}
			float y = Camera.main.ScreenToWorldPoint (Input.mousePosition).y;
			if (y - Camera.main.transform.position.y > 0) {
				y = UnityEngine.Random.Range (0.5f, 1.3f);
			} else {
				y = -UnityEngine.Random.Range (0.5f, 1.3f);
			}
			return new Vector3 (x + Camera.main.transform.position.x,
				y + Camera.main.transform.position.y, 0);
		}

		//掉落道具,道具生成在角色和目标位置的连线，离角色近那边
		public void DropItem(ItemData item, Vector3 pos, DropType dt = DropType.None)
		{
			// p points from pos toward the player, and stays zero when they coincide. Example:
			// player (0,0) and pos (3,0) give p = (-1,0), so x lands between 2.5 and 2.9.
			Vector2 p = Vector2.zero;
			if (Config.PlayerObj.transform.position != pos) {
				p = ((Vector2)(Config.PlayerObj.transform.position - pos)).normalized;
			}
			//掉落的道具位置
			var dropPosition = new Vector3 (
				UnityEngine.Random.Range (-0.2f, 0.2f) + (p.x * 0.3f) + pos.x,
				UnityEngine.Random.Range (-0.2f, 0.2f) + (p.y * 0.3f) + pos.y
				, 0);
			item.dropItemData = null;
			DoSetDropItem(item, dropPosition, dt);
		}

		GameObject SetDropItem(ItemData item)
		{
			// Money sprites by count: below 10 uses 0–2, below 100 uses 3–5, otherwise 6–8.
			// MoneyIcons therefore needs nine entries.
			if (item.id == MoneyID) {
				int index = 0;
				if (item.count < 10) {
					index = UnityEngine.Random.Range (0, 3);
				} else if (item.count < 100) {
					index = UnityEngine.Random.Range (3, 6);
				} else {
					index = UnityEngine.Random.Range (6, 9);
				}
				item.icon = MoneyIcons[index];
			}
			int floorIdx = 0;
			if(item.dropItemData != null) {
				if(PlayerSpace.IsInSpaceFloor(item.dropItemData.FloorIndex)) {
					// Personal space floors share the container at SpaceFloorIndex.
					item.dropItemData.FloorIndex = PlayerSpace.SpaceFloorIndex();
				}
				floorIdx = item.dropItemData.FloorIndex;
			} else {
				floorIdx = Config.FloorIndex;
			}
			if (!floors.ContainsKey(floorIdx)){
				AddNewDropItems(floorIdx);
			}
			if(!floors.ContainsKey(Config.FloorIndex)){
				AddNewDropItems(Config.FloorIndex);
			}
			// The current floor's container is activated even when the drop goes to another floor.
			floors[Config.FloorIndex].SetActive(true);
			GameObject drop = (GameObject)Instantiate(dropItemPrefabs);
			DropItem dropItem = drop.GetComponent<DropItem>();

			dropItem.itemInfo = item;
			drop.GetComponentInChildren<SpriteRenderer>().sprite = item.Icon();
			// The count label shows only for stacks above one.
			if(item.count > 1)
			{
				dropItem.NumberText.SetActive(true);
				dropItem.NumberText.GetComponent<UnityEngine.UI.Text>().text = item.count.ToString();
			}else
			{
				dropItem.NumberText.SetActive(false);
			}

			drop.transform.SetParent(floors[floorIdx].transform);
			drop.transform.localScale = Vector3.one;
			drop.SetActive(true);
			return drop;
		}
		//---mirror func
		void MirrorProcessed () { }
	}
}
