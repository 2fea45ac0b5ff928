/*
 * Carries out the bodies of Messages' network calls and the creature, pet, boss, map, chest, clock
 * and heartbeat work around them. Most features follow one path: a client calls a command, its
 * CallCmd body runs on the server, changes the server's copy and answers with an Rpc to every
 * client or a Target call to the asker. The Rpc bodies return early on the host, which has already
 * applied the change in the command, and on the client that sent it. Shared state ties the calls
 * together: the Creatures table holds a client's own creatures under their message key until their
 * spawn returns, NetworkIdentity.CustomData holds the spawn message that SavePetCustomData keeps
 * current, HarvesterUsers records who works each harvester, and CreatureFloorNodes holds the
 * parent node of each floor. InitCreatureSpawn must run after the game scene is built, and
 * InitMsgHeartBeat starts a client's 10-second heartbeat with its 60-second limit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mirror;
using UnityEngine;
using Quavora;

namespace Keplerth
{
    /// <summary>
    /// The user code of the commands and RPCs whose body stands nowhere else (CallCmdX runs on the
    /// server, CallRpcX and CallTargetX on a client), and the creature, heartbeat and world-clock
    /// work of Messages. Inside an RPC, isLocalPlayer tells the client whose command caused it: that
    /// client has made the change on its own side already.
    /// </summary>
    public partial class Messages
    {
        /// <summary>Harvesters being worked, by (x, y, floor): the connection id of the player at it.</summary>
        private static readonly Dictionary<Vector3Int, int> HarvesterUsers = new Dictionary<Vector3Int, int>();

        /// <summary>Seconds between two heartbeats of a client; the server gives up after 60 without one.</summary>
        private const float HeartBeatInterval = 10f;

        #region Creatures

        /// <summary>
        /// A creature that was made here becomes a network object: the host spawns it at once (owned
        /// by this player, who runs its AI); a client asks the server, and keeps the creature under
        /// the message key until the spawn comes back (CreateBaseCreature).
        /// </summary>
        public static void SendAddCreature(Character monster)
        {
            // Does nothing in single-player, before a Messages object exists, or for a missing
            // creature, so callers may call this for every creature they make.
            if (!KNetworkManager.IsMultiple() || Config.Messages == null || monster == null)
            {
                return;
            }
            NetworkIdentity identity = monster.GetComponent<NetworkIdentity>();
            // A netId other than 0 means the object is already a network object, so a second call
            // for the same creature spawns nothing; without a NetworkIdentity the creature cannot
            // be spawned at all.
            if (identity == null || identity.netId != 0)
            {
                return;
            }
            Vector3 pos = monster.transform.position;
            // The key is one past the last key handed out on this machine. It links the pending
            // object stored below to the spawn message that comes back for it.
            CreatureMsg msg = new CreatureMsg
            {
                x = pos.x,
                y = pos.y,
                creatureId = monster.CreatureId,
                animalData = monster.AnimalData,
                key = ++CreatureIndex
            };
            // The bytes and the floor are put on the identity before any spawn, so the object
            // already carries its message and floor when it becomes a network object.
            byte[] data = Serialize(msg);
            identity.CustomData = data;
            identity.FloorIndex = monster.CurFloor;
            // On the host the server is local, so the creature is spawned at once and owned by the
            // connection of Config.Messages, the local player's.
            if (NetworkServer.active)
            {
                NetworkServer.Spawn(monster.gameObject, Config.Messages.connectionToClient);
            }
            else
            {
                // The object is stored under its key before the command leaves. When the spawn
                // returns, CreateBaseCreature finds it there and reuses it rather than making a
                // second copy.
                Creatures[msg.key] = monster.gameObject;
                Config.Messages.CmdCreateCreature(data, monster.CurFloor);
            }
        }

        /// <summary>
        /// Makes the creature of a spawn message (CreatureMsg): the server's copy of a creature a
        /// client made, or a client's copy of a spawned creature. The client that made it takes its
        /// own object back.
        /// </summary>
        public static GameObject CreateBaseCreature(byte[] data, int floorIndex)
        {
            // Runs on the server for a client's creature and on each client for a spawned one. The
            // key in the message decides whether this machine already holds the object.
            CreatureMsg msg = Deserialize<CreatureMsg>(data);
            Character creature = null;
            GameObject pending;
            // Only the client that sent the message finds its key here. The entry is removed
            // whether or not it is reused, so each key matches at most once.
            if (Creatures.TryGetValue(msg.key, out pending))
            {
                Creatures.Remove(msg.key);
                Character own = pending != null ? pending.GetComponent<Character>() : null;
                // The pending object is reused only if it still exists and has the same creature
                // id. For example, if it was destroyed while waiting, pending is null, own is
                // null, and a new creature is made below.
                if (own != null && own.CreatureId == msg.creatureId)
                {
                    creature = own;
                }
            }
            if (creature == null)
            {
                // A creature with animal data, such as a pet, is rebuilt from that data by
                // DoCreateAnimal. A plain creature is made from its id at the message's position,
                // with z set to 0.
                if (msg.animalData != null)
                {
                    creature = Config.MonsterSpawn.DoCreateAnimal(msg.animalData, true, true);
                }
                else
                {
                    creature = Config.MonsterSpawn.CreateCreature(new Vector3(msg.x, msg.y, 0), msg.creatureId, true);
                }
            }
            // If neither creator produced a creature, the caller receives null and no identity
            // data is set.
            if (creature == null)
            {
                return null;
            }
            // The floor, the floor node parent and the identity's data are set on a reused object
            // as well as a new one, so both end up the same.
            creature.CurFloor = floorIndex;
            creature.transform.SetParent(GetCreatureFloorNode(floorIndex).transform);
            NetworkIdentity identity = creature.GetComponent<NetworkIdentity>();
            identity.CustomData = data;
            identity.FloorIndex = floorIndex;
            return creature.gameObject;
        }

        /// <summary>
        /// Keeps a pet's current data (hunger, name, level, ...) in its spawn message, so that a
        /// player who sees it later gets it as it is now. With isOnlyServer only the server keeps
        /// it: its copy is the one new observers are sent.
        /// </summary>
        public static void SavePetCustomData(Character pet, bool isOnlyServer)
        {
            // With isOnlyServer a client returns here, so only the server's copy is rewritten. A
            // single-player game or a missing pet also does nothing.
            if (!KNetworkManager.IsMultiple() || pet == null || (isOnlyServer && !NetworkServer.active))
            {
                return;
            }
            NetworkIdentity identity = pet.GetComponent<NetworkIdentity>();
            // A netId of 0 means the pet is not yet a network object, so there is no spawn message
            // to keep current.
            if (identity == null || identity.netId == 0)
            {
                return;
            }
            CreatureMsg msg;
            // An existing message is reused, so its key and spawn position stay as they were and
            // only the creature id and animal data are replaced below. Without one, a new message
            // takes the pet's current position, and its key keeps its default.
            if (identity.CustomData != null)
            {
                msg = Deserialize<CreatureMsg>(identity.CustomData);
            }
            else
            {
                msg = new CreatureMsg { x = pet.transform.position.x, y = pet.transform.position.y };
            }
            msg.creatureId = pet.CreatureId;
            msg.animalData = pet.AnimalData;
            identity.CustomData = Serialize(msg);
        }

        /// <summary>
        /// The server lets go of a creature: one still dying finishes its death, then it leaves the
        /// active creatures and goes back to its pool, which takes it out of the network.
        /// </summary>
        public void OnServerDeleteCreature(NetworkIdentity networkIdentity)
        {
            if (networkIdentity == null)
            {
                return;
            }
            // A null identity is ignored. Everything else, including any unfinished death and the
            // return to the pool, happens inside UnSpawnCreatureObject.
            KSpawnManager.This.UnSpawnCreatureObject(networkIdentity.gameObject);
        }

        /// <summary>
        /// A drop item from its spawn data (a serialized ItemData), laid down on its floor at pos.
        /// </summary>
        public static GameObject CreateDropItem(byte[] data, Vector3 pos)
        {
            ItemData item = Deserialize<ItemData>(data);
            // A drop whose TimeSecs holds int.MinValue is laid down as a player's death drop.
            // Every other drop, including one without dropItemData, uses DropType.None.
            DropType dropType = item.dropItemData != null && item.dropItemData.TimeSecs == int.MinValue ? DropType.PlayerDeadDrop : DropType.None;
            GameObject drop = Config.DropItems.SetLocalDropItem(item, pos, dropType);
            NetworkIdentity identity = drop.GetComponent<NetworkIdentity>();
            if (identity != null)
            {
                identity.CustomData = data;
                // The floor comes from the drop's own data. A drop without dropItemData is given
                // the floor currently shown.
                identity.FloorIndex = item.dropItemData != null ? item.dropItemData.FloorIndex : Config.FloorIndex;
            }
            // Assumes the object returned by SetLocalDropItem has a DropItem component. The drop
            // animation starts whether or not it has a NetworkIdentity.
            drop.GetComponent<DropItem>().StartDropAni();
            return drop;
        }

        /// <summary>
        /// After the game scene is built: the network creatures of this game hang under its
        /// MonsterSpawn, one node per floor (the nodes of an earlier game went with its scene).
        /// </summary>
        private void InitCreatureSpawn()
        {
            // Must run after the game scene is built, because Parent is read from
            // Config.MonsterSpawn at that moment.
            Parent = Config.MonsterSpawn.gameObject;
            // The floor nodes are cleared rather than reused. GetCreatureFloorNode makes them
            // again under the new Parent the first time each floor is asked for.
            CreatureFloorNodes.Clear();
        }

        /// <summary>The node under Parent that holds the network creatures of a floor.</summary>
        private static GameObject GetCreatureFloorNode(int floor)
        {
            GameObject node;
            // The null check also catches a node that was destroyed with its scene while the
            // dictionary still held it, so a stale entry is replaced rather than returned.
            if (!CreatureFloorNodes.TryGetValue(floor, out node) || node == null)
            {
                node = new GameObject("CreatureFloor" + floor);
                // Before InitCreatureSpawn has set Parent, the node hangs under
                // Config.MonsterSpawn directly.
                node.transform.SetParent((Parent != null ? Parent : Config.MonsterSpawn.gameObject).transform);
                CreatureFloorNodes[floor] = node;
            }
            return node;
        }

        private static Character GetCharacter(uint netId)
        {
            NetworkIdentity identity;
            // The value 0 is never a spawned netId, so it returns null without a lookup. An id
            // that is unknown, or whose identity has been destroyed, also gives null, and every
            // caller below checks for that.
            if (netId == 0 || !NetworkIdentity.spawned.TryGetValue(netId, out identity) || identity == null)
            {
                return null;
            }
            return identity.GetComponent<Character>();
        }

        /// <summary>A placement a creature puts back when it goes (Character.CreatePlacementInfo).</summary>
        private static void SetCreaturePlacement(uint netId, int placementId, float x, float y, int floor)
        {
            Character creature = GetCharacter(netId);
            if (creature == null)
            {
                return;
            }
            // Replaces any placement the creature held before, so the last bind wins.
            creature.CreatePlacementInfo = new CreaturePlacement
            {
                placementId = placementId,
                x = x,
                y = y,
                floor = floor
            };
        }

        public void CallCmdBindCreaturePlacement(uint netId, int placementId, float x, float y, int floor)
        {
            // The server stores nothing here itself; each client, including the host's, sets the
            // placement in the RPC.
            RpcBindCreaturePlacement(netId, placementId, x, y, floor);
        }

        public void CallRpcBindCreaturePlacement(uint netId, int placementId, float x, float y, int floor)
        {
            // The client whose command caused the RPC has already set the placement on its own
            // copy.
            if (isLocalPlayer)
            {
                return;
            }
            SetCreaturePlacement(netId, placementId, x, y, floor);
        }

        public void CallCmdQueryCreaturePlacement(uint netId)
        {
            // With no creature or no placement info, the asker gets no answer at all and its
            // creature keeps whatever it held.
            Character creature = GetCharacter(netId);
            if (creature == null || creature.CreatePlacementInfo == null)
            {
                return;
            }
            CreaturePlacement info = creature.CreatePlacementInfo;
            // connectionToClient belongs to this player object, so only the player who asked
            // receives the placement.
            TargetQueryCreaturePlacement(connectionToClient, netId, info.placementId, info.x, info.y, info.floor);
        }

        public void CallTargetQueryCreaturePlacement(NetworkConnection target, uint netId, int placementId, float x, float y, int floor)
        {
            SetCreaturePlacement(netId, placementId, x, y, floor);
        }

        /// <summary>
        /// A creature under attack calls the creatures of its own force around it (its
        /// SameForceRange): each is told on the client that runs its AI, as if the attacker had hit it.
        /// </summary>
        public void CallCmdCallPartner(uint callerNetId, uint attackerNetId)
        {
            Character caller = GetCharacter(callerNetId);
            // A creature without a SameForceRange object has no partners to call, and nothing is
            // sent.
            if (caller == null || caller.SameForceRange == null)
            {
                return;
            }
            SameForceRange range = caller.SameForceRange.GetComponent<SameForceRange>();
            if (range == null)
            {
                return;
            }
            // The loop walks a copy of what SelectTargetAll returns, so changes to that collection
            // during the loop do not affect it.
            foreach (IFightTarget target in new List<IFightTarget>(range.SelectTargetAll()))
            {
                Character partner = target as Character;
                // Targets that are not creatures, the caller itself, and creatures that are not
                // yet network objects are skipped.
                if (partner == null || partner == caller || partner.netId == 0)
                {
                    continue;
                }
                // Each partner's call goes only to the connection that owns it. A partner without
                // an owning client connection is skipped.
                NetworkConnection owner = partner.netIdentity.connectionToClient;
                if (owner != null)
                {
                    TargetCallPartner(owner, partner.netId, attackerNetId);
                }
            }
        }

        public void CallTargetCallPartner(NetworkConnection target, uint partnerNetId, uint attackerNetId)
        {
            Character partner = GetCharacter(partnerNetId);
            Character attacker = GetCharacter(attackerNetId);
            // A dead partner, one with no AI, or an attacker this client does not know ends the
            // call without a reaction.
            if (partner == null || attacker == null || !partner.Alive || partner.aiCon.ai == null)
            {
                return;
            }
            // The partner's AI receives the attacker through OnHit, the same call a real hit would
            // make, so it reacts the same way.
            partner.aiCon.ai.OnHit(partner.aiCon, attacker);
        }

        #endregion

        #region Creature skills seen by every client

        public void CallRpcBossBoarAppearEffect(int floor, Vector3 pos)
        {
            // The sender already showed the effect, and clients on other floors would show it in
            // the wrong place.
            if (isLocalPlayer || floor != Config.FloorIndex)
            {
                return;
            }
            GameObject appear = Instantiate(Config.BagInfoScript.BossBoarAppearAni);
            appear.transform.position = pos;
            // The effect object is removed after 3 seconds, whether or not its animation has
            // finished.
            Destroy(appear, 3f);
        }

        public void CallRpcUseNet(int floor, NetworkIdentity from, NetworkIdentity target)
        {
            // A missing thrower or target ends the call before anything is made.
            if (isLocalPlayer || floor != Config.FloorIndex || from == null || target == null)
            {
                return;
            }
            Character thrower = from.GetComponent<Character>();
            // The net prefab is taken from the thrower's own SkillParams, so each creature kind
            // throws its own net.
            Instantiate(thrower.aiCon.SkillParams.NetSkill).GetComponent<SkillUseNet>().BeginFly(thrower, target.GetComponent<Character>());
        }

        public void CallRpcDilling(int floor, NetworkIdentity from, NetworkIdentity target)
        {
            // Unlike the net, a missing target does not stop the skill; only the digger is
            // required.
            if (isLocalPlayer || floor != Config.FloorIndex || from == null)
            {
                return;
            }
            Character digger = from.GetComponent<Character>();
            Character prey = target != null ? target.GetComponent<Character>() : null;
            // prey is null when the target identity is missing, and BeginDilling receives that
            // null.
            Instantiate(digger.aiCon.SkillParams.DillingSkill).GetComponent<SkillDilling>().BeginDilling(digger, prey);
        }

        public void CallRpcTreasureGoblinOpenDoor(int floor, NetworkIdentity goblin)
        {
            if (isLocalPlayer || floor != Config.FloorIndex || goblin == null)
            {
                return;
            }
            Character character = goblin.GetComponent<Character>();
            // A goblin without its extra body model has no door effect to show.
            if (character.ExBodyModels == null)
            {
                return;
            }
            // The open door effect is placed at the goblin's position, where the goblin is on this
            // client.
            Instantiate(character.ExBodyModels.GetComponent<RifterExModel>().OpenDoor).transform.position = goblin.transform.position;
        }

        #endregion

        #region Horse and pet

        /// <summary>A rider and its mount, as PetManager.SetRideHorse and MonsterSpawn.DoCreateHorse tie them.</summary>
        private static void BindHorseLinks(Character owner, Character horse)
        {
            // When both links already point at each other, nothing is redone, so a repeated bind
            // does not create a new AI.
            if (owner == null || horse == null || (owner.Horse == horse && horse.HorseOnwer == owner))
            {
                return;
            }
            owner.Horse = horse;
            horse.HorseOnwer = owner;
            // The rider's body and walk boxes stay off while it is mounted. UnbindHorseLinks turns
            // them back on.
            owner.BodyMutexBox.SetActive(false);
            owner.WalkBox.SetActive(false);
            // A player's mount gets the horse AI of its own creature id. A creature's mount gets
            // the AI of its rider's id, so the same horse kind can act differently under different
            // riders.
            int ai = DataBase.ConfigCreature.getHorseAi(owner.IsPlayer ? horse.CreatureId : owner.CreatureId);
            horse.aiCon.aiId = ai;
            horse.aiCon.ai = Ai.Create(ai, horse.aiCon);
            if (horse.AnimalData != null && horse.AnimalData.SelfAnimalData != null)
            {
                // ActionType 4 is the mount's action. The other values in this file are 1 for a
                // follower, 2 for standing, 5 for guarding and 0 for a released wild creature.
                horse.AnimalData.SelfAnimalData.ActionType = 4;
                horse.PetModelUI.GetComponent<PetModelUI>().ShowUI(horse);
            }
        }

        /// <summary>The mount goes back to standing on its own, its rider back on foot.</summary>
        private static void UnbindHorseLinks(Character owner, Character horse)
        {
            // The rider is changed only if it still rides this horse, so an unbind that arrives
            // late does not free a newer mount.
            if (owner != null && horse != null && owner.Horse == horse)
            {
                owner.Horse = null;
                owner.BodyMutexBox.SetActive(true);
                owner.WalkBox.SetActive(true);
            }
            // The horse is freed if its owner is this rider, or if the rider could not be found.
            // For example, if the rider's netId no longer resolves, owner is null and the horse
            // still returns to standing.
            if (horse != null && horse.HorseOnwer != null && (owner == null || horse.HorseOnwer == owner))
            {
                horse.HorseOnwer = null;
                ReleaseToStand(horse);
            }
        }

        /// <summary>A follower and its owner, as PetManager.SetPetFollow and MonsterSpawn.DoCreatePet tie them.</summary>
        private static void BindPetLinks(Character owner, Character pet)
        {
            // When both links already point at each other, nothing is redone, so a repeated bind
            // does not create a new AI.
            if (owner == null || pet == null || (owner.Pet == pet && pet.PetOnwer == owner))
            {
                return;
            }
            owner.Pet = pet;
            pet.PetOnwer = owner;
            // The same rule as for mounts: a player's pet uses its own id for the pet AI, a
            // creature's pet uses its owner's id.
            int ai = DataBase.ConfigCreature.getPetAi(owner.IsPlayer ? pet.CreatureId : owner.CreatureId);
            pet.aiCon.aiId = ai;
            pet.aiCon.ai = Ai.Create(ai, pet.aiCon);
            // Only a player's pet loses its body and walk boxes while following. A creature's pet
            // keeps them.
            if (owner.IsPlayer)
            {
                pet.WalkBox.SetActive(false);
                pet.BodyMutexBox.SetActive(false);
            }
            if (pet.AnimalData != null && pet.AnimalData.SelfAnimalData != null)
            {
                pet.AnimalData.SelfAnimalData.ActionType = 1;
                pet.PetModelUI.GetComponent<PetModelUI>().ShowUI(pet);
            }
        }

        private static void UnbindPetLinks(Character owner, Character pet)
        {
            // The owner is changed only while this pet is still its pet.
            if (owner != null && pet != null && owner.Pet == pet)
            {
                owner.Pet = null;
            }
            // The pet is freed if its owner is this one or could not be found. That mirrors the
            // mount case, so a pet whose owner is gone still returns to standing.
            if (pet != null && pet.PetOnwer != null && (owner == null || pet.PetOnwer == owner))
            {
                pet.PetOnwer = null;
                pet.WalkBox.SetActive(true);
                pet.BodyMutexBox.SetActive(true);
                ReleaseToStand(pet);
            }
        }

        /// <summary>Back to the creature's own AI; a player's pet stays where it is (PetManager.SetPetStand).</summary>
        private static void ReleaseToStand(Character creature)
        {
            // The creature gets back the AI of its own id, the one it has when it is not linked.
            int ai = DataBase.ConfigCreature.getAi(creature.CreatureId);
            creature.aiCon.aiId = ai;
            creature.aiCon.ai = Ai.Create(ai, creature.aiCon);
            // Only creatures with their own animal data get a stand point, and it is their current
            // position. Their name label is shown again.
            if (creature.AnimalData != null && creature.AnimalData.SelfAnimalData != null)
            {
                creature.aiCon.CurState = ActionStateType.DoNothing;
                creature.AnimalData.SelfAnimalData.StandX = creature.transform.position.x;
                creature.AnimalData.SelfAnimalData.StandY = creature.transform.position.y;
                creature.AnimalData.SelfAnimalData.ActionType = 2;
                creature.PetModelUI.GetComponent<PetModelUI>().ShowName(creature);
            }
        }

        public void CallRpcBindHorse(uint ownerNetId, uint horseNetId)
        {
            // Both netIds are resolved on each client. If either is unknown, BindHorseLinks
            // receives null and does nothing.
            BindHorseLinks(GetCharacter(ownerNetId), GetCharacter(horseNetId));
        }

        public void CallRpcUnBindHorse(uint ownerNetId, uint horseNetId)
        {
            // Unlike binding, an unbind still frees the horse when only the horse's netId
            // resolves.
            UnbindHorseLinks(GetCharacter(ownerNetId), GetCharacter(horseNetId));
        }

        public void CallRpcBindPet(uint ownerNetId, uint petNetId)
        {
            BindPetLinks(GetCharacter(ownerNetId), GetCharacter(petNetId));
        }

        public void CallRpcUnBindPet(uint ownerNetId, uint petNetId)
        {
            UnbindPetLinks(GetCharacter(ownerNetId), GetCharacter(petNetId));
        }

        /// <summary>The pet leaves its owner, as CallCmdUnbindHorse does for a mount.</summary>
        public void CallCmdUnbindPet(uint ownerNetId, uint petNetId)
        {
            // A netId of 0 is never a network object, so such a call is dropped before any lookup.
            if (ownerNetId == 0 || petNetId == 0)
            {
                return;
            }
            NetworkIdentity player;
            NetworkIdentity pet;
            // Both objects must be spawned. A missing one sends no RPC, and the link stays as it
            // was on every client.
            if (!NetworkIdentity.spawned.TryGetValue(ownerNetId, out player) || !NetworkIdentity.spawned.TryGetValue(petNetId, out pet))
            {
                return;
            }
            // The owner's and the pet's CreatureSync link fields are cleared on the server before
            // the clients are told to unbind.
            player.GetComponent<CreatureSync>().NetworkpetNetId = 0;
            pet.GetComponent<CreatureSync>().NetworkpetOnwerNetId = 0;
            RpcUnBindPet(ownerNetId, petNetId);
        }

        // A pet's change is made on the server's copy (unless the host's own player made it, whose
        // copy that is), kept in its spawn data and sent to the other clients.

        public void CallCmdPetSaved(NetworkIdentity pet)
        {
            if (pet == null)
            {
                return;
            }
            Character character = pet.GetComponent<Character>();
            // The host's own player runs on the server, so its change is already made here and is
            // not applied twice.
            if (!isLocalPlayer)
            {
                character.PetSaved(true);
            }
            // The spawn data is rewritten after the change, so a player who sees the pet later
            // receives the saved state.
            SavePetCustomData(character, true);
            RpcPetSaved(pet);
        }

        public void CallRpcPetSaved(NetworkIdentity pet)
        {
            // The host applied the change in the command, and the sender applied it on its own
            // side.
            if (NetworkServer.active || isLocalPlayer || pet == null)
            {
                return;
            }
            pet.GetComponent<Character>().PetSaved(true);
        }

        private static void SetPetHunger(Character pet, int hunger)
        {
            // Creatures without their own animal data have no hunger to set, and the call does
            // nothing.
            if (pet.AnimalData == null || pet.AnimalData.SelfAnimalData == null)
            {
                return;
            }
            pet.AnimalData.SelfAnimalData.CurHunger = hunger;
            // The pet's UI is refreshed at once, so the new hunger shows without waiting for
            // another update.
            pet.PetModelUI.GetComponent<PetModelUI>().UpdateUI(pet);
        }

        public void CallCmdSetPetHunger(NetworkIdentity pet, int hunger)
        {
            if (pet == null)
            {
                return;
            }
            Character character = pet.GetComponent<Character>();
            if (!isLocalPlayer)
            {
                // Applied on the server for another player's pet; the host's own player has
                // already done it.
                SetPetHunger(character, hunger);
            }
            SavePetCustomData(character, true);
            RpcSetPetHunger(pet, hunger);
        }

        public void CallRpcSetPetHunger(NetworkIdentity pet, int hunger)
        {
            if (NetworkServer.active || isLocalPlayer || pet == null)
            {
                return;
            }
            // Only clients that neither sent the change nor host the game reach this point.
            SetPetHunger(pet.GetComponent<Character>(), hunger);
        }

        private static void SetPetBeDyingTime(Character pet, float beDyingTime)
        {
            if (pet.AnimalData == null || pet.AnimalData.SelfAnimalData == null)
            {
                return;
            }
            pet.AnimalData.SelfAnimalData.BeDyingTime = beDyingTime;
            // The dying UI is refreshed only while the time is below PetModelUI.MaxBeDyingTime,
            // but the value is stored in every case.
            if (beDyingTime < PetModelUI.MaxBeDyingTime)
            {
                pet.PetModelUI.GetComponent<PetModelUI>().UpdateBeDyingUI(pet);
            }
            // The minimap knows pets by their BronTime, not by netId, so the same pet keeps its
            // marker across spawns.
            Config.MiniMapManagerScript.PetUpdateDying(pet.AnimalData.BronTime, beDyingTime);
        }

        public void CallCmdSetBeDyingTime(NetworkIdentity pet, float beDyingTime)
        {
            if (pet == null)
            {
                return;
            }
            Character character = pet.GetComponent<Character>();
            if (!isLocalPlayer)
            {
                // Skipped for the host's own player, whose change is already on this copy.
                SetPetBeDyingTime(character, beDyingTime);
            }
            SavePetCustomData(character, true);
            RpcSetBeDyingTime(pet, beDyingTime);
        }

        public void CallRpcSetBeDyingTime(NetworkIdentity pet, float beDyingTime)
        {
            if (NetworkServer.active || isLocalPlayer || pet == null)
            {
                return;
            }
            // The same setter as on the server, so every client ends with the same value and UI.
            SetPetBeDyingTime(pet.GetComponent<Character>(), beDyingTime);
        }

        private static void RenamePet(Character pet, string newName)
        {
            if (pet.AnimalData == null || pet.AnimalData.SelfAnimalData == null)
            {
                return;
            }
            // The name is written into the pet's data, its label, and below into its minimap
            // entry, so all three match.
            pet.AnimalData.SelfAnimalData.Name = newName;
            pet.PetModelUI.GetComponent<PetModelUI>().NameText.text = newName;
            // The minimap entry is also moved to the pet's current floor and position along with
            // the new name.
            Config.MiniMapManagerScript.PetUpdatePos(pet.AnimalData.BronTime, pet.CurFloor, pet.transform.position.x, pet.transform.position.y, newName);
        }

        public void CallCmdRenamePet(string newName, NetworkIdentity pet)
        {
            if (pet == null)
            {
                return;
            }
            Character character = pet.GetComponent<Character>();
            if (!isLocalPlayer)
            {
                // Skipped for the host's own player, whose change is already on this copy.
                RenamePet(character, newName);
            }
            SavePetCustomData(character, true);
            RpcRenamePet(newName, pet);
        }

        public void CallRpcRenamePet(string newName, NetworkIdentity pet)
        {
            if (NetworkServer.active || isLocalPlayer || pet == null)
            {
                return;
            }
            // A client that neither sent the rename nor hosts the game renames its copy here.
            RenamePet(pet.GetComponent<Character>(), newName);
        }

        /// <summary>The pet turns wild again (creature petId), as PetManager.EmancipatePet does it on its owner's side.</summary>
        private static void EmancipatePet(Character pet, int petId)
        {
            // A pet that already has the creature id petId is taken as released, so a second run,
            // for example on the host after its own player did it, changes nothing. A creature
            // without animal data is skipped too.
            if (pet.CreatureId == petId || pet.AnimalData == null)
            {
                return;
            }
            // The current action is dropped before the links and AI change, so the pet does not
            // finish an action started as a pet.
            pet.aiCon.CurState = ActionStateType.DoNothing;
            // Links are undone before the creature id changes, because the unbind helpers compare
            // owners and reset the AI from the creature id.
            if (pet.HorseOnwer != null)
            {
                UnbindHorseLinks(pet.HorseOnwer, pet);
            }
            if (pet.PetOnwer != null)
            {
                UnbindPetLinks(pet.PetOnwer, pet);
            }
            // The creature id is changed on both the creature and its animal data, so later saves
            // of the data carry the new id.
            pet.CreatureId = petId;
            pet.AnimalData.CreatureId = petId;
            pet.AnimalData.OnwerType = 0;
            if (pet.AnimalData.SelfAnimalData != null)
            {
                pet.AnimalData.SelfAnimalData.ActionType = 0;
            }
            int ai = DataBase.ConfigCreature.getAi(petId);
            pet.aiCon.aiId = ai;
            pet.aiCon.ai = Ai.Create(ai, pet.aiCon);
            // The pet's UI object is hidden, so a released creature has no pet UI.
            pet.PetModelUI.SetActive(false);
            // Hit points come from the pet base data id when the creature has its own data, else
            // from petId. The creature is fully healed to that value.
            int hp = DataBase.ConfigPetBase.getHp(pet.AnimalData.SelfAnimalData != null ? pet.AnimalData.SelfAnimalData.PetBaseDataId : petId);
            pet.MaxHp = hp;
            pet.Hp = hp;
            PetManager.SetPetInfoOld(pet);
            Config.MonsterSpawn.CharacterCreator.applyExModel(pet);
            Config.MiniMapManagerScript.PetRemove(pet.AnimalData.BronTime);
        }

        public void CallCmdEmancipatePet(int petId, NetworkIdentity pet)
        {
            if (pet == null)
            {
                return;
            }
            Character character = pet.GetComponent<Character>();
            // Unlike the other pet commands, this one applies the change even for the host's own
            // player. The early return in EmancipatePet makes that second run change nothing.
            EmancipatePet(character, petId);
            SavePetCustomData(character, true);
            RpcEmancipatePet(petId, pet);
        }

        public void CallRpcEmancipatePet(int petId, NetworkIdentity pet)
        {
            if (NetworkServer.active || isLocalPlayer || pet == null)
            {
                return;
            }
            // Clients that neither hosted nor sent the release make the same change here.
            EmancipatePet(pet.GetComponent<Character>(), petId);
        }

        /// <summary>The pet reaches the level of its new base data, fully healed (PetLevelUpUI.OnClickLevelUp).</summary>
        private static void LevelUpPet(Character pet, int petBaseDataId)
        {
            if (pet.AnimalData == null || pet.AnimalData.SelfAnimalData == null)
            {
                return;
            }
            // The new maximum comes from the new base data. The current, maximum and stored hit
            // points are all set to it, so a level up always heals fully.
            int hp = DataBase.ConfigPetBase.get(petBaseDataId).Hp;
            pet.AnimalData.SelfAnimalData.PetBaseDataId = petBaseDataId;
            pet.AnimalData.SelfAnimalData.CurHp = hp;
            pet.MaxHp = hp;
            pet.Hp = hp;
        }

        public void CallCmdPetLevelUp(NetworkIdentity pet, int petBaseDataId)
        {
            if (pet == null)
            {
                return;
            }
            Character character = pet.GetComponent<Character>();
            if (!isLocalPlayer)
            {
                // Skipped for the host's own player, whose change is already on this copy.
                LevelUpPet(character, petBaseDataId);
            }
            SavePetCustomData(character, true);
            RpcPetLevelUp(pet, petBaseDataId);
        }

        public void CallRpcPetLevelUp(NetworkIdentity pet, int petBaseDataId)
        {
            if (NetworkServer.active || isLocalPlayer || pet == null)
            {
                return;
            }
            // The remaining clients level up their own copy to the same base data.
            LevelUpPet(pet.GetComponent<Character>(), petBaseDataId);
        }

        /// <summary>The pet guards (action 5) or stands (action 2) at (x, y) (PetManager.SetPetWaitDefend).</summary>
        private static void SetPetWaitDefend(Character pet, bool isWaitDefend, float x, float y)
        {
            if (pet.AnimalData == null || pet.AnimalData.SelfAnimalData == null)
            {
                return;
            }
            // The current action is dropped, so the pet starts the new guarding or standing action
            // from its new point.
            pet.aiCon.CurState = ActionStateType.DoNothing;
            pet.AnimalData.SelfAnimalData.StandX = x;
            pet.AnimalData.SelfAnimalData.StandY = y;
            // For example, isWaitDefend true stores action 5 at (x, y), and false stores action 2,
            // the same standing action ReleaseToStand uses.
            pet.AnimalData.SelfAnimalData.ActionType = isWaitDefend ? 5 : 2;
        }

        public void CallCmdPetWaitDefend(NetworkIdentity pet, bool isWaitDefend, float x, float y)
        {
            if (pet == null)
            {
                return;
            }
            Character character = pet.GetComponent<Character>();
            if (!isLocalPlayer)
            {
                // Skipped for the host's own player, whose change is already on this copy.
                SetPetWaitDefend(character, isWaitDefend, x, y);
            }
            SavePetCustomData(character, true);
            RpcPetWaitDefend(pet, isWaitDefend, x, y);
        }

        public void CallRpcPetWaitDefend(NetworkIdentity pet, bool isWaitDefend, float x, float y)
        {
            if (NetworkServer.active || isLocalPlayer || pet == null)
            {
                return;
            }
            // The other clients apply the same point and action.
            SetPetWaitDefend(pet.GetComponent<Character>(), isWaitDefend, x, y);
        }

        /// <summary>The server keeps where the world's pets are (the host's map pet data).</summary>
        public void CallCmdMapPetUpdate(int id, int floor, float x, float y)
        {
            // The server stores the pet's place in its map pet data and moves the marker on the
            // host's own minimap.
            Config.MiniMapManagerScript.SetMapPetData(id, floor, x, y);
            Config.MiniMapManagerScript.PetUpdatePos(id, floor, x, y, null);
        }

        /// <summary>A client asks where a pet it marked is; the answer comes only for a pet the world knows.</summary>
        public void CallCmdMapPetQuery(int id)
        {
            bool exist;
            int floor;
            float x;
            float y;
            // GetMapPetData fills floor, x and y through out parameters. exist tells whether the
            // world knows the id at all.
            Config.MiniMapManagerScript.GetMapPetData(id, out exist, out floor, out x, out y);
            if (exist)
            {
                // An unknown id gets no answer, so the asking client keeps its old marker.
                TargetMapPetUpdate(connectionToClient, id, floor, x, y);
            }
        }

        /// <summary>The answer to CmdMapPetQuery: the marked pet moves to where the world has it.</summary>
        public void CallTargetMapPetUpdate(NetworkConnection target, int id, int floor, float x, float y)
        {
            // The same two calls as the server's update, so the asker's map data and marker match
            // the world's.
            Config.MiniMapManagerScript.SetMapPetData(id, floor, x, y);
            Config.MiniMapManagerScript.PetUpdatePos(id, floor, x, y, null);
        }

        #endregion

        #region Black Man

        /// <summary>
        /// The boss of a Black Man netId: the boss itself, or the true boss of one of its phantoms
        /// (by the phantom's TrueBossObj, or else the boss whose PhantomList holds it).
        /// </summary>
        private static Character FindBlackManBoss(uint netId)
        {
            Character creature = GetCharacter(netId);
            // Only the two phantom creature ids count as phantoms. Any other creature, including a
            // boss, is returned as it is.
            bool isPhantom = creature != null
                && (creature.CreatureId == (int)CreatureIds.BlackManPhantom || creature.CreatureId == (int)CreatureIds.PetBlackManPhantom);
            if (!isPhantom)
            {
                return creature;
            }
            // The phantom's own link to its boss is tried first, because it needs no search.
            BossBlackManAniScript script = creature.ExBodyModels != null ? creature.ExBodyModels.GetComponent<BossBlackManAniScript>() : null;
            if (script != null && script.TrueBossObj != null)
            {
                return script.TrueBossObj.GetComponent<Character>();
            }
            // Otherwise every spawned identity is searched for a boss whose PhantomList holds this
            // phantom. This scan grows with the number of spawned objects.
            foreach (NetworkIdentity identity in NetworkIdentity.spawned.Values)
            {
                Character other = identity != null ? identity.GetComponent<Character>() : null;
                if (other == null || other == creature || other.ExBodyModels == null)
                {
                    continue;
                }
                BossBlackManAniScript otherScript = other.ExBodyModels.GetComponent<BossBlackManAniScript>();
                if (otherScript != null && otherScript.PhantomList.Contains(creature))
                {
                    return other;
                }
            }
            // null when the netId is unknown or no boss claims the phantom.
            return null;
        }

        /// <summary>A phantom and its true boss, as SkillAction.CreateBlackManPhantom ties them.</summary>
        private static void BindBlackManPhantom(uint phantomNetId, uint bossNetId, bool isTruePhantom, int oldHp)
        {
            Character phantom = GetCharacter(phantomNetId);
            Character boss = GetCharacter(bossNetId);
            // All four must exist, so a bind for objects this client has not spawned yet does
            // nothing.
            if (phantom == null || boss == null || phantom.ExBodyModels == null || boss.ExBodyModels == null)
            {
                return;
            }
            phantom.ExBodyModels.GetComponent<BossBlackManAniScript>().TrueBossObj = boss.gameObject;
            phantom.aiCon.SkillParams.TrueBlackManPhantom = isTruePhantom;
            phantom.aiCon.SkillParams.BlackManPhantomOldHp = oldHp;
            List<Character> phantoms = boss.ExBodyModels.GetComponent<BossBlackManAniScript>().PhantomList;
            // The Contains check keeps the phantom in the list once, even when it is bound both by
            // the RPC and by a later query answer.
            if (!phantoms.Contains(phantom))
            {
                phantoms.Add(phantom);
            }
        }

        public void CallCmdBindBlackManTruePhantom(uint phantomNetId, uint bossNetId, bool isTruePhantom, int oldHp)
        {
            // The server only relays the bind; its own copy is updated in the RPC like every other
            // client's.
            RpcBindBlackManTruePhantom(phantomNetId, bossNetId, isTruePhantom, oldHp);
        }

        public void CallRpcBindBlackManTruePhantom(uint phantomNetId, uint bossNetId, bool isTruePhantom, int oldHp)
        {
            // The client that created the phantom has already tied it to its boss.
            if (isLocalPlayer)
            {
                return;
            }
            BindBlackManPhantom(phantomNetId, bossNetId, isTruePhantom, oldHp);
        }

        /// <summary>A client that sees a phantom asks which boss it belongs to and whether it is the true one.</summary>
        public void CallCmdQueryBlackManTruePhantom(uint phantomNetId)
        {
            // The asker gets no answer while the server's phantom or its boss link is missing.
            Character phantom = GetCharacter(phantomNetId);
            if (phantom == null || phantom.ExBodyModels == null)
            {
                return;
            }
            BossBlackManAniScript script = phantom.ExBodyModels.GetComponent<BossBlackManAniScript>();
            if (script == null || script.TrueBossObj == null)
            {
                return;
            }
            Character boss = script.TrueBossObj.GetComponent<Character>();
            // The answer carries the values stored on the server's phantom, and goes only to the
            // client that asked.
            TargetBindBlackManTruePhantom(connectionToClient, phantomNetId, boss.netId, phantom.aiCon.SkillParams.TrueBlackManPhantom, phantom.aiCon.SkillParams.BlackManPhantomOldHp);
        }

        public void CallTargetBindBlackManTruePhantom(NetworkConnection target, uint phantomNetId, uint bossNetId, bool isTruePhantom, int oldHp)
        {
            BindBlackManPhantom(phantomNetId, bossNetId, isTruePhantom, oldHp);
        }

        /// <summary>The boss leaves the field while its phantoms are out (BossBlackManAniScript.CreatBossBlacnManPhantom).</summary>
        public void CallCmdBlackManHide(uint bossNetId)
        {
            // The server only relays the hide; the RPC hides the boss on every client but the
            // sender.
            RpcBlackManHide(bossNetId);
        }

        public void CallRpcBlackManHide(uint bossNetId)
        {
            Character boss = GetCharacter(bossNetId);
            // The sender already hid the boss, and an unknown boss cannot be hidden.
            if (isLocalPlayer || boss == null)
            {
                return;
            }
            boss.gameObject.SetActive(false);
        }

        public void CallCmdQueryBlackManHide(uint bossNetId)
        {
            Character boss = GetCharacter(bossNetId);
            if (boss == null)
            {
                return;
            }
            // The hidden state is read from whether the server's boss object is active, and sent
            // to the asker.
            TargetQueryBlackManHide(connectionToClient, bossNetId, !boss.gameObject.activeSelf);
        }

        public void CallTargetQueryBlackManHide(NetworkConnection target, uint bossNetId, bool isHide)
        {
            Character boss = GetCharacter(bossNetId);
            if (boss != null)
            {
                // isHide true turns the boss object off, and false turns it on, so a late joiner
                // matches the server.
                boss.gameObject.SetActive(!isHide);
            }
        }

        /// <summary>
        /// The true phantom died: every other phantom of the boss dies, and the boss comes back and
        /// starts over (the single-player branch of AiBlackManPhantom.Execute).
        /// </summary>
        public void CallCmdBlackManReset(uint bossNetId)
        {
            // The netId may be the boss's or one of its phantoms', because FindBlackManBoss
            // resolves either to the boss.
            Character boss = FindBlackManBoss(bossNetId);
            if (boss == null)
            {
                return;
            }
            if (boss.ExBodyModels != null)
            {
                List<Character> phantoms = boss.ExBodyModels.GetComponent<BossBlackManAniScript>().PhantomList;
                for (int i = phantoms.Count - 1; i >= 0; i--)
                {
                    Character phantom = phantoms[i];
                    // A phantom gets a death message only if it is a network object and still
                    // alive or active. Dead and hidden ones are skipped.
                    if (phantom != null && phantom.netId != 0 && (phantom.Alive || phantom.gameObject.activeSelf))
                    {
                        RpcBlackManPhantomDie(phantom.netId);
                    }
                }
            }
            // The reset uses the resolved boss's netId, which differs from bossNetId when the
            // caller passed a phantom.
            RpcBlackManReset(boss.netId);
        }

        public void CallRpcBlackManPhantomDie(uint phantomNetId)
        {
            Character phantom = GetCharacter(phantomNetId);
            if (phantom != null)
            {
                AiBlackManPhantom.PhantomDie(phantom);
            }
        }

        public void CallRpcBlackManReset(uint bossNetId)
        {
            Character boss = GetCharacter(bossNetId);
            if (boss == null || boss.ExBodyModels == null)
            {
                return;
            }
            // The boss object is turned on again before its animator is triggered, undoing any
            // earlier hide.
            boss.gameObject.SetActive(true);
            BossBlackManAniScript script = boss.ExBodyModels.GetComponent<BossBlackManAniScript>();
            script.BlackManAni.SetTrigger("Reset");
            List<Character> phantoms = script.PhantomList;
            // Every phantom still in the list dies on each client, including any the death
            // messages above did not reach.
            for (int i = phantoms.Count - 1; i >= 0; i--)
            {
                if (phantoms[i] != null)
                {
                    AiBlackManPhantom.PhantomDie(phantoms[i]);
                }
            }
        }

        /// <summary>Both bosses of the door start their fight animation on every client of that floor.</summary>
        public void CallCmdBlackManDoorStartFight(int floor, int x, int y)
        {
            // The server only relays the start to every client; the RPC body decides who plays it.
            RpcBlackManDoorStartFight(floor, x, y);
        }

        public void CallRpcBlackManDoorStartFight(int floor, int x, int y)
        {
            // Only clients showing that floor play the animation. GetPlacementGameObject takes no
            // floor, so it is asked only for the floor shown.
            if (floor != Config.FloorIndex)
            {
                return;
            }
            GameObject placement = Config.TiledMap.GetPlacementGameObject(x, y);
            if (placement == null)
            {
                return;
            }
            // Assumes the placement has a PlacementParticle whose first ExMods entry holds the
            // BossDoor. Both bosses' animators are triggered together.
            BossDoor door = placement.GetComponent<PlacementParticle>().ExMods[0].GetComponent<BossDoor>();
            door.BlackBossAni.SetTrigger("StartFight");
            door.WhiteBossAni.SetTrigger("StartFight");
        }

        /// <summary>The door's boss appears once: the first player whose door claims it makes the boss.</summary>
        public void CallCmdActiveBlackManBoss(float x, float y, int floor)
        {
            // Only when DoBossDoorSetState returns true does the asker get told to make the boss.
            // A false result sends nothing, so the door's boss is made once.
            if (BossDoor.DoBossDoorSetState(x, y, floor))
            {
                TargetDoCreateBlackBoss(connectionToClient, x, y, floor);
            }
        }

        public void CallTargetDoCreateBlackBoss(NetworkConnection target, float x, float y, int floor)
        {
            // The boss is made on the client that claimed the door.
            BossDoor.DoCreateBlackBoss(x, y, floor);
        }

        #endregion

        #region Boss V

        /// <summary>The control center of the boss V room with this key (its master tile and floor), if loaded.</summary>
        private static BossVControlCenter FindBossVControlCenter(Vector3Int key)
        {
            // Scans every loaded control center on each call. A room that is not loaded, or has no
            // master placement, gives null.
            foreach (BossVControlCenter center in FindObjectsOfType<BossVControlCenter>())
            {
                if (center.MasterPlacement != null && center.MultipleKey == key)
                {
                    return center;
                }
            }
            return null;
        }

        /// <summary>
        /// The server opened a new room for this client (CallCmdInitOneBossDoor): the client makes
        /// the three columns and registers each under the room's key once it is a network object.
        /// </summary>
        private void CreateColumns(int x, int y)
        {
            // The key is built with the floor currently shown, so only a room on this floor is
            // found.
            BossVControlCenter center = FindBossVControlCenter(new Vector3Int(x, y, Config.FloorIndex));
            if (center == null)
            {
                return;
            }
            center.CreateAllEnergyColumn();
            // One coroutine per column, each registering under the room key with its index in
            // ColumnObjList.
            for (int i = 0; i < center.ColumnObjList.Length; i++)
            {
                StartCoroutine(RegisterColumn(center.MultipleKey, i, center.ColumnObjList[i].GetComponent<NetworkIdentity>()));
            }
        }

        private IEnumerator RegisterColumn(Vector3Int key, int index, NetworkIdentity column)
        {
            // Waits frame by frame until the column has a netId. A column destroyed while waiting
            // ends the loop and is never registered.
            while (column != null && column.netId == 0)
            {
                yield return null;
            }
            if (column != null)
            {
                // The server receives the room key, the column's netId and its index, the same
                // three values its register handler reads.
                CmdServerRegisterColumn(key, column.netId, index);
            }
        }

        /// <summary>Binds the energy balls the world knows of to their rooms' control centers.</summary>
        private void UpdateAllEnergyBall()
        {
            // Rooms that are not loaded here are skipped, and so are balls not yet spawned or
            // already bound. A later call picks them up.
            foreach (KeyValuePair<Vector3Int, List<EnergyBallInfo>> room in AllEnergyBallInfo)
            {
                BossVControlCenter center = FindBossVControlCenter(room.Key);
                if (center == null)
                {
                    continue;
                }
                foreach (EnergyBallInfo ball in room.Value)
                {
                    NetworkIdentity identity;
                    if (NetworkIdentity.spawned.TryGetValue(ball.BallNetId, out identity) && identity != null && !center.EnergyBallList.Contains(identity.gameObject))
                    {
                        // Only balls not already in the center's EnergyBallList are bound, so
                        // repeated calls do not bind a ball twice.
                        BindAndSetEnergyBall(center, identity);
                    }
                }
            }
        }

        /// <summary>
        /// The fight of a room is won: the server marks the room finished (3) and takes its columns
        /// and balls away once; a client with the room loaded plays its end.
        /// </summary>
        private void FightEndMethod(Vector3Int key)
        {
            BossVState state;
            // On the server the room's state is checked first. A room already at 3 is left alone,
            // so its columns and balls are deleted only once even if the end arrives twice.
            if (NetworkServer.active && BossVDic.TryGetValue(key, out state) && state.RoomState != 3)
            {
                state.RoomState = 3;
                // The changed state is stored back into BossVDic, so the dictionary holds the new
                // value whether BossVState is a class or a struct.
                BossVDic[key] = state;
                DeleteColumnAndBall(key);
            }
            BossVControlCenter center = FindBossVControlCenter(key);
            // A room already in its End state does not play its end again.
            if (center != null && center.CurRoomState != BossVControlCenter.RoomState.End)
            {
                center.FightEnd();
            }
        }

        /// <summary>
        /// The room's index, which the server gives out once per room (CallCmdBossVIndex): kept in
        /// the tile, and shown at once when the rift's window is open on it.
        /// </summary>
        public void CallTargetBossVIndex(int x, int y, int floor, int id)
        {
            // The id is written into the world data first, so it stays there even when the tile is
            // not loaded.
            Structure.SetData(x, y, id, StructureType.Default1, floor, true);
            Tile tile = Config.TiledMap.GetPlacementTile(x, y, floor);
            // A loaded placement tile gets the id too, so it shows without reloading the tile.
            if (tile != null && tile != Tile.Empty)
            {
                tile.Default1 = id;
            }
            BossVRiftUI rift = BossVRiftUI.This;
            // The rift window is refreshed only if it is open on this very tile and floor.
            if (rift != null && rift.gameObject.activeSelf && rift.PosX == x && rift.PosY == y && rift.FloorIndex == floor)
            {
                rift.BossVIndex = id;
                rift.Number.text = string.Format(Config.GetLangText("UIBossV2"), id);
            }
        }

        #endregion

        #region Map

        /// <summary>
        /// Asks the server for the structure area that holds tile (x, y): the area of the map pieces
        /// that wait for it (TiledMapData.WaitMapPieces).
        /// </summary>
        public static void RequetMapData(int floor, int x, int y)
        {
            // Floor division keeps negative tiles in the right piece. For example, if
            // TiledPieceData.Width were 32, tile x = -1 gives -1/32.0 = -0.03, floored to piece
            // -1, where integer division would give piece 0.
            int indexX = Mathf.FloorToInt(x / (float)TiledPieceData.Width);
            int indexY = Mathf.FloorToInt(y / (float)TiledPieceData.Height);
            // Version 0 is sent, so the server sends the area unless the piece's own version on
            // the server is also 0.
            Config.Messages.CmdRequestPieceData(floor, indexX, indexY, 0u);
        }

        /// <summary>
        /// The area of map piece (indexX, indexY), sent unless the client holds the piece's current
        /// version already.
        /// </summary>
        public void CallCmdRequestPieceData(int floor, int indexX, int indexY, uint pieceVersion)
        {
            // The piece index is turned back into its first tile. The piece's position inside its
            // area is then found from the area's left and bottom edges.
            int x = indexX * TiledPieceData.Width;
            int y = indexY * TiledPieceData.Height;
            StructureArea area = Structure.StructureData(x, y, floor);
            uint version = area.PiecesVersion[(x - area.left) / TiledPieceData.Width, (y - area.botton) / TiledPieceData.Height];
            // A null payload tells the client its copy is current. The version is still sent in
            // both cases.
            byte[] data = pieceVersion == version ? null : Serialize(area);
            TargetPieceData(connectionToClient, floor, indexX, indexY, version, data);
        }

        /// <summary>
        /// The server's area arrives: a client takes it in place of its own (the server already
        /// holds it), then builds the asked piece and every waiting piece of that area.
        /// </summary>
        public void CallTargetPieceData(NetworkConnection target, int floor, int indexX, int indexY, uint pieceVersion, byte[] data)
        {
            int x = indexX * TiledPieceData.Width;
            int y = indexY * TiledPieceData.Height;
            int areaX = Structure.GetStructurePos(x, StructureArea.width);
            int areaY = Structure.GetStructurePos(y, StructureArea.height);
            // The host skips the replace because the area it holds is the server's own. A null
            // payload also keeps the client's area.
            if (data != null && !NetworkServer.active)
            {
                // The old area is removed first, so GetAreaByStructurePos stores the deserialized
                // one in its place rather than returning the old one.
                Structure.StructureDatas.Remove(Structure.GetStructureAreaKey(areaX, areaY, floor));
                StructureArea area = Structure.GetAreaByStructurePos(areaX, areaY, floor, Deserialize<StructureArea>(data));
                // The asked piece is given the server's version, so a later request for it with
                // that version receives no data.
                area.PiecesVersion[(x - area.left) / TiledPieceData.Width, (y - area.botton) / TiledPieceData.Height] = pieceVersion;
            }
            TiledMapData mapData = Config.TiledMap.GetComponent<TiledMapData>();
            // Walks backward because entries are removed inside the loop. Removing at i leaves the
            // indices below i, which are still to be visited, unchanged.
            for (int i = TiledMapData.WaitMapPieces.Count - 1; i >= 0; i--)
            {
                Tuple<int, ulong> wait = TiledMapData.WaitMapPieces[i];
                // Only pieces waiting on this floor can be served by the area that arrived.
                if (wait.Item1 != floor)
                {
                    continue;
                }
                int waitX;
                int waitY;
                TileUtil.IndexOfKey(wait.Item2, out waitX, out waitY);
                int waitAreaX = Structure.GetStructurePos(waitX * TiledPieceData.Width, StructureArea.width);
                int waitAreaY = Structure.GetStructurePos(waitY * TiledPieceData.Height, StructureArea.height);
                // Pieces whose area is still not loaded stay in the waiting list for a later
                // answer.
                if (!mapData.CheckStructureLoaded(waitAreaX, waitAreaY, floor))
                {
                    continue;
                }
                TiledMapData.WaitMapPieces.RemoveAt(i);
                // A waiting piece that is already built is removed from the list without being
                // built again.
                if (mapData.GetPiece(waitX, waitY, floor) == null)
                {
                    mapData.SetPieceData(waitX, waitY, floor);
                }
            }
            // The asked piece is built last, and only if it is not built yet.
            if (mapData.GetPiece(indexX, indexY, floor) == null)
            {
                mapData.SetPieceData(indexX, indexY, floor);
            }
        }

        /// <summary>
        /// Another player's tile change (Structure.SendTileChange): the one field of the change goes
        /// into the world data, and into the map when it is this floor's.
        /// </summary>
        public void CallTargetTileChange(NetworkConnection target, byte[] data)
        {
            TileChangeMsg msg = Deserialize<TileChangeMsg>(data);
            // A message without tile data is read as a new OneTileData, so every field below takes
            // that type's defaults.
            OneTileData tile = msg.tile ?? new OneTileData();
            // The world data is always updated. The shown map changes only when the change is on
            // the floor shown here.
            bool isShown = msg.floor == Config.FloorIndex;
            switch (msg.changeType)
            {
                case StructureType.Terrain:
                    Structure.SetData(msg.x, msg.y, tile.Terrain, StructureType.Terrain, msg.floor, true);
                    if (isShown)
                    {
                        // A terrain of 0 clears the map cell to Tile.Empty, and any other value is
                        // looked up as a base tile.
                        Config.TiledMap.SetTerrain(msg.x, msg.y, tile.Terrain == 0 ? Tile.Empty : Tile.Tiles.GetBase((uint)tile.Terrain), true);
                    }
                    break;
                case StructureType.Floor:
                    Structure.SetData(msg.x, msg.y, tile.Floor, StructureType.Floor, msg.floor, true);
                    if (isShown)
                    {
                        Config.TiledMap.SetFloor(msg.x, msg.y, tile.Floor == 0 ? Tile.Empty : Tile.Tiles.GetFloor((uint)tile.Floor), true);
                    }
                    break;
                case StructureType.Placement:
                case StructureType.FurnitureDirector:
                    // Placement and direction always travel together, so either change type writes
                    // both.
                    Structure.SetFurnitureData(msg.x, msg.y, tile.Placement, tile.FurnitureDirector, msg.floor, true);
                    // For placements of type 49 the disable time and Default2 fields are copied as
                    // well.
                    if (tile.Placement > 0 && DataBase.ConfigPlacement.getType(tile.Placement) == 49)
                    {
                        Structure.SetData(msg.x, msg.y, tile.DisableTime, StructureType.DisableTime, msg.floor, true);
                        Structure.SetData(msg.x, msg.y, tile.Default2, StructureType.Default2, msg.floor, true);
                    }
                    if (isShown)
                    {
                        Tile shown;
                        if (tile.Placement == 0)
                        {
                            shown = Tile.Empty;
                        }
                        else if (tile.FurnitureDirector != 0)
                        {
                            shown = Tile.Tiles.GetFurniture((uint)tile.Placement, tile.FurnitureDirector);
                        }
                        else
                        {
                            shown = Tile.Tiles.GetThing((uint)tile.Placement);
                        }
                        if (shown != Tile.Empty)
                        {
                            // The shown tile takes its chest id from the world data just written,
                            // so a new tile object keeps its chest.
                            shown.ChestId = Structure.GetOneTileData(msg.x, msg.y, msg.floor).ChestId;
                        }
                        Config.TiledMap.SetPlacement(msg.x, msg.y, shown, msg.floor, true);
                    }
                    break;
                case StructureType.Creature:
                    // A missing animal list is stored as an empty list, so the tile's creatures
                    // are cleared.
                    Structure.SetCreatureData(tile.Animals ?? new List<AnimalData>(), msg.x, msg.y, msg.floor);
                    break;
                case StructureType.DisableTime:
                    Structure.SetData(msg.x, msg.y, tile.DisableTime, StructureType.DisableTime, msg.floor, true);
                    break;
                case StructureType.GrowTime:
                    Structure.SetData(msg.x, msg.y, tile.GrowTime, StructureType.GrowTime, msg.floor, true);
                    break;
                case StructureType.ChestId:
                    Structure.SetData(msg.x, msg.y, tile.ChestId, StructureType.ChestId, msg.floor, true);
                    // The chest id also goes onto the tile shown, through SetTileChestId.
                    SetTileChestId(msg.floor, msg.x, msg.y, tile.ChestId);
                    break;
                case StructureType.Default1:
                    Structure.SetData(msg.x, msg.y, tile.Default1, StructureType.Default1, msg.floor, true);
                    break;
                case StructureType.Default2:
                    Structure.SetData(msg.x, msg.y, tile.Default2, StructureType.Default2, msg.floor, true);
                    break;
                case StructureType.HideSurvey:
                    Structure.SetData(msg.x, msg.y, tile.HideSurvey, StructureType.HideSurvey, msg.floor, true);
                    break;
                case StructureType.UsingChestConnId:
                    Structure.SetData(msg.x, msg.y, tile.UsingChestConnId, StructureType.UsingChestConnId, msg.floor, true);
                    break;
            }
        }

        /// <summary>Another player lit or put out an explosive: the other clients follow.</summary>
        public void CallCmdClickExplosive(int floor, int x, int y, bool isTriggered)
        {
            // Each other player gets the change; the player who clicked has already changed its
            // explosive.
            foreach (NetworkConnection conn in KNetworkManager.OtherPlayers(connectionToClient))
            {
                TargetClickExplosive(conn, floor, x, y, isTriggered);
            }
        }

        public void CallTargetClickExplosive(NetworkConnection target, int floor, int x, int y, bool isTriggered)
        {
            // GetPlacementGameObject looks at the floor shown, so changes on other floors are
            // dropped.
            if (floor != Config.FloorIndex)
            {
                return;
            }
            GameObject placement = Config.TiledMap.GetPlacementGameObject(x, y);
            Explosive explosive = placement != null ? placement.GetComponent<Explosive>() : null;
            if (explosive == null)
            {
                return;
            }
            // The countdown changes only when the state differs, so a repeated message neither
            // restarts it nor stops it twice.
            if (isTriggered && !explosive.isTriggered)
            {
                explosive.StartExploedCountdown();
            }
            else if (!isTriggered && explosive.isTriggered)
            {
                explosive.StopExploedCountdown();
            }
        }

        /// <summary>
        /// One player at a time works a harvester: a start is granted unless another player still
        /// in the game works it, and a stop frees it.
        /// </summary>
        public void CallCmdClickHarvester(int floor, int x, int y, bool isStart)
        {
            Vector3Int key = new Vector3Int(x, y, floor);
            int connectionId = connectionToClient.connectionId;
            int user;
            // For example, player A (connection 3) holds a harvester and player B (connection 5)
            // starts at it. isUsed is true and 3 differs from 5, so B is refused while connection
            // 3 is still in the game. Once A has left, B takes it.
            bool isUsed = HarvesterUsers.TryGetValue(key, out user);
            if (!isStart)
            {
                // A stop from anyone but the holder leaves the record alone. A stop sends no
                // answer.
                if (isUsed && user == connectionId)
                {
                    HarvesterUsers.Remove(key);
                }
                return;
            }
            if (isUsed && user != connectionId && IsConnectionInGame(user))
            {
                TargetClickHarvester(connectionToClient, floor, x, y, false);
                return;
            }
            // Granting also covers a repeated start by the same holder, which simply renews the
            // record.
            HarvesterUsers[key] = connectionId;
            TargetClickHarvester(connectionToClient, floor, x, y, true);
        }

        private static bool IsConnectionInGame(int connectionId)
        {
            // A connection counts as in the game while one of the server's player objects has it
            // as its client connection.
            foreach (GameObject player in KNetworkManager.AllPlayersOnServer)
            {
                if (player == null)
                {
                    continue;
                }
                NetworkConnection conn = player.GetComponent<NetworkIdentity>().connectionToClient;
                if (conn != null && conn.connectionId == connectionId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The answer to a harvester start: refused, the gathering at it stops.</summary>
        public void CallTargetClickHarvester(NetworkConnection target, int floor, int x, int y, bool canUse)
        {
            TilePlacement gathering = MouseManager.GatheringItem;
            // A grant needs no action. A refusal matters only if this client is still gathering at
            // that harvester on that floor.
            if (canUse || floor != Config.FloorIndex || gathering == null || gathering.TiledObject.X != x || gathering.TiledObject.Y != y)
            {
                return;
            }
            // The progress is cancelled and a tip is shown, so the player sees why the gathering
            // stopped.
            Config.PlayerCharacter.GetComponent<SliderControler>().CancleProgress(true);
            SysytemTips.Script.ShowTips("UIGameInfo52");
        }

        /// <summary>The opened floors of a lift, stored in its tile on the asking player's floor.</summary>
        public void CallCmdSimpleLiftQuery(int x, int y)
        {
            // The floor comes from the asking player's PlayerSync, not from the server's own
            // floor.
            int openFloor = Structure.GetIntData(x, y, StructureType.Default1, GetComponent<PlayerSync>().CurFloor);
            TargetSimpleLiftQuery(connectionToClient, openFloor);
        }

        public void CallTargetSimpleLiftQuery(NetworkConnection target, int openFloor)
        {
            SimpleLift lift = Config.GlobalDataMgr.LiftUI.GetComponent<SimpleLift>();
            // An answer that arrives after the lift window was closed is dropped.
            if (lift.gameObject.activeSelf)
            {
                lift.QueryOpenFloorCallBack(openFloor);
            }
        }

        public void CallCmdTentCheckCreature(int floor, int x, int y, float posX, float posY, int creatureId)
        {
            // The tent logic runs on the server; nothing is sent back here.
            Tent.CheckCreature(floor, x, y, posX, posY, creatureId);
        }

        public void CallCmdTentDie(int floor, int x, int y, float posX, float posY)
        {
            Tent.TentDie(floor, x, y, posX, posY);
        }

        #endregion

        #region Portals

        public void CallCmdRequestPoralList()
        {
            // The whole portal list is sent, serialized, to the asker only.
            TargetPoralList(connectionToClient, Config.PortalManager.SerializePortalDatas());
        }

        public void CallTargetPoralList(NetworkConnection target, byte[] data)
        {
            Config.PortalManager.DeserializePortalDatas(data);
        }

        public void CallCmdAddPortal(byte[] data)
        {
            // The server adds the portal to its own list before telling the clients.
            Config.PortalManager.AddPortal(Deserialize<PortalData>(data), true);
            RpcAddPortal(data);
        }

        public void CallRpcAddPortal(byte[] data)
        {
            // The host applied it in the command. Unlike the pet RPCs, the sender is not skipped,
            // so it also receives the change here.
            if (NetworkServer.active)
            {
                return;
            }
            Config.PortalManager.AddPortal(Deserialize<PortalData>(data), true);
        }

        public void CallCmdRemovePortal(int floor, int x, int y)
        {
            // The server removes the portal first, then tells every client.
            Config.PortalManager.RemovePortal(floor, x, y, true);
            RpcRemovePortal(floor, x, y);
        }

        public void CallRpcRemovePortal(int floor, int x, int y)
        {
            // The host has already removed it in the command.
            if (NetworkServer.active)
            {
                return;
            }
            Config.PortalManager.RemovePortal(floor, x, y, true);
        }

        #endregion

        #region Chests

        /// <summary>
        /// The answer to CmdGetNearbyChests: the items of the player's bag that these chests hold
        /// already move into them (BaseBag.AutoMoveSameItems), and the chests go back to the server.
        /// </summary>
        public void CallTargetNearbyChests(NetworkConnection target, byte[] chests)
        {
            // A null or empty payload becomes an empty list, so the server always receives the
            // chests back, even when there is nothing to move.
            List<ChestData> list = chests != null ? Deserialize<List<ChestData>>(chests) : null;
            if (list == null)
            {
                list = new List<ChestData>();
            }
            MoveSameItemsIntoChests(list);
            CmdSetNearbyChests(Serialize(list));
        }

        /// <summary>The same answer in Messages.cs' form: its chests come from ChestUtils.GetNearbyChests.</summary>
        [TargetRpc]
        public void TargetGetNearbyChests(NetworkConnection target, int floor, byte[] chests, float x, float y)
        {
            List<ChestData> list = chests != null ? Deserialize<List<ChestData>>(chests) : null;
            if (list == null)
            {
                list = new List<ChestData>();
            }
            // Items move only when the chests are on the floor shown. The list still goes back to
            // the server in either case.
            if (floor == Config.FloorIndex)
            {
                MoveSameItemsIntoChests(list);
            }
            CmdSetNearbyChests(Serialize(list));
        }

        private static void MoveSameItemsIntoChests(List<ChestData> chests)
        {
            BagInfo bag = Config.BagInfoScript;
            BaseBag openBag = BaseBag.CurOpenBag;
            bool isBigBagOpen = openBag != null && openBag.gameObject.activeSelf;
            foreach (ChestData chest in chests)
            {
                // The chest's contents are stored locally first, so MoveSameItems works on the
                // server's contents. A chest without items starts from an empty ItemDatas.
                SetBagData(chest.ChestId, chest.ItemDatas ?? new ItemDatas());
                // A chest that is open in the big bag window is skipped, so its shown contents are
                // not changed underneath the player.
                if (chest.Floor == Config.FloorIndex && !(isBigBagOpen && openBag.Id == chest.ChestId))
                {
                    bag.MoveSameItems(bag.Id, chest.ChestId, bag.MaxBagCount, bag.MaxBagCount, bag.buttonPath, "", false);
                }
                // The chest's data is read back after the move, so the list sent to the server
                // holds the new contents.
                chest.ItemDatas = ItemsDatas.Bag(chest.ChestId, chest.Floor);
            }
        }

        /// <summary>A shop's goods from the server: they fill the shop's chest and show on it.</summary>
        [TargetRpc]
        public void TargetGetShopTableData(NetworkConnection target, int floor, int x, int y, int placementId, byte[] data)
        {
            Tile tile = Config.TiledMap.GetPlacementTile(x, y, floor);
            // A tile that has changed since the request, or is empty, ignores the answer.
            if (tile == null || tile == Tile.Empty || tile.PlacementId != placementId)
            {
                return;
            }
            if (tile.ChestId == 0)
            {
                // A shop tile without a chest gets a new chest id here, so its goods have
                // somewhere to go.
                tile.ChestId = Config.GenChestId();
            }
            SetBagData(tile.ChestId, Deserialize<ItemDatas>(data));
            if (tile.TiledObject != null)
            {
                // The placement's look is refreshed only when its object is loaded and has a
                // ChangeImage component.
                tile.TiledObject.GetComponent<ChangeImage>()?.SetChangeImage();
            }
        }

        /// <summary>
        /// What a placement looks like on the server: the placement with this name at (x, y) shows
        /// the server's contents.
        /// </summary>
        [TargetRpc]
        public void TargetGetDataForAppearance(NetworkConnection target, int floor, int x, int y, string placementName, object tileStateDatas)
        {
            if (floor != Config.FloorIndex)
            {
                return;
            }
            Tile tile = Config.TiledMap.GetPlacementTile(x, y, floor);
            // The answer applies only if the placement at (x, y) still has the name the server
            // sent.
            if (tile == null || tile == Tile.Empty || DataBase.ConfigPlacement.getName(tile.PlacementId) != placementName)
            {
                return;
            }
            GameObject placement = Config.TiledMap.GetPlacementGameObject(x, y);
            if (placement != null)
            {
                // The placement's look is set from the contents of the tile's chest. The
                // tileStateDatas argument is not read here.
                placement.GetComponent<ChangeImage>().DoSetChangeImage(tile.ChestId);
            }
        }

        #endregion

        #region World clock, heartbeat, test messages

        /// <summary>The host sends its world clock to the clients every 5 seconds.</summary>
        private void UpdateWorldTicks()
        {
            RpcUpdateWorldTicks(Config.WorldTicks);
        }

        public void CallRpcUpdateWorldTicks(long worldTicks)
        {
            // The host keeps its own clock. Each client replaces its clock with the host's, so the
            // clients stay within one update of the host.
            if (!NetworkServer.active)
            {
                Config.WorldTicks = worldTicks;
            }
        }

        public void CallRpcAddWorkbenchFoundryLockedId(int id)
        {
            // Every client, the host included, adds the id to its current world state.
            WorldStates.CurrentState().AddWorkbenchFoundryLockedIds(id, true);
        }

        /// <summary>
        /// The answer to CmdRequestMapSeed: a client takes the world's seed, version, difficulty and
        /// locked workbench formulas; the map is then ready and the game scene loads. A client of
        /// another game version cannot build the same world and leaves.
        /// </summary>
        public void CallTargetMapSeed(NetworkConnection target, int gameVersion, int worldVersion, int seed, string seedStr, int difficultyLevel, int index, int[] lockedIds)
        {
            // A version mismatch disconnects before anything is stored, so no part of another
            // version's world is kept.
            if (gameVersion != Config.Version)
            {
                Debug.LogError("The server runs game version " + gameVersion + ", this game " + Config.Version + ": leaving.");
                NetworkManager.singleton.OnClientDisconnect(connectionToServer);
                return;
            }
            // The locked formulas are replaced, not merged. A null array leaves the list empty.
            WorkbenchFoundryLockedIds.Clear();
            if (lockedIds != null)
            {
                WorkbenchFoundryLockedIds.AddRange(lockedIds);
            }
            // The host already holds its own world state, so only a client copies the seed,
            // version and difficulty.
            if (!NetworkServer.active)
            {
                WorldState state = WorldStates.CurrentState();
                state.MultipleSeedHash = seed;
                state.MultipleSeed = seedStr;
                state.MultipleVersion = worldVersion;
                state.DifficultyLevel = difficultyLevel;
                KNetworkManager.DifficultyLevel = difficultyLevel;
                Debug.Log("Joined world " + index + " (seed " + seedStr + ", version " + worldVersion + ")");
            }
            // Set on the host as well, which lets the scene load in both cases.
            KNetworkManager.MapReady = true;
        }

        /// <summary>A client keeps its connection alive: a heartbeat every 10 seconds, each answer resets its own 60-second limit.</summary>
        private void InitMsgHeartBeat()
        {
            // Only a client in a multiplayer game sends heartbeats; the host does not.
            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                // The first heartbeat is sent at once, then every HeartBeatInterval seconds. The
                // 60-second disconnect timer starts at the same moment.
                InvokeRepeating(nameof(SendHeartBeat), 0, HeartBeatInterval);
                Invoke(nameof(ClientTimeOutDisconnect), 60);
            }
        }

        private void SendHeartBeat()
        {
            CmdSendHeartBeat();
        }

        public void CallTargetReciveHeartBeat(NetworkConnection target)
        {
            // Each answer cancels the pending disconnect and starts a fresh 60 seconds. For
            // example, answers at 0, 10 and 20 seconds move the disconnect to 80 seconds.
            CancelInvoke(nameof(ClientTimeOutDisconnect));
            Invoke(nameof(ClientTimeOutDisconnect), 60);
        }

        /// <summary>The server has not answered for 60 seconds: this client leaves the game.</summary>
        public void ClientTimeOutDisconnect()
        {
            Debug.LogWarning("No answer from the server for 60 seconds: disconnecting.");
            // Heartbeats stop before the disconnect, so none are sent after leaving.
            CancelInvoke(nameof(SendHeartBeat));
            NetworkManager.singleton.OnClientDisconnect(connectionToServer);
        }

        /// <summary>
        /// This player's client has sent no heartbeat for 60 seconds: the server drops it as a lost
        /// connection (its mount and pet are freed, its player object goes). The host's own player
        /// never times out.
        /// </summary>
        public void ServerTimeOutDisconnect()
        {
            // The host's own player and players without a client connection are never dropped, and
            // a pure client cannot drop anyone.
            if (!NetworkServer.active || isLocalPlayer || connectionToClient == null)
            {
                return;
            }
            Debug.LogWarning("No heartbeat from " + connectionToClient + " for 60 seconds: disconnecting it.");
            NetworkManager.singleton.OnServerDisconnect(connectionToClient);
        }

        /// <summary>Sends a test message of size bytes; the server sends it back (KNetworkTest).</summary>
        public void TestMsg(int size)
        {
            // A negative size sends an empty array. The index counts up with each call, so the log
            // can match answers to sends.
            CmdSendTestMsg(++msgIndex, DateTime.UtcNow.Ticks, new byte[Math.Max(0, size)]);
        }

        public void CallCmdSendTestMsg(int index, long sendTicks, byte[] data)
        {
            // The server echoes the index, the send time and the data unchanged to the sender.
            TargetReciveTestMsg(connectionToClient, index, sendTicks, data);
        }

        public void CallTargetReciveTestMsg(NetworkConnection target, int index, long sendTicks, byte[] data)
        {
            // Both times come from this client's clock, because the server echoes the send time
            // back. With 10,000 ticks per millisecond, a difference of 25,000 ticks logs 2.5 ms.
            double milliseconds = (DateTime.UtcNow.Ticks - sendTicks) / (double)TimeSpan.TicksPerMillisecond;
            Debug.Log("Test message " + index + ": " + (data != null ? data.Length : 0) + " bytes back after " + milliseconds.ToString("0.0") + " ms");
        }

        /// <summary>The answer to CmdSendChatMsg1, a test message to every other player.</summary>
        [TargetRpc]
        public void TargetSendChatMsg1(NetworkConnection target)
        {
            // Only logs the name of this object, which says which player object the call arrived
            // on.
            Debug.Log("TargetSendChatMsg1 from " + name);
        }

        #endregion
    }
}
