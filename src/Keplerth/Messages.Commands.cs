/*
 * Server-side bodies of Mirror commands on the Messages network behaviour. Static invokers unpack
 * a command's arguments from a NetworkReader and call the matching CallCmd method. That method
 * changes world state and answers in one of three ways: the sender with Target calls, the other
 * players with per-connection Target calls, or every client with Rpc calls. Boss-room handlers
 * share BossVDic and AllEnergyBallInfo, both keyed by a Vector3Int; a room is created by
 * CallCmdInitOneBossDoor, goes from RoomState 0 to 1 on activation and to 3 at fight end, and is
 * dropped by CallCmdTryDeleteFight. Chest handlers lock a tile by storing connectionId +
 * int.MinValue in UsingChestConnId and unlock it with int.MaxValue, while creature, drop item,
 * horse and pet handlers spawn, destroy or rebind NetworkIdentity objects and move client
 * authority.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Mirror;
using UnityEngine;
using UnityEngine.UI;
using ProtoBuf;
using System.Text;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;
using ProtoBuf.Meta;
using UnityEngine.Events;
using Quavora;

namespace Keplerth
{
	public partial class Messages : NetworkBehaviour
	{


		/// <summary>
		/// Each InvokeCmd method is a static entry point that receives the target behaviour and a
		/// reader holding the packed arguments. Arguments must be read in the same order and with
		/// the same types they were written in on the sending side, or every value after the first
		/// mismatch is misread. Here three packed ints and a bool are forwarded in order.
		/// </summary>
		protected static void InvokeCmdCmdClickHarvester(NetworkBehaviour obj, NetworkReader reader)
		{
			// Commands run only on the server; without an active server the call is logged as an
			// error and nothing runs.
			if (!NetworkServer.active)
			{
				Debug.LogError("Command CmdClickHarvester called on client.");
			}
			else
			{
				((Messages)obj).CallCmdClickHarvester(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadBoolean());
			}
		}
		/// <summary>
		/// This command has no arguments, so nothing is read from the reader.
		/// </summary>
		protected static void InvokeCmdCmdRequestPoralList(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError("Command CmdRequestPoralList called on client.");
			}
			else
			{
				((Messages)obj).CallCmdRequestPoralList();
			}
		}
		/// <summary>
		/// The portal payload arrives as a length-prefixed byte array and is passed on unparsed.
		/// </summary>
		protected static void InvokeCmdCmdAddPortal(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError("Command CmdAddPortal called on client.");
			}
			else
			{
				((Messages)obj).CallCmdAddPortal(reader.ReadBytesAndSize());
			}
		}
		protected static void InvokeCmdCmdRemovePortal(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError("Command CmdRemovePortal called on client.");
			}
			else
			{
				((Messages)obj).CallCmdRemovePortal(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32());
			}
		}
		/// <summary>
		/// Wire order here is three packed ints, two floats, then one packed int.
		/// </summary>
		protected static void InvokeCmdCmdTentCheckCreature(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError("Command CmdTentCheckCreature called on client.");
			}
			else
			{
				((Messages)obj).CallCmdTentCheckCreature(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadPackedInt32());
			}
		}
		protected static void InvokeCmdCmdSimpleLiftQuery(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError("Command CmdSimpleLiftQuery called on client.");
			}
			else
			{
				((Messages)obj).CallCmdSimpleLiftQuery(reader.ReadPackedInt32(), reader.ReadPackedInt32());
			}
		}
		protected static void InvokeCmdCmdBlackManDoorStartFight(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError("Command CmdBlackManDoorStartFight called on client.");
			}
			else
			{
				((Messages)obj).CallCmdBlackManDoorStartFight(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32());
			}
		}
		/// <summary>
		/// Two floats come before the packed int here, unlike the invokers that start with ints.
		/// </summary>
		protected static void InvokeCmdCmdActiveBlackManBoss(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError("Command CmdActiveBlackManBoss called on client.");
			}
			else
			{
				((Messages)obj).CallCmdActiveBlackManBoss(reader.ReadSingle(), reader.ReadSingle(), reader.ReadPackedInt32());
			}
		}
		/// <summary>
		/// Reads a packed int, a packed long and a byte array, in that order.
		/// </summary>
		protected static void InvokeCmdCmdSendTestMsg(NetworkBehaviour obj, NetworkReader reader)
		{
			if (!NetworkServer.active)
			{
				Debug.LogError("Command CmdSendTestMsg called on client.");
			}
			else
			{
				((Messages)obj).CallCmdSendTestMsg(reader.ReadPackedInt32(), reader.ReadPackedInt64(), reader.ReadBytesAndSize());
			}
		}
		/// <summary>
		/// Runs the chat command's user code with no arguments.
		/// </summary>
		public void CallCmdSendChatMsg1()
		{
			UserCode_CmdSendChatMsg1();
		}
		
		
		/**
		 * 客户端初始化FloorBoss房间
		 */
		public void CallCmdInitOneBossDoor(Vector3Int key){
			/**
			 * 服务端端存储目前存在的BOSS小白房
			 */
			if(BossVDic.ContainsKey(key)&& BossVDic[key].IsCreate){
				// A room that already exists and is flagged IsCreate is not rebuilt; its stored
				// state is sent only to the requesting connection.
				Debug.Log("服务端：小白门已存在，下发当前数据");
				TargetGetBossVState(this.connectionToClient,key,BossVDic[key]);
				return;
			}
			Debug.Log("服务端：不存在这个小白门，初始化");
			
			
			// A new room starts in RoomState 0 with three column slots whose netIds and energies
			// default to 0, all three columns marked alive with 1, and an empty ball list;
			// CallCmdServerRegisterColumn later fills the netId slots by index 0 to 2.
			BossVState state=new BossVState{
				IsCreate=true,
				RoomState=0,
				ColumnObjNetIdList=new uint[3],
				ColumnEnergyList=new int[3],
				ColumnIsAlive=new int[]{1,1,1},
				BallObjNetIdList=new uint[]{}
				
				
			};
			BossVDic.Add(key,state);

			// Only the requesting client is told to create the columns, using the key's x and y;
			// the floor z is not sent.
			TargetCreateColumn(this.connectionToClient,key.x,key.y);

		}


		/**
		 * 服务端面版：注册1个Column柱子
		 */
		public void CallCmdServerRegisterColumn(Vector3Int key,uint netId,int index){
			/**
			 * 服务端端存储目前存在的BOSS小白房
			 */
			if(BossVDic.ContainsKey(key)){
				
				
				// The index must fit both the netId array and the energy array; with the
				// three-slot arrays from room creation the valid indices are 0, 1 and 2, and any
				// other value is logged and ignored.
				BossVState state=BossVDic[key];
				if(state.ColumnObjNetIdList==null || state.ColumnEnergyList==null ||
					index<0 || index>=state.ColumnObjNetIdList.Length || index>=state.ColumnEnergyList.Length){
					Debug.LogError("服务端：柱子索引越界 index："+index);
					return;
				}
				state.ColumnObjNetIdList[index]=netId;
				// Registering a column resets its energy to 0.
				state.ColumnEnergyList[index]=0;

				// Writes the state back into the dictionary, which keeps the change stored even if
				// BossVState is a value type.
				BossVDic[key]=state;
			}else{
				Debug.LogError("服务端找不到key对应的副本字典");
			}
		}



		/**
		 * 服务端设置柱子能量
		 */
		public void CallCmdServerSetColumnEnergy(Vector3Int key,int index,int energy){
			/**
			 * 服务端端存储目前存在的BOSS小白房
			 */
			if(BossVDic.ContainsKey(key)){
				
				
				BossVState state=BossVDic[key];
				// Same bounds rule as column registration, checked against the energy array only.
				if(state.ColumnEnergyList==null || index<0 || index>=state.ColumnEnergyList.Length){
					Debug.LogError("服务端：柱子索引越界 index："+index);
					return;
				}
				state.ColumnEnergyList[index]=energy;
				BossVDic[key]=state;

				// The new energy is pushed to each connection that OtherPlayers returns for the
				// sender's connection.
				foreach (NetworkConnection conn in KNetworkManager.OtherPlayers(this.connectionToClient))
                {
                   TargetUpdateColumnEnergy(conn,key,index,energy); 
                }
				
				
			}else{
				Debug.LogError("服务端找不到key对应的副本字典");
			}
		}

		/**
		 * 激活BOSS门战斗
		 */
		public void CallCmdActiveBossVBattle(Vector3Int key,long startFightTicks){

			Debug.Log("服务端：尝试激活BOSS门");

			/**
			 * 服务端端存储目前存在的BOSS小白房
			 */
			if(BossVDic.ContainsKey(key)){
				
				// Only a room in state 0 can be activated; a second request sees state 1, or 3
				// after the fight, and is refused, so the check and the state change happen
				// together on the server.
				if(BossVDic[key].RoomState==0){
					BossVState state=BossVDic[key];
					state.RoomState=1;
					// The client-supplied world tick becomes the fight's start time and is
					// broadcast with the full state through RpcActiveBossV.
					state.StartWorldTicks=startFightTicks;
				BossVDic[key]=state;

				Debug.Log("服务端：更改中控状态RoomState："+BossVDic[key].RoomState);
				Debug.Log("服务端：更改中控状态StartWorldTicks："+BossVDic[key].StartWorldTicks);


				this.RpcActiveBossV(key,state);

				}else{
					Debug.Log("服务端：目标BOSS门已经激活或者战斗结束，无法激活");
				}

			}else{
				Debug.LogError("服务端：未找到对应BOSS门，激活战斗失败");
			}
		}


		/**
		 * 注册1个能量小球
		 */
		public void CallCmdServerRegisterBall(Vector3Int key,uint netId,int skillIndex,uint targetNetId,Vector2 targetPos){

			// The room key is stored as ControlCenterPos on each ball record.
			EnergyBallInfo state=new EnergyBallInfo{
				BallNetId=netId,
				SkillIndex=skillIndex,
				TargetColumnNetId=targetNetId,
				TargetPos=targetPos,
				ControlCenterPos=key
			};

			// The per-room list is created on the first ball registered for that key.
			if(!AllEnergyBallInfo.ContainsKey(key)){
				AllEnergyBallInfo.Add(key,new List<EnergyBallInfo>());
			}

			AllEnergyBallInfo[key].Add(state);

			/**
			 * 其他客户端
			 */
			foreach (NetworkConnection conn in KNetworkManager.OtherPlayers(this.connectionToClient))
            {
                TargetBindEnergyBall(conn,state);
            }

		}

		/**
		 * 临时数据销毁小球信息
		 */
		public void CallCmdServerDeleteBall(uint netId){

			// Searches every room's list for the ball, since only its netId is given.
			foreach (KeyValuePair<Vector3Int,List<EnergyBallInfo>> kvp in AllEnergyBallInfo)
			{

				foreach(EnergyBallInfo state in kvp.Value)
				{

					if(state.BallNetId==netId){
						Debug.Log("服务端小球列表移除某个小球");
						// The break leaves the inner loop right after Remove, because a List
						// cannot be enumerated further once modified; the outer loop over the
						// dictionary keeps going, so a matching netId in another room's list is
						// removed too.
						AllEnergyBallInfo[kvp.Key].Remove(state);
						break;
					}

				}
			}

		}


		/**
		 * 柱子放箭逻辑
		 */
		public void CallCmdColumnNormalSkill(Vector3Int key,int columnIndex,int skillInex){
			// Column normal skills are rebroadcast to all clients unchanged; the server records
			// nothing about them.
			RpcColumnNormalSkill(key,columnIndex,skillInex);
		}

		/**
		 * 释放大招
		 */
		public void CallCmdCastSuperSkill(Vector3Int key,int columnIndex ,short greenSkillSeed){

			foreach (NetworkConnection conn in KNetworkManager.OtherPlayers(this.connectionToClient))
            {
                // The column index and seed are forwarded unchanged to every connection
                // OtherPlayers returns.
                TargetCastSuperSkill(conn,key,columnIndex,greenSkillSeed);
            }

		}


		/**
	 * 服务端面版：设置柱子存活状态
	 */
		public void CallCmdSetServerColumnIsAlive(Vector3Int key,int columnIndex,int isAlive){
			/**
			 * 服务端端存储目前存在的BOSS小白房
			 */
			if(BossVDic.ContainsKey(key)){
				
				
				BossVState state=BossVDic[key];
				
				// isAlive is stored as an int, matching the 1 values written at room creation,
				// after a bounds check against the alive array.
				if(state.ColumnIsAlive==null || columnIndex<0 || columnIndex>=state.ColumnIsAlive.Length){
					Debug.LogError("服务端：柱子索引越界 columnIndex："+columnIndex);
					return;
				}
				state.ColumnIsAlive[columnIndex]=isAlive;

				BossVDic[key]=state;
			}else{
				Debug.LogError("服务端找不到key对应的副本字典.2");
			}
		}




		/**
		 * 战斗结束，移除战斗中控
		 */
		public void CallCmdTryDeleteFight(Vector3Int key,Vector2 centerPos){

			
			if(BossVDic.ContainsKey(key)){
				
				// A room in state 3 has finished its fight and keeps its record, so it is never
				// reset here.
				if(BossVDic[key].RoomState==3){
					Debug.Log("是打完的小白房,无需重置");
					return;
				}

				// The reset is cancelled if any other player is on the room's floor (key.z) within
				// 15 units of centerPos; for example a player on that floor 12 units away blocks
				// it, while one 20 units away or on another floor does not.
				foreach (GameObject item in KNetworkManager.AllPlayersOnServer)
				{
					
					// The sender is skipped by comparing connection ids, so only other players can
					// block the reset.
					if(this.connectionToClient.connectionId==item.GetComponent<NetworkIdentity>().connectionToClient.connectionId){
						Debug.Log("是发送方自己，跳过");
						continue;
					}
					
					
					if(item.transform.GetComponent<PlayerSync>()){
						if(item.transform.GetComponent<PlayerSync>().CurFloor==key.z){
							if(Vector2.Distance(centerPos,item.transform.position)<15){
								Debug.Log("门附近还有人,不重置战斗");
								return;
							}
							
						}
						
					}else{
						// A player object without PlayerSync cannot be checked and does not block
						// the reset.
						Debug.Log("取不到PlayerSync组件");
					}

				}
			// Columns and balls are deleted first, then both dictionaries drop the key, so a later
			// CallCmdInitOneBossDoor builds the room from scratch.
			DeleteColumnAndBall(key);
				BossVDic.Remove(key);
				AllEnergyBallInfo.Remove(key);
				Debug.Log("服务端：删除指定key的小白记录");
			}else{
				Debug.LogError("服务端找不到key对应的副本字典.3");
			}
		}



		/**
		 * 更改当前副本的房间状态，通常是为了防止2个玩家重复激活战斗
		 */
		public void CallCmdChangeRoomState(Vector3Int key,int roomState){

			/**
			 * 服务端端存储目前存在的BOSS小白房
			 */
			if(BossVDic.ContainsKey(key)){
				
				// No transition check is made; any roomState value is written as given.
				BossVState state=BossVDic[key];
				state.RoomState=roomState;
				
				BossVDic[key]=state;

			}else{
				Debug.LogError("服务端：未找到对应BOSS门，更改房间状态失败");
			}
		}


		/**
		 * 战斗结束
		 */
		public void CallCmdFightEnd(Vector3Int key){


			Debug.Log("服务端，收到消息，通知所有客户端战斗结束、删除残留生物");

			if(BossVDic.ContainsKey(key)){

				BossVState state=BossVDic[key];
				// Setting state 3 marks the room finished, which CallCmdTryDeleteFight then leaves
				// alone and CallCmdActiveBossVBattle refuses to reactivate.
				state.RoomState=3;
				
				BossVDic[key]=state;

				// Unlike CallCmdTryDeleteFight, this path does not remove the key from BossVDic or
				// AllEnergyBallInfo.
				DeleteColumnAndBall(key);

				this.RpcFightEnd(key);

			}else{
				Debug.LogError("服务端：未找到对应BOSS门，更改房间状态失败");
			}
			
		}


		/**
		 * chat
		 */
		public void CallCmdSendChatMsg(string charName,string msg,int msgType){
			// Chat is relayed as received to all clients through RpcReciveChatMsg.
			RpcReciveChatMsg(charName,msg,msgType);
		}


		//打开箱子
		public void CallCmdOpenChest(int floor, int x, int y)
		{

			OneTileData tileData = Structure.GetOneTileData(x, y, floor);
			// UsingChestConnId holds the connection as connectionId + int.MinValue, and
			// int.MaxValue means nobody holds the chest; for example connection 3 is stored as
			// -2147483645.
			if (tileData.UsingChestConnId != int.MaxValue)
			{
				// When another connection holds the lock, the chest counts as busy only if that
				// holder is on the same floor and within 3 units of it; otherwise the sender takes
				// over the lock.
				if(tileData.UsingChestConnId != (this.connectionToClient.connectionId + int.MinValue)){
					foreach (GameObject item in KNetworkManager.AllPlayersOnServer)
					{
						Character player = item.GetComponent<Character>();
					
						// Tile coordinates are halved with integer division to get a world
						// position; for example tile (21, 8) maps to (10, 4).
						if (tileData.UsingChestConnId==(player.netIdentity.connectionToClient.connectionId + int.MinValue) && floor == player.CurFloor && Vector2.Distance(player.transform.position, new Vector2(x / 2, y / 2)) <= 3)
					{
						Debug.Log($"CmdOpenChest 箱子正在使用中，tileData.UsingChestConnId：{tileData.UsingChestConnId}");
						TargetChestInUsing(this.connectionToClient, floor, x, y);
						return;
					}
				}
				}
				//表示已见所有人都不在使用这个箱子
				tileData.UsingChestConnId = this.connectionToClient.connectionId + int.MinValue;
			}
			
			// The lock is written through Structure.SetData so the stored tile data records this
			// connection as the holder.
			Structure.SetData(x, y, this.connectionToClient.connectionId + int.MinValue, StructureType.UsingChestConnId, floor, false);

			// ChestId 0 means the chest has no contents yet. A new chest id is created and filled
			// by RandomChest according to the placement type and Default1, then copied onto the
			// placement tile.
			if (tileData.ChestId == 0)
			{
				int chestId = Tile.DoCreateNewChest(x, y, floor);
				tileData.ChestId = chestId;
				int tableType = DataBase.ConfigPlacement.getType(tileData.Placement);
				MouseManager.RandomChest(tileData.ChestId, (TileType)tableType, tileData.Default1, floor);
				Config.TiledMap.GetPlacementTile(x, y, floor).ChestId = chestId;
			}

			ItemDatas itemDatas = ItemsDatas.Bag(tileData.ChestId, floor);
			// The contents are serialized and sent only to the opener.
			TargetOpenChestData(this.connectionToClient, floor, x, y, tileData.ChestId, Serialize<ItemDatas>(itemDatas));

			// 如果箱子也在当前地图上，那么也显示正在使用箱子状态
			if (floor == Config.FloorIndex)
			{
				GameObject placementObj = Config.TiledMap.GetPlacementGameObject(x, y);
				if (placementObj != null)
				{
					placementObj.GetComponent<TilePlacement>().SetChestInUsingNode();
				}
			}

		}

		//关闭箱子
		public void CallCmdCloseChest(int floor, int x, int y, int chestId, byte[] data)
		{
			OneTileData tileData = Structure.GetOneTileData(x, y, floor);
			// Only the connection holding the lock may close the chest; any other caller is logged
			// and ignored without unlocking.
			if (tileData.UsingChestConnId != this.connectionToClient.connectionId + int.MinValue)
			{
				Debug.LogError("CmdCloseChest 关闭不是自己权限下得箱子 connectionToClient.connectionId：" + this.connectionToClient.connectionId);
				Debug.LogError("CmdCloseChest tileData.UsingChestConnId：" + tileData.UsingChestConnId);
				return;
			}
			// Unlocks by writing int.MaxValue before any contents are saved.
			Structure.SetData(x, y, int.MaxValue, StructureType.UsingChestConnId, floor, false);

			// A null payload only releases the lock and leaves the stored contents as they were.
			if (data != null)
			{
				ItemDatas dataFromClient = Deserialize<ItemDatas>(data);
				SetBagData(tileData.ChestId, dataFromClient);
				SendChestData(floor, x, y, data, tileData);
			}
			// 如果箱子也在当前地图上，那么也显示没有使用箱子状态
			if (floor == Config.FloorIndex)
			{
				GameObject placementObj = Config.TiledMap.GetPlacementGameObject(x, y);
				if (placementObj != null)
				{
					placementObj.GetComponent<TilePlacement>().SetChestInUsingNode();
				}
			}

		}


		//更新箱子数据到服务端
		public void CallCmdUpdateChest(int floor, int x, int y, int chestId, byte[] data)
		{
			// Saves new contents and sends them on without touching the lock.
			if (data != null)
			{
				ItemDatas dataFromClient = Deserialize<ItemDatas>(data);
				OneTileData tileData = Structure.GetOneTileData(x, y, floor);
				SetBagData(tileData.ChestId, dataFromClient);
				SendChestData(floor, x, y, data, tileData);
			}
		}

		//从服务端获得外观显示数据
		public void CallCmdGetDataForAppearance(int floor, int x, int y)
		{
			OneTileData tileData = Structure.GetOneTileData(x, y, floor);
			// A random-table placement that has no chest yet gets one created and filled before
			// its contents are read.
			if (TilePlacement.IsRandomTable((TileType)DataBase.ConfigPlacement.getType(tileData.Placement)) && tileData.ChestId == 0)
			{
				int chestId = Tile.DoCreateNewChest(x, y, floor);
				TilePlacement.CreateRandomTable(chestId, (TileType)DataBase.ConfigPlacement.getType(tileData.Placement), floor);
			}
			ItemDatas itemDatas = ItemsDatas.Bag(tileData.ChestId, floor);
			TargetGetChestData(this.connectionToClient, floor, x, y, tileData.ChestId, Serialize<ItemDatas>(itemDatas));
		}

		//从服务端获得箱子数据
		public void CallCmdGetShopTableData(int floor, int x, int y, int placementId)
		{
			OneTileData tileData = Structure.GetOneTileData(x, y, floor);
			// The request is ignored, with no reply, when the tile's placement no longer matches
			// placementId.
			if (tileData.Placement == placementId)
			{
				Tile currentTile = Config.TiledMap.GetPlacementTile(x, y, floor);
				int tableType = DataBase.ConfigPlacement.getType(placementId);
				TilePlacement.DoCreateShopItem(currentTile, floor, x, y, tileData.ChestId, tileData.Default1, (TileType)tableType);

				// 发送服务端最新数据给客户端
				ItemDatas itemDatas = ItemsDatas.Bag(tileData.ChestId, floor);
				TargetGetChestData(this.connectionToClient, floor, x, y, tileData.ChestId, Serialize<ItemDatas>(itemDatas));
			}
		}

		//服务端新建箱子
		public void CallCmdNewChest(int floor, int x, int y, int placementId)
		{
			OneTileData tileData = Structure.GetOneTileData(x, y, floor);
			// A fresh items container id is created and bound to the placement through
			// PlacementSetup.SetThing before other players are told.
			tileData.ChestId = ItemsDatas.WorldItemData.CreateNewItemsData();
			//更新数据
				PlacementSetup.SetThing(x, y, placementId,
					floor, true, tileData.ChestId);
			
			foreach(NetworkConnection conn in KNetworkManager.SameFloorOtherPlayers(null))
            {
                this.TargetNewChest(conn,floor,x,y,placementId,tileData.ChestId);
            }
			

		}

	




		//箱子全设置为空
		public void CallCmdDropChestItems(int x, int y, int floor, Vector3 pos)
		{
			OneTileData tileData = Structure.GetOneTileData(x, y, floor);
			// Each item is dropped at pos with a random offset of up to 0.2 on x and y and a drop
			// time of 0; afterwards the bag is cleared and the tile's ChestId is set to 0.
			if (tileData.ChestId > 0)
			{
				Dictionary<int, ItemData> bagItems = BaseBag.GetBagItems(tileData.ChestId, floor);
				foreach (var item in bagItems)
				{
					Vector3 targetPos = new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f) + pos.x, UnityEngine.Random.Range(-0.2f, 0.2f) + pos.y, 0);
					var itemData = item.Value;
					itemData.dropItemData = new DropItemData() { PosX = targetPos.x, PosY = targetPos.y, FloorIndex = floor, TimeSecs = 0 };
					DropItems.This.DoSetDropItem(itemData, targetPos, DropType.None);
				}
				bagItems.Clear();
				tileData.ChestId = 0;
			}
		}


		/// <summary>
		/// 服务端把附近的箱子数据发给客户端
		/// </summary>
		
		 public void CallCmdGetNearbyChests(int floor, float x, float y, int radius)
		{
			
			List<ChestData> chests = new List<ChestData>();

			// Converts the world position to the doubled tile grid; for example x = 10.3 gives
			// (int)(10.05 * 2) = 20.
			int xoff=(int)((x-0.25f) * 2f);
			int yoff=(int)((y-0.25f) * 2f);
			
			// Scans a square of (2 * radius + 1) squared tiles around that point, for example 25
			// tiles for radius 2; a negative radius scans nothing.
			for (int a = -radius; a <= radius; a++)
			{
				for (int b = -radius; b <= radius; b++)
				{
					
					// A tile qualifies when it has a placement of config type 8, a non-zero
					// ChestId and no current holder; each qualifying chest is marked as held by
					// the sender.
					OneTileData tileData = Structure.GetOneTileData(
						xoff + a,
						yoff + b,
						floor);
					
					//判断是不是箱子
					if((tileData.Placement > 0) && (DataBase.ConfigPlacement.getType(tileData.Placement)==8) &&(tileData.ChestId!=0) && (tileData.UsingChestConnId==int.MaxValue)){
						
						//占用箱子
						 tileData.UsingChestConnId = this.connectionToClient.connectionId + int.MinValue;
						
						ChestData data = new ChestData
						{
							Floor = floor,
							X = xoff + a,
							Y = yoff + b,
							ChestId = tileData.ChestId,
							ItemDatas = ItemsDatas.Bag(tileData.ChestId, floor),
						};
						chests.Add(data);
						
						
					}
				}
			}
			
			// All qualifying chests go out in one serialized list, which is empty when none
			// qualify.
			TargetNearbyChests(this.connectionToClient, Serialize<List<ChestData>>(chests));
			}
			
			

		
		//归还附近箱子并保存数据
		public void CallCmdSetNearbyChests(byte[] chests)
		{
			// Each returned chest is unlocked, the change is sent through
			// Structure.SendTileChange, and its contents are saved from the returned data.
			List<ChestData> chestsList = Deserialize<List<ChestData>>(chests);
			foreach(ChestData chest in chestsList){
				
				OneTileData tileData = Structure.GetOneTileData(chest.X,chest.Y,chest.Floor);
				
				//设置回来
				tileData.UsingChestConnId = int.MaxValue;
			Structure.SendTileChange(chest.Floor, chest.X, chest.Y, tileData, StructureType.UsingChestConnId);
			
			SetBagData(chest.ChestId, chest.ItemDatas);
				
				
			}
		}





		/// <summary>
		/// Creates the creature tied to the structure tile at (x, y) on that floor.
		/// </summary>
		public void CallCmdCreateStructureCreature(int floor, int x, int y){
			Structure.CreateCreature(x, y, floor);
		}
		/// <summary>
		/// 通知其他客户端实例化生物后，自己也实例化生物，让每个客户端第一次实例化生物都由自己完成
		/// </summary>
		/// <param name="data">生物数据</param>
		public void CallCmdCreateCreature(byte[] data, int floorIndex)
		{
			// Spawned with the sender as owner, which gives that client authority; a null result
			// from CreateBaseCreature spawns nothing.
			GameObject creature = CreateBaseCreature(data, floorIndex);
			if (creature != null)
			{
				NetworkServer.Spawn(creature, this.connectionToClient);
			}
		}

		/// <summary>
		/// 通知其他客户端删除生物后，自己也删除生物，让每个客户端第一次删除生物都由自己完成
		/// </summary>
		/// <param name="networkIdentity">生物数据</param>
		public void CallCmdDeleteCreature(NetworkIdentity networkIdentity, bool isRealRemove, bool isAlive)
		{
			if (networkIdentity == null)
			{
				return;
			}

			//不是存活状态肯定要销毁或者放回对象池
			isRealRemove = !isAlive || isRealRemove;
			// A creature that is not alive is always fully removed, whatever isRealRemove says.
			networkIdentity.GetComponent<Character>().Alive = isAlive;
			
			 // With no observers or no owning connection the creature is removed at once.
			 if (networkIdentity.observers == null || networkIdentity.connectionToClient == null)
            {
                OnServerDeleteCreature(networkIdentity);
                return;
            }
			

			// isRealRemove这个属性，一般是拾取到物品后，额外指定一个这个来彻底销毁
			if (isRealRemove)
			{
				OnServerDeleteCreature(networkIdentity);
			}
			else
			{
				// With no observers, or only the sender observing, the creature is removed.
				// Otherwise it survives if any observer's player is closer than
				// AiController.MaxDeleteDistance.
				int observercount = networkIdentity.observers.Count;
				//场景中监控只有自己，直接销毁对象
				if (observercount == 0 ||
					(observercount == 1 && networkIdentity.observers.ContainsKey(this.netIdentity.connectionToClient.connectionId)))
				{
					OnServerDeleteCreature(networkIdentity);
				}
				else
				{
					foreach (NetworkConnection networkConnection in networkIdentity.observers.Values)
					{
						// One observer in range is enough to keep the creature.
						if (Vector3.Distance(networkConnection.identity.transform.position, networkIdentity.transform.position) < AiController.MaxDeleteDistance)
						{
							return;
						}
					}
					OnServerDeleteCreature(networkIdentity);
				}
			}
		}

		/// <summary>
		/// 客户端拾取村子道具时向服务端请求进行拾取，服务端需要自己创建村子任务道具
		/// 然后广播都拾取消息，其他客户端需要把不再附近的道具数据删除
		/// </summary>
		/// <param name="data">拾取的任务道具+村子数据</param>
		public void CallCmdGetVilliageDataItem(byte[] data, int villiageId, Vector3 pos)
		{
			ItemData itemData = Deserialize<ItemData>(data);
			itemData.VilliageData = WorldStates.CurrentState().GetVilliage(villiageId);
			// The village id is resolved on the server; an unknown id returns without spawning
			// anything.
			if (itemData.VilliageData == null)
			{
				return;
			}
			GameObject item = CreateDropItem(Serialize<ItemData>(itemData), pos);

			// Spawned with no owner, so the server keeps authority over the drop item.
			NetworkServer.Spawn(item, (NetworkConnection)null);
		}

		/// <summary>
		/// 客户端请求实列化物品，然后发给服务端进行实例化，否则使用这个客户端自己的时间
		/// 容易造成逻辑上的误差，比如这个客户端做任务道具，拿到现在的时间点即使晚了0.1s
		/// 也会出现功能上的错误
		/// </summary>
		public void CallCmdSetDropItem(byte[] data, Vector3 pos)
		{
			// Built and spawned on the server with no owner, so the server's own time is used for
			// the item.
			NetworkServer.Spawn(CreateDropItem(data, pos), (NetworkConnection)null);

		}

		public void CallCmdCollectDropItem(uint netId)
		{
			// An unknown netId is ignored, so repeated collect requests for the same item do
			// nothing after the first has destroyed it.
			if (NetworkIdentity.spawned.TryGetValue(netId, out NetworkIdentity item))
			{
				if (item.gameObject != null)
				{
					//从存储数据中删掉然后从描画清理 只服务端存储数据
					item.gameObject.GetComponent<DropItem>().RemoveFromData();

					//任务完成后把刷新预设延时对象清理
					var aoi = item.gameObject.GetComponent<KNetworkProximityChecker>();
					aoi.CancelInvoke();
					//服务端消失
					NetworkServer.Destroy(item.gameObject);
				}
			}
		}

		/// <summary>
		/// This and the next few commands are relays that forward an effect to all clients without
		/// changing server state.
		/// </summary>
		public void CallCmdBossBoarAppearEffect(int floor, Vector3 pos)
		{
			RpcBossBoarAppearEffect(floor, pos);
		}

		public void CallCmdUseNet(int floor, NetworkIdentity from, NetworkIdentity target)
		{
			RpcUseNet(floor, from, target);
		}

		public void CallCmdDilling(int floor, NetworkIdentity from, NetworkIdentity target)
		{
			RpcDilling(floor, from, target);
		}

		public void CallCmdTreasureGoblinOpenDoor(int floor, NetworkIdentity netId)
		{
			RpcTreasureGoblinOpenDoor(floor, netId);
		}

		public void CallCmdSeldarioBallCreate(int floor, Vector3 pos, bool isPlayerBall)
		{
			GameObject prefab;
			// The prefab variant depends on isPlayerBall.
			if (isPlayerBall)
			{
				prefab = GameObject.Instantiate(KSpawnManager.This.SeldaRioBallPlayerPrefab);
			}
			else
			{
				prefab = GameObject.Instantiate(KSpawnManager.This.SeldaRioBallPrefab);
			}

			NetworkIdentity identity = prefab.GetComponent<NetworkIdentity>();
			identity.transform.position = pos;
			identity.FloorIndex = floor;
			SeldarioBall ball = prefab.GetComponent<SeldarioBall>();
			// The ball lives for 400 world ticks.
			ball.DestroyWorldTick = Config.WorldTicks + 100 * 4;
			// The destroy tick and the ball kind are packed into one number for CustomData: tick *
			// 10, plus 0 for a player ball or 1 otherwise; for example tick 1400 gives 14000 or
			// 14001.
			byte[] data = BitConverter.GetBytes(ball.DestroyWorldTick * 10 + (isPlayerBall ? 0 : 1));
			identity.CustomData = data;

			// Spawned with the sender as owner.
			NetworkServer.Spawn(prefab, this.connectionToClient);
			//服务端播放的音效
			if (floor == Config.FloorIndex)
			{
				// The host plays the appear sound only when it is on the same floor as the ball.
				SoundsPublic.PlaySound(ball.transform.Find("AppearSound").GetComponent<AudioSource>(), pos, Config.SoundEffectEnable, Config.SoundEffectVolume, true, false);
			}
		}

		public void CallCmdSendHeartBeat()
		{
			// 心跳保持
			this.CancelInvoke("ServerTimeOutDisconnect");
			this.Invoke("ServerTimeOutDisconnect", 60);
			TargetReciveHeartBeat(this.connectionToClient);
		}

		public void CallCmdRequestMapSeed()
		{
			// Sends the client everything it needs to match the world in one reply: program
			// version, world version, seed hash and text, difficulty, world index and locked
			// foundry ids.
			int seed = WorldStates.CurrentState().GetSeedHash();
			string seedStr = WorldStates.CurrentState().GetSeed();
			int version = WorldStates.CurrentState().Version;
			int difficultyLevel = WorldStates.CurrentState().DifficultyLevel;
			int[] lockedIds = WorldStates.CurrentState().GetWorkbenchFoundryLockedIds().ToArray();
			int index = WorldStates.CurrentState().Index;
			TargetMapSeed(this.connectionToClient, Config.Version, version, seed, seedStr, difficultyLevel, index, lockedIds);
		}

		public void CallCmdAddWorkbenchFoundryLockedId(int id)
		{
			// Relays the locked id to all clients.
			RpcAddWorkbenchFoundryLockedId(id);
		}

		//小白室数据服务端分配
		public void CallCmdBossVIndex(int x,int y,int floor){
			int id=Structure.GetIntData(x,y,StructureType.Default1,floor);
			// Default1 of 0 means no index yet; a new index is created once and stored on the
			// tile, so later requests for the same tile get the same id.
			if(id==0){
				id=WorldStates.CurrentState().CreateNewBossVIndex();
				Structure.SetData(x,y,id,StructureType.Default1,floor,false);
			}

			TargetBossVIndex(x,y,floor,id);
		}



		/*
		填地和挖地通知其他客户端 
		*/
		public void CallCmdTileChange(byte[] data)
		{
			// Tile edits are passed on as raw bytes to each connection OtherPlayers returns.
			foreach (NetworkConnection networkConnection in KNetworkManager.OtherPlayers(this.connectionToClient))
			{
				TargetTileChange(networkConnection, data);
			}
		}

		//变更宠物权威
		public void CallCmdPetAuthority(uint ownerNetId,uint petNetId){

			// A netId of 0 is treated as none and rejected, and both objects must currently be
			// spawned.
			if(ownerNetId==0 || petNetId == 0){
				return;
			}

			NetworkIdentity player;
			NetworkIdentity pet;
			bool aBool1 = NetworkIdentity.spawned.TryGetValue(ownerNetId, out player);
			bool aBool2 = NetworkIdentity.spawned.TryGetValue(petNetId, out pet);
			if(!aBool1 || !aBool2){
				return;
			}

			// Authority moves only when the owners differ; existing authority is removed first
			// because Mirror does not assign authority to an object that already has an owner.
			if(pet.connectionToClient!=player.connectionToClient){
				pet.RemoveClientAuthority();
				pet.AssignClientAuthority(player.connectionToClient);
			}
		}

		public void CallCmdBindHorse(uint onwerNetId,uint horseNetId){

			if(onwerNetId==0 || horseNetId == 0){
				return;
			}

			NetworkIdentity player;
			NetworkIdentity horse;
			bool aBool1 = NetworkIdentity.spawned.TryGetValue(onwerNetId, out player);
			bool aBool2 = NetworkIdentity.spawned.TryGetValue(horseNetId, out horse);
			if(!aBool1 || !aBool2){
				return;
			}
			
			// Before binding, the player's previous horse and the horse's previous owner are each
			// unbound with an Rpc, so each player has one horse and each horse one owner;
			// rebinding the same pair sends no unbind.
			uint oldHorseNetId = player.GetComponent<CreatureSync>().horseNetId;
			if(oldHorseNetId!=0 && oldHorseNetId!=horseNetId){
				RpcUnBindHorse(onwerNetId,oldHorseNetId);
			}
			player.GetComponent<CreatureSync>().NetworkhorseNetId = horseNetId;

			uint oldOnwerNetId = horse.GetComponent<CreatureSync>().horseOnwerNetId;
			if(oldOnwerNetId!=0 && oldOnwerNetId!=onwerNetId){
				RpcUnBindHorse(oldOnwerNetId,horseNetId);
			}
			horse.GetComponent<CreatureSync>().NetworkhorseOnwerNetId = onwerNetId;

			// The rider's connection gets authority over the horse.
			if(horse.connectionToClient!=player.connectionToClient){
				horse.RemoveClientAuthority();
				horse.AssignClientAuthority(player.connectionToClient);
			}
			RpcBindHorse(onwerNetId,horseNetId);
		}


		public void CallCmdUnbindHorse(uint ownerNetId,uint horseNetId){

if(ownerNetId==0 || horseNetId == 0){
				return;
			}

			NetworkIdentity player;
			NetworkIdentity horse;
			bool aBool1 = NetworkIdentity.spawned.TryGetValue(ownerNetId, out player);
			bool aBool2 = NetworkIdentity.spawned.TryGetValue(horseNetId, out horse);
			if(!aBool1 || !aBool2){
				return;
			}
			
			// Both links are cleared to 0 and the unbind is broadcast; client authority over the
			// horse is left unchanged.
			player.GetComponent<CreatureSync>().NetworkhorseNetId = 0;
			horse.GetComponent<CreatureSync>().NetworkhorseOnwerNetId = 0;

			RpcUnBindHorse(ownerNetId,horseNetId);
		}


		//绑定战斗宠物
		public void CallCmdBindPet(uint onwerNetId,uint petNetId){

			if(onwerNetId==0 || petNetId == 0){
				return;
			}

			NetworkIdentity player;
			NetworkIdentity horse;
			bool aBool1 = NetworkIdentity.spawned.TryGetValue(onwerNetId, out player);
			bool aBool2 = NetworkIdentity.spawned.TryGetValue(petNetId, out horse);
			if(!aBool1 || !aBool2){
				return;
			}
			
			// Same steps as CallCmdBindHorse, using the pet fields and the pet Rpcs.
			uint oldHorseNetId = player.GetComponent<CreatureSync>().petNetId;
			if(oldHorseNetId!=0 && oldHorseNetId!=petNetId){
				RpcUnBindPet(onwerNetId,oldHorseNetId);
			}
			player.GetComponent<CreatureSync>().NetworkpetNetId = petNetId;

			uint oldOnwerNetId = horse.GetComponent<CreatureSync>().petOnwerNetId;
			if(oldOnwerNetId!=0 && oldOnwerNetId!=onwerNetId){
				RpcUnBindPet(oldOnwerNetId,petNetId);
			}
			horse.GetComponent<CreatureSync>().NetworkpetOnwerNetId = onwerNetId;

			if(horse.connectionToClient!=player.connectionToClient){
				horse.RemoveClientAuthority();
				horse.AssignClientAuthority(player.connectionToClient);
			}
			RpcBindPet(onwerNetId,petNetId);
		}
		
	}

}
