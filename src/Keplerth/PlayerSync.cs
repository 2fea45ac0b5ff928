/*
 * Keeps each player's state in step between the server and the clients over Mirror. Each synced
 * field has a Network property that marks its own dirty bit only when the value changes. On a
 * host, the floor and held-item properties also run their change hooks directly. Update drives the
 * handshake: the local player sends its identity through CmdInitInServer once its character is
 * loaded and then reports floor changes, while a remote copy is built only after the server has
 * flagged that player as initialized. The Cmd and Rpc send methods write their arguments in a
 * fixed order, and the static constructor registers, by name, readers that read them back in that
 * order and call the matching Call method. The static playerDict is filled in Start, pruned per
 * entry in OnDestroy, and answers the nearest-player queries.
 */
using System.Collections.Generic;
using Mirror;
using UnityEngine;

namespace Keplerth
{
    /// <summary>
    /// On each player in a network game: who the player is (the values a remote copy is built
    /// from), the floor it stands on, its movement input, and the commands that show what it does
    /// on the other players' screens. The local player reports its data to the server once its
    /// character is loaded; until then the server hides the world from it (IsInitInServer).
    /// </summary>
    public class PlayerSync : NetworkBehaviour
    {
        /// <summary>Every player in the game by netId, the local one included.</summary>
        public static Dictionary<uint, Character> playerDict = new Dictionary<uint, Character>();

        #region SyncVars

        /// <summary>
        /// On the server the floor is set only through CallCmdSetCurFloor; clients see each change
        /// through OnCurFloorChanged.
        /// </summary>
        [SyncVar(hook = nameof(OnCurFloorChanged))]
        public int CurFloor;

        /// <summary>
        /// MoveUp to MoveRight and MoveSpeed hold the owning client's input as CallCmdMoveControl
        /// stores it; nothing in this class reads them back.
        /// </summary>
        [SyncVar]
        public bool MoveUp;

        [SyncVar]
        public bool MoveDown;

        [SyncVar]
        public bool MoveLeft;

        [SyncVar]
        public bool MoveRight;

        [SyncVar]
        public float MoveSpeed;

        /// <summary>
        /// CreatureId, Sex, Name, Force, ArmourId, BodyId and HairId are written together by
        /// CallCmdInitInServer, and this class does not change them afterwards.
        /// </summary>
        [SyncVar]
        public int CreatureId;

        [SyncVar]
        public int ArmourId;

        /// <summary>Item id shown in the player's hand, 0 for none.</summary>
        [SyncVar(hook = nameof(OnHandHoldItemIdChanged))]
        public int HandHoldItemId;

        [SyncVar]
        public int Sex;

        [SyncVar]
        public string Name;

        /// <summary>
        /// Set once from the character's Force in the init command, like the other identity fields.
        /// </summary>
        [SyncVar]
        public int Force;

        /// <summary>
        /// Body and hair come from the local model's sprite parts, not from Character fields, when
        /// the init command is built.
        /// </summary>
        [SyncVar]
        public int BodyId;

        [SyncVar]
        public int HairId;

        /// <summary>Set by the server when the player has sent its data; only then does it observe the world.</summary>
        [SyncVar]
        public bool IsInitInServer;

        /// <summary>
        /// True when this process is both server and client. Such a process does not receive its
        /// own server's updates, so the setters with hooks call the hook themselves.
        /// </summary>
        static bool IsHost
        {
            get { return NetworkServer.active && NetworkClient.active; }
        }

        /// <summary>
        /// Every Network setter follows one pattern. An equal value returns without marking
        /// anything, so repeated sets cost no traffic; otherwise the setter marks its own bit in
        /// the dirty mask and then stores the value. The bits run 1, 2, 4 and so on up to 16384,
        /// one per synced field in declaration order, and they must stay distinct so each field is
        /// sent on its own.
        /// </summary>
        public int NetworkCurFloor
        {
            get { return CurFloor; }
            set
            {
                if (CurFloor == value)
                {
                    return;
                }
                SetDirtyBit(1uL);
                CurFloor = value;
                if (IsHost)
                {
                    // Called after the store, so on a host the hook sees the new floor just as a
                    // client would.
                    OnCurFloorChanged(value);
                }
            }
        }

        public bool NetworkMoveUp
        {
            get { return MoveUp; }
            set
            {
                if (MoveUp == value)
                {
                    return;
                }
                // Bit 2; the other direction flags take 4, 8 and 16.
                SetDirtyBit(2uL);
                MoveUp = value;
            }
        }

        public bool NetworkMoveDown
        {
            get { return MoveDown; }
            set
            {
                if (MoveDown == value)
                {
                    return;
                }
                SetDirtyBit(4uL);
                MoveDown = value;
            }
        }

        public bool NetworkMoveLeft
        {
            get { return MoveLeft; }
            set
            {
                if (MoveLeft == value)
                {
                    return;
                }
                SetDirtyBit(8uL);
                MoveLeft = value;
            }
        }

        public bool NetworkMoveRight
        {
            get { return MoveRight; }
            set
            {
                if (MoveRight == value)
                {
                    return;
                }
                SetDirtyBit(16uL);
                MoveRight = value;
            }
        }

        public float NetworkMoveSpeed
        {
            get { return MoveSpeed; }
            set
            {
                // Plain float equality, so any change at all, however small, marks the speed
                // dirty.
                if (MoveSpeed == value)
                {
                    return;
                }
                SetDirtyBit(32uL);
                MoveSpeed = value;
            }
        }

        public int NetworkCreatureId
        {
            get { return CreatureId; }
            set
            {
                if (CreatureId == value)
                {
                    return;
                }
                SetDirtyBit(64uL);
                CreatureId = value;
            }
        }

        public int NetworkArmourId
        {
            get { return ArmourId; }
            set
            {
                if (ArmourId == value)
                {
                    return;
                }
                SetDirtyBit(128uL);
                ArmourId = value;
            }
        }

        public int NetworkHandHoldItemId
        {
            get { return HandHoldItemId; }
            set
            {
                if (HandHoldItemId == value)
                {
                    return;
                }
                // Bit 256; on a host the hook then shows the item on the server's view of another
                // client's player.
                SetDirtyBit(256uL);
                HandHoldItemId = value;
                if (IsHost)
                {
                    OnHandHoldItemIdChanged(value);
                }
            }
        }

        public int NetworkSex
        {
            get { return Sex; }
            set
            {
                if (Sex == value)
                {
                    return;
                }
                SetDirtyBit(512uL);
                Sex = value;
            }
        }

        public string NetworkName
        {
            get { return Name; }
            set
            {
                // Strings compare by value, so sending the same name again marks nothing.
                if (Name == value)
                {
                    return;
                }
                SetDirtyBit(1024uL);
                Name = value;
            }
        }

        public int NetworkForce
        {
            get { return Force; }
            set
            {
                if (Force == value)
                {
                    return;
                }
                SetDirtyBit(2048uL);
                Force = value;
            }
        }

        public int NetworkBodyId
        {
            get { return BodyId; }
            set
            {
                if (BodyId == value)
                {
                    return;
                }
                SetDirtyBit(4096uL);
                BodyId = value;
            }
        }

        public int NetworkHairId
        {
            get { return HairId; }
            set
            {
                if (HairId == value)
                {
                    return;
                }
                SetDirtyBit(8192uL);
                HairId = value;
            }
        }

        public bool NetworkIsInitInServer
        {
            get { return IsInitInServer; }
            set
            {
                if (IsInitInServer == value)
                {
                    return;
                }
                // Bit 16384 is the highest in use.
                SetDirtyBit(16384uL);
                IsInitInServer = value;
            }
        }

        /// <summary>A remote player's copy stands on the floor its player reports.</summary>
        void OnCurFloorChanged(int floor)
        {
            // The local player's Character already holds its own floor. A remote copy takes floor
            // changes here only after Update has built it through SyncPlayerInit, which gets this
            // component and can read CurFloor then.
            if (!isLocalPlayer && isCopyInited)
            {
                GetComponent<Character>().CurFloor = floor;
            }
        }

        /// <summary>A remote player's copy shows the item its player holds.</summary>
        void OnHandHoldItemIdChanged(int id)
        {
            // Unlike the floor hook, this one does not wait for isCopyInited.
            if (!isLocalPlayer)
            {
                GetComponent<Character>().CharacterModel.SetHoldItem(id);
            }
        }

        #endregion

        #region Players

        // The local player has sent its data; a remote copy has been built from it.
        bool isInitSent;
        /// <summary>
        /// Set in Update right after SyncPlayerInit. It never goes back to false, and it gates the
        /// floor hook.
        /// </summary>
        bool isCopyInited;
        // The key this player was listed under in playerDict, 0 when it is not listed.
        uint listedNetId;

        /// <summary>
        /// Mirror assigns netId when the object is spawned. Outside a multiplayer game nothing is
        /// listed and listedNetId stays 0.
        /// </summary>
        private void Start()
        {
            if (KNetworkManager.IsMultiple())
            {
                listedNetId = netId;
                // The indexer replaces an older entry under the same id instead of throwing as Add
                // would.
                playerDict[listedNetId] = GetComponent<Character>();
            }
        }

        private void OnDestroy()
        {
            // Only this player's own entry goes; a newer object may already hold the same id.
            Character entry;
            // Unity's == null is also true for a Character whose object has already been
            // destroyed, so such stale entries are removed as well.
            if (listedNetId != 0 && playerDict.TryGetValue(listedNetId, out entry) && (entry == null || entry.gameObject == gameObject))
            {
                playerDict.Remove(listedNetId);
            }
        }

        /// <summary>
        /// Runs every frame on every player object, but does nothing outside multiplayer.
        /// </summary>
        private void Update()
        {
            if (!KNetworkManager.IsMultiple())
            {
                return;
            }
            Character character = GetComponent<Character>();
            if (isLocalPlayer)
            {
                // CreatureId is set once the character is loaded from the save.
                if (character.CreatureId == 0)
                {
                    // Until then nothing is sent, so on the server IsInitInServer stays false for
                    // this player.
                    return;
                }
                if (!isInitSent)
                {
                    // Set before sending, so the command goes out once even if later frames run
                    // before the server answers.
                    isInitSent = true;
                    CharacterModel model = character.CharacterModel;
                    // The floor travels with the identity, so the server has it set before it
                    // raises IsInitInServer.
                    CmdInitInServer(character.CreatureId, character.Sex, character.Name, character.Force, character.ArmourId,
                        model.parts[(int)SpriteIndex.Body].Id, model.parts[(int)SpriteIndex.Hair].Id, character.CurFloor);
                }
                else if (IsInitInServer && character.CurFloor != CurFloor)
                {
                    // Checked every frame while the two floors differ, so the command can be sent
                    // again until the server's new CurFloor comes back. For example, moving from
                    // floor 0 to floor 2 sends CmdSetCurFloor(2) until CurFloor reads 2.
                    CmdSetCurFloor(character.CurFloor);
                }
                // The local player never goes on to the remote-copy branch below.
                return;
            }
            // A remote copy is built once its player's data has arrived and the creator is in the scene.
            if (!isCopyInited && IsInitInServer && CharacterCreator.This != null)
            {
                // Set before SyncPlayerInit, so that call sees the copy as a player character.
                character.IsPlayer = true;
                character.type = CharacterType.Player;
                CharacterCreator.This.SyncPlayerInit(character, this);
                // Set after the call, so OnCurFloorChanged starts moving only a copy that is
                // already built.
                isCopyInited = true;
            }
        }

        /// <summary>
        /// Counts the dictionary entries, the local player included.
        /// </summary>
        public static int GetPlayersCount()
        {
            return playerDict.Count;
        }

        /// <summary>
        /// The player nearest to pos among those on the shown floor; on equal distance the lower
        /// netId, so every client picks the same one. Null when none is there.
        /// </summary>
        public static Character GetNearestCharacter(Vector3 pos)
        {
            // nearestId starts at 0 but is compared only on an exact tie with an already accepted
            // player. The first qualifying player is therefore always taken through minDistance.
            Character nearest = null;
            uint nearestId = 0;
            float minDistance = float.MaxValue;
            foreach (KeyValuePair<uint, Character> kvp in playerDict)
            {
                Character player = kvp.Value;
                // Destroyed players and players on a floor other than Config.FloorIndex are
                // skipped.
                if (player == null || player.CurFloor != Config.FloorIndex)
                {
                    continue;
                }
                // Vector2.Distance drops z, so only the map position counts.
                float distance = Vector2.Distance(player.transform.position, pos);
                // Dictionary order is not fixed, so ties go to the lower key. For example, with
                // two players both at distance 3 and netIds 5 then 2, player 2 replaces player 5;
                // in the other order, 5 is never taken.
                if (distance < minDistance || (distance == minDistance && kvp.Key < nearestId))
                {
                    nearest = player;
                    nearestId = kvp.Key;
                    minDistance = distance;
                }
            }
            return nearest;
        }

        /// <summary>
        /// Whether the local player is the one nearest to (x, y), so that exactly one client acts
        /// for a thing shared by all; with no player on the floor the local one acts.
        /// </summary>
        public static bool IsNeareastCharacter(float x, float y)
        {
            // z is set to 0, and the distance ignores it anyway.
            Character nearest = GetNearestCharacter(new Vector3(x, y, 0));
            // Compares references, so this is true only when the player picked is the very object
            // held in Config.PlayerCharacter.
            return nearest == null || nearest == Config.PlayerCharacter;
        }

        #endregion

        #region Command, RPC and TargetRpc user code

        /// <summary>
        /// Runs on the server for the sender's object. The identity fields go first, then the
        /// floor, and IsInitInServer is raised last, so every value is set on the server before the
        /// flag and all of them are dirty in the same sync.
        /// </summary>
        public void CallCmdInitInServer(int creatureId, int sex, string playerName, int force, int armourId, int bodyId, int hairId, int curFloor)
        {
            NetworkCreatureId = creatureId;
            NetworkSex = sex;
            NetworkName = playerName;
            NetworkForce = force;
            NetworkArmourId = armourId;
            NetworkBodyId = bodyId;
            NetworkHairId = hairId;
            // Goes through CallCmdSetCurFloor, so the identity's FloorIndex is set along with the
            // floor.
            CallCmdSetCurFloor(curFloor);
            NetworkIsInitInServer = true;
        }

        public void CallCmdSetCurFloor(int floor)
        {
            // The setter skips an unchanged floor, but FloorIndex on the next line is written
            // every time.
            NetworkCurFloor = floor;
            netIdentity.FloorIndex = floor;
        }

        /// <summary>
        /// The movement input as the player's client sent it, with the position it started from
        /// (the mount's when riding); the server's copy of a remote player starts from there.
        /// </summary>
        public void CallCmdMoveControl(Vector3 movePos, float moveSpeed, bool moveUp, bool moveDown, bool moveLeft, bool moveRight)
        {
            // Stored on the server; clients get the flags and the speed through the SyncVars.
            NetworkMoveSpeed = moveSpeed;
            NetworkMoveUp = moveUp;
            NetworkMoveDown = moveDown;
            NetworkMoveLeft = moveLeft;
            NetworkMoveRight = moveRight;
            // Skipped for the host's own player, whose position this process already moves itself.
            if (!isLocalPlayer)
            {
                Character character = GetComponent<Character>();
                // When riding, the horse's transform takes the reported position instead of the
                // player's own.
                Transform body = character.Horse != null ? character.Horse.transform : transform;
                body.position = movePos;
            }
        }

        public void CallCmdStopAttack()
        {
            // The server only rebroadcasts the stop to the clients.
            RpcStopAttack();
        }

        public void CallRpcStopAttack()
        {
            // The client that sent the command skips it.
            if (!isLocalPlayer)
            {
                GetComponent<PlayerController>().StopAttack();
            }
        }

        public void CallCmdSetHoldItem(int id)
        {
            // Unlike the sleep and poison messages, the held item travels as a SyncVar, so its
            // current value is part of the object's synced state rather than a one-off message.
            NetworkHandHoldItemId = id;
        }

        public void CallCmdSetSleep(int bedItemId, int direction, Vector3 pos)
        {
            // Same relay pattern: the server passes the bed, direction and position on unchanged.
            RpcSetSleep(bedItemId, direction, pos);
        }

        /// <summary>The sleeping pose only; the sleep bar comes with the player's progress message.</summary>
        public void CallRpcSetSleep(int bedItemId, int direction, Vector3 pos)
        {
            if (!isLocalPlayer)
            {
                // The local player is skipped because it issued the command.
                GetComponent<SliderControler>().SetSleep(bedItemId, direction, pos, false);
            }
        }

        public void CallCmdBreakSleep()
        {
            RpcBreakSleep();
        }

        public void CallRpcBreakSleep()
        {
            if (!isLocalPlayer)
            {
                GetComponent<SliderControler>().BreakSleep();
            }
        }

        public void CallCmdPosionShow(bool isShow)
        {
            // Relayed as-is; the server keeps no poison state of its own.
            RpcPosionShow(isShow);
        }

        public void CallRpcPosionShow(bool isShow)
        {
            if (isLocalPlayer)
            {
                return;
            }
            // A player without a PlayerAoePoison child, including on this object itself, ignores
            // the message.
            PlayerAoePoison poison = GetComponentInChildren<PlayerAoePoison>();
            if (poison == null)
            {
                return;
            }
            if (isShow)
            {
                poison.OnShow();
            }
            else
            {
                poison.UnShow();
            }
        }

        public void CallCmdSetTargetFlyZoon(int flyZoon)
        {
            RpcSetTargetFlyZoon(flyZoon);
        }

        public void CallRpcSetTargetFlyZoon(int flyZoon)
        {
            if (isLocalPlayer)
            {
                return;
            }
            // A missing FlyLight is ignored; the int is cast straight to FlyZoon without a range
            // check.
            FlyLight flyLight = GetComponentInChildren<FlyLight>();
            if (flyLight != null)
            {
                flyLight.TargetFlyZoon = (FlyZoon)flyZoon;
            }
        }

        // The dungeons are kept by the server; it finds where the player goes and sends it there.

        public void CallCmdEnterBlackDungeon(int enterX, int enterY, int enterFloor)
        {
            // Runs on the server, which holds the dungeon data. The answer goes only to the
            // sending client, through connectionToClient.
            DungeonData targetData = Config.DungeonManager.GetBlackDungeonData(enterX, enterY, enterFloor, true);
            // On a null lookup nothing is sent back.
            if (targetData != null)
            {
                // The player lands at the dungeon's born point on the dungeon's floor;
                // GetTeleportPos turns the tile pair into the Vector3 that is sent.
                TargetSetPlayerPosFar(connectionToClient, DungeonManager.GetTeleportPos(targetData.BornX, targetData.BornY), targetData.DungeonFloor);
            }
        }

        public void CallCmdExitBlackDungeon(int exitX, int exitY, int dungeonFloor)
        {
            // Looks the dungeon up by the exit point and floor and sends the player to the
            // entrance point on the entrance floor.
            DungeonData targetData = Config.DungeonManager.FindBlackDungeon(exitX, exitY, dungeonFloor);
            if (targetData != null)
            {
                TargetSetPlayerPosFar(connectionToClient, DungeonManager.GetTeleportPos(targetData.EnterX, targetData.EnterY), targetData.EnterFloor);
            }
        }

        public void CallCmdEnterWhiteDungeon(int enterX, int enterY, int enterFloor, int index)
        {
            // The index is passed through to GetWhiteDungeonData along with the entrance point.
            DungeonData targetData = Config.DungeonManager.GetWhiteDungeonData(enterX, enterY, enterFloor, index, true);
            if (targetData != null)
            {
                TargetSetPlayerPosFar(connectionToClient, DungeonManager.GetTeleportPos(targetData.BornX, targetData.BornY), targetData.DungeonFloor);
            }
        }

        public void CallCmdForwardWhiteDungeon(int placementX, int placementY, int placementFloor)
        {
            // The lookup uses the floor below the placement's floor here and the floor above in
            // CallCmdBackWhiteDungeon. For example, a placement on floor 5 looks up floor 4 here
            // and floor 6 there.
            DungeonData targetData = Config.DungeonManager.FindWhiteDungeon(placementX, placementY, placementFloor - 1);
            if (targetData != null)
            {
                TargetSetPlayerPosFar(connectionToClient, DungeonManager.GetTeleportPos(targetData.BornX, targetData.BornY), targetData.DungeonFloor);
            }
        }

        public void CallCmdBackWhiteDungeon(int placementX, int placementY, int placementFloor)
        {
            DungeonData targetData = Config.DungeonManager.FindWhiteDungeon(placementX, placementY, placementFloor + 1);
            if (targetData != null)
            {
                // Unlike the forward case, the player lands at ExitX, ExitY, though still on
                // DungeonFloor.
                TargetSetPlayerPosFar(connectionToClient, DungeonManager.GetTeleportPos(targetData.ExitX, targetData.ExitY), targetData.DungeonFloor);
            }
        }

        public void CallCmdExitWhiteDungeon(int exitX, int exitY, int dungeonFloor)
        {
            DungeonData targetData = Config.DungeonManager.FindWhiteDungeon(exitX, exitY, dungeonFloor);
            if (targetData != null)
            {
                // Same lookup as the forward case with no floor offset, but the player returns to
                // the entrance point on EnterFloor.
                TargetSetPlayerPosFar(connectionToClient, DungeonManager.GetTeleportPos(targetData.EnterX, targetData.EnterY), targetData.EnterFloor);
            }
        }

        /// <summary>A death inside a dungeon is marked at the dungeon's entrance on the player's map.</summary>
        public void CallCmdAddDeadData(float playerX, float playerY, int deadFloor)
        {
            // Subtracts 0.25, doubles the result and truncates toward zero. For example, playerX
            // 10.75 gives (10.75 - 0.25) * 2 = 21, and 10.6 gives 20.7, which becomes 20.
            int x = (int)((playerX - 0.25) * 2);
            int y = (int)((playerY - 0.25) * 2);
            // On a null lookup nothing is marked.
            DungeonData dungeonData = Config.DungeonManager.FindDungeon(x, y, deadFloor);
            if (dungeonData != null)
            {
                // Sent only to the player who died, whose own DungeonManager records the mark.
                TargetAddDeadDataByDungeon(connectionToClient, dungeonData.EnterX, dungeonData.EnterY, dungeonData.EnterFloor);
            }
        }

        /// <summary>
        /// The target parameter is unused here. On the receiving client the reader passes
        /// connectionToServer as the target.
        /// </summary>
        public void CallTargetSetPlayerPosFar(NetworkConnection target, Vector3 pos, int floor)
        {
            GetComponent<PlayerController>().SetPlayerPosFar(pos, floor);
        }

        public void CallTargetAddDeadDataByDungeon(NetworkConnection target, int enterX, int enterY, int enterFloor)
        {
            Config.DungeonManager.AddDeadDataByDungeon(enterX, enterY, enterFloor);
        }

        #endregion

        #region Weaver: send methods

        /// <summary>
        /// The write order must match the reads in InvokeCmdCmdInitInServer exactly: creature, sex,
        /// name, force, armour, body, hair, floor. Packed ints take fewer bytes for small values.
        /// </summary>
        public void CmdInitInServer(int creatureId, int sex, string playerName, int force, int armourId, int bodyId, int hairId, int curFloor)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(creatureId);
            writer.WritePackedInt32(sex);
            writer.WriteString(playerName);
            writer.WritePackedInt32(force);
            writer.WritePackedInt32(armourId);
            writer.WritePackedInt32(bodyId);
            writer.WritePackedInt32(hairId);
            writer.WritePackedInt32(curFloor);
            // Dispatch is by the string name, which must equal the name registered in the static
            // constructor; 0 is the channel.
            SendCommandInternal(typeof(PlayerSync), "CmdInitInServer", writer, 0);
        }

        public void CmdSetCurFloor(int floor)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(floor);
            SendCommandInternal(typeof(PlayerSync), "CmdSetCurFloor", writer, 0);
        }

        /// <summary>
        /// Writes a Vector3, a float and four bools, in the same order that InvokeCmdCmdMoveControl
        /// reads them.
        /// </summary>
        public void CmdMoveControl(Vector3 movePos, float moveSpeed, bool moveUp, bool moveDown, bool moveLeft, bool moveRight)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteVector3(movePos);
            writer.WriteSingle(moveSpeed);
            writer.WriteBoolean(moveUp);
            writer.WriteBoolean(moveDown);
            writer.WriteBoolean(moveLeft);
            writer.WriteBoolean(moveRight);
            SendCommandInternal(typeof(PlayerSync), "CmdMoveControl", writer, 0);
        }

        /// <summary>
        /// Commands without arguments still send an empty writer.
        /// </summary>
        public void CmdStopAttack()
        {
            NetworkWriter writer = new NetworkWriter();
            SendCommandInternal(typeof(PlayerSync), "CmdStopAttack", writer, 0);
        }

        /// <summary>
        /// Called on the server; the RPC reaches the clients that observe this object.
        /// </summary>
        public void RpcStopAttack()
        {
            NetworkWriter writer = new NetworkWriter();
            SendRPCInternal(typeof(PlayerSync), "RpcStopAttack", writer, 0);
        }

        public void CmdSetHoldItem(int id)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(id);
            SendCommandInternal(typeof(PlayerSync), "CmdSetHoldItem", writer, 0);
        }

        public void CmdSetSleep(int bedItemId, int direction, Vector3 pos)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(bedItemId);
            writer.WritePackedInt32(direction);
            writer.WriteVector3(pos);
            SendCommandInternal(typeof(PlayerSync), "CmdSetSleep", writer, 0);
        }

        /// <summary>
        /// Writes the same three values in the same order as CmdSetSleep, so both readers use one
        /// layout.
        /// </summary>
        public void RpcSetSleep(int bedItemId, int direction, Vector3 pos)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(bedItemId);
            writer.WritePackedInt32(direction);
            writer.WriteVector3(pos);
            SendRPCInternal(typeof(PlayerSync), "RpcSetSleep", writer, 0);
        }

        public void CmdBreakSleep()
        {
            NetworkWriter writer = new NetworkWriter();
            SendCommandInternal(typeof(PlayerSync), "CmdBreakSleep", writer, 0);
        }

        public void RpcBreakSleep()
        {
            NetworkWriter writer = new NetworkWriter();
            SendRPCInternal(typeof(PlayerSync), "RpcBreakSleep", writer, 0);
        }

        public void CmdPosionShow(bool isShow)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteBoolean(isShow);
            SendCommandInternal(typeof(PlayerSync), "CmdPosionShow", writer, 0);
        }

        public void RpcPosionShow(bool isShow)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteBoolean(isShow);
            SendRPCInternal(typeof(PlayerSync), "RpcPosionShow", writer, 0);
        }

        public void CmdSetTargetFlyZoon(int flyZoon)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(flyZoon);
            SendCommandInternal(typeof(PlayerSync), "CmdSetTargetFlyZoon", writer, 0);
        }

        public void RpcSetTargetFlyZoon(int flyZoon)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(flyZoon);
            SendRPCInternal(typeof(PlayerSync), "RpcSetTargetFlyZoon", writer, 0);
        }

        public void CmdEnterBlackDungeon(int enterX, int enterY, int enterFloor)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(enterX);
            writer.WritePackedInt32(enterY);
            writer.WritePackedInt32(enterFloor);
            SendCommandInternal(typeof(PlayerSync), "CmdEnterBlackDungeon", writer, 0);
        }

        public void CmdExitBlackDungeon(int exitX, int exitY, int dungeonFloor)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(exitX);
            writer.WritePackedInt32(exitY);
            writer.WritePackedInt32(dungeonFloor);
            SendCommandInternal(typeof(PlayerSync), "CmdExitBlackDungeon", writer, 0);
        }

        public void CmdEnterWhiteDungeon(int enterX, int enterY, int enterFloor, int index)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(enterX);
            writer.WritePackedInt32(enterY);
            writer.WritePackedInt32(enterFloor);
            writer.WritePackedInt32(index);
            SendCommandInternal(typeof(PlayerSync), "CmdEnterWhiteDungeon", writer, 0);
        }

        public void CmdForwardWhiteDungeon(int placementX, int placementY, int placementFloor)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(placementX);
            writer.WritePackedInt32(placementY);
            writer.WritePackedInt32(placementFloor);
            SendCommandInternal(typeof(PlayerSync), "CmdForwardWhiteDungeon", writer, 0);
        }

        public void CmdBackWhiteDungeon(int placementX, int placementY, int placementFloor)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(placementX);
            writer.WritePackedInt32(placementY);
            writer.WritePackedInt32(placementFloor);
            SendCommandInternal(typeof(PlayerSync), "CmdBackWhiteDungeon", writer, 0);
        }

        public void CmdExitWhiteDungeon(int exitX, int exitY, int dungeonFloor)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(exitX);
            writer.WritePackedInt32(exitY);
            writer.WritePackedInt32(dungeonFloor);
            SendCommandInternal(typeof(PlayerSync), "CmdExitWhiteDungeon", writer, 0);
        }

        public void CmdAddDeadData(float playerX, float playerY, int deadFloor)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteSingle(playerX);
            writer.WriteSingle(playerY);
            writer.WritePackedInt32(deadFloor);
            SendCommandInternal(typeof(PlayerSync), "CmdAddDeadData", writer, 0);
        }

        /// <summary>
        /// Sent only to the connection passed as target, not to every observer.
        /// </summary>
        public void TargetSetPlayerPosFar(NetworkConnection target, Vector3 pos, int floor)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteVector3(pos);
            writer.WritePackedInt32(floor);
            SendTargetRPCInternal(target, typeof(PlayerSync), "TargetSetPlayerPosFar", writer, 0);
        }

        public void TargetAddDeadDataByDungeon(NetworkConnection target, int enterX, int enterY, int enterFloor)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(enterX);
            writer.WritePackedInt32(enterY);
            writer.WritePackedInt32(enterFloor);
            SendTargetRPCInternal(target, typeof(PlayerSync), "TargetAddDeadDataByDungeon", writer, 0);
        }

        #endregion

        #region Weaver: readers

        /// <summary>
        /// Runs once before the type is first used and registers each command and RPC name with its
        /// reader; TargetRpcs are registered in the RPC table too.
        /// </summary>
        static PlayerSync()
        {
            RegisterCommandDelegate(typeof(PlayerSync), "CmdInitInServer", InvokeCmdCmdInitInServer);
            RegisterCommandDelegate(typeof(PlayerSync), "CmdSetCurFloor", InvokeCmdCmdSetCurFloor);
            RegisterCommandDelegate(typeof(PlayerSync), "CmdMoveControl", InvokeCmdCmdMoveControl);
            RegisterCommandDelegate(typeof(PlayerSync), "CmdStopAttack", InvokeCmdCmdStopAttack);
            RegisterCommandDelegate(typeof(PlayerSync), "CmdSetHoldItem", InvokeCmdCmdSetHoldItem);
            RegisterCommandDelegate(typeof(PlayerSync), "CmdSetSleep", InvokeCmdCmdSetSleep);
            RegisterCommandDelegate(typeof(PlayerSync), "CmdBreakSleep", InvokeCmdCmdBreakSleep);
            RegisterCommandDelegate(typeof(PlayerSync), "CmdPosionShow", InvokeCmdCmdPosionShow);
            RegisterCommandDelegate(typeof(PlayerSync), "CmdSetTargetFlyZoon", InvokeCmdCmdSetTargetFlyZoon);
            RegisterCommandDelegate(typeof(PlayerSync), "CmdEnterBlackDungeon", InvokeCmdCmdEnterBlackDungeon);
            RegisterCommandDelegate(typeof(PlayerSync), "CmdExitBlackDungeon", InvokeCmdCmdExitBlackDungeon);
            RegisterCommandDelegate(typeof(PlayerSync), "CmdEnterWhiteDungeon", InvokeCmdCmdEnterWhiteDungeon);
            RegisterCommandDelegate(typeof(PlayerSync), "CmdForwardWhiteDungeon", InvokeCmdCmdForwardWhiteDungeon);
            RegisterCommandDelegate(typeof(PlayerSync), "CmdBackWhiteDungeon", InvokeCmdCmdBackWhiteDungeon);
            RegisterCommandDelegate(typeof(PlayerSync), "CmdExitWhiteDungeon", InvokeCmdCmdExitWhiteDungeon);
            RegisterCommandDelegate(typeof(PlayerSync), "CmdAddDeadData", InvokeCmdCmdAddDeadData);
            RegisterRpcDelegate(typeof(PlayerSync), "RpcStopAttack", InvokeRpcRpcStopAttack);
            RegisterRpcDelegate(typeof(PlayerSync), "RpcSetSleep", InvokeRpcRpcSetSleep);
            RegisterRpcDelegate(typeof(PlayerSync), "RpcBreakSleep", InvokeRpcRpcBreakSleep);
            RegisterRpcDelegate(typeof(PlayerSync), "RpcPosionShow", InvokeRpcRpcPosionShow);
            RegisterRpcDelegate(typeof(PlayerSync), "RpcSetTargetFlyZoon", InvokeRpcRpcSetTargetFlyZoon);
            RegisterRpcDelegate(typeof(PlayerSync), "TargetSetPlayerPosFar", InvokeRpcTargetSetPlayerPosFar);
            RegisterRpcDelegate(typeof(PlayerSync), "TargetAddDeadDataByDungeon", InvokeRpcTargetAddDeadDataByDungeon);
        }

        /// <summary>
        /// Logs and drops a command that reaches a process with no active server. C# evaluates
        /// arguments left to right, so the reads follow the written order.
        /// </summary>
        protected static void InvokeCmdCmdInitInServer(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdInitInServer called on client.");
                return;
            }
            ((PlayerSync)obj).CallCmdInitInServer(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadString(), reader.ReadPackedInt32(),
                reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        protected static void InvokeCmdCmdSetCurFloor(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetCurFloor called on client.");
                return;
            }
            ((PlayerSync)obj).CallCmdSetCurFloor(reader.ReadPackedInt32());
        }

        /// <summary>
        /// The Vector3 comes first, then the float and the four bools, matching CmdMoveControl.
        /// </summary>
        protected static void InvokeCmdCmdMoveControl(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdMoveControl called on client.");
                return;
            }
            ((PlayerSync)obj).CallCmdMoveControl(reader.ReadVector3(), reader.ReadSingle(), reader.ReadBoolean(), reader.ReadBoolean(), reader.ReadBoolean(), reader.ReadBoolean());
        }

        protected static void InvokeCmdCmdStopAttack(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdStopAttack called on client.");
                return;
            }
            ((PlayerSync)obj).CallCmdStopAttack();
        }

        protected static void InvokeCmdCmdSetHoldItem(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetHoldItem called on client.");
                return;
            }
            ((PlayerSync)obj).CallCmdSetHoldItem(reader.ReadPackedInt32());
        }

        protected static void InvokeCmdCmdSetSleep(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetSleep called on client.");
                return;
            }
            ((PlayerSync)obj).CallCmdSetSleep(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadVector3());
        }

        protected static void InvokeCmdCmdBreakSleep(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdBreakSleep called on client.");
                return;
            }
            ((PlayerSync)obj).CallCmdBreakSleep();
        }

        protected static void InvokeCmdCmdPosionShow(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdPosionShow called on client.");
                return;
            }
            ((PlayerSync)obj).CallCmdPosionShow(reader.ReadBoolean());
        }

        protected static void InvokeCmdCmdSetTargetFlyZoon(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetTargetFlyZoon called on client.");
                return;
            }
            ((PlayerSync)obj).CallCmdSetTargetFlyZoon(reader.ReadPackedInt32());
        }

        protected static void InvokeCmdCmdEnterBlackDungeon(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdEnterBlackDungeon called on client.");
                return;
            }
            ((PlayerSync)obj).CallCmdEnterBlackDungeon(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        protected static void InvokeCmdCmdExitBlackDungeon(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdExitBlackDungeon called on client.");
                return;
            }
            ((PlayerSync)obj).CallCmdExitBlackDungeon(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        protected static void InvokeCmdCmdEnterWhiteDungeon(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdEnterWhiteDungeon called on client.");
                return;
            }
            ((PlayerSync)obj).CallCmdEnterWhiteDungeon(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        protected static void InvokeCmdCmdForwardWhiteDungeon(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdForwardWhiteDungeon called on client.");
                return;
            }
            ((PlayerSync)obj).CallCmdForwardWhiteDungeon(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        protected static void InvokeCmdCmdBackWhiteDungeon(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdBackWhiteDungeon called on client.");
                return;
            }
            ((PlayerSync)obj).CallCmdBackWhiteDungeon(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        protected static void InvokeCmdCmdExitWhiteDungeon(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdExitWhiteDungeon called on client.");
                return;
            }
            ((PlayerSync)obj).CallCmdExitWhiteDungeon(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// ReadSingle matches the WriteSingle calls in CmdAddDeadData; the floor is read as a
        /// packed int.
        /// </summary>
        protected static void InvokeCmdCmdAddDeadData(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdAddDeadData called on client.");
                return;
            }
            ((PlayerSync)obj).CallCmdAddDeadData(reader.ReadSingle(), reader.ReadSingle(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// RPC readers check the opposite side: they need an active client.
        /// </summary>
        protected static void InvokeRpcRpcStopAttack(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcStopAttack called on server.");
                return;
            }
            ((PlayerSync)obj).CallRpcStopAttack();
        }

        protected static void InvokeRpcRpcSetSleep(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSetSleep called on server.");
                return;
            }
            ((PlayerSync)obj).CallRpcSetSleep(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadVector3());
        }

        protected static void InvokeRpcRpcBreakSleep(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcBreakSleep called on server.");
                return;
            }
            ((PlayerSync)obj).CallRpcBreakSleep();
        }

        protected static void InvokeRpcRpcPosionShow(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcPosionShow called on server.");
                return;
            }
            ((PlayerSync)obj).CallRpcPosionShow(reader.ReadBoolean());
        }

        protected static void InvokeRpcRpcSetTargetFlyZoon(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSetTargetFlyZoon called on server.");
                return;
            }
            ((PlayerSync)obj).CallRpcSetTargetFlyZoon(reader.ReadPackedInt32());
        }

        /// <summary>
        /// On a client, the object's connection to the server stands in for the target, and the
        /// Call method ignores it.
        /// </summary>
        protected static void InvokeRpcTargetSetPlayerPosFar(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetSetPlayerPosFar called on server.");
                return;
            }
            ((PlayerSync)obj).CallTargetSetPlayerPosFar(obj.connectionToServer, reader.ReadVector3(), reader.ReadPackedInt32());
        }

        /// <summary>
        /// The three packed ints come back in the order TargetAddDeadDataByDungeon wrote them: x,
        /// y, floor.
        /// </summary>
        protected static void InvokeRpcTargetAddDeadDataByDungeon(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("TargetRPC TargetAddDeadDataByDungeon called on server.");
                return;
            }
            ((PlayerSync)obj).CallTargetAddDeadDataByDungeon(obj.connectionToServer, reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        #endregion
    }
}
