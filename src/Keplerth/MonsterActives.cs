/*
 * Keeps the creatures of the current world in two dictionaries keyed by cacheIndex, one for saved
 * creatures and one for temporary ones, chosen by each creature's IsNeedSave. Add registers a
 * creature and announces it unless the change came from the server. Delete and DeleteByLocal
 * either ask the server to delete in multiplayer or call DoDelete. DoDelete unbinds horse and pet
 * links, writes saved creatures back to Structure, resets placements and ends in DeleteByKey,
 * which clears targets, returns the creature to Spawn and drops its entry. Single-player floor
 * changes delete everything except a player's horse and pet.
 */
using System.Collections.Generic;
using System.Linq;
using Mirror;
using UnityEngine;

namespace Keplerth
{
    public class MonsterActives : MonoBehaviour
    {

        private static int tempMonstersCount;
        public static int TempMonstersCount { get { return tempMonstersCount; } set { tempMonstersCount = value; } }
        Dictionary<int, Character> tempMonsters = new Dictionary<int, Character>();
        Dictionary<int, Character> monsters = new Dictionary<int, Character>();
        public Character Player;
        public MonsterSpawn Spawn;
        public float FreeInterval;
        public int MaxCount;
        public int FreeRangeX = 15;
        public int FreeRangeY = 15;
        private void Start()
        {
            // Subscribes ChangeFloorIndex when the component starts, so floor changes clear the
            // tracked creatures.
            TiledMapCreate.RegisterFloorChange(ChangeFloorIndex);
        }

        public void Reset()
        {
            TiledMapCreate.BeforeFloorChange -= ChangeFloorIndex;
            TiledMapCreate.RegisterFloorChange(ChangeFloorIndex);
        }
        /// <summary>
        /// Returns the live dictionary itself, not a copy: true gives the saved creatures and
        /// false, the default, gives the temporary ones. Callers add and remove through it
        /// directly.
        /// </summary>
        public Dictionary<int, Character> Monsters(bool isNeedSave = false)
        {
            if (isNeedSave)
            {
                return monsters;
            }
            else
            {
                return tempMonsters;
            }
        }

        #region//野怪

        public void ChangeFloorIndex()
        {
            // In multiplayer nothing is cleared here, so creatures stay tracked across floor
            // changes.
            if (KNetworkManager.IsMultiple())
                return;

            // Temporary creatures go first, then the saved set is trimmed down to a player's horse
            // and pet.
            ClearTempMonster();
            SaveMosters();
        }

        public void ClearTempMonster()
        {
            // Keys are copied first because Delete can reach DeleteByKey, which removes entries
            // from this same dictionary while the loop runs; enumerating the dictionary itself
            // would then throw.
            var keys = Monsters(false).Keys.ToArray();
            for (int i = 0; i < keys.Length; i++)
            {
                if (Monsters(false).TryGetValue(keys[i], out Character monster))
                {
                    if (monster != null)
                    {
                        // Null entries are skipped here but are still dropped by the Clear below.
                        Delete(monster, false);
                    }
                }
                else
                {
                    Debug.LogError("ClearTempMonster key:" + keys[i]);
                }
            }
            // Clear removes whatever Delete left behind, for example in multiplayer, where Delete
            // only sends a command or, without authority, does nothing.
            Monsters(false).Clear();
        }
        public void SaveMosters()
        {
            var keys = Monsters(true).Keys.ToArray();
            // These hold a creature ridden as a horse or kept as a pet by a player, so it can be
            // re-added after the dictionary is cleared.
            Character horseOwnner = null;
            Character petOwnner = null;
            for (int i = 0; i < keys.Length; i++)
            {
                if (Monsters(true).TryGetValue(keys[i], out Character monster))
                {
                    // A creature whose HorseOnwer or PetOnwer is a player is kept rather than
                    // deleted. The horse check runs first, so a creature matching both counts as a
                    // horse.
                    if (monster.HorseOnwer != null && monster.HorseOnwer.IsPlayer)
                    {
                        horseOwnner = monster;
                    }
                    else if (monster.PetOnwer != null && monster.PetOnwer.IsPlayer)
                    {
                        petOwnner = monster;
                    }
                    else
                    {
                        Delete(monster, false);
                    }

                }
                else
                {
                    Debug.LogError("SaveMosters key:" + keys[i]);
                }
            }
            // Clearing before re-adding empties the saved set, so the kept horse and pet are the
            // only creatures registered again afterwards.
            Monsters(true).Clear();
            if (horseOwnner != null)
            {

                // Their stored animal info is dropped before Add. Add registers each one again
                // under its cacheIndex, in the dictionary its IsNeedSave picks, and sends
                // SendAddCreature because isServerChange is left false.
                horseOwnner.aiCon.DeleteAnimalInfo();
                Add(horseOwnner);
            }
            if (petOwnner != null)
            {
                petOwnner.aiCon.DeleteAnimalInfo();
                Add(petOwnner);
            }
        }


        public void QuitGame()
        {
            // Unlike Delete, every tracked creature goes straight to DoDelete whatever the network
            // mode. Keys are copied because DoDelete removes entries as it goes.
            var keys = Monsters(true).Keys.ToArray();
            for (int i = 0; i < keys.Length; i++)
            {
                if (Monsters(true).TryGetValue(keys[i], out Character monster))
                {
                    DoDelete(monster);
                }
            }
            keys = Monsters(false).Keys.ToArray();
            for (int i = 0; i < keys.Length; i++)
            {
                if (Monsters(false).TryGetValue(keys[i], out Character monster))
                {
                    DoDelete(monster);
                }
            }
            // After both sets are emptied, the three pools held by MonsterSpawn.This are cleared,
            // dropping their references to pooled creatures.
            MonsterSpawn.This.MonsterCaches.Caches.Clear();
            MonsterSpawn.This.HumanoidCaches.Caches.Clear();
            MonsterSpawn.This.AniamlCaches.Caches.Clear();
        }
        internal void Add(Character monster, bool isServerChange = false)
        {
            // isServerChange true means the addition already came from the network, so no message
            // is sent back.
            if (!isServerChange)
            {
                Messages.SendAddCreature(monster);
            }
            // A cacheIndex already present is not replaced, though the add message above has still
            // been sent. The game object is renamed only on first insertion; for example,
            // cacheIndex 7 gives the name "7".
            if (!Monsters(monster.IsNeedSave).ContainsKey(monster.cacheIndex))
            {
                Monsters(monster.IsNeedSave).Add(monster.cacheIndex, monster);
                monster.gameObject.name = monster.cacheIndex.ToString();
            }
        }

        /// <summary>
        /// Order matters: other creatures drop this one as a target before it is returned to the
        /// pool, and then its entry is removed from the dictionary its IsNeedSave picks at this
        /// moment.
        /// </summary>
        internal void DeleteByKey(Character monster, int index)
        {
            RemoveFromAllTargetRange(monster);
            Spawn.Free(monster);
            Monsters(monster.IsNeedSave).Remove(index);
        }

        internal void RemoveFromAllTargetRange(Character monster)
        {
            // Every creature in both sets gets ClearTarget, so none keeps aiming at the removed
            // one.
            foreach (var item in Monsters(true))
            {
                item.Value.ClearTarget(monster);
            }
            foreach (var item in Monsters(false))
            {
                item.Value.ClearTarget(monster);
            }
        }

        internal void DeleteByLocal(Character monster)
        {
            // A netId of 0 means the object is not spawned on the network, so even in multiplayer
            // it is removed locally. Otherwise the server is asked to delete it with the fixed
            // flags true and false.
            if (KNetworkManager.IsMultiple() && monster.netId != 0)
            {
                Config.Messages.CmdDeleteCreature(monster.netIdentity, true, false);
            }
            else
            {
                DoDelete(monster);
            }
        }
        internal void Delete(Character monster, bool isRealRemove = false)
        {
            // In multiplayer with a netId, only a holder of authority sends CmdDeleteCreature,
            // passing isRealRemove and whether the creature is alive; without authority nothing
            // happens here. Offline, isRealRemove plays no part and DoDelete runs at once.
            if (KNetworkManager.IsMultiple() && monster.netId != 0)
            {
                if (monster.netIdentity.hasAuthority)
                {
                    Config.Messages.CmdDeleteCreature(monster.netIdentity, isRealRemove, monster.Alive);
                    return;
                }
            }
            else
            {
                DoDelete(monster);
            }
        }
        /// <summary>
        /// Tears down every link the creature holds before it is pooled. Each horse or pet link is
        /// broken on both sides. In multiplayer the server sends an unbind command while a client
        /// zeroes the synced net ids on CreatureSync, and in every mode the object references are
        /// nulled.
        /// </summary>
        public void DoDelete(Character monster)
        {
            if (monster == null)
            {
                return;
            }
            if (monster.HorseOnwer != null)
            {
                if (KNetworkManager.IsMultiple())
                {
                    if (NetworkServer.active)
                    {
                        Config.Messages.CmdUnbindHorse(monster.HorseOnwer.netId, monster.netId);
                    }
                    else
                    {
                        monster.HorseOnwer.GetComponent<CreatureSync>().NetworkhorseNetId = 0;
                        monster.GetComponent<CreatureSync>().NetworkhorseOnwerNetId = 0;
                    }
                }
                monster.HorseOnwer.Horse = null;
                monster.HorseOnwer = null;
            }
            if (monster.Horse != null)
            {
                if (KNetworkManager.IsMultiple())
                {
                    if (NetworkServer.active)
                    {
                        Config.Messages.CmdUnbindHorse(monster.netId, monster.Horse.netId);
                    }
                    else
                    {
                        monster.Horse.GetComponent<CreatureSync>().NetworkhorseOnwerNetId = 0;
                        monster.GetComponent<CreatureSync>().NetworkhorseNetId = 0;
                    }
                }
                // A horse left behind gets a fresh AI built from the config for its CreatureId, so
                // it runs its own configured AI again.
                monster.Horse.aiCon.aiId = DataBase.ConfigCreature.getAi(monster.Horse.CreatureId);
                monster.Horse.aiCon.ai = Ai.Create(monster.Horse.aiCon.aiId, monster.Horse.aiCon);
                monster.Horse.HorseOnwer = null;
                monster.Horse = null;
            }
            if (monster.PetOnwer != null)
            {
                if (KNetworkManager.IsMultiple())
                {
                    if (NetworkServer.active)
                    {
                        Config.Messages.CmdUnbindPet(monster.PetOnwer.netId, monster.netId);
                    }
                    else
                    {
                        monster.PetOnwer.GetComponent<CreatureSync>().NetworkpetNetId = 0;
                        monster.GetComponent<CreatureSync>().NetworkpetOnwerNetId = 0;
                    }
                }
                monster.PetOnwer.Pet = null;
                monster.PetOnwer = null;
            }
            if (monster.Pet != null)
            {
                if (KNetworkManager.IsMultiple())
                {
                    if (NetworkServer.active)
                    {
                        Config.Messages.CmdUnbindPet(monster.netId, monster.Pet.netId);
                    }
                    else
                    {
                        monster.Pet.GetComponent<CreatureSync>().NetworkpetOnwerNetId = 0;
                        monster.GetComponent<CreatureSync>().NetworkpetNetId = 0;
                    }
                }
                // A pet left behind gets its configured AI rebuilt in the same way.
                monster.Pet.aiCon.aiId = DataBase.ConfigCreature.getAi(monster.Pet.CreatureId);
                monster.Pet.aiCon.ai = Ai.Create(monster.Pet.aiCon.aiId, monster.Pet.aiCon);
                monster.Pet.PetOnwer = null;
                monster.Pet = null;
            }
            if (monster.IsNeedSave)
            {
                // Saved creatures write their position and a dead flag (!Alive) back through
                // Structure. This has to happen before AnimalData is cleared further down.
                Structure.UpdateCreature(monster, monster.AnimalData, monster.transform.position.x, monster.transform.position.y, !monster.Alive, false, false);
            }
            // Only single player or the server handles linked deletions; clients leave them to the
            // server.
            if (!KNetworkManager.IsMultiple() || NetworkServer.active)
            {
                // For creature 5011 that is still alive, has extra body models and has the
                // TrueBlackManPhantom flag, the linked true boss is deleted too. So are the other
                // 5011 entries in its PhantomList that are alive or active, leaving out the one
                // being removed.
                if (monster.CreatureId == 5011 && monster.Alive && monster.ExBodyModels != null && monster.aiCon.SkillParams.TrueBlackManPhantom)
                {
                    var trueBoss = monster.ExBodyModels.GetComponent<BossBlackManAniScript>().TrueBossObj;
                    if (trueBoss.GetComponent<Character>().ExBodyModels != null)
                    {
                        var target = trueBoss.GetComponent<Character>().ExBodyModels.GetComponent<BossBlackManAniScript>().PhantomList;
                        // Iterating from the end keeps the remaining indices valid if
                        // DeleteCreature shrinks the list.
                        for (int i = target.Count - 1; i >= 0; i--)
                        {
                            if (target[i].CreatureId == 5011 && (target[i].Alive || target[i].transform.gameObject.activeSelf) && target[i] != monster)
                            {
                                target[i].aiCon.DeleteCreature(true);
                            }
                        }
                    }
                    trueBoss.GetComponent<Character>().aiCon.DeleteCreature(true);
                }
            }
            //本体死亡删除炸弹
            if (KNetworkManager.IsMultiple() && monster.CreatureId == 5016 && NetworkServer.active)
            {
                Config.Messages.CmdServerDeleteBall(monster.netId);
            }
            if (monster.ExBodyModels != null)
            {
                // The extra body model object is destroyed rather than pooled with the creature.
                Object.Destroy(monster.ExBodyModels);
                monster.ExBodyModels = null;
            }
            ReCreatePlacement(monster);
            // AnimalData is cleared only after UpdateCreature above has read it, so a pooled
            // creature carries no leftover data.
            monster.AnimalData = null;
            if (KNetworkManager.IsMultiple())
            {
                // NetworkTransform is re-enabled with estimated interpolation off, so the pooled
                // object starts from these settings when it is reused.
                monster.GetComponent<Mirror.NetworkTransform>().enabled = true;
                monster.GetComponent<Mirror.NetworkTransform>().IsEstimateInterpolate = false;
            }
            DeleteByKey(monster, monster.cacheIndex);
        }
        private static void ReCreatePlacement(Character monster)
        {
            // Clients leave placement changes to the server or to single player.
            if (KNetworkManager.IsMultiple() && !NetworkServer.active)
            {
                return;
            }
            // Alive creatures call SetPlacement, except 5009, which calls SetBlackBossDoorState
            // instead. Dead ones change nothing except 5009, which calls DeleteBlackBossDoor. The
            // reference is nulled afterwards, so this runs once per creature.
            if (monster.CreatePlacementInfo != null)
            {
                if (monster.Alive)
                {
                    if (monster.CreatureId == 5009)
                    {
                        monster.CreatePlacementInfo.SetBlackBossDoorState();
                        Debug.Log("重置小黑状态");
                    }
                    else
                    {
                        monster.CreatePlacementInfo.SetPlacement();
                    }
                }
                else
                {
                    if (monster.CreatureId == 5009)
                    {
                        monster.CreatePlacementInfo.DeleteBlackBossDoor();
                    }
                }
                monster.CreatePlacementInfo = null;
            }
        }

        internal bool IsFull()
        {
            if (KNetworkManager.IsMultiple())
            {
                // Multiplayer counts colliders on MonsterMask within radius 15 of the local
                // player, so a creature with two such colliders counts twice. Single player counts
                // only temporary creatures; for example, MaxCount 20 with 20 temporary creatures
                // returns true.
                return Physics2D.OverlapCircleAll(Config.PlayerObj.transform.position, 15, Config.MonsterMask).Count() >= MaxCount;
            }
            else
            {
                return Monsters().Count >= MaxCount;
            }
        }

        #endregion

    }
}
