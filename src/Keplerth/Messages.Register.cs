/*
 * Binds network message names to static handlers on the Messages behaviour, so that Mirror can
 * route incoming commands and client calls to this class. The static constructor runs once, before
 * the first Messages instance is created or any static member is used. It registers each Cmd name
 * with an InvokeCmd handler, and each Rpc or Target name with an InvokeRpc handler. Each command
 * handler refuses to run unless a server is active, then reads the call's arguments from the
 * NetworkReader in a fixed order. It passes them to the matching CallCmd method on the Messages
 * object it was given. The reader holds no field names, so each handler's read order has to match
 * the order in which the sending side wrote the arguments.
 */
using UnityEngine;
using Mirror;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;
using Newtonsoft.Json;
using System.Runtime;

namespace Keplerth
{
    public partial class Messages : NetworkBehaviour
    {
        /// <summary>
        /// 注册消息
        /// </summary>
        static Messages()
        {
            // Each command registration pairs a string key with a static invoker for the Messages
            // type. An incoming command is matched against that string, so the string, the invoker
            // and the name the sender uses must stay in step. Keys such as CmdDilling,
            // CmdRequestPoralList and CmdGetVilliageDataItem must be kept exactly as spelled,
            // because changing only one side breaks the pairing. Adding a command needs a line
            // here and an InvokeCmd handler that reads the same argument list the sender writes.
            RegisterCommandDelegate(typeof(Messages), "CmdSendChatMsg1", InvokeCmdCmdSendChatMsg1);
            RegisterCommandDelegate(typeof(Messages), "CmdInitOneBossDoor", InvokeCmdCmdInitOneBossDoor);
            RegisterCommandDelegate(typeof(Messages), "CmdServerRegisterColumn", InvokeCmdCmdServerRegisterColumn);
            RegisterCommandDelegate(typeof(Messages), "CmdServerSetColumnEnergy", InvokeCmdCmdServerSetColumnEnergy);
            RegisterCommandDelegate(typeof(Messages), "CmdActiveBossVBattle", InvokeCmdCmdActiveBossVBattle);
            RegisterCommandDelegate(typeof(Messages), "CmdServerRegisterBall", InvokeCmdCmdServerRegisterBall);
            RegisterCommandDelegate(typeof(Messages), "CmdServerDeleteBall", InvokeCmdCmdServerDeleteBall);
            RegisterCommandDelegate(typeof(Messages), "CmdColumnNormalSkill", InvokeCmdCmdColumnNormalSkill);
            RegisterCommandDelegate(typeof(Messages), "CmdCastSuperSkill", InvokeCmdCmdCastSuperSkill);
            RegisterCommandDelegate(typeof(Messages), "CmdSetServerColumnIsAlive", InvokeCmdCmdSetServerColumnIsAlive);
            RegisterCommandDelegate(typeof(Messages), "CmdTryDeleteFight", InvokeCmdCmdTryDeleteFight);
            RegisterCommandDelegate(typeof(Messages), "CmdChangeRoomState", InvokeCmdCmdChangeRoomState);
            RegisterCommandDelegate(typeof(Messages), "CmdFightEnd", InvokeCmdCmdFightEnd);
            RegisterCommandDelegate(typeof(Messages), "CmdSendChatMsg", InvokeCmdCmdSendChatMsg);
            RegisterCommandDelegate(typeof(Messages), "CmdOpenChest", InvokeCmdCmdOpenChest);
            RegisterCommandDelegate(typeof(Messages), "CmdCloseChest", InvokeCmdCmdCloseChest);
            RegisterCommandDelegate(typeof(Messages), "CmdUpdateChest", InvokeCmdCmdUpdateChest);
            RegisterCommandDelegate(typeof(Messages), "CmdGetDataForAppearance", InvokeCmdCmdGetDataForAppearance);
            RegisterCommandDelegate(typeof(Messages), "CmdGetShopTableData", InvokeCmdCmdGetShopTableData);
            RegisterCommandDelegate(typeof(Messages), "CmdNewChest", InvokeCmdCmdNewChest);
            RegisterCommandDelegate(typeof(Messages), "CmdDropChestItems", InvokeCmdCmdDropChestItems);
            RegisterCommandDelegate(typeof(Messages), "CmdGetNearbyChests", InvokeCmdCmdGetNearbyChests);
            RegisterCommandDelegate(typeof(Messages), "CmdSetNearbyChests", InvokeCmdCmdSetNearbyChests);
            RegisterCommandDelegate(typeof(Messages), "CmdCreateStructureCreature", InvokeCmdCmdCreateStructureCreature);
            RegisterCommandDelegate(typeof(Messages), "CmdCreateCreature", InvokeCmdCmdCreateCreature);
            RegisterCommandDelegate(typeof(Messages), "CmdDeleteCreature", InvokeCmdCmdDeleteCreature);
            RegisterCommandDelegate(typeof(Messages), "CmdGetVilliageDataItem", InvokeCmdCmdGetVilliageDataItem);
            RegisterCommandDelegate(typeof(Messages), "CmdSetDropItem", InvokeCmdCmdSetDropItem);
            RegisterCommandDelegate(typeof(Messages), "CmdCollectDropItem", InvokeCmdCmdCollectDropItem);
            RegisterCommandDelegate(typeof(Messages), "CmdBossBoarAppearEffect", InvokeCmdCmdBossBoarAppearEffect);
            RegisterCommandDelegate(typeof(Messages), "CmdUseNet", InvokeCmdCmdUseNet);
            RegisterCommandDelegate(typeof(Messages), "CmdDilling", InvokeCmdCmdDilling);
            RegisterCommandDelegate(typeof(Messages), "CmdTreasureGoblinOpenDoor", InvokeCmdCmdTreasureGoblinOpenDoor);
            RegisterCommandDelegate(typeof(Messages), "CmdSeldarioBallCreate", InvokeCmdCmdSeldarioBallCreate);
            RegisterCommandDelegate(typeof(Messages), "CmdSendHeartBeat", InvokeCmdCmdSendHeartBeat);
            RegisterCommandDelegate(typeof(Messages), "CmdRequestMapSeed", InvokeCmdCmdRequestMapSeed);
            RegisterCommandDelegate(typeof(Messages), "CmdAddWorkbenchFoundryLockedId", InvokeCmdCmdAddWorkbenchFoundryLockedId);
            RegisterCommandDelegate(typeof(Messages), "CmdBossVIndex", InvokeCmdCmdBossVIndex);
            RegisterCommandDelegate(typeof(Messages), "CmdTileChange", InvokeCmdCmdTileChange);
            RegisterCommandDelegate(typeof(Messages), "CmdPetAuthority", InvokeCmdCmdPetAuthority);
            RegisterCommandDelegate(typeof(Messages), "CmdBindHorse", InvokeCmdCmdBindHorse);
            RegisterCommandDelegate(typeof(Messages), "CmdUnbindHorse", InvokeCmdCmdUnbindHorse);
            RegisterCommandDelegate(typeof(Messages), "CmdBindPet", InvokeCmdCmdBindPet);
            RegisterCommandDelegate(typeof(Messages), "CmdUnbindPet", InvokeCmdCmdUnbindPet);
            RegisterCommandDelegate(typeof(Messages), "CmdPetSaved", InvokeCmdCmdPetSaved);
            RegisterCommandDelegate(typeof(Messages), "CmdSetPetHunger", InvokeCmdCmdSetPetHunger);
            RegisterCommandDelegate(typeof(Messages), "CmdSetBeDyingTime", InvokeCmdCmdSetBeDyingTime);
            RegisterCommandDelegate(typeof(Messages), "CmdRenamePet", InvokeCmdCmdRenamePet);
            RegisterCommandDelegate(typeof(Messages), "CmdEmancipatePet", InvokeCmdCmdEmancipatePet);
            RegisterCommandDelegate(typeof(Messages), "CmdMapPetUpdate", InvokeCmdCmdMapPetUpdate);
            RegisterCommandDelegate(typeof(Messages), "CmdMapPetQuery", InvokeCmdCmdMapPetQuery);
            RegisterCommandDelegate(typeof(Messages), "CmdPetLevelUp", InvokeCmdCmdPetLevelUp);
            RegisterCommandDelegate(typeof(Messages), "CmdPetWaitDefend", InvokeCmdCmdPetWaitDefend);
            RegisterCommandDelegate(typeof(Messages), "CmdRequestPieceData", InvokeCmdCmdRequestPieceData);
            RegisterCommandDelegate(typeof(Messages), "CmdBindBlackManTruePhantom", InvokeCmdCmdBindBlackManTruePhantom);
            RegisterCommandDelegate(typeof(Messages), "CmdQueryBlackManTruePhantom", InvokeCmdCmdQueryBlackManTruePhantom);
            RegisterCommandDelegate(typeof(Messages), "CmdBlackManHide", InvokeCmdCmdBlackManHide);
            RegisterCommandDelegate(typeof(Messages), "CmdBlackManReset", InvokeCmdCmdBlackManReset);
            RegisterCommandDelegate(typeof(Messages), "CmdQueryBlackManHide", InvokeCmdCmdQueryBlackManHide);
            RegisterCommandDelegate(typeof(Messages), "CmdCallPartner", InvokeCmdCmdCallPartner);
            RegisterCommandDelegate(typeof(Messages), "CmdBindCreaturePlacement", InvokeCmdCmdBindCreaturePlacement);
            RegisterCommandDelegate(typeof(Messages), "CmdQueryCreaturePlacement", InvokeCmdCmdQueryCreaturePlacement);
            RegisterCommandDelegate(typeof(Messages), "CmdClickExplosive", InvokeCmdCmdClickExplosive);
            RegisterCommandDelegate(typeof(Messages), "CmdClickHarvester", InvokeCmdCmdClickHarvester);
            RegisterCommandDelegate(typeof(Messages), "CmdRequestPoralList", InvokeCmdCmdRequestPoralList);
            RegisterCommandDelegate(typeof(Messages), "CmdAddPortal", InvokeCmdCmdAddPortal);
            RegisterCommandDelegate(typeof(Messages), "CmdRemovePortal", InvokeCmdCmdRemovePortal);
            RegisterCommandDelegate(typeof(Messages), "CmdTentCheckCreature", InvokeCmdCmdTentCheckCreature);
            RegisterCommandDelegate(typeof(Messages), "CmdTentDie", InvokeCmdCmdTentDie);
            RegisterCommandDelegate(typeof(Messages), "CmdSimpleLiftQuery", InvokeCmdCmdSimpleLiftQuery);
            RegisterCommandDelegate(typeof(Messages), "CmdBlackManDoorStartFight", InvokeCmdCmdBlackManDoorStartFight);
            RegisterCommandDelegate(typeof(Messages), "CmdActiveBlackManBoss", InvokeCmdCmdActiveBlackManBoss);
            RegisterCommandDelegate(typeof(Messages), "CmdSendTestMsg", InvokeCmdCmdSendTestMsg);


            // Client-side registrations follow the same key-to-invoker rule as the commands above.
            // Rpc names and Target names both go through RegisterRpcDelegate, so both kinds are
            // looked up and dispatched the same way on the receiving client. Only the sender
            // decides which clients receive the call. Spellings such as RpcReciveChatMsg and
            // RpcDilling are the keys themselves and must not be corrected on one side only.
            RegisterRpcDelegate(typeof(Messages), "RpcActiveBossV", InvokeRpcRpcActiveBossV);
            RegisterRpcDelegate(typeof(Messages), "RpcColumnNormalSkill", InvokeRpcRpcColumnNormalSkill);
            RegisterRpcDelegate(typeof(Messages), "RpcFightEnd", InvokeRpcRpcFightEnd);
            RegisterRpcDelegate(typeof(Messages), "RpcReciveChatMsg", InvokeRpcRpcReciveChatMsg);
            RegisterRpcDelegate(typeof(Messages), "RpcBossBoarAppearEffect", InvokeRpcRpcBossBoarAppearEffect);
            RegisterRpcDelegate(typeof(Messages), "RpcUseNet", InvokeRpcRpcUseNet);
            RegisterRpcDelegate(typeof(Messages), "RpcDilling", InvokeRpcRpcDilling);
            RegisterRpcDelegate(typeof(Messages), "RpcTreasureGoblinOpenDoor", InvokeRpcRpcTreasureGoblinOpenDoor);
            RegisterRpcDelegate(typeof(Messages), "RpcUpdateWorldTicks", InvokeRpcRpcUpdateWorldTicks);
            RegisterRpcDelegate(typeof(Messages), "RpcAddWorkbenchFoundryLockedId", InvokeRpcRpcAddWorkbenchFoundryLockedId);
            RegisterRpcDelegate(typeof(Messages), "RpcBindHorse", InvokeRpcRpcBindHorse);
            RegisterRpcDelegate(typeof(Messages), "RpcUnBindHorse", InvokeRpcRpcUnBindHorse);
            RegisterRpcDelegate(typeof(Messages), "RpcBindPet", InvokeRpcRpcBindPet);
            RegisterRpcDelegate(typeof(Messages), "RpcUnBindPet", InvokeRpcRpcUnBindPet);
            RegisterRpcDelegate(typeof(Messages), "RpcPetSaved", InvokeRpcRpcPetSaved);
            RegisterRpcDelegate(typeof(Messages), "RpcSetPetHunger", InvokeRpcRpcSetPetHunger);
            RegisterRpcDelegate(typeof(Messages), "RpcSetBeDyingTime", InvokeRpcRpcSetBeDyingTime);
            RegisterRpcDelegate(typeof(Messages), "RpcRenamePet", InvokeRpcRpcRenamePet);
            RegisterRpcDelegate(typeof(Messages), "RpcEmancipatePet", InvokeRpcRpcEmancipatePet);
            RegisterRpcDelegate(typeof(Messages), "RpcPetLevelUp", InvokeRpcRpcPetLevelUp);
            RegisterRpcDelegate(typeof(Messages), "RpcPetWaitDefend", InvokeRpcRpcPetWaitDefend);
            RegisterRpcDelegate(typeof(Messages), "RpcBindBlackManTruePhantom", InvokeRpcRpcBindBlackManTruePhantom);
            RegisterRpcDelegate(typeof(Messages), "RpcBlackManHide", InvokeRpcRpcBlackManHide);
            RegisterRpcDelegate(typeof(Messages), "RpcBlackManReset", InvokeRpcRpcBlackManReset);
            RegisterRpcDelegate(typeof(Messages), "RpcBlackManPhantomDie", InvokeRpcRpcBlackManPhantomDie);
            RegisterRpcDelegate(typeof(Messages), "RpcBindCreaturePlacement", InvokeRpcRpcBindCreaturePlacement);
            RegisterRpcDelegate(typeof(Messages), "RpcAddPortal", InvokeRpcRpcAddPortal);
            RegisterRpcDelegate(typeof(Messages), "RpcRemovePortal", InvokeRpcRpcRemovePortal);
            RegisterRpcDelegate(typeof(Messages), "RpcBlackManDoorStartFight", InvokeRpcRpcBlackManDoorStartFight);
            // The Target entries start here and use the InvokeRpc prefix, like the Rpc entries
            // above. A new Target handler therefore follows the InvokeRpcTarget... naming pattern,
            // not a separate Target one.
            RegisterRpcDelegate(typeof(Messages), "TargetCreateColumn", InvokeRpcTargetCreateColumn);
            RegisterRpcDelegate(typeof(Messages), "TargetGetBossVState", InvokeRpcTargetGetBossVState);
            RegisterRpcDelegate(typeof(Messages), "TargetUpdateColumnEnergy", InvokeRpcTargetUpdateColumnEnergy);
            RegisterRpcDelegate(typeof(Messages), "TargetBindEnergyBall", InvokeRpcTargetBindEnergyBall);
            RegisterRpcDelegate(typeof(Messages), "TargetCastSuperSkill", InvokeRpcTargetCastSuperSkill);
            RegisterRpcDelegate(typeof(Messages), "TargetOpenChestData", InvokeRpcTargetOpenChestData);
            RegisterRpcDelegate(typeof(Messages), "TargetChestInUsing", InvokeRpcTargetChestInUsing);
            RegisterRpcDelegate(typeof(Messages), "TargetNewChest", InvokeRpcTargetNewChest);
            RegisterRpcDelegate(typeof(Messages), "TargetGetChestData", InvokeRpcTargetGetChestData);
            RegisterRpcDelegate(typeof(Messages), "TargetNearbyChests", InvokeRpcTargetNearbyChests);
            RegisterRpcDelegate(typeof(Messages), "TargetReciveHeartBeat", InvokeRpcTargetReciveHeartBeat);
            RegisterRpcDelegate(typeof(Messages), "TargetMapSeed", InvokeRpcTargetMapSeed);
            RegisterRpcDelegate(typeof(Messages), "TargetBossVIndex", InvokeRpcTargetBossVIndex);
            RegisterRpcDelegate(typeof(Messages), "TargetTileChange", InvokeRpcTargetTileChange);
            RegisterRpcDelegate(typeof(Messages), "TargetMapPetUpdate", InvokeRpcTargetMapPetUpdate);
            RegisterRpcDelegate(typeof(Messages), "TargetPieceData", InvokeRpcTargetPieceData);
            RegisterRpcDelegate(typeof(Messages), "TargetBindBlackManTruePhantom", InvokeRpcTargetBindBlackManTruePhantom);
            RegisterRpcDelegate(typeof(Messages), "TargetQueryBlackManHide", InvokeRpcTargetQueryBlackManHide);
            RegisterRpcDelegate(typeof(Messages), "TargetCallPartner", InvokeRpcTargetCallPartner);
            RegisterRpcDelegate(typeof(Messages), "TargetQueryCreaturePlacement", InvokeRpcTargetQueryCreaturePlacement);
            RegisterRpcDelegate(typeof(Messages), "TargetClickExplosive", InvokeRpcTargetClickExplosive);
            RegisterRpcDelegate(typeof(Messages), "TargetClickHarvester", InvokeRpcTargetClickHarvester);
            RegisterRpcDelegate(typeof(Messages), "TargetPoralList", InvokeRpcTargetPoralList);
            RegisterRpcDelegate(typeof(Messages), "TargetSimpleLiftQuery", InvokeRpcTargetSimpleLiftQuery);
            RegisterRpcDelegate(typeof(Messages), "TargetDoCreateBlackBoss", InvokeRpcTargetDoCreateBlackBoss);
            RegisterRpcDelegate(typeof(Messages), "TargetReciveTestMsg", InvokeRpcTargetReciveTestMsg);
        }

        private void MirrorProcessed()
        {
        }

        /// <summary>
        /// This command carries no arguments, so the handler never reads from the reader. Whatever
        /// payload arrives is left unconsumed. The cast to Messages assumes the behaviour passed in
        /// is a Messages. Any other NetworkBehaviour type would throw an InvalidCastException when
        /// the cast runs.
        /// </summary>
        protected static void InvokeCmdCmdSendChatMsg1(NetworkBehaviour obj, NetworkReader reader)
        {
            // NetworkServer.active is false on a process that runs only as a client. The guard
            // returns before the cast and before any read, so on such a process the payload stays
            // unread and the CallCmd method never executes.
            if (!NetworkServer.active)
            {
                // The log text names the command, so a stray call can be traced to its message.
                // Every guard below repeats this pattern with its own name, and a copied handler
                // needs its name updated here as well as in the call.
                Debug.LogError("Command CmdSendChatMsg1 called on client.");
                // Returning here ends the dispatch for this message and nothing is sent back to
                // the caller. A command that reaches a client is therefore dropped, with the log
                // entry as its only trace.
                return;
            }
            ((Messages)obj).CallCmdSendChatMsg1();
        }

        /// <summary>
        /// This handler reads exactly one Vector3Int and passes it to CallCmdInitOneBossDoor. If
        /// the sender wrote any other value ahead of the Vector3Int, this read would start at the
        /// wrong position and pick up wrong coordinates. The guard and the cast behave as in the
        /// handler above.
        /// </summary>
        protected static void InvokeCmdCmdInitOneBossDoor(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdInitOneBossDoor called on client.");
                return;
            }
            ((Messages)obj).CallCmdInitOneBossDoor(reader.ReadVector3Int());
        }

        /// <summary>
        /// C# evaluates method arguments left to right, so the three reads run in a fixed sequence:
        /// a Vector3Int, then a packed unsigned 32-bit value, then a packed signed 32-bit value.
        /// Suppose the sender wrote position (2, 5, 0), then 7u, then 3. The handler then calls
        /// CallCmdServerRegisterColumn with (2, 5, 0), 7u and 3 in that order. Reordering these
        /// reads, or the writes on the sending side, would hand values to the wrong parameters.
        /// </summary>
        protected static void InvokeCmdCmdServerRegisterColumn(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdServerRegisterColumn called on client.");
                return;
            }
            ((Messages)obj).CallCmdServerRegisterColumn(reader.ReadVector3Int(), reader.ReadPackedUInt32(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// This handler uses the same pattern as the column registration: a Vector3Int followed by
        /// two packed signed 32-bit values. Both integers use the same encoding, so nothing here
        /// can tell them apart. If a sender swaps them, the handler does not detect it and the two
        /// values simply arrive in each other's places in CallCmdServerSetColumnEnergy.
        /// </summary>
        protected static void InvokeCmdCmdServerSetColumnEnergy(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdServerSetColumnEnergy called on client.");
                return;
            }
            ((Messages)obj).CallCmdServerSetColumnEnergy(reader.ReadVector3Int(), reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// The second argument is read as a packed signed 64-bit integer, the only 64-bit read
        /// among these handlers. The sending side must write it as a 64-bit packed value for the
        /// payload to decode to the intended number. The Vector3Int before it follows the same
        /// ordering rule as in the other handlers.
        /// </summary>
        protected static void InvokeCmdCmdActiveBossVBattle(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdActiveBossVBattle called on client.");
                return;
            }
            ((Messages)obj).CallCmdActiveBossVBattle(reader.ReadVector3Int(), reader.ReadPackedInt64());
        }
    }
}
