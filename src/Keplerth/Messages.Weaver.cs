/*
 * Turns the networked calls of Messages into byte messages and back again. A send stub makes a new
 * NetworkWriter and writes its arguments in parameter order. It then passes the writer, the
 * Messages type and the call's name to Mirror: SendCommandInternal goes from a client to the
 * server, SendRPCInternal from the server to clients, and SendTargetRPCInternal from the server to
 * one connection. Every stub uses channel 0. On arrival a static reader checks which side is
 * running, reads the fields back in the same order and forwards them to the instance's handler.
 * The stream carries no field names or types, so a stub and its reader must always change
 * together.
 */
using Mirror;
using UnityEngine;

namespace Keplerth
{
    /// <summary>
    /// What Mirror's weaver makes of the commands and RPCs of Messages: a send stub per call (CmdX,
    /// RpcX, TargetX), which writes the arguments and hands them to the network, and a reader per
    /// call, which reads them back in the same order and runs the user code: CallCmdX (a command's
    /// server side), CallRpcX or CallTargetX (the client side of an RPC) where Messages.Commands.cs or
    /// Messages.Rpcs.cs has it, otherwise the method Messages.cs writes, under the weaver's name
    /// UserCode_X. Some readers stand in Messages.Register.cs and Messages.Commands.cs. Every command may come
    /// from any client (Messages.cs: requiresAuthority = false).
    /// </summary>
    public partial class Messages
    {
        #region Command send stubs

        /// <summary>
        /// Sends a command with an empty payload, so the call name alone tells the server what
        /// happened. There is no chat text here; the variant that carries text is CmdSendChatMsg
        /// further down.
        /// </summary>
        public void CmdSendChatMsg1()
        {
            // The writer stays empty, but SendCommandInternal still needs one, so the message
            // carries only the identity of the call.
            NetworkWriter writer = new NetworkWriter();
            // The Messages type and the call name together select the server-side handler. The 0
            // is the channel id, which is Mirror's default reliable channel, so commands arrive in
            // order and are not dropped.
            SendCommandInternal(typeof(Messages), "CmdSendChatMsg1", writer, 0, true);
        }

        /// <summary>
        /// Sends one Vector3Int key and nothing else. Any reader for this call must read exactly
        /// one Vector3Int.
        /// </summary>
        public void CmdInitOneBossDoor(Vector3Int key)
        {
            NetworkWriter writer = new NetworkWriter();
            // The key is the whole payload. The server gets no position, index or flag beyond the
            // key.
            writer.WriteVector3Int(key);
            SendCommandInternal(typeof(Messages), "CmdInitOneBossDoor", writer, 0, true);
        }

        /// <summary>
        /// Sends a key, a netId and an index, in that order. The two ints are packed, so small
        /// values cost a single byte each.
        /// </summary>
        public void CmdServerRegisterColumn(Vector3Int key, uint netId, int index)
        {
            // A new writer per call keeps payloads apart. Nothing written by an earlier call can
            // leak into this message.
            NetworkWriter writer = new NetworkWriter();
            writer.WriteVector3Int(key);
            // The netId is an unsigned packed value with no sign folding. For example, netId 7 is
            // sent as one byte, while values well above a few hundred need extra bytes.
            writer.WritePackedUInt32(netId);
            // A signed packed int is zigzag-folded before varint encoding. Index 3 becomes 6 and
            // takes one byte; index -1 becomes 1 and also takes one byte, so small negative values
            // stay short.
            writer.WritePackedInt32(index);
            SendCommandInternal(typeof(Messages), "CmdServerRegisterColumn", writer, 0, true);
        }

        /// <summary>
        /// Sends a key, a column index and an energy value. The TargetUpdateColumnEnergy stub uses
        /// the same three fields in the same order.
        /// </summary>
        public void CmdServerSetColumnEnergy(Vector3Int key, int index, int energy)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteVector3Int(key);
            writer.WritePackedInt32(index);
            // Energy is written last. A reader that swapped index and energy would get both values
            // crossed without any error, because both are packed ints.
            writer.WritePackedInt32(energy);
            SendCommandInternal(typeof(Messages), "CmdServerSetColumnEnergy", writer, 0, true);
        }

        /// <summary>
        /// Sends a key and a 64-bit tick count. The count is packed, so small tick values are short
        /// and large ones grow, but the value is never truncated.
        /// </summary>
        public void CmdActiveBossVBattle(Vector3Int key, long startFightTicks)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteVector3Int(key);
            // A packed Int64 is zigzag-folded like the 32-bit form. A positive tick count of any
            // size goes through unchanged in sign and magnitude.
            writer.WritePackedInt64(startFightTicks);
            SendCommandInternal(typeof(Messages), "CmdActiveBossVBattle", writer, 0, true);
        }

        /// <summary>
        /// Has the widest command payload in this group: key, ball netId, skill index, target netId
        /// and target position. The reader InvokeCmdCmdServerRegisterBall takes them back in
        /// exactly this order.
        /// </summary>
        public void CmdServerRegisterBall(Vector3Int key, uint netId, int skillIndex, uint targetNetId, Vector2 targetPos)
        {
            // Five fields go into one writer. Their order here is the wire format.
            NetworkWriter writer = new NetworkWriter();
            writer.WriteVector3Int(key);
            writer.WritePackedUInt32(netId);
            // skillIndex sits between the two unsigned netIds. A reader that took two uints in a
            // row would read the skill index as the target netId.
            writer.WritePackedInt32(skillIndex);
            writer.WritePackedUInt32(targetNetId);
            // The Vector2 comes last and is written as two floats. It is the only non-integer
            // field in this message.
            writer.WriteVector2(targetPos);
            SendCommandInternal(typeof(Messages), "CmdServerRegisterBall", writer, 0, true);
        }

        /// <summary>
        /// Sends just a netId, which is the same kind of value CmdServerRegisterBall sent as its
        /// second field.
        /// </summary>
        public void CmdServerDeleteBall(uint netId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(netId);
            SendCommandInternal(typeof(Messages), "CmdServerDeleteBall", writer, 0, true);
        }

        /// <summary>
        /// Sends a key, a column index and a skill index. RpcColumnNormalSkill has the identical
        /// layout, so one set of values can be passed straight from one to the other.
        /// </summary>
        public void CmdColumnNormalSkill(Vector3Int key, int columnIndex, int skillInex)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteVector3Int(key);
            writer.WritePackedInt32(columnIndex);
            // skillInex is the parameter name as it stands. It is written as a packed int after
            // the column index.
            writer.WritePackedInt32(skillInex);
            SendCommandInternal(typeof(Messages), "CmdColumnNormalSkill", writer, 0, true);
        }

        /// <summary>
        /// Sends a key, a column index and a 16-bit seed. TargetCastSuperSkill uses the same three
        /// fields in the same order.
        /// </summary>
        public void CmdCastSuperSkill(Vector3Int key, int columnIndex, short greenSkillSeed)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteVector3Int(key);
            writer.WritePackedInt32(columnIndex);
            // The seed is written as a fixed two-byte Int16 and not as a packed int. Its reader
            // must use ReadInt16; a packed read here would consume the wrong number of bytes and
            // shift every later field.
            writer.WriteInt16(greenSkillSeed);
            SendCommandInternal(typeof(Messages), "CmdCastSuperSkill", writer, 0, true);
        }

        /// <summary>
        /// Sends a key, a column index and an isAlive flag that is typed int, not bool. It can
        /// therefore hold any integer, and 0 or 1 each take one packed byte.
        /// </summary>
        public void CmdSetServerColumnIsAlive(Vector3Int key, int columnIndex, int isAlive)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteVector3Int(key);
            writer.WritePackedInt32(columnIndex);
            writer.WritePackedInt32(isAlive);
            SendCommandInternal(typeof(Messages), "CmdSetServerColumnIsAlive", writer, 0, true);
        }

        /// <summary>
        /// Sends a key and a Vector2 centre position. The position follows the key and is read back
        /// as a Vector2.
        /// </summary>
        public void CmdTryDeleteFight(Vector3Int key, Vector2 centerPos)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteVector3Int(key);
            writer.WriteVector2(centerPos);
            SendCommandInternal(typeof(Messages), "CmdTryDeleteFight", writer, 0, true);
        }

        /// <summary>
        /// Sends a key and the room state as a plain int. The server gets the number, not any enum
        /// type, so both sides must agree on its meaning.
        /// </summary>
        public void CmdChangeRoomState(Vector3Int key, int roomState)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteVector3Int(key);
            writer.WritePackedInt32(roomState);
            SendCommandInternal(typeof(Messages), "CmdChangeRoomState", writer, 0, true);
        }

        /// <summary>
        /// Sends only a key, as RpcFightEnd does in the server-to-client direction.
        /// </summary>
        public void CmdFightEnd(Vector3Int key)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteVector3Int(key);
            SendCommandInternal(typeof(Messages), "CmdFightEnd", writer, 0, true);
        }

        /// <summary>
        /// Sends two strings and an int: character name, message text and message type.
        /// RpcReciveChatMsg has the same layout, so all three values can be relayed unchanged.
        /// </summary>
        public void CmdSendChatMsg(string charName, string msg, int msgType)
        {
            NetworkWriter writer = new NetworkWriter();
            // Each string is length-prefixed on the wire. That prefix is how the reader finds
            // where the name ends and the message text begins.
            writer.WriteString(charName);
            writer.WriteString(msg);
            // The type is packed after both strings. Small type numbers therefore add a single
            // byte.
            writer.WritePackedInt32(msgType);
            SendCommandInternal(typeof(Messages), "CmdSendChatMsg", writer, 0, true);
        }

        /// <summary>
        /// Sends floor, x, y as three packed ints. This floor-first order is shared by most chest
        /// and tile commands here.
        /// </summary>
        public void CmdOpenChest(int floor, int x, int y)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WritePackedInt32(x);
            writer.WritePackedInt32(y);
            SendCommandInternal(typeof(Messages), "CmdOpenChest", writer, 0, true);
        }

        /// <summary>
        /// Sends floor, x, y, a chest id and a byte array. The array's meaning is left to the
        /// handlers; this stub only frames it.
        /// </summary>
        public void CmdCloseChest(int floor, int x, int y, int chestId, byte[] data)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WritePackedInt32(x);
            writer.WritePackedInt32(y);
            writer.WritePackedInt32(chestId);
            // WriteBytesAndSize writes the length before the bytes. That is why the reader can
            // take the whole array back with one ReadBytesAndSize.
            writer.WriteBytesAndSize(data);
            SendCommandInternal(typeof(Messages), "CmdCloseChest", writer, 0, true);
        }

        /// <summary>
        /// Uses the same layout as CmdCloseChest. Only the call name tells the server which of the
        /// two it received.
        /// </summary>
        public void CmdUpdateChest(int floor, int x, int y, int chestId, byte[] data)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WritePackedInt32(x);
            writer.WritePackedInt32(y);
            writer.WritePackedInt32(chestId);
            writer.WriteBytesAndSize(data);
            SendCommandInternal(typeof(Messages), "CmdUpdateChest", writer, 0, true);
        }

        /// <summary>
        /// Sends floor, x, y, the same three-int layout as CmdOpenChest.
        /// </summary>
        public void CmdGetDataForAppearance(int floor, int x, int y)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WritePackedInt32(x);
            writer.WritePackedInt32(y);
            SendCommandInternal(typeof(Messages), "CmdGetDataForAppearance", writer, 0, true);
        }

        /// <summary>
        /// Sends floor, x, y and a placement id. CmdNewChest has the same layout, so only the call
        /// name separates them.
        /// </summary>
        public void CmdGetShopTableData(int floor, int x, int y, int placementId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WritePackedInt32(x);
            writer.WritePackedInt32(y);
            writer.WritePackedInt32(placementId);
            SendCommandInternal(typeof(Messages), "CmdGetShopTableData", writer, 0, true);
        }

        /// <summary>
        /// Sends floor, x, y and a placement id. TargetNewChest carries these four fields in the
        /// same order followed by a chest id.
        /// </summary>
        public void CmdNewChest(int floor, int x, int y, int placementId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WritePackedInt32(x);
            writer.WritePackedInt32(y);
            writer.WritePackedInt32(placementId);
            SendCommandInternal(typeof(Messages), "CmdNewChest", writer, 0, true);
        }

        /// <summary>
        /// Sends x, y, floor and then a Vector3. The coordinates come before the floor here, unlike
        /// CmdOpenChest.
        /// </summary>
        public void CmdDropChestItems(int x, int y, int floor, Vector3 pos)
        {
            NetworkWriter writer = new NetworkWriter();
            // x is written first. A caller that passes floor-first values would silently get them
            // shifted by one position on the server.
            writer.WritePackedInt32(x);
            writer.WritePackedInt32(y);
            writer.WritePackedInt32(floor);
            // The drop position is written as a full Vector3, after the three tile ints.
            writer.WriteVector3(pos);
            SendCommandInternal(typeof(Messages), "CmdDropChestItems", writer, 0, true);
        }

        /// <summary>
        /// Sends a floor, two float coordinates and a radius. The floats are fixed four-byte values
        /// while floor and radius are packed.
        /// </summary>
        public void CmdGetNearbyChests(int floor, float x, float y, int radius)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            // WriteSingle writes the float's four bytes as they are. Fractional positions such as
            // 12.75 therefore arrive exactly.
            writer.WriteSingle(x);
            writer.WriteSingle(y);
            writer.WritePackedInt32(radius);
            SendCommandInternal(typeof(Messages), "CmdGetNearbyChests", writer, 0, true);
        }

        /// <summary>
        /// Sends a single length-prefixed byte array and nothing else.
        /// </summary>
        public void CmdSetNearbyChests(byte[] chests)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteBytesAndSize(chests);
            SendCommandInternal(typeof(Messages), "CmdSetNearbyChests", writer, 0, true);
        }

        /// <summary>
        /// Sends floor, x, y in the floor-first order.
        /// </summary>
        public void CmdCreateStructureCreature(int floor, int x, int y)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WritePackedInt32(x);
            writer.WritePackedInt32(y);
            SendCommandInternal(typeof(Messages), "CmdCreateStructureCreature", writer, 0, true);
        }

        /// <summary>
        /// Sends a byte array followed by a floor index. The length prefix of the array lets the
        /// reader find the int that follows it.
        /// </summary>
        public void CmdCreateCreature(byte[] data, int floorIndex)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteBytesAndSize(data);
            writer.WritePackedInt32(floorIndex);
            SendCommandInternal(typeof(Messages), "CmdCreateCreature", writer, 0, true);
        }

        /// <summary>
        /// Sends a NetworkIdentity and two bools. The identity travels as its netId and is resolved
        /// again on the server.
        /// </summary>
        public void CmdDeleteCreature(NetworkIdentity networkIdentity, bool isRealRemove, bool isAlive)
        {
            NetworkWriter writer = new NetworkWriter();
            // Writing the identity writes its netId and not the object, so the server must already
            // know that object for the lookup to find it.
            writer.WriteNetworkIdentity(networkIdentity);
            // Each bool takes one byte. isRealRemove comes before isAlive, and the reader takes
            // them in that order.
            writer.WriteBoolean(isRealRemove);
            writer.WriteBoolean(isAlive);
            SendCommandInternal(typeof(Messages), "CmdDeleteCreature", writer, 0, true);
        }

        /// <summary>
        /// Sends a byte array, a packed id and a Vector3 position, in that order.
        /// </summary>
        public void CmdGetVilliageDataItem(byte[] data, int villiageId, Vector3 pos)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteBytesAndSize(data);
            writer.WritePackedInt32(villiageId);
            writer.WriteVector3(pos);
            SendCommandInternal(typeof(Messages), "CmdGetVilliageDataItem", writer, 0, true);
        }

        /// <summary>
        /// Sends a byte array followed by a Vector3 position.
        /// </summary>
        public void CmdSetDropItem(byte[] data, Vector3 pos)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteBytesAndSize(data);
            writer.WriteVector3(pos);
            SendCommandInternal(typeof(Messages), "CmdSetDropItem", writer, 0, true);
        }

        /// <summary>
        /// Sends a single netId as a packed unsigned int.
        /// </summary>
        public void CmdCollectDropItem(uint netId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(netId);
            SendCommandInternal(typeof(Messages), "CmdCollectDropItem", writer, 0, true);
        }

        /// <summary>
        /// Sends a floor and a Vector3. RpcBossBoarAppearEffect has the same layout, so the server
        /// can pass both values on to clients unchanged.
        /// </summary>
        public void CmdBossBoarAppearEffect(int floor, Vector3 pos)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WriteVector3(pos);
            SendCommandInternal(typeof(Messages), "CmdBossBoarAppearEffect", writer, 0, true);
        }

        /// <summary>
        /// Sends a floor and two identities. The from identity is written before the target, and
        /// RpcUseNet keeps that order.
        /// </summary>
        public void CmdUseNet(int floor, NetworkIdentity from, NetworkIdentity target)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WriteNetworkIdentity(from);
            writer.WriteNetworkIdentity(target);
            SendCommandInternal(typeof(Messages), "CmdUseNet", writer, 0, true);
        }

        /// <summary>
        /// Sends the same floor, from, target layout as CmdUseNet, and RpcDilling mirrors it.
        /// </summary>
        public void CmdDilling(int floor, NetworkIdentity from, NetworkIdentity target)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WriteNetworkIdentity(from);
            writer.WriteNetworkIdentity(target);
            SendCommandInternal(typeof(Messages), "CmdDilling", writer, 0, true);
        }

        /// <summary>
        /// Sends a floor and one identity. The parameter is named netId but is a NetworkIdentity,
        /// written as its netId.
        /// </summary>
        public void CmdTreasureGoblinOpenDoor(int floor, NetworkIdentity netId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WriteNetworkIdentity(netId);
            SendCommandInternal(typeof(Messages), "CmdTreasureGoblinOpenDoor", writer, 0, true);
        }

        /// <summary>
        /// Sends a floor, a Vector3 and a bool. The bool goes last as one byte.
        /// </summary>
        public void CmdSeldarioBallCreate(int floor, Vector3 pos, bool isPlayerBall)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WriteVector3(pos);
            writer.WriteBoolean(isPlayerBall);
            SendCommandInternal(typeof(Messages), "CmdSeldarioBallCreate", writer, 0, true);
        }

        /// <summary>
        /// Sends an empty command. Its reader calls CallCmdSendHeartBeat with no arguments, and
        /// TargetReciveHeartBeat is empty in the same way.
        /// </summary>
        public void CmdSendHeartBeat()
        {
            NetworkWriter writer = new NetworkWriter();
            SendCommandInternal(typeof(Messages), "CmdSendHeartBeat", writer, 0, true);
        }

        /// <summary>
        /// Sends an empty command. TargetMapSeed is the message in this class whose payload carries
        /// a seed.
        /// </summary>
        public void CmdRequestMapSeed()
        {
            NetworkWriter writer = new NetworkWriter();
            SendCommandInternal(typeof(Messages), "CmdRequestMapSeed", writer, 0, true);
        }

        /// <summary>
        /// Sends one packed int id. RpcAddWorkbenchFoundryLockedId carries the same single id
        /// towards clients.
        /// </summary>
        public void CmdAddWorkbenchFoundryLockedId(int id)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(id);
            SendCommandInternal(typeof(Messages), "CmdAddWorkbenchFoundryLockedId", writer, 0, true);
        }

        /// <summary>
        /// Sends x, y, floor, with the coordinates first. TargetBossVIndex starts with the same
        /// three fields in that order.
        /// </summary>
        public void CmdBossVIndex(int x, int y, int floor)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(x);
            writer.WritePackedInt32(y);
            writer.WritePackedInt32(floor);
            SendCommandInternal(typeof(Messages), "CmdBossVIndex", writer, 0, true);
        }

        /// <summary>
        /// Sends one length-prefixed byte array. TargetTileChange carries an array of the same kind
        /// towards a client.
        /// </summary>
        public void CmdTileChange(byte[] data)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteBytesAndSize(data);
            SendCommandInternal(typeof(Messages), "CmdTileChange", writer, 0, true);
        }

        /// <summary>
        /// Sends an owner netId and a pet netId, in that order, as packed unsigned ints.
        /// </summary>
        public void CmdPetAuthority(uint ownerNetId, uint petNetId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(ownerNetId);
            writer.WritePackedUInt32(petNetId);
            SendCommandInternal(typeof(Messages), "CmdPetAuthority", writer, 0, true);
        }

        /// <summary>
        /// onwerNetId is the parameter name as it stands. The owner goes first and the horse
        /// second, the same as in RpcBindHorse.
        /// </summary>
        public void CmdBindHorse(uint onwerNetId, uint horseNetId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(onwerNetId);
            writer.WritePackedUInt32(horseNetId);
            SendCommandInternal(typeof(Messages), "CmdBindHorse", writer, 0, true);
        }

        /// <summary>
        /// Sends owner then horse netId. The server-to-client form of this message is
        /// RpcUnBindHorse, spelled with a capital B.
        /// </summary>
        public void CmdUnbindHorse(uint ownerNetId, uint horseNetId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(ownerNetId);
            writer.WritePackedUInt32(horseNetId);
            SendCommandInternal(typeof(Messages), "CmdUnbindHorse", writer, 0, true);
        }

        /// <summary>
        /// Sends owner then pet netId, the same layout as CmdBindHorse.
        /// </summary>
        public void CmdBindPet(uint onwerNetId, uint petNetId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(onwerNetId);
            writer.WritePackedUInt32(petNetId);
            SendCommandInternal(typeof(Messages), "CmdBindPet", writer, 0, true);
        }

        /// <summary>
        /// Sends owner then pet netId; RpcUnBindPet mirrors it.
        /// </summary>
        public void CmdUnbindPet(uint ownerNetId, uint petNetId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(ownerNetId);
            writer.WritePackedUInt32(petNetId);
            SendCommandInternal(typeof(Messages), "CmdUnbindPet", writer, 0, true);
        }

        /// <summary>
        /// Sends only a pet identity, as its netId.
        /// </summary>
        public void CmdPetSaved(NetworkIdentity pet)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteNetworkIdentity(pet);
            SendCommandInternal(typeof(Messages), "CmdPetSaved", writer, 0, true);
        }

        /// <summary>
        /// Sends a pet identity and a packed hunger value.
        /// </summary>
        public void CmdSetPetHunger(NetworkIdentity pet, int hunger)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteNetworkIdentity(pet);
            writer.WritePackedInt32(hunger);
            SendCommandInternal(typeof(Messages), "CmdSetPetHunger", writer, 0, true);
        }

        /// <summary>
        /// Sends a pet identity and a float time. The float is written as four raw bytes.
        /// </summary>
        public void CmdSetBeDyingTime(NetworkIdentity pet, float beDyingTime)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteNetworkIdentity(pet);
            writer.WriteSingle(beDyingTime);
            SendCommandInternal(typeof(Messages), "CmdSetBeDyingTime", writer, 0, true);
        }

        /// <summary>
        /// Sends the new name before the pet identity, which is the reverse of the identity-first
        /// order of the other pet commands.
        /// </summary>
        public void CmdRenamePet(string newName, NetworkIdentity pet)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteString(newName);
            writer.WriteNetworkIdentity(pet);
            SendCommandInternal(typeof(Messages), "CmdRenamePet", writer, 0, true);
        }

        /// <summary>
        /// Sends a packed pet id first and the identity second.
        /// </summary>
        public void CmdEmancipatePet(int petId, NetworkIdentity pet)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(petId);
            writer.WriteNetworkIdentity(pet);
            SendCommandInternal(typeof(Messages), "CmdEmancipatePet", writer, 0, true);
        }

        /// <summary>
        /// Sends an id, a floor and two float coordinates. TargetMapPetUpdate uses the same four
        /// fields in the same order.
        /// </summary>
        public void CmdMapPetUpdate(int id, int floor, float x, float y)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(id);
            writer.WritePackedInt32(floor);
            writer.WriteSingle(x);
            writer.WriteSingle(y);
            SendCommandInternal(typeof(Messages), "CmdMapPetUpdate", writer, 0, true);
        }

        /// <summary>
        /// Sends only an id, which is the same first field that CmdMapPetUpdate sends.
        /// </summary>
        public void CmdMapPetQuery(int id)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(id);
            SendCommandInternal(typeof(Messages), "CmdMapPetQuery", writer, 0, true);
        }

        /// <summary>
        /// Sends a pet identity and then a base data id.
        /// </summary>
        public void CmdPetLevelUp(NetworkIdentity pet, int petBaseDataId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteNetworkIdentity(pet);
            writer.WritePackedInt32(petBaseDataId);
            SendCommandInternal(typeof(Messages), "CmdPetLevelUp", writer, 0, true);
        }

        /// <summary>
        /// Sends a pet identity, a bool and two floats. The floats follow the bool directly.
        /// </summary>
        public void CmdPetWaitDefend(NetworkIdentity pet, bool isWaitDefend, float x, float y)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteNetworkIdentity(pet);
            writer.WriteBoolean(isWaitDefend);
            writer.WriteSingle(x);
            writer.WriteSingle(y);
            SendCommandInternal(typeof(Messages), "CmdPetWaitDefend", writer, 0, true);
        }

        /// <summary>
        /// Sends a floor, two indices and a version number. The version is unsigned and packed, so
        /// it does not use zigzag folding.
        /// </summary>
        public void CmdRequestPieceData(int floor, int indexX, int indexY, uint pieceVersion)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WritePackedInt32(indexX);
            writer.WritePackedInt32(indexY);
            // pieceVersion goes last. TargetPieceData repeats the same four leading fields and
            // then adds the data array.
            writer.WritePackedUInt32(pieceVersion);
            SendCommandInternal(typeof(Messages), "CmdRequestPieceData", writer, 0, true);
        }

        /// <summary>
        /// Sends two netIds, a bool and an old hp value. RpcBindBlackManTruePhantom and
        /// TargetBindBlackManTruePhantom both use this exact layout.
        /// </summary>
        public void CmdBindBlackManTruePhantom(uint phantomNetId, uint bossNetId, bool isTruePhantom, int oldHp)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(phantomNetId);
            writer.WritePackedUInt32(bossNetId);
            // The bool sits between the unsigned netIds and the signed hp. That placement fixes
            // the byte offsets of everything after it.
            writer.WriteBoolean(isTruePhantom);
            writer.WritePackedInt32(oldHp);
            SendCommandInternal(typeof(Messages), "CmdBindBlackManTruePhantom", writer, 0, true);
        }

        /// <summary>
        /// Sends only the phantom netId.
        /// </summary>
        public void CmdQueryBlackManTruePhantom(uint phantomNetId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(phantomNetId);
            SendCommandInternal(typeof(Messages), "CmdQueryBlackManTruePhantom", writer, 0, true);
        }

        /// <summary>
        /// Sends only the boss netId. CmdBlackManReset and CmdQueryBlackManHide send the same
        /// payload under other names.
        /// </summary>
        public void CmdBlackManHide(uint bossNetId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(bossNetId);
            SendCommandInternal(typeof(Messages), "CmdBlackManHide", writer, 0, true);
        }

        /// <summary>
        /// Sends a boss netId, the same payload as CmdBlackManHide.
        /// </summary>
        public void CmdBlackManReset(uint bossNetId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(bossNetId);
            SendCommandInternal(typeof(Messages), "CmdBlackManReset", writer, 0, true);
        }

        /// <summary>
        /// Sends a boss netId. TargetQueryBlackManHide sends that netId back with a bool added.
        /// </summary>
        public void CmdQueryBlackManHide(uint bossNetId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(bossNetId);
            SendCommandInternal(typeof(Messages), "CmdQueryBlackManHide", writer, 0, true);
        }

        /// <summary>
        /// Sends a caller netId and an attacker netId. TargetCallPartner keeps the second netId in
        /// the same position.
        /// </summary>
        public void CmdCallPartner(uint callerNetId, uint attackerNetId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(callerNetId);
            writer.WritePackedUInt32(attackerNetId);
            SendCommandInternal(typeof(Messages), "CmdCallPartner", writer, 0, true);
        }

        /// <summary>
        /// Sends a netId, a placement id, two floats and a floor. The floor comes last, after the
        /// coordinates.
        /// </summary>
        public void CmdBindCreaturePlacement(uint netId, int placementId, float x, float y, int floor)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(netId);
            writer.WritePackedInt32(placementId);
            writer.WriteSingle(x);
            writer.WriteSingle(y);
            writer.WritePackedInt32(floor);
            SendCommandInternal(typeof(Messages), "CmdBindCreaturePlacement", writer, 0, true);
        }

        /// <summary>
        /// Sends only a netId. TargetQueryCreaturePlacement carries the full placement layout of
        /// CmdBindCreaturePlacement.
        /// </summary>
        public void CmdQueryCreaturePlacement(uint netId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(netId);
            SendCommandInternal(typeof(Messages), "CmdQueryCreaturePlacement", writer, 0, true);
        }

        /// <summary>
        /// Sends floor, x, y and a bool. TargetClickExplosive has the same layout.
        /// </summary>
        public void CmdClickExplosive(int floor, int x, int y, bool isTriggered)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WritePackedInt32(x);
            writer.WritePackedInt32(y);
            writer.WriteBoolean(isTriggered);
            SendCommandInternal(typeof(Messages), "CmdClickExplosive", writer, 0, true);
        }

        /// <summary>
        /// Sends floor, x, y and a bool named isStart. TargetClickHarvester puts a bool named
        /// canUse in the same position.
        /// </summary>
        public void CmdClickHarvester(int floor, int x, int y, bool isStart)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WritePackedInt32(x);
            writer.WritePackedInt32(y);
            writer.WriteBoolean(isStart);
            SendCommandInternal(typeof(Messages), "CmdClickHarvester", writer, 0, true);
        }

        /// <summary>
        /// Sends an empty command. TargetPoralList is the message here that carries a portal byte
        /// array.
        /// </summary>
        public void CmdRequestPoralList()
        {
            NetworkWriter writer = new NetworkWriter();
            SendCommandInternal(typeof(Messages), "CmdRequestPoralList", writer, 0, true);
        }

        /// <summary>
        /// Sends a single portal byte array. RpcAddPortal carries one towards clients in the same
        /// form.
        /// </summary>
        public void CmdAddPortal(byte[] data)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteBytesAndSize(data);
            SendCommandInternal(typeof(Messages), "CmdAddPortal", writer, 0, true);
        }

        /// <summary>
        /// Sends floor, x, y; RpcRemovePortal uses the same order.
        /// </summary>
        public void CmdRemovePortal(int floor, int x, int y)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WritePackedInt32(x);
            writer.WritePackedInt32(y);
            SendCommandInternal(typeof(Messages), "CmdRemovePortal", writer, 0, true);
        }

        /// <summary>
        /// Has the longest mixed payload: floor, x, y as packed ints, then two floats, then a
        /// packed creature id.
        /// </summary>
        public void CmdTentCheckCreature(int floor, int x, int y, float posX, float posY, int creatureId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WritePackedInt32(x);
            writer.WritePackedInt32(y);
            writer.WriteSingle(posX);
            writer.WriteSingle(posY);
            // creatureId follows the floats. Its reader must therefore take two singles before
            // this int.
            writer.WritePackedInt32(creatureId);
            SendCommandInternal(typeof(Messages), "CmdTentCheckCreature", writer, 0, true);
        }

        /// <summary>
        /// Sends only x and y, without a floor, as two packed ints.
        /// </summary>
        public void CmdSimpleLiftQuery(int x, int y)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(x);
            writer.WritePackedInt32(y);
            SendCommandInternal(typeof(Messages), "CmdSimpleLiftQuery", writer, 0, true);
        }

        /// <summary>
        /// Sends floor, x, y; RpcBlackManDoorStartFight mirrors it.
        /// </summary>
        public void CmdBlackManDoorStartFight(int floor, int x, int y)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WritePackedInt32(x);
            writer.WritePackedInt32(y);
            SendCommandInternal(typeof(Messages), "CmdBlackManDoorStartFight", writer, 0, true);
        }

        /// <summary>
        /// Sends two floats followed by a floor, the same order as TargetDoCreateBlackBoss.
        /// </summary>
        public void CmdActiveBlackManBoss(float x, float y, int floor)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteSingle(x);
            writer.WriteSingle(y);
            writer.WritePackedInt32(floor);
            SendCommandInternal(typeof(Messages), "CmdActiveBlackManBoss", writer, 0, true);
        }

        /// <summary>
        /// Sends an index, a tick count and a byte array. TargetReciveTestMsg has the same layout,
        /// so all three values can be echoed back unchanged.
        /// </summary>
        public void CmdSendTestMsg(int index, long sendTicks, byte[] data)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(index);
            // The ticks are packed as Int64, so the value arrives intact whatever its size.
            writer.WritePackedInt64(sendTicks);
            writer.WriteBytesAndSize(data);
            SendCommandInternal(typeof(Messages), "CmdSendTestMsg", writer, 0, true);
        }

        /// <summary>
        /// Sends floor, x, y and two floats: the same as CmdTentCheckCreature without the trailing
        /// creature id.
        /// </summary>
        public void CmdTentDie(int floor, int x, int y, float posX, float posY)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WritePackedInt32(x);
            writer.WritePackedInt32(y);
            writer.WriteSingle(posX);
            writer.WriteSingle(posY);
            SendCommandInternal(typeof(Messages), "CmdTentDie", writer, 0, true);
        }
        #endregion

        #region ClientRpc and TargetRpc send stubs

        /// <summary>
        /// Sends a key and a BossVState to clients. The state is written field by field by
        /// GeneratedNetworkCode's writer, not as one opaque value.
        /// </summary>
        public void RpcActiveBossV(Vector3Int key, BossVState serverBossVState)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteVector3Int(key);
            // _WriteBossVState_None and _ReadBossVState_None decide the state's layout between
            // them. Adding a field to BossVState changes both sides together.
            GeneratedNetworkCode._WriteBossVState_None(writer, serverBossVState);
            // SendRPCInternal goes from the server to the clients that observe this object. No
            // connection is named, unlike in the Target stubs.
            SendRPCInternal(typeof(Messages), "RpcActiveBossV", writer, 0);
        }

        /// <summary>
        /// Sends the same key, column index, skill index layout as CmdColumnNormalSkill, now from
        /// the server outward.
        /// </summary>
        public void RpcColumnNormalSkill(Vector3Int key, int columnIndex, int skillInex)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteVector3Int(key);
            writer.WritePackedInt32(columnIndex);
            writer.WritePackedInt32(skillInex);
            SendRPCInternal(typeof(Messages), "RpcColumnNormalSkill", writer, 0);
        }

        /// <summary>
        /// Sends only a key, as CmdFightEnd does.
        /// </summary>
        public void RpcFightEnd(Vector3Int key)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteVector3Int(key);
            SendRPCInternal(typeof(Messages), "RpcFightEnd", writer, 0);
        }

        /// <summary>
        /// Sends name, message and type, the same layout as CmdSendChatMsg. Its reader hands the
        /// values to UserCode_RpcReciveChatMsg.
        /// </summary>
        public void RpcReciveChatMsg(string charName, string msg, int msgType)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteString(charName);
            writer.WriteString(msg);
            writer.WritePackedInt32(msgType);
            SendRPCInternal(typeof(Messages), "RpcReciveChatMsg", writer, 0);
        }

        /// <summary>
        /// Sends a floor and a Vector3, the mirror of CmdBossBoarAppearEffect.
        /// </summary>
        public void RpcBossBoarAppearEffect(int floor, Vector3 pos)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WriteVector3(pos);
            SendRPCInternal(typeof(Messages), "RpcBossBoarAppearEffect", writer, 0);
        }

        /// <summary>
        /// Sends a floor and two identities. Each identity is looked up again on the receiving
        /// client by its netId.
        /// </summary>
        public void RpcUseNet(int floor, NetworkIdentity from, NetworkIdentity target)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WriteNetworkIdentity(from);
            writer.WriteNetworkIdentity(target);
            SendRPCInternal(typeof(Messages), "RpcUseNet", writer, 0);
        }

        /// <summary>
        /// Sends floor, from, target, the mirror of CmdDilling.
        /// </summary>
        public void RpcDilling(int floor, NetworkIdentity from, NetworkIdentity target)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WriteNetworkIdentity(from);
            writer.WriteNetworkIdentity(target);
            SendRPCInternal(typeof(Messages), "RpcDilling", writer, 0);
        }

        /// <summary>
        /// Sends a floor and one identity, the mirror of CmdTreasureGoblinOpenDoor.
        /// </summary>
        public void RpcTreasureGoblinOpenDoor(int floor, NetworkIdentity goblin)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WriteNetworkIdentity(goblin);
            SendRPCInternal(typeof(Messages), "RpcTreasureGoblinOpenDoor", writer, 0);
        }

        /// <summary>
        /// Sends a single 64-bit tick value. It is zigzag-varint packed, so both very large and
        /// negative values arrive intact.
        /// </summary>
        public void RpcUpdateWorldTicks(long worldTicks)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt64(worldTicks);
            SendRPCInternal(typeof(Messages), "RpcUpdateWorldTicks", writer, 0);
        }

        /// <summary>
        /// Sends one packed id, the mirror of CmdAddWorkbenchFoundryLockedId.
        /// </summary>
        public void RpcAddWorkbenchFoundryLockedId(int id)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(id);
            SendRPCInternal(typeof(Messages), "RpcAddWorkbenchFoundryLockedId", writer, 0);
        }

        /// <summary>
        /// Sends owner then horse netId, the same order as CmdBindHorse.
        /// </summary>
        public void RpcBindHorse(uint ownerNetId, uint horseNetId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(ownerNetId);
            writer.WritePackedUInt32(horseNetId);
            SendRPCInternal(typeof(Messages), "RpcBindHorse", writer, 0);
        }

        /// <summary>
        /// Sends owner then horse netId, the mirror of CmdUnbindHorse.
        /// </summary>
        public void RpcUnBindHorse(uint ownerNetId, uint horseNetId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(ownerNetId);
            writer.WritePackedUInt32(horseNetId);
            SendRPCInternal(typeof(Messages), "RpcUnBindHorse", writer, 0);
        }

        /// <summary>
        /// Sends owner then pet netId.
        /// </summary>
        public void RpcBindPet(uint ownerNetId, uint petNetId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(ownerNetId);
            writer.WritePackedUInt32(petNetId);
            SendRPCInternal(typeof(Messages), "RpcBindPet", writer, 0);
        }

        /// <summary>
        /// Sends owner then pet netId, the mirror of CmdUnbindPet.
        /// </summary>
        public void RpcUnBindPet(uint ownerNetId, uint petNetId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(ownerNetId);
            writer.WritePackedUInt32(petNetId);
            SendRPCInternal(typeof(Messages), "RpcUnBindPet", writer, 0);
        }

        /// <summary>
        /// Sends one pet identity.
        /// </summary>
        public void RpcPetSaved(NetworkIdentity pet)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteNetworkIdentity(pet);
            SendRPCInternal(typeof(Messages), "RpcPetSaved", writer, 0);
        }

        /// <summary>
        /// Sends a pet identity and a packed hunger value.
        /// </summary>
        public void RpcSetPetHunger(NetworkIdentity pet, int hunger)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteNetworkIdentity(pet);
            writer.WritePackedInt32(hunger);
            SendRPCInternal(typeof(Messages), "RpcSetPetHunger", writer, 0);
        }

        /// <summary>
        /// Sends a pet identity and a four-byte float time.
        /// </summary>
        public void RpcSetBeDyingTime(NetworkIdentity pet, float beDyingTime)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteNetworkIdentity(pet);
            writer.WriteSingle(beDyingTime);
            SendRPCInternal(typeof(Messages), "RpcSetBeDyingTime", writer, 0);
        }

        /// <summary>
        /// Sends the name string before the pet identity, the same order as CmdRenamePet.
        /// </summary>
        public void RpcRenamePet(string newName, NetworkIdentity pet)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteString(newName);
            writer.WriteNetworkIdentity(pet);
            SendRPCInternal(typeof(Messages), "RpcRenamePet", writer, 0);
        }

        /// <summary>
        /// Sends a packed id and then a pet identity.
        /// </summary>
        public void RpcEmancipatePet(int petId, NetworkIdentity pet)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(petId);
            writer.WriteNetworkIdentity(pet);
            SendRPCInternal(typeof(Messages), "RpcEmancipatePet", writer, 0);
        }

        /// <summary>
        /// Sends a pet identity and then a base data id.
        /// </summary>
        public void RpcPetLevelUp(NetworkIdentity pet, int petBaseDataId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteNetworkIdentity(pet);
            writer.WritePackedInt32(petBaseDataId);
            SendRPCInternal(typeof(Messages), "RpcPetLevelUp", writer, 0);
        }

        /// <summary>
        /// Sends a pet identity, a bool and two floats, the same order as CmdPetWaitDefend.
        /// </summary>
        public void RpcPetWaitDefend(NetworkIdentity pet, bool isWaitDefend, float x, float y)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteNetworkIdentity(pet);
            writer.WriteBoolean(isWaitDefend);
            writer.WriteSingle(x);
            writer.WriteSingle(y);
            SendRPCInternal(typeof(Messages), "RpcPetWaitDefend", writer, 0);
        }

        /// <summary>
        /// Sends two netIds, a bool and an int, the same layout as the command and the Target form
        /// of this call.
        /// </summary>
        public void RpcBindBlackManTruePhantom(uint phantomNetId, uint bossNetId, bool isTruePhantom, int oldHp)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(phantomNetId);
            writer.WritePackedUInt32(bossNetId);
            writer.WriteBoolean(isTruePhantom);
            writer.WritePackedInt32(oldHp);
            SendRPCInternal(typeof(Messages), "RpcBindBlackManTruePhantom", writer, 0);
        }

        /// <summary>
        /// Sends only the boss netId.
        /// </summary>
        public void RpcBlackManHide(uint bossNetId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(bossNetId);
            SendRPCInternal(typeof(Messages), "RpcBlackManHide", writer, 0);
        }

        /// <summary>
        /// Sends only the boss netId, the same payload as RpcBlackManHide under another name.
        /// </summary>
        public void RpcBlackManReset(uint bossNetId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(bossNetId);
            SendRPCInternal(typeof(Messages), "RpcBlackManReset", writer, 0);
        }

        /// <summary>
        /// Sends only a phantom netId. Among the calls shown here it exists only in the Rpc
        /// direction.
        /// </summary>
        public void RpcBlackManPhantomDie(uint phantomNetId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(phantomNetId);
            SendRPCInternal(typeof(Messages), "RpcBlackManPhantomDie", writer, 0);
        }

        /// <summary>
        /// Sends netId, placement id, x, y, floor, the same order as CmdBindCreaturePlacement.
        /// </summary>
        public void RpcBindCreaturePlacement(uint netId, int placementId, float x, float y, int floor)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(netId);
            writer.WritePackedInt32(placementId);
            writer.WriteSingle(x);
            writer.WriteSingle(y);
            writer.WritePackedInt32(floor);
            SendRPCInternal(typeof(Messages), "RpcBindCreaturePlacement", writer, 0);
        }

        /// <summary>
        /// Sends one length-prefixed portal array.
        /// </summary>
        public void RpcAddPortal(byte[] data)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteBytesAndSize(data);
            SendRPCInternal(typeof(Messages), "RpcAddPortal", writer, 0);
        }

        /// <summary>
        /// Sends floor, x, y, the mirror of CmdRemovePortal.
        /// </summary>
        public void RpcRemovePortal(int floor, int x, int y)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WritePackedInt32(x);
            writer.WritePackedInt32(y);
            SendRPCInternal(typeof(Messages), "RpcRemovePortal", writer, 0);
        }

        /// <summary>
        /// Sends floor, x, y, the mirror of CmdBlackManDoorStartFight.
        /// </summary>
        public void RpcBlackManDoorStartFight(int floor, int x, int y)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WritePackedInt32(x);
            writer.WritePackedInt32(y);
            SendRPCInternal(typeof(Messages), "RpcBlackManDoorStartFight", writer, 0);
        }

        /// <summary>
        /// Sends x and y to one connection. The target connection chooses the recipient and is not
        /// written into the payload.
        /// </summary>
        public void TargetCreateColumn(NetworkConnection target, int x, int y)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(x);
            writer.WritePackedInt32(y);
            // SendTargetRPCInternal addresses the single connection in target instead of every
            // observer.
            SendTargetRPCInternal(target, typeof(Messages), "TargetCreateColumn", writer, 0);
        }

        /// <summary>
        /// Sends a key and a BossVState to one connection. It is encoded the same way as
        /// RpcActiveBossV, so one state value fits both.
        /// </summary>
        public void TargetGetBossVState(NetworkConnection target, Vector3Int key, BossVState serverBossVState)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteVector3Int(key);
            // Uses the same BossVState writer as RpcActiveBossV. Both readers rely on
            // _ReadBossVState_None to match it.
            GeneratedNetworkCode._WriteBossVState_None(writer, serverBossVState);
            SendTargetRPCInternal(target, typeof(Messages), "TargetGetBossVState", writer, 0);
        }

        /// <summary>
        /// Sends a key, an index and an energy value to one connection, the layout of
        /// CmdServerSetColumnEnergy.
        /// </summary>
        public void TargetUpdateColumnEnergy(NetworkConnection target, Vector3Int key, int index, int energy)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteVector3Int(key);
            writer.WritePackedInt32(index);
            writer.WritePackedInt32(energy);
            SendTargetRPCInternal(target, typeof(Messages), "TargetUpdateColumnEnergy", writer, 0);
        }

        /// <summary>
        /// Sends one EnergyBallInfo through its own writer in GeneratedNetworkCode. The reader
        /// takes it back with _ReadEnergyBallInfo_None.
        /// </summary>
        public void TargetBindEnergyBall(NetworkConnection target, EnergyBallInfo oneBall)
        {
            NetworkWriter writer = new NetworkWriter();
            // The whole payload is this single struct. Its internal field order is fixed by the
            // paired writer and reader.
            GeneratedNetworkCode._WriteEnergyBallInfo_None(writer, oneBall);
            SendTargetRPCInternal(target, typeof(Messages), "TargetBindEnergyBall", writer, 0);
        }

        /// <summary>
        /// Sends a key, a column index and a fixed Int16 seed, the layout of CmdCastSuperSkill.
        /// </summary>
        public void TargetCastSuperSkill(NetworkConnection target, Vector3Int key, int columnIndex, short greenSkillSeed)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteVector3Int(key);
            writer.WritePackedInt32(columnIndex);
            writer.WriteInt16(greenSkillSeed);
            SendTargetRPCInternal(target, typeof(Messages), "TargetCastSuperSkill", writer, 0);
        }

        /// <summary>
        /// Sends floor, x, y, a chest id and a data array to one connection. TargetGetChestData
        /// uses the same layout.
        /// </summary>
        public void TargetOpenChestData(NetworkConnection target, int floor, int x, int y, int chestId, byte[] data)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WritePackedInt32(x);
            writer.WritePackedInt32(y);
            writer.WritePackedInt32(chestId);
            writer.WriteBytesAndSize(data);
            SendTargetRPCInternal(target, typeof(Messages), "TargetOpenChestData", writer, 0);
        }

        /// <summary>
        /// Sends floor, x, y to one connection.
        /// </summary>
        public void TargetChestInUsing(NetworkConnection target, int floor, int x, int y)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WritePackedInt32(x);
            writer.WritePackedInt32(y);
            SendTargetRPCInternal(target, typeof(Messages), "TargetChestInUsing", writer, 0);
        }

        /// <summary>
        /// Sends floor, x, y, placement id and chest id, which is CmdNewChest's payload with the
        /// chest id appended.
        /// </summary>
        public void TargetNewChest(NetworkConnection target, int floor, int x, int y, int placementId, int chestId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WritePackedInt32(x);
            writer.WritePackedInt32(y);
            writer.WritePackedInt32(placementId);
            writer.WritePackedInt32(chestId);
            SendTargetRPCInternal(target, typeof(Messages), "TargetNewChest", writer, 0);
        }

        /// <summary>
        /// Uses the same layout as TargetOpenChestData. The call name is what separates them on
        /// arrival.
        /// </summary>
        public void TargetGetChestData(NetworkConnection target, int floor, int x, int y, int chestId, byte[] data)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WritePackedInt32(x);
            writer.WritePackedInt32(y);
            writer.WritePackedInt32(chestId);
            writer.WriteBytesAndSize(data);
            SendTargetRPCInternal(target, typeof(Messages), "TargetGetChestData", writer, 0);
        }

        /// <summary>
        /// Sends one length-prefixed array to one connection, the same form as CmdSetNearbyChests.
        /// </summary>
        public void TargetNearbyChests(NetworkConnection target, byte[] chests)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteBytesAndSize(chests);
            SendTargetRPCInternal(target, typeof(Messages), "TargetNearbyChests", writer, 0);
        }

        /// <summary>
        /// Sends an empty payload to one connection. Its reader calls CallTargetReciveHeartBeat
        /// with only the server connection.
        /// </summary>
        public void TargetReciveHeartBeat(NetworkConnection target)
        {
            NetworkWriter writer = new NetworkWriter();
            SendTargetRPCInternal(target, typeof(Messages), "TargetReciveHeartBeat", writer, 0);
        }

        /// <summary>
        /// Sends seven fields: three packed ints, a string, two more packed ints and an int array.
        /// The reader must take them in exactly this order.
        /// </summary>
        public void TargetMapSeed(NetworkConnection target, int gameVersion, int worldVersion, int seed, string seedStr, int difficultyLevel, int index, int[] lockedIds)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(gameVersion);
            writer.WritePackedInt32(worldVersion);
            writer.WritePackedInt32(seed);
            // The string sits between seed and difficultyLevel. Its length prefix lets the reader
            // find where the following int starts.
            writer.WriteString(seedStr);
            writer.WritePackedInt32(difficultyLevel);
            writer.WritePackedInt32(index);
            // The int array uses GeneratedNetworkCode's array writer. InvokeRpcTargetMapSeed reads
            // it last with _ReadArrayInt32_None.
            GeneratedNetworkCode._WriteArrayInt32_None(writer, lockedIds);
            SendTargetRPCInternal(target, typeof(Messages), "TargetMapSeed", writer, 0);
        }

        /// <summary>
        /// Writes x, y, floor and then an id. The first three fields follow CmdBossVIndex's order.
        /// </summary>
        public void TargetBossVIndex(int x, int y, int floor, int id)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(x);
            writer.WritePackedInt32(y);
            writer.WritePackedInt32(floor);
            writer.WritePackedInt32(id);
            SendTargetRPCInternal(null, typeof(Messages), "TargetBossVIndex", writer, 0);
        }

        /// <summary>
        /// Sends a length-prefixed tile array to one connection.
        /// </summary>
        public void TargetTileChange(NetworkConnection target, byte[] data)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteBytesAndSize(data);
            SendTargetRPCInternal(target, typeof(Messages), "TargetTileChange", writer, 0);
        }

        /// <summary>
        /// Sends id, floor, x, y to one connection, the layout of CmdMapPetUpdate.
        /// </summary>
        public void TargetMapPetUpdate(NetworkConnection target, int id, int floor, float x, float y)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(id);
            writer.WritePackedInt32(floor);
            writer.WriteSingle(x);
            writer.WriteSingle(y);
            SendTargetRPCInternal(target, typeof(Messages), "TargetMapPetUpdate", writer, 0);
        }

        /// <summary>
        /// Sends floor, two indices and a version, the layout of CmdRequestPieceData, followed by
        /// the data array.
        /// </summary>
        public void TargetPieceData(NetworkConnection target, int floor, int indexX, int indexY, uint pieceVersion, byte[] data)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WritePackedInt32(indexX);
            writer.WritePackedInt32(indexY);
            writer.WritePackedUInt32(pieceVersion);
            // The data array comes last, after the unsigned version. Its length prefix tells the
            // reader how many bytes follow.
            writer.WriteBytesAndSize(data);
            SendTargetRPCInternal(target, typeof(Messages), "TargetPieceData", writer, 0);
        }

        /// <summary>
        /// Sends the same four fields as RpcBindBlackManTruePhantom, but only to one connection.
        /// </summary>
        public void TargetBindBlackManTruePhantom(NetworkConnection target, uint phantomNetId, uint bossNetId, bool isTruePhantom, int oldHp)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(phantomNetId);
            writer.WritePackedUInt32(bossNetId);
            writer.WriteBoolean(isTruePhantom);
            writer.WritePackedInt32(oldHp);
            SendTargetRPCInternal(target, typeof(Messages), "TargetBindBlackManTruePhantom", writer, 0);
        }

        /// <summary>
        /// Sends a boss netId and a bool, which is CmdQueryBlackManHide's payload with the bool
        /// added.
        /// </summary>
        public void TargetQueryBlackManHide(NetworkConnection target, uint bossNetId, bool isHide)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(bossNetId);
            writer.WriteBoolean(isHide);
            SendTargetRPCInternal(target, typeof(Messages), "TargetQueryBlackManHide", writer, 0);
        }

        /// <summary>
        /// Sends a partner netId and an attacker netId to one connection.
        /// </summary>
        public void TargetCallPartner(NetworkConnection target, uint partnerNetId, uint attackerNetId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(partnerNetId);
            writer.WritePackedUInt32(attackerNetId);
            SendTargetRPCInternal(target, typeof(Messages), "TargetCallPartner", writer, 0);
        }

        /// <summary>
        /// Sends netId, placement id, x, y, floor to one connection, the same order as
        /// RpcBindCreaturePlacement.
        /// </summary>
        public void TargetQueryCreaturePlacement(NetworkConnection target, uint netId, int placementId, float x, float y, int floor)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(netId);
            writer.WritePackedInt32(placementId);
            writer.WriteSingle(x);
            writer.WriteSingle(y);
            writer.WritePackedInt32(floor);
            SendTargetRPCInternal(target, typeof(Messages), "TargetQueryCreaturePlacement", writer, 0);
        }

        /// <summary>
        /// Sends floor, x, y and a bool, the same layout as CmdClickExplosive.
        /// </summary>
        public void TargetClickExplosive(NetworkConnection target, int floor, int x, int y, bool isTriggered)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WritePackedInt32(x);
            writer.WritePackedInt32(y);
            writer.WriteBoolean(isTriggered);
            SendTargetRPCInternal(target, typeof(Messages), "TargetClickExplosive", writer, 0);
        }

        /// <summary>
        /// Sends floor, x, y and a bool, the same positions as CmdClickHarvester. The bool here is
        /// named canUse.
        /// </summary>
        public void TargetClickHarvester(NetworkConnection target, int floor, int x, int y, bool canUse)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            writer.WritePackedInt32(x);
            writer.WritePackedInt32(y);
            writer.WriteBoolean(canUse);
            SendTargetRPCInternal(target, typeof(Messages), "TargetClickHarvester", writer, 0);
        }

        /// <summary>
        /// Sends one length-prefixed array to one connection.
        /// </summary>
        public void TargetPoralList(NetworkConnection target, byte[] data)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteBytesAndSize(data);
            SendTargetRPCInternal(target, typeof(Messages), "TargetPoralList", writer, 0);
        }

        /// <summary>
        /// Sends one packed int to one connection.
        /// </summary>
        public void TargetSimpleLiftQuery(NetworkConnection target, int openFloor)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(openFloor);
            SendTargetRPCInternal(target, typeof(Messages), "TargetSimpleLiftQuery", writer, 0);
        }

        /// <summary>
        /// Sends x, y, floor, the same order as CmdActiveBlackManBoss.
        /// </summary>
        public void TargetDoCreateBlackBoss(NetworkConnection target, float x, float y, int floor)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteSingle(x);
            writer.WriteSingle(y);
            writer.WritePackedInt32(floor);
            SendTargetRPCInternal(target, typeof(Messages), "TargetDoCreateBlackBoss", writer, 0);
        }

        /// <summary>
        /// Sends index, ticks and data, the same layout as CmdSendTestMsg, so the values can be
        /// echoed back to the sender unchanged.
        /// </summary>
        public void TargetReciveTestMsg(NetworkConnection target, int index, long sendTicks, byte[] data)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(index);
            writer.WritePackedInt64(sendTicks);
            writer.WriteBytesAndSize(data);
            SendTargetRPCInternal(target, typeof(Messages), "TargetReciveTestMsg", writer, 0);
        }
        #endregion

        #region Readers

        /// <summary>
        /// Runs on the server when this command arrives. C# evaluates arguments left to right, so
        /// the five reads run in the same order as the stub's five writes: Vector3Int, uint, int,
        /// uint, Vector2.
        /// </summary>
        protected static void InvokeCmdCmdServerRegisterBall(NetworkBehaviour obj, NetworkReader reader)
        {
            // A command only makes sense on a running server. When NetworkServer is not active,
            // the reader logs an error and returns without reading the payload or calling the
            // handler.
            if (!NetworkServer.active)
            {
                // The log text names the command, so a misrouted message can be found in the log.
                Debug.LogError("Command CmdServerRegisterBall called on client.");
                return;
            }
            ((Messages)obj).CallCmdServerRegisterBall(reader.ReadVector3Int(), reader.ReadPackedUInt32(), reader.ReadPackedInt32(), reader.ReadPackedUInt32(), reader.ReadVector2());
        }

        /// <summary>
        /// Reads one packed uint and passes it to CallCmdServerDeleteBall.
        /// </summary>
        protected static void InvokeCmdCmdServerDeleteBall(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdServerDeleteBall called on client.");
                return;
            }
            ((Messages)obj).CallCmdServerDeleteBall(reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads a Vector3Int and two packed ints, mirroring CmdColumnNormalSkill's writes.
        /// </summary>
        protected static void InvokeCmdCmdColumnNormalSkill(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdColumnNormalSkill called on client.");
                return;
            }
            ((Messages)obj).CallCmdColumnNormalSkill(reader.ReadVector3Int(), reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads the Int16 seed with ReadInt16 to match the fixed-width write. A packed read here
        /// would misread the message.
        /// </summary>
        protected static void InvokeCmdCmdCastSuperSkill(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdCastSuperSkill called on client.");
                return;
            }
            ((Messages)obj).CallCmdCastSuperSkill(reader.ReadVector3Int(), reader.ReadPackedInt32(), reader.ReadInt16());
        }

        /// <summary>
        /// Reads key, column index and isAlive, handing isAlive on as an int.
        /// </summary>
        protected static void InvokeCmdCmdSetServerColumnIsAlive(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetServerColumnIsAlive called on client.");
                return;
            }
            ((Messages)obj).CallCmdSetServerColumnIsAlive(reader.ReadVector3Int(), reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads a key and a Vector2 for CallCmdTryDeleteFight.
        /// </summary>
        protected static void InvokeCmdCmdTryDeleteFight(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdTryDeleteFight called on client.");
                return;
            }
            ((Messages)obj).CallCmdTryDeleteFight(reader.ReadVector3Int(), reader.ReadVector2());
        }

        /// <summary>
        /// Reads a key and the room state int.
        /// </summary>
        protected static void InvokeCmdCmdChangeRoomState(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdChangeRoomState called on client.");
                return;
            }
            ((Messages)obj).CallCmdChangeRoomState(reader.ReadVector3Int(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads only the key.
        /// </summary>
        protected static void InvokeCmdCmdFightEnd(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdFightEnd called on client.");
                return;
            }
            ((Messages)obj).CallCmdFightEnd(reader.ReadVector3Int());
        }

        /// <summary>
        /// Reads the two strings before the type, the same as the writes. Swapping two ReadString
        /// calls would swap name and text without any error.
        /// </summary>
        protected static void InvokeCmdCmdSendChatMsg(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSendChatMsg called on client.");
                return;
            }
            ((Messages)obj).CallCmdSendChatMsg(reader.ReadString(), reader.ReadString(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads floor, x, y in that order.
        /// </summary>
        protected static void InvokeCmdCmdOpenChest(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdOpenChest called on client.");
                return;
            }
            ((Messages)obj).CallCmdOpenChest(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads four packed ints and then the length-prefixed array.
        /// </summary>
        protected static void InvokeCmdCmdCloseChest(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdCloseChest called on client.");
                return;
            }
            ((Messages)obj).CallCmdCloseChest(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadBytesAndSize());
        }

        /// <summary>
        /// Reads the same sequence as the CmdCloseChest reader, but routes it to
        /// CallCmdUpdateChest.
        /// </summary>
        protected static void InvokeCmdCmdUpdateChest(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdUpdateChest called on client.");
                return;
            }
            ((Messages)obj).CallCmdUpdateChest(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadBytesAndSize());
        }

        /// <summary>
        /// Reads floor, x, y.
        /// </summary>
        protected static void InvokeCmdCmdGetDataForAppearance(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdGetDataForAppearance called on client.");
                return;
            }
            ((Messages)obj).CallCmdGetDataForAppearance(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads floor, x, y and the placement id.
        /// </summary>
        protected static void InvokeCmdCmdGetShopTableData(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdGetShopTableData called on client.");
                return;
            }
            ((Messages)obj).CallCmdGetShopTableData(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads the same four ints as the shop table reader, but calls CallCmdNewChest.
        /// </summary>
        protected static void InvokeCmdCmdNewChest(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdNewChest called on client.");
                return;
            }
            ((Messages)obj).CallCmdNewChest(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads x, y, floor in that order and then a Vector3. This follows the stub's
        /// coordinate-first order.
        /// </summary>
        protected static void InvokeCmdCmdDropChestItems(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdDropChestItems called on client.");
                return;
            }
            ((Messages)obj).CallCmdDropChestItems(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadVector3());
        }

        /// <summary>
        /// Reads a packed floor, two singles and a packed radius.
        /// </summary>
        protected static void InvokeCmdCmdGetNearbyChests(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdGetNearbyChests called on client.");
                return;
            }
            ((Messages)obj).CallCmdGetNearbyChests(reader.ReadPackedInt32(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads one array and hands it over.
        /// </summary>
        protected static void InvokeCmdCmdSetNearbyChests(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetNearbyChests called on client.");
                return;
            }
            ((Messages)obj).CallCmdSetNearbyChests(reader.ReadBytesAndSize());
        }

        /// <summary>
        /// Reads floor, x, y.
        /// </summary>
        protected static void InvokeCmdCmdCreateStructureCreature(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdCreateStructureCreature called on client.");
                return;
            }
            ((Messages)obj).CallCmdCreateStructureCreature(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads the array first and the floor index second.
        /// </summary>
        protected static void InvokeCmdCmdCreateCreature(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdCreateCreature called on client.");
                return;
            }
            ((Messages)obj).CallCmdCreateCreature(reader.ReadBytesAndSize(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads the identity and then two bools, in the order isRealRemove, isAlive.
        /// </summary>
        protected static void InvokeCmdCmdDeleteCreature(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdDeleteCreature called on client.");
                return;
            }
            ((Messages)obj).CallCmdDeleteCreature(reader.ReadNetworkIdentity(), reader.ReadBoolean(), reader.ReadBoolean());
        }

        /// <summary>
        /// Reads an array, a packed id and a Vector3.
        /// </summary>
        protected static void InvokeCmdCmdGetVilliageDataItem(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdGetVilliageDataItem called on client.");
                return;
            }
            ((Messages)obj).CallCmdGetVilliageDataItem(reader.ReadBytesAndSize(), reader.ReadPackedInt32(), reader.ReadVector3());
        }

        /// <summary>
        /// Reads an array and then a Vector3.
        /// </summary>
        protected static void InvokeCmdCmdSetDropItem(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetDropItem called on client.");
                return;
            }
            ((Messages)obj).CallCmdSetDropItem(reader.ReadBytesAndSize(), reader.ReadVector3());
        }

        /// <summary>
        /// Reads one netId.
        /// </summary>
        protected static void InvokeCmdCmdCollectDropItem(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdCollectDropItem called on client.");
                return;
            }
            ((Messages)obj).CallCmdCollectDropItem(reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads a floor and a Vector3.
        /// </summary>
        protected static void InvokeCmdCmdBossBoarAppearEffect(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdBossBoarAppearEffect called on client.");
                return;
            }
            ((Messages)obj).CallCmdBossBoarAppearEffect(reader.ReadPackedInt32(), reader.ReadVector3());
        }

        /// <summary>
        /// Reads a floor and then two identities, from before target.
        /// </summary>
        protected static void InvokeCmdCmdUseNet(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdUseNet called on client.");
                return;
            }
            ((Messages)obj).CallCmdUseNet(reader.ReadPackedInt32(), reader.ReadNetworkIdentity(), reader.ReadNetworkIdentity());
        }

        /// <summary>
        /// Reads floor, from, target for CallCmdDilling.
        /// </summary>
        protected static void InvokeCmdCmdDilling(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdDilling called on client.");
                return;
            }
            ((Messages)obj).CallCmdDilling(reader.ReadPackedInt32(), reader.ReadNetworkIdentity(), reader.ReadNetworkIdentity());
        }

        /// <summary>
        /// Reads a floor and one identity.
        /// </summary>
        protected static void InvokeCmdCmdTreasureGoblinOpenDoor(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdTreasureGoblinOpenDoor called on client.");
                return;
            }
            ((Messages)obj).CallCmdTreasureGoblinOpenDoor(reader.ReadPackedInt32(), reader.ReadNetworkIdentity());
        }

        /// <summary>
        /// Reads a floor, a Vector3 and a bool.
        /// </summary>
        protected static void InvokeCmdCmdSeldarioBallCreate(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSeldarioBallCreate called on client.");
                return;
            }
            ((Messages)obj).CallCmdSeldarioBallCreate(reader.ReadPackedInt32(), reader.ReadVector3(), reader.ReadBoolean());
        }

        /// <summary>
        /// Reads nothing. Only the guard and the handler call run.
        /// </summary>
        protected static void InvokeCmdCmdSendHeartBeat(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSendHeartBeat called on client.");
                return;
            }
            ((Messages)obj).CallCmdSendHeartBeat();
        }

        /// <summary>
        /// Reads nothing and calls CallCmdRequestMapSeed.
        /// </summary>
        protected static void InvokeCmdCmdRequestMapSeed(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdRequestMapSeed called on client.");
                return;
            }
            ((Messages)obj).CallCmdRequestMapSeed();
        }

        /// <summary>
        /// Reads one packed id.
        /// </summary>
        protected static void InvokeCmdCmdAddWorkbenchFoundryLockedId(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdAddWorkbenchFoundryLockedId called on client.");
                return;
            }
            ((Messages)obj).CallCmdAddWorkbenchFoundryLockedId(reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads x, y, floor.
        /// </summary>
        protected static void InvokeCmdCmdBossVIndex(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdBossVIndex called on client.");
                return;
            }
            ((Messages)obj).CallCmdBossVIndex(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads one array.
        /// </summary>
        protected static void InvokeCmdCmdTileChange(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdTileChange called on client.");
                return;
            }
            ((Messages)obj).CallCmdTileChange(reader.ReadBytesAndSize());
        }

        /// <summary>
        /// Reads owner then pet netId.
        /// </summary>
        protected static void InvokeCmdCmdPetAuthority(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdPetAuthority called on client.");
                return;
            }
            ((Messages)obj).CallCmdPetAuthority(reader.ReadPackedUInt32(), reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads owner then horse netId.
        /// </summary>
        protected static void InvokeCmdCmdBindHorse(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdBindHorse called on client.");
                return;
            }
            ((Messages)obj).CallCmdBindHorse(reader.ReadPackedUInt32(), reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads owner then horse netId for the unbind handler.
        /// </summary>
        protected static void InvokeCmdCmdUnbindHorse(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdUnbindHorse called on client.");
                return;
            }
            ((Messages)obj).CallCmdUnbindHorse(reader.ReadPackedUInt32(), reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads owner then pet netId.
        /// </summary>
        protected static void InvokeCmdCmdBindPet(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdBindPet called on client.");
                return;
            }
            ((Messages)obj).CallCmdBindPet(reader.ReadPackedUInt32(), reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads owner then pet netId for the unbind handler.
        /// </summary>
        protected static void InvokeCmdCmdUnbindPet(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdUnbindPet called on client.");
                return;
            }
            ((Messages)obj).CallCmdUnbindPet(reader.ReadPackedUInt32(), reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads one identity.
        /// </summary>
        protected static void InvokeCmdCmdPetSaved(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdPetSaved called on client.");
                return;
            }
            ((Messages)obj).CallCmdPetSaved(reader.ReadNetworkIdentity());
        }

        /// <summary>
        /// Reads an identity and a hunger int.
        /// </summary>
        protected static void InvokeCmdCmdSetPetHunger(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetPetHunger called on client.");
                return;
            }
            ((Messages)obj).CallCmdSetPetHunger(reader.ReadNetworkIdentity(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads an identity and a float.
        /// </summary>
        protected static void InvokeCmdCmdSetBeDyingTime(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetBeDyingTime called on client.");
                return;
            }
            ((Messages)obj).CallCmdSetBeDyingTime(reader.ReadNetworkIdentity(), reader.ReadSingle());
        }

        /// <summary>
        /// Reads the string first and the identity second, the same as the stub.
        /// </summary>
        protected static void InvokeCmdCmdRenamePet(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdRenamePet called on client.");
                return;
            }
            ((Messages)obj).CallCmdRenamePet(reader.ReadString(), reader.ReadNetworkIdentity());
        }

        /// <summary>
        /// Reads a packed id and then an identity.
        /// </summary>
        protected static void InvokeCmdCmdEmancipatePet(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdEmancipatePet called on client.");
                return;
            }
            ((Messages)obj).CallCmdEmancipatePet(reader.ReadPackedInt32(), reader.ReadNetworkIdentity());
        }

        /// <summary>
        /// Reads id, floor and two singles.
        /// </summary>
        protected static void InvokeCmdCmdMapPetUpdate(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdMapPetUpdate called on client.");
                return;
            }
            ((Messages)obj).CallCmdMapPetUpdate(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadSingle(), reader.ReadSingle());
        }

        /// <summary>
        /// Reads one id.
        /// </summary>
        protected static void InvokeCmdCmdMapPetQuery(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdMapPetQuery called on client.");
                return;
            }
            ((Messages)obj).CallCmdMapPetQuery(reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads an identity and then an int.
        /// </summary>
        protected static void InvokeCmdCmdPetLevelUp(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdPetLevelUp called on client.");
                return;
            }
            ((Messages)obj).CallCmdPetLevelUp(reader.ReadNetworkIdentity(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads an identity, a bool and two singles.
        /// </summary>
        protected static void InvokeCmdCmdPetWaitDefend(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdPetWaitDefend called on client.");
                return;
            }
            ((Messages)obj).CallCmdPetWaitDefend(reader.ReadNetworkIdentity(), reader.ReadBoolean(), reader.ReadSingle(), reader.ReadSingle());
        }

        /// <summary>
        /// Reads three packed ints and then a packed unsigned version.
        /// </summary>
        protected static void InvokeCmdCmdRequestPieceData(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdRequestPieceData called on client.");
                return;
            }
            ((Messages)obj).CallCmdRequestPieceData(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads two uints, a bool and an int.
        /// </summary>
        protected static void InvokeCmdCmdBindBlackManTruePhantom(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdBindBlackManTruePhantom called on client.");
                return;
            }
            ((Messages)obj).CallCmdBindBlackManTruePhantom(reader.ReadPackedUInt32(), reader.ReadPackedUInt32(), reader.ReadBoolean(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads one netId.
        /// </summary>
        protected static void InvokeCmdCmdQueryBlackManTruePhantom(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdQueryBlackManTruePhantom called on client.");
                return;
            }
            ((Messages)obj).CallCmdQueryBlackManTruePhantom(reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads one boss netId.
        /// </summary>
        protected static void InvokeCmdCmdBlackManHide(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdBlackManHide called on client.");
                return;
            }
            ((Messages)obj).CallCmdBlackManHide(reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads one boss netId for the reset handler.
        /// </summary>
        protected static void InvokeCmdCmdBlackManReset(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdBlackManReset called on client.");
                return;
            }
            ((Messages)obj).CallCmdBlackManReset(reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads one boss netId for the hide query.
        /// </summary>
        protected static void InvokeCmdCmdQueryBlackManHide(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdQueryBlackManHide called on client.");
                return;
            }
            ((Messages)obj).CallCmdQueryBlackManHide(reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads caller then attacker netId.
        /// </summary>
        protected static void InvokeCmdCmdCallPartner(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdCallPartner called on client.");
                return;
            }
            ((Messages)obj).CallCmdCallPartner(reader.ReadPackedUInt32(), reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads a uint, an int, two singles and an int.
        /// </summary>
        protected static void InvokeCmdCmdBindCreaturePlacement(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdBindCreaturePlacement called on client.");
                return;
            }
            ((Messages)obj).CallCmdBindCreaturePlacement(reader.ReadPackedUInt32(), reader.ReadPackedInt32(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads one netId.
        /// </summary>
        protected static void InvokeCmdCmdQueryCreaturePlacement(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdQueryCreaturePlacement called on client.");
                return;
            }
            ((Messages)obj).CallCmdQueryCreaturePlacement(reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads floor, x, y and the bool.
        /// </summary>
        protected static void InvokeCmdCmdClickExplosive(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdClickExplosive called on client.");
                return;
            }
            ((Messages)obj).CallCmdClickExplosive(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadBoolean());
        }

        /// <summary>
        /// Reads three packed ints and then two singles. It omits the creature id that
        /// CmdTentCheckCreature adds.
        /// </summary>
        protected static void InvokeCmdCmdTentDie(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdTentDie called on client.");
                return;
            }
            ((Messages)obj).CallCmdTentDie(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadSingle(), reader.ReadSingle());
        }

        /// <summary>
        /// Runs on a client for each RPC. Here the handler is UserCode_RpcActiveBossV rather than a
        /// Call method. The state is decoded by _ReadBossVState_None after the key.
        /// </summary>
        protected static void InvokeRpcRpcActiveBossV(NetworkBehaviour obj, NetworkReader reader)
        {
            // RPC readers guard on NetworkClient.active instead. Without an active client they log
            // and skip the handler.
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcActiveBossV called on server.");
                return;
            }
            ((Messages)obj).UserCode_RpcActiveBossV(reader.ReadVector3Int(), GeneratedNetworkCode._ReadBossVState_None(reader));
        }

        /// <summary>
        /// Reads key, column index and skill index into UserCode_RpcColumnNormalSkill.
        /// </summary>
        protected static void InvokeRpcRpcColumnNormalSkill(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcColumnNormalSkill called on server.");
                return;
            }
            ((Messages)obj).UserCode_RpcColumnNormalSkill(reader.ReadVector3Int(), reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads the key into UserCode_RpcFightEnd.
        /// </summary>
        protected static void InvokeRpcRpcFightEnd(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcFightEnd called on server.");
                return;
            }
            ((Messages)obj).UserCode_RpcFightEnd(reader.ReadVector3Int());
        }

        /// <summary>
        /// Reads the two strings and the type into UserCode_RpcReciveChatMsg.
        /// </summary>
        protected static void InvokeRpcRpcReciveChatMsg(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcReciveChatMsg called on server.");
                return;
            }
            ((Messages)obj).UserCode_RpcReciveChatMsg(reader.ReadString(), reader.ReadString(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads a floor and a Vector3 into CallRpcBossBoarAppearEffect.
        /// </summary>
        protected static void InvokeRpcRpcBossBoarAppearEffect(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcBossBoarAppearEffect called on server.");
                return;
            }
            ((Messages)obj).CallRpcBossBoarAppearEffect(reader.ReadPackedInt32(), reader.ReadVector3());
        }

        /// <summary>
        /// Reads a floor and two identities, resolved on the client by netId.
        /// </summary>
        protected static void InvokeRpcRpcUseNet(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcUseNet called on server.");
                return;
            }
            ((Messages)obj).CallRpcUseNet(reader.ReadPackedInt32(), reader.ReadNetworkIdentity(), reader.ReadNetworkIdentity());
        }

        /// <summary>
        /// Reads floor, from, target into CallRpcDilling.
        /// </summary>
        protected static void InvokeRpcRpcDilling(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcDilling called on server.");
                return;
            }
            ((Messages)obj).CallRpcDilling(reader.ReadPackedInt32(), reader.ReadNetworkIdentity(), reader.ReadNetworkIdentity());
        }

        /// <summary>
        /// Reads a floor and one identity.
        /// </summary>
        protected static void InvokeRpcRpcTreasureGoblinOpenDoor(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcTreasureGoblinOpenDoor called on server.");
                return;
            }
            ((Messages)obj).CallRpcTreasureGoblinOpenDoor(reader.ReadPackedInt32(), reader.ReadNetworkIdentity());
        }

        /// <summary>
        /// Reads one packed Int64.
        /// </summary>
        protected static void InvokeRpcRpcUpdateWorldTicks(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcUpdateWorldTicks called on server.");
                return;
            }
            ((Messages)obj).CallRpcUpdateWorldTicks(reader.ReadPackedInt64());
        }

        /// <summary>
        /// Reads one packed id.
        /// </summary>
        protected static void InvokeRpcRpcAddWorkbenchFoundryLockedId(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcAddWorkbenchFoundryLockedId called on server.");
                return;
            }
            ((Messages)obj).CallRpcAddWorkbenchFoundryLockedId(reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads owner then horse netId.
        /// </summary>
        protected static void InvokeRpcRpcBindHorse(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcBindHorse called on server.");
                return;
            }
            ((Messages)obj).CallRpcBindHorse(reader.ReadPackedUInt32(), reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads owner then horse netId for CallRpcUnBindHorse.
        /// </summary>
        protected static void InvokeRpcRpcUnBindHorse(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcUnBindHorse called on server.");
                return;
            }
            ((Messages)obj).CallRpcUnBindHorse(reader.ReadPackedUInt32(), reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads owner then pet netId.
        /// </summary>
        protected static void InvokeRpcRpcBindPet(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcBindPet called on server.");
                return;
            }
            ((Messages)obj).CallRpcBindPet(reader.ReadPackedUInt32(), reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads owner then pet netId for the unbind handler.
        /// </summary>
        protected static void InvokeRpcRpcUnBindPet(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcUnBindPet called on server.");
                return;
            }
            ((Messages)obj).CallRpcUnBindPet(reader.ReadPackedUInt32(), reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads one identity.
        /// </summary>
        protected static void InvokeRpcRpcPetSaved(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcPetSaved called on server.");
                return;
            }
            ((Messages)obj).CallRpcPetSaved(reader.ReadNetworkIdentity());
        }

        /// <summary>
        /// Reads an identity and a hunger int.
        /// </summary>
        protected static void InvokeRpcRpcSetPetHunger(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSetPetHunger called on server.");
                return;
            }
            ((Messages)obj).CallRpcSetPetHunger(reader.ReadNetworkIdentity(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads an identity and a float.
        /// </summary>
        protected static void InvokeRpcRpcSetBeDyingTime(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSetBeDyingTime called on server.");
                return;
            }
            ((Messages)obj).CallRpcSetBeDyingTime(reader.ReadNetworkIdentity(), reader.ReadSingle());
        }

        /// <summary>
        /// Reads the name string and then the identity.
        /// </summary>
        protected static void InvokeRpcRpcRenamePet(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcRenamePet called on server.");
                return;
            }
            ((Messages)obj).CallRpcRenamePet(reader.ReadString(), reader.ReadNetworkIdentity());
        }

        /// <summary>
        /// Reads an id and then an identity.
        /// </summary>
        protected static void InvokeRpcRpcEmancipatePet(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcEmancipatePet called on server.");
                return;
            }
            ((Messages)obj).CallRpcEmancipatePet(reader.ReadPackedInt32(), reader.ReadNetworkIdentity());
        }

        /// <summary>
        /// Reads an identity and then an int.
        /// </summary>
        protected static void InvokeRpcRpcPetLevelUp(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcPetLevelUp called on server.");
                return;
            }
            ((Messages)obj).CallRpcPetLevelUp(reader.ReadNetworkIdentity(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads an identity, a bool and two singles.
        /// </summary>
        protected static void InvokeRpcRpcPetWaitDefend(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcPetWaitDefend called on server.");
                return;
            }
            ((Messages)obj).CallRpcPetWaitDefend(reader.ReadNetworkIdentity(), reader.ReadBoolean(), reader.ReadSingle(), reader.ReadSingle());
        }

        /// <summary>
        /// Reads two uints, a bool and an int.
        /// </summary>
        protected static void InvokeRpcRpcBindBlackManTruePhantom(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcBindBlackManTruePhantom called on server.");
                return;
            }
            ((Messages)obj).CallRpcBindBlackManTruePhantom(reader.ReadPackedUInt32(), reader.ReadPackedUInt32(), reader.ReadBoolean(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads one boss netId.
        /// </summary>
        protected static void InvokeRpcRpcBlackManHide(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcBlackManHide called on server.");
                return;
            }
            ((Messages)obj).CallRpcBlackManHide(reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads one boss netId for the reset handler.
        /// </summary>
        protected static void InvokeRpcRpcBlackManReset(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcBlackManReset called on server.");
                return;
            }
            ((Messages)obj).CallRpcBlackManReset(reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads one phantom netId.
        /// </summary>
        protected static void InvokeRpcRpcBlackManPhantomDie(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcBlackManPhantomDie called on server.");
                return;
            }
            ((Messages)obj).CallRpcBlackManPhantomDie(reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads the five placement fields in stub order.
        /// </summary>
        protected static void InvokeRpcRpcBindCreaturePlacement(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcBindCreaturePlacement called on server.");
                return;
            }
            ((Messages)obj).CallRpcBindCreaturePlacement(reader.ReadPackedUInt32(), reader.ReadPackedInt32(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads one portal array.
        /// </summary>
        protected static void InvokeRpcRpcAddPortal(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcAddPortal called on server.");
                return;
            }
            ((Messages)obj).CallRpcAddPortal(reader.ReadBytesAndSize());
        }

        /// <summary>
        /// Reads floor, x, y.
        /// </summary>
        protected static void InvokeRpcRpcRemovePortal(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcRemovePortal called on server.");
                return;
            }
            ((Messages)obj).CallRpcRemovePortal(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads floor, x, y into CallRpcBlackManDoorStartFight.
        /// </summary>
        protected static void InvokeRpcRpcBlackManDoorStartFight(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcBlackManDoorStartFight called on server.");
                return;
            }
            ((Messages)obj).CallRpcBlackManDoorStartFight(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// A target RPC reader passes obj.connectionToServer where the handler expects a
        /// connection, because the server-side target connection is never written into the payload.
        /// It then reads x and y.
        /// </summary>
        protected static void InvokeRpcTargetCreateColumn(NetworkBehaviour obj, NetworkReader reader)
        {
            // Target RPC readers use the same client-side guard as broadcast RPCs.
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetCreateColumn called on server.");
                return;
            }
            ((Messages)obj).UserCode_TargetCreateColumn(obj.connectionToServer, reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Passes the server connection, then the key and the decoded BossVState, into
        /// UserCode_TargetGetBossVState.
        /// </summary>
        protected static void InvokeRpcTargetGetBossVState(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetGetBossVState called on server.");
                return;
            }
            ((Messages)obj).UserCode_TargetGetBossVState(obj.connectionToServer, reader.ReadVector3Int(), GeneratedNetworkCode._ReadBossVState_None(reader));
        }

        /// <summary>
        /// Passes the server connection, the key, the index and the energy.
        /// </summary>
        protected static void InvokeRpcTargetUpdateColumnEnergy(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetUpdateColumnEnergy called on server.");
                return;
            }
            ((Messages)obj).UserCode_TargetUpdateColumnEnergy(obj.connectionToServer, reader.ReadVector3Int(), reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Passes the server connection and a single EnergyBallInfo.
        /// </summary>
        protected static void InvokeRpcTargetBindEnergyBall(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetBindEnergyBall called on server.");
                return;
            }
            ((Messages)obj).UserCode_TargetBindEnergyBall(obj.connectionToServer, GeneratedNetworkCode._ReadEnergyBallInfo_None(reader));
        }

        /// <summary>
        /// Reads the key, the index and a fixed Int16 seed.
        /// </summary>
        protected static void InvokeRpcTargetCastSuperSkill(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetCastSuperSkill called on server.");
                return;
            }
            ((Messages)obj).UserCode_TargetCastSuperSkill(obj.connectionToServer, reader.ReadVector3Int(), reader.ReadPackedInt32(), reader.ReadInt16());
        }

        /// <summary>
        /// Reads four ints and the data array after the connection.
        /// </summary>
        protected static void InvokeRpcTargetOpenChestData(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetOpenChestData called on server.");
                return;
            }
            ((Messages)obj).UserCode_TargetOpenChestData(obj.connectionToServer, reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadBytesAndSize());
        }

        /// <summary>
        /// Reads floor, x, y after the connection.
        /// </summary>
        protected static void InvokeRpcTargetChestInUsing(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetChestInUsing called on server.");
                return;
            }
            ((Messages)obj).UserCode_TargetChestInUsing(obj.connectionToServer, reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads five packed ints, the last of which is the chest id.
        /// </summary>
        protected static void InvokeRpcTargetNewChest(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetNewChest called on server.");
                return;
            }
            ((Messages)obj).UserCode_TargetNewChest(obj.connectionToServer, reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Uses the same reads as the TargetOpenChestData reader but calls
        /// UserCode_TargetGetChestData.
        /// </summary>
        protected static void InvokeRpcTargetGetChestData(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetGetChestData called on server.");
                return;
            }
            ((Messages)obj).UserCode_TargetGetChestData(obj.connectionToServer, reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadBytesAndSize());
        }

        /// <summary>
        /// Passes the server connection and one array into CallTargetNearbyChests.
        /// </summary>
        protected static void InvokeRpcTargetNearbyChests(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetNearbyChests called on server.");
                return;
            }
            ((Messages)obj).CallTargetNearbyChests(obj.connectionToServer, reader.ReadBytesAndSize());
        }

        /// <summary>
        /// Reads nothing. The handler receives only the server connection.
        /// </summary>
        protected static void InvokeRpcTargetReciveHeartBeat(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetReciveHeartBeat called on server.");
                return;
            }
            ((Messages)obj).CallTargetReciveHeartBeat(obj.connectionToServer);
        }

        /// <summary>
        /// Reads the seven fields in stub order and finishes with the int array.
        /// </summary>
        protected static void InvokeRpcTargetMapSeed(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetMapSeed called on server.");
                return;
            }
            ((Messages)obj).CallTargetMapSeed(obj.connectionToServer, reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadString(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), GeneratedNetworkCode._ReadArrayInt32_None(reader));
        }

        protected static void InvokeRpcTargetBossVIndex(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetBossVIndex called on server.");
                return;
            }
            ((Messages)obj).CallTargetBossVIndex(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Passes the server connection and the tile array.
        /// </summary>
        protected static void InvokeRpcTargetTileChange(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetTileChange called on server.");
                return;
            }
            ((Messages)obj).CallTargetTileChange(obj.connectionToServer, reader.ReadBytesAndSize());
        }

        /// <summary>
        /// Reads id, floor and two singles after the connection.
        /// </summary>
        protected static void InvokeRpcTargetMapPetUpdate(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetMapPetUpdate called on server.");
                return;
            }
            ((Messages)obj).CallTargetMapPetUpdate(obj.connectionToServer, reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadSingle(), reader.ReadSingle());
        }

        /// <summary>
        /// Reads three ints, the unsigned version and then the data array.
        /// </summary>
        protected static void InvokeRpcTargetPieceData(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetPieceData called on server.");
                return;
            }
            ((Messages)obj).CallTargetPieceData(obj.connectionToServer, reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedUInt32(), reader.ReadBytesAndSize());
        }

        /// <summary>
        /// Reads two uints, a bool and an int after the connection.
        /// </summary>
        protected static void InvokeRpcTargetBindBlackManTruePhantom(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetBindBlackManTruePhantom called on server.");
                return;
            }
            ((Messages)obj).CallTargetBindBlackManTruePhantom(obj.connectionToServer, reader.ReadPackedUInt32(), reader.ReadPackedUInt32(), reader.ReadBoolean(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads a boss netId and a bool.
        /// </summary>
        protected static void InvokeRpcTargetQueryBlackManHide(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetQueryBlackManHide called on server.");
                return;
            }
            ((Messages)obj).CallTargetQueryBlackManHide(obj.connectionToServer, reader.ReadPackedUInt32(), reader.ReadBoolean());
        }

        /// <summary>
        /// Reads partner then attacker netId.
        /// </summary>
        protected static void InvokeRpcTargetCallPartner(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetCallPartner called on server.");
                return;
            }
            ((Messages)obj).CallTargetCallPartner(obj.connectionToServer, reader.ReadPackedUInt32(), reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads the five placement fields after the connection.
        /// </summary>
        protected static void InvokeRpcTargetQueryCreaturePlacement(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetQueryCreaturePlacement called on server.");
                return;
            }
            ((Messages)obj).CallTargetQueryCreaturePlacement(obj.connectionToServer, reader.ReadPackedUInt32(), reader.ReadPackedInt32(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads floor, x, y and a bool.
        /// </summary>
        protected static void InvokeRpcTargetClickExplosive(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetClickExplosive called on server.");
                return;
            }
            ((Messages)obj).CallTargetClickExplosive(obj.connectionToServer, reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadBoolean());
        }

        /// <summary>
        /// Reads floor, x, y and the canUse bool.
        /// </summary>
        protected static void InvokeRpcTargetClickHarvester(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetClickHarvester called on server.");
                return;
            }
            ((Messages)obj).CallTargetClickHarvester(obj.connectionToServer, reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadBoolean());
        }

        /// <summary>
        /// Passes the server connection and the portal array.
        /// </summary>
        protected static void InvokeRpcTargetPoralList(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetPoralList called on server.");
                return;
            }
            ((Messages)obj).CallTargetPoralList(obj.connectionToServer, reader.ReadBytesAndSize());
        }

        /// <summary>
        /// Reads one packed int after the connection.
        /// </summary>
        protected static void InvokeRpcTargetSimpleLiftQuery(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetSimpleLiftQuery called on server.");
                return;
            }
            ((Messages)obj).CallTargetSimpleLiftQuery(obj.connectionToServer, reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads two singles and then a packed floor.
        /// </summary>
        protected static void InvokeRpcTargetDoCreateBlackBoss(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetDoCreateBlackBoss called on server.");
                return;
            }
            ((Messages)obj).CallTargetDoCreateBlackBoss(obj.connectionToServer, reader.ReadSingle(), reader.ReadSingle(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads index, the Int64 ticks and the array, matching CmdSendTestMsg's layout.
        /// </summary>
        protected static void InvokeRpcTargetReciveTestMsg(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetReciveTestMsg called on server.");
                return;
            }
            ((Messages)obj).CallTargetReciveTestMsg(obj.connectionToServer, reader.ReadPackedInt32(), reader.ReadPackedInt64(), reader.ReadBytesAndSize());
        }
        #endregion
    }
}
