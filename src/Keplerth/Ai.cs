/*
 * Maps integer AI ids to shared behaviour objects and defines several of those behaviours.
 * Ai.Create lazily builds a table of 29 delegates, each returning one static IAi instance, so
 * every controller that asks for the same id receives the same object. AiDoNothing supplies the
 * empty hooks, the skill-cooldown helpers (AddSkillTime, CheckSkill, BeginSkill) and a pet routine
 * assembled from the PetCheck methods. The other classes override Init, Execute and OnHit.
 * Per-creature data such as the current state, skill timers, targets and tick counters lives on
 * the AiController, and each behaviour steers the creature by assigning its CurState.
 */
using System;
using UnityEngine;
using Quavora;

namespace Keplerth
{
    /// <summary>
    /// Factory that resolves an AI id to one of the static behaviour instances below.
    /// </summary>
    public class Ai
    {
        /// <summary>
        /// Public so other code can use the idle behaviour directly; it is also reachable through
        /// id 25.
        /// </summary>
        public static IAi AiDoNothing = new AiDoNothing();

        /// <summary>
        /// One instance per behaviour, shared by every creature using that id, so any per-creature
        /// data has to be kept on the AiController and not on these objects.
        /// </summary>
        private static IAi AiMonster = new AiMonster();
        private static IAi AiAnimal = new AiAnimal();
        private static IAi AiArcher = new AiArcher();
        private static IAi AiBossGoblin = new AiBossGoblin();
        private static IAi AiTreeMonster = new AiTreeMonster();
        private static IAi AiWallMonster = new AiWallMonster();
        private static IAi AiBossBoar = new AiBossBoar();
        private static IAi AiShopNpc = new AiShopNpc();
        private static IAi AiNormalNpc = new AiNormalNpc();
        private static IAi AiFightNpc = new AiFightNpc();
        private static IAi AiHorse = new AiHorse();
        private static IAi AiPet = new AiPet();
        private static IAi AiMosterNet = new AiMonsterNet();
        private static IAi AiBossInsect = new AiBossInsect();
        private static IAi AiBloodBug = new AiBloodBug();
        private static IAi AiMonsterDilling = new AiMonsterDilling();
        private static IAi AiMonsterPoison = new AiMonsterPoison();
        private static IAi AiBlackMan = new AiBlackMan();
        private static IAi AiBlackManPhantom = new AiBlackManPhantom();
        private static IAi AiHumanoid = new AiHumanoid();
        private static IAi AiRunawayNpc = new AiRunawayNpc();
        private static IAi AiBossGrounder = new AiBossGrounder();
        private static IAi AiTreasureGoblin = new AiTreasureGoblin();
        private static IAi AiBossSeldario = new AiBossSeldario();
        private static IAi AiBossMutantParasytor = new AiBossMutantParasytor();
        private static IAi AiBossZombie = new AiBossZombie();
        private static IAi AiMonsterGuard = new AiMonsterGuard();
        private static IAi AiMonsterShooter = new AiMonsterShooter();

        // Ai数量
        private static short AiCount = 29;

        /// <summary>
        /// Index is the AI id; filled on the first Create call.
        /// </summary>
        static Func<IAi>[] ais;

        /// <summary>
        /// Returns the shared behaviour for id and, when a controller is given, runs its Init
        /// against that controller. An id outside 0 to 28 makes the array index throw. Passing null
        /// for aiCon just looks up the instance without initialising anything.
        /// </summary>
        public static IAi Create(int id, AiController aiCon)
        {
            // Built once, lazily; later calls reuse the table.
            if (ais == null)
            {
                ais = new Func<IAi>[AiCount];

                ais[0] = () => { return AiMonster; };
                ais[1] = () => { return AiAnimal; };
                ais[2] = () => { return AiArcher; };
                ais[3] = () => { return AiBossGoblin; };
                ais[4] = () => { return AiTreeMonster; };
                ais[5] = () => { return AiWallMonster; };
                ais[6] = () => { return AiBossBoar; };
                ais[7] = () => { return AiShopNpc; };
                ais[8] = () => { return AiNormalNpc; };
                ais[9] = () => { return AiFightNpc; };
                ais[10] = () => { return AiHorse; };
                ais[11] = () => { return AiPet; };
                ais[12] = () => { return AiMosterNet; };
                ais[13] = () => { return AiBossInsect; };
                ais[14] = () => { return AiBloodBug; };
                ais[15] = () => { return AiMonsterDilling; };
                ais[16] = () => { return AiMonsterPoison; };
                ais[17] = () => { return AiBlackMan; };
                ais[18] = () => { return AiBlackManPhantom; };
                ais[19] = () => { return AiRunawayNpc; };
                ais[20] = () => { return AiHumanoid; };
                ais[21] = () => { return AiBossGrounder; };
                ais[22] = () => { return AiTreasureGoblin; };
                ais[23] = () => { return AiBossSeldario; };
                ais[24] = () => { return AiBossMutantParasytor; };
                ais[25] = () => { return AiDoNothing; };
                ais[26] = () => { return AiBossZombie; };
                ais[27] = () => { return AiMonsterGuard; };
                ais[28] = () => { return AiMonsterShooter; };
            }

            // Each delegate returns the same static object on every call, not a fresh one.
            var ai = ais[id].Invoke();
            // Init writes per-controller data such as ActionParams, so it is run for every
            // controller that needs the behaviour, even though the behaviour object itself is
            // shared.
            if (aiCon != null)
            {
                ai.Init(aiCon);
            }
            return ai;
        }
    }

    /// <summary>
    /// Base behaviour whose hooks all do nothing. It also holds the shared skill-timer logic and
    /// the static pet helpers used by subclasses.
    /// </summary>
    public class AiDoNothing : IAi
    {
        /// <summary>
        /// Skill state for each SkillCD slot: SkillStates[i] is the state entered when slot i
        /// fires. Subclasses assign it in Init.
        /// </summary>
        public ActionStateType[] SkillStates;

        public virtual void Init(AiController ai)
        {
        }

        public virtual void DoActionOnEveryClient(AiController ai)
        {
        }

        public virtual void Execute(AiController ai)
        {
        }

        public virtual void OnHit(AiController ai, Character target)
        {
        }

        public virtual void EnterAtkRange(AiController ai)
        {
        }

        public virtual void ExitAtkRange(AiController ai)
        {
        }

        public virtual void EnterWarnRange(AiController ai)
        {
        }

        public virtual void ExitWarnRange(AiController ai)
        {
        }

        /// <summary>
        /// True when CurState is one of this behaviour's skill states; a behaviour with no
        /// SkillStates never counts as using a skill.
        /// </summary>
        public virtual bool IsUsingSkill(AiController ai)
        {
            if (SkillStates == null)
            {
                return false;
            }
            for (int i = 0; i < SkillStates.Length; ++i)
            {
                if (ai.CurState == SkillStates[i])
                {
                    return true;
                }
            }
            return false;
        }

        public virtual bool UseSkill(AiController ai, IFightTarget target)
        {
            return false;
        }

        /// <summary>
        /// Fires the first ready slot in index order, so lower slots win ties. A slot is ready once
        /// its elapsed time [0] is greater than its threshold [1].
        /// </summary>
        public bool CheckSkill(AiController ai)
        {
            for (int i = 0; i < ai.SkillCD.Length; ++i)
            {
                if (ai.SkillCD[i][0] > ai.SkillCD[i][1])
                {
                    BeginSkill(ai, i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Like the overload above, but a ready slot also has to pass the CheckCanUse of its action
        /// against the target. This needs SkillStates to be at least as long as SkillCD.
        /// </summary>
        public bool CheckSkill(AiController ai, IFightTarget target)
        {
            for (int i = 0; i < ai.SkillCD.Length; ++i)
            {
                if (ai.SkillCD[i][0] > ai.SkillCD[i][1] &&
                    Actions.ActionsDic[SkillStates[i]].CheckCanUse(ai, target))
                {
                    BeginSkill(ai, i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Restarts the slot's elapsed time at zero and switches the controller into that skill's
        /// state.
        /// </summary>
        public void BeginSkill(AiController ai, int i)
        {
            ai.SkillCD[i][0] = 0;
            ai.CurState = SkillStates[i];
        }

        /// <summary>
        /// Advances every slot's elapsed time by the frame time. Callers run it each frame, before
        /// CheckSkill, so cooldowns keep running even while a skill is playing.
        /// </summary>
        public static void AddSkillTime(AiController ai)
        {
            for (int i = 0; i < ai.SkillCD.Length; ++i)
            {
                ai.SkillCD[i][0] += Time.deltaTime;
            }
        }

        /// <summary>
        /// Reaction of a pet to being hit. It returns false, and changes nothing, when the creature
        /// has no owner, is stopped or is using a skill. Otherwise it returns true, whether or not
        /// the state changed.
        /// </summary>
        public static bool PetOnHit(AiController ai, Character target)
        {
            if (ai.onwer.PetOnwer == null || ai.CurState == ActionStateType.Stop || ai.ai.IsUsingSkill(ai))
            {
                return false;
            }
            // Only a mobile pet that is not already attacking or following, and whose creature
            // config allows attacking, turns to chase the attacker.
            if (ai.IsCanMove() && ai.CurState != ActionStateType.Attack && ai.CurState != ActionStateType.Follow &&
                DataBase.ConfigCreature.getAttackCreature(ai.onwer.CreatureId) > 0)
            {
                ai.isOutOfRange = false;
                ai.IsOnHit = true;
                ai.OnHitSecs = 0;
                ai.LastTarget = target;
                ai.CurState = ActionStateType.MoveTo;
            }
            // Passes the hit on to the owner's AI so that the owner reacts to the same attacker.
            if (ai.onwer.PetOnwer.aiCon != null && ai.onwer.PetOnwer.aiCon.ai != null)
            {
                ai.onwer.PetOnwer.aiCon.ai.OnHit(ai.onwer.PetOnwer.aiCon, target);
            }
            return true;
        }

        /// <summary>
        /// True when there is no animal data or hunger is still above zero, so creatures without
        /// hunger tracking never count as hungry.
        /// </summary>
        public static bool IsNotHunger(AiController ai)
        {
            return (ai.onwer.AnimalData == null || ai.onwer.AnimalData.SelfAnimalData == null || ai.onwer.AnimalData.SelfAnimalData.CurHunger > 0);
        }

        /// <summary>
        /// Decides whether the pet should return to its owner. isOutOfRange acts as a latch: it is
        /// set beyond WarnRange and cleared inside FollowDistance.
        /// </summary>
        public static bool PetCheckFollow(AiController ai)
        {
            if (ai.onwer.PetOnwer == null)
            {
                return false;
            }
            if (ai.IsCanMove())
            {
                float dis = Vector2.Distance(ai.onwer.PetOnwer.transform.position, ai.transform.position);
                // Example: with WarnRange 6 and FollowDistance 2, the pet starts following at
                // distance 7 and keeps following at 4 until it comes within 2.
                if (dis > ai.onwer.WarnRange)
                {
                    ai.isOutOfRange = true;
                }
                if (dis < ai.FollowDistance)
                {
                    ai.isOutOfRange = false;
                }
                if (ai.isOutOfRange)
                {
                    ai.CurState = ActionStateType.Follow;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Attacks a target in sight. UseSkill gets the first chance; when it is null or returns
        /// false, the plain Attack state is used. Returns true whenever a target exists.
        /// </summary>
        public static bool PetCheckAttack(AiController ai, Func<AiController, IFightTarget, bool> UseSkill)
        {
            IFightTarget target = CheckState.GetInSightAtkTarget(ai.onwer);
            if (target != null)
            {
                if (UseSkill == null || !UseSkill(ai, target))
                {
                    // Tells the owner's AI only on the transition into Attack, not on every frame
                    // of the attack.
                    if (ai.CurState != ActionStateType.Attack && ai.onwer.PetOnwer != null && ai.onwer.PetOnwer.aiCon != null)
                    {
                        ai.onwer.PetOnwer.aiCon.ai.OnHit(ai.onwer.PetOnwer.aiCon, target as Character);
                    }

                    ai.CurState = ActionStateType.Attack;
                }
                return true;
            }
            return false;
        }

        public static bool PetCheckDoNothing(AiController ai)
        {
            if (!ai.IsCanMove())
            {
                ai.CurState = ActionStateType.DoNothing;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Chases LastTarget. When the Warn filter rejects the current target, a fresh one is taken
        /// from CheckState.GetPetTarget. Returns false when no target remains.
        /// </summary>
        public static bool PetCheckMoveTo(AiController ai, Func<AiController, IFightTarget, bool> UseSkill)
        {
            // This can replace LastTarget with null, and in that case the method falls through and
            // returns false.
            if (!ai.onwer.Warn.filterTarget(ai.LastTarget))
            {
                ai.LastTarget = CheckState.GetPetTarget(ai.onwer);
            }
            if (ai.LastTarget != null)
            {
                if (UseSkill == null || !UseSkill(ai, ai.LastTarget))
                {
                    if (ai.CurState != ActionStateType.MoveTo && ai.onwer.PetOnwer != null && ai.onwer.PetOnwer.aiCon != null)
                    {
                        ai.onwer.PetOnwer.aiCon.ai.OnHit(ai.onwer.PetOnwer.aiCon, ai.LastTarget as Character);
                    }
                    ai.CurState = ActionStateType.MoveTo;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Per-frame pet decision, in priority order: do nothing while using a skill or stopped,
        /// return to the owner when too far, then attack, idle if unable to move, chase, and
        /// otherwise follow.
        /// </summary>
        public static void PetExecute(AiController ai, Func<AiController, IFightTarget, bool> UseSkill)
        {
            if (ai.ai.IsUsingSkill(ai) || ai.CurState == ActionStateType.Stop)
            {
                return;
            }

            if (PetCheckFollow(ai))
            {
                return;
            }
            else if (!IsNotHunger(ai))
            {
                // A hungry pet never fights. It idles if it cannot move and follows its owner
                // otherwise.
                if (PetCheckDoNothing(ai))
                {
                    return;
                }
                else
                {
                    ai.CurState = ActionStateType.Follow;
                }
                return;
            }
            if (PetCheckAttack(ai, UseSkill))
            {
                return;
            }
            else if (PetCheckDoNothing(ai))
            {
                return;
            }
            else if (PetCheckMoveTo(ai, UseSkill))
            {
                return;
            }
            else
            {
                ai.CurState = ActionStateType.Follow;
            }
        }
    }

    /// <summary>
    /// Passive creature that flees when hit, can be lured by a buff, and accumulates production and
    /// growth time.
    /// </summary>
    public class AiAnimal : AiDoNothing
    {
        public override void OnHit(AiController ai, Character target)
        {
            if (!ai.IsCanMove() || ai.CurState == ActionStateType.Stop || ai.CurState == ActionStateType.Escape)
            {
                return;
            }
            ai.CurState = ActionStateType.Escape;
        }

        /// <summary>
        /// Finds a player carrying this creature's attract buff within 5 units. A buff id of 0
        /// means the creature cannot be attracted.
        /// </summary>
        public static Character GetAttractBuffPlayer(Character animal)
        {
            int buffid = DataBase.ConfigCreature.getAttractBuffId(animal.CreatureId);
            if (buffid == 0)
            {
                return null;
            }
            // Single player only checks the local player character.
            if (!KNetworkManager.IsMultiple())
            {
                if (Config.PlayerCharacter.BuffCtrl.IsBuffExist(buffid) &&
                    Vector2.Distance(Config.PlayerCharacter.transform.position, animal.transform.position) < 5f)
                {
                    return Config.PlayerCharacter;
                }
                return null;
            }
            else
            {
                // In multiplayer it picks the closest qualifying player on the same floor. Only
                // players with the buff and under 5 units are considered.
                Character character = null;
                float mindis = float.MaxValue;
                foreach (var playerkv in PlayerSync.playerDict)
                {
                    if (playerkv.Value.CurFloor == animal.CurFloor && playerkv.Value.BuffCtrl.IsBuffExist(buffid))
                    {
                        float dis = Vector2.Distance(playerkv.Value.transform.position, animal.transform.position);
                        if (dis < 5f && dis < mindis)
                        {
                            character = playerkv.Value;
                            mindis = dis;
                        }
                    }
                }
                return character;
            }
        }

        /// <summary>
        /// Escaping and stopped states are left alone until other code changes them.
        /// </summary>
        public override void Execute(AiController ai)
        {
            if (ai.CurState == ActionStateType.Stop || ai.CurState == ActionStateType.Escape)
            {
                return;
            }
            if (ai.onwer.AnimalData != null)
            {
                var animalData = ai.onwer.AnimalData.SelfAnimalData;
                // An animal at under 1 HP only idles.
                if (animalData != null && animalData.CurHp < 1)
                {
                    ai.CurState = ActionStateType.DoNothing;
                    return;
                }
            }
            if (ai.CurState == ActionStateType.Follow)
            {
                return;
            }
            // An attracting player within FollowDistance makes the animal stop, and one between
            // FollowDistance and 5 units makes it follow. Either way the method returns before the
            // timers below advance.
            Character character = GetAttractBuffPlayer(ai.onwer);
            if (character != null)
            {
                Vector3 playerPos = character.transform.position;
                Vector3 aiPos = ai.transform.position;
                float dis = Vector2.Distance(playerPos, aiPos);
                if (dis < ai.FollowDistance)
                {
                    ai.CurState = ActionStateType.Stop;
                    return;
                }
                else if (dis < 5f)
                {
                    if (ai.IsCanMove())
                    {
                        ai.CurState = ActionStateType.Follow;
                    }
                    return;
                }
            }
            else
            {
                if (ai.CurState == ActionStateType.Follow)
                {
                    ai.CurState = ActionStateType.DoNothing;
                }
            }
            // A cooldown of zero means the creature does not produce or grow, so its counter is
            // left unchanged.
            if (ai.ProductCD != 0)
            {
                ai.ProductSecs += Time.deltaTime;
            }
            if (ai.GrowCD != 0)
            {
                ai.GrowSecs += Time.deltaTime;
            }
            // Range(int, int) excludes the upper bound, so only 3599 out of 0 to 3599 passes:
            // about a 1 in 3600 chance per frame to start a feed task.
            if (UnityEngine.Random.Range(0, 3600) >= 3599 && ai.CurState != ActionStateType.FeedTask)
            {
                ai.CurState = ActionStateType.FeedTask;
            }
            // New random actions start only from DoNothing; any other state, including a FeedTask
            // just set above, ends this frame.
            if (ai.CurState != ActionStateType.DoNothing)
            {
                return;
            }
            RandomAction(ai);

        }

        public virtual void MoveToFeed(AiController ai)
        {
            ai.CurState = ActionStateType.RandomMove;
        }

        public virtual void RandomAction(AiController ai)
        {
            ai.CurState = ActionStateType.RandomMove;
        }
    }

    [Serializable]
    public class AiArcher : AiHumanoid
    {
        /// <summary>
        /// Runs the inherited humanoid logic first, then nudges position while attacking on foot.
        /// </summary>
        public override void Execute(AiController ai)
        {
            if (ai.CurState == ActionStateType.Stop)
            {
                return;
            }
            base.Execute(ai);
            // LastTarget is cast directly to Character here.
            if (ai.onwer.Horse == null && ai.onwer.IsAttacking())
            {
                if (ai.LastTarget == null)
                {
                    return;
                }
                ArcherAdjustPostion(ai, (Character)ai.LastTarget);
            }
        }

        /// <summary>
        /// Adjusts the archer's spacing. hitPosition is the target's hand and myPosition is the
        /// target's own transform position. Each move is one frame of MoveSpeed, applied only where
        /// CheckCanGo allows.
        /// </summary>
        private void ArcherAdjustPostion(AiController ai, Character target)
        {
            if (target == null || !ai.IsCanMove())
            {
                return;
            }
            Vector3 hitPosition = target.CharacterModel.hand.position;
            Vector3 myPosition = target.transform.position;

            Vector3 aiHandPos = ai.onwer.CharacterModel.hand.position;
            Vector3 aiPos = ai.onwer.transform.position;
            bool needMoveBack = false;
            bool needMoveForward = false;
            // Tests the shot from a point 0.5 units out from the archer's hand toward the target's
            // hand; a failed test sets needMoveBack.
            if (!CheckState.CheckArcherCanAtk(aiHandPos + (hitPosition - aiHandPos).normalized * 0.5f, aiHandPos, target))
            {
                needMoveBack = true;
            }
            // The distance limit is 1.0 when the shot is blocked and 2.5 otherwise. Example:
            // unblocked hands 2.0 apart trigger this branch, while blocked hands 1.5 apart do not
            // and fall to the move-down branch.
            if (Vector2.Distance(aiHandPos, hitPosition) < (needMoveBack ? 1.0f : 2.5f))
            {
                needMoveForward = true;
            }
            if (needMoveForward)
            {
                // Steps along the direction from the target's position to the archer's position.
                Vector3 targetPos = ai.onwer.transform.position + Vector3.Normalize(aiPos - myPosition) * Time.deltaTime * ai.onwer.MoveSpeed;
                if (CheckState.CheckCanGo(targetPos, aiPos))
                {
                    ai.onwer.transform.position = targetPos;
                }
                return;
            }
            else if (needMoveBack)
            {
                // Moves straight down (negative y) at half speed.
                Vector3 targetPos = ai.onwer.transform.position + Vector3.down * Time.deltaTime * ai.onwer.MoveSpeed * 0.5f;
                if (CheckState.CheckCanGo(targetPos, aiPos))
                {
                    ai.onwer.transform.position = targetPos;
                }
            }
        }
    }

    /// <summary>
    /// Creature that flees when hit or when threatened while injured, and otherwise wanders.
    /// </summary>
    public class AiBaby : AiDoNothing
    {
        public override void OnHit(AiController ai, Character target)
        {
            if (!ai.IsCanMove() || ai.CurState == ActionStateType.Stop || ai.CurState == ActionStateType.Escape)
            {
                return;
            }
            ai.CurState = ActionStateType.Escape;
        }

        public override void Execute(AiController ai)
        {
            if (ai.CurState == ActionStateType.Stop || ai.CurState == ActionStateType.Escape)
            {
                return;
            }

            if (ai.CurState != ActionStateType.DoNothing)
            {
                return;
            }

            if (ai.CurState == ActionStateType.Stop)
            {
                return;
            }

            // Flees only when something is in warn range and the creature has already lost HP.
            if (CheckState.GetWarnTarget(ai.onwer) != null && ai.onwer.Hp < ai.onwer.MaxHp)
            {
                ai.CurState = ActionStateType.Escape;
                return;
            }
            ai.CurState = ActionStateType.RandomMove;
        }
    }

    public class AiBlackMan : AiMonster
    {
        /// <summary>
        /// Sets five skill slots and their action timings, then primes the cooldowns through
        /// ResetAllSkillCD.
        /// </summary>
        public override void Init(AiController ai)
        {
            ai.ActionParams = new ActionParams();
            // Pairs are {elapsed, threshold}. The four 10000 slots are primed by ResetAllSkillCD;
            // the last slot needs 30 seconds.
            ai.ActionParams.SkillCD = new float[][]{
                new float[] { 0, 10000 },
                new float[] { 0, 10000 },
                new float[] { 0, 10000 },
                new float[] { 0, 10000 },
                new float[] { 0, 30 }
            };
            ai.ActionParams.ActionTimes.Add(new float[][]{// 提手攻击 黑人0
                    new float[] { 0, 0.1f },
                    new float[] { 0, 4.52f },
                    new float[] { 0, 0.1f }
                });
            ai.ActionParams.ActionTimes.Add(new float[][]{// 地板攻击 黑人1
                    new float[] { 0, 2.0f },
                    new float[] { 0, 1f },
                    new float[] { 0, 0.1f }
                });
            ai.ActionParams.ActionTimes.Add(new float[][]{// branch, 动画时间，attacktime
                    new float[] { 0, 0.1f },
                    new float[] { 0, 4f },
                    new float[] { 0, 0.5f }
                });
            ai.ActionParams.ActionTimes.Add(new float[][]{// 发射水晶爆炸
                    new float[] { 0, 0.1f },
                    new float[] { 0, 6f },
                    new float[] { 0, 0.1f }
                });
            ai.ActionParams.ActionTimes.Add(new float[][]{ // 召唤小怪
                    new float[] { 0, 0.6f },
                    new float[] { 0, 1.0f },
                    new float[] { 0, 0.1f }
                });

            SkillStates = new ActionStateType[]{
                ActionStateType.BlackMan0,
                ActionStateType.BlackMan1,
                ActionStateType.BlackMan2,
                ActionStateType.BlackMan3,
                ActionStateType.BlackMan4,
            };

            // Must run after SkillCD exists, because it indexes every slot.
            ResetAllSkillCD(ai);
        }

        /// <summary>
        /// Restarts the boss cycle: the 8-second normal-attack phase begins again and the skill
        /// slots are re-armed.
        /// </summary>
        public void ResetAllSkillCD(AiController ai)
        {
            ai.SkillParams.BlackManAttackSec = 0;
            // All slots but the last are set 0.1 below their threshold, so they become ready 0.1
            // seconds of skill time later. Example: 10000 - 0.1 = 9999.9.
            for (int i = 0; i < ai.SkillCD.Length - 1; ++i)
            {
                ai.SkillCD[i][0] = ai.SkillCD[i][1] - 0.1f;
            }
            // The last slot starts from zero, so it fires only after a full 30 seconds of skill
            // time.
            ai.SkillCD[ai.SkillCD.Length - 1][0] = 0;

            if (ai.onwer.ExBodyModels != null)
            {
                ai.onwer.ExBodyModels.GetComponent<BossBlackManAniScript>().BlackManAni.SetTrigger("Reset");
            }
        }

        /// <summary>
        /// For the first 8 seconds after a reset it behaves as the inherited monster and skill
        /// timers do not advance. After that it only runs skills.
        /// </summary>
        public override void Execute(AiController ai)
        {
            if (ai.SkillParams.BlackManAttackSec < 8)
            {
                ai.SkillParams.BlackManAttackSec += Time.deltaTime;
                base.Execute(ai);
                return;
            }
            AiDoNothing.AddSkillTime(ai);

            if (IsUsingSkill(ai))
            {
                return;
            }

            // Fires the first ready slot in order. Once fired, a 10000 slot stays idle for 10000
            // seconds unless ResetAllSkillCD re-arms it.
            CheckSkill(ai);
        }
    }

    public class AiBlackManPhantom : AiDoNothing
    {

        /// <summary>
        /// A single skill slot whose elapsed 10000 already exceeds its 9999 threshold, so it fires
        /// on the first check, then waits 9999 seconds.
        /// </summary>
        public override void Init(AiController ai)
        {
            ai.ActionParams = new ActionParams();
            ai.ActionParams.SkillCD = new float[][]{
                new float[] { 10000, 9999 },
            };
            ai.ActionParams.ActionTimes.Add(new float[][]{ // 召唤小怪
                    new float[] { 0, 0.1f },
                    new float[] { 0, 9999f },
                    new float[] { 0, 0.1f }
                });
            SkillStates = new ActionStateType[]{
                ActionStateType.BlackManPhantom0
            };
        }

        /// <summary>
        /// Kills a phantom with creature id 5011 and plays its death animation. Phantoms that are
        /// already dead and inactive are skipped.
        /// </summary>
        public static void PhantomDie(Character phantom)
        {
            if (phantom.CreatureId == 5011)
            {
                // Alive or still active: a dead object that is still shown is handled as well.
                if (phantom.Alive || phantom.transform.gameObject.activeSelf)
                {
                    phantom.Alive = false;
                    phantom.IsPlayingDie = true;
                    phantom.aiCon.SkillParams.TrueBlackManPhantom = false;
                    var boss = phantom.ExBodyModels.GetComponent<BossBlackManAniScript>();
                    boss.TrueBossObj = null;
                    boss.BlackManAni.SetTrigger("PhantomDie");
                }
            }
        }

        /// <summary>
        /// Damage check: the phantom dies once its HP drops more than 1000 below
        /// BlackManPhantomOldHp, or when HP is exactly 2. Example: with an old HP of 5000, HP 3999
        /// triggers it and 4000 does not.
        /// </summary>
        public override void Execute(AiController ai)
        {
            if (ai.SkillParams.TrueBlackManPhantom)
            {
                if (ai.onwer.Hp < ai.SkillParams.BlackManPhantomOldHp - 1000 || ai.onwer.Hp == 2)
                {
                    var true_boss = ai.onwer.ExBodyModels.GetComponent<BossBlackManAniScript>().TrueBossObj;
                    if (KNetworkManager.IsMultiple())
                    {
                        // The network id is read before PhantomDie and passed to the reset
                        // command. The multiplayer path then returns, skipping the skill timers
                        // for this frame.
                        uint ActionStateNetId = ai.onwer.GetComponent<CreatureSync>().ActionStateNetId;
                        CreatureSync.SyncSkillAction(ai, -1, 1);
                        PhantomDie(ai.onwer);
                        Config.Messages.CmdBlackManReset(ActionStateNetId);
                        return;
                    }
                    else
                    {
                        // Single player brings the real boss back itself: the boss object is
                        // activated, its animator is reset and every phantom in its list dies.
                        Character true_boss_character = true_boss.GetComponent<Character>();
                        true_boss.SetActive(true);
                        true_boss_character.ExBodyModels.GetComponent<BossBlackManAniScript>().BlackManAni.SetTrigger("Reset");
                        var phantomlist = true_boss.GetComponent<Character>().ExBodyModels.GetComponent<BossBlackManAniScript>().PhantomList;
                        // Walks the list backwards; each qualifying phantom is passed to
                        // PhantomDie.
                        for (int i = phantomlist.Count - 1; i >= 0; --i)
                        {
                            if (phantomlist[i].CreatureId == 5011)
                            {
                                if (phantomlist[i].Alive || phantomlist[i].transform.gameObject.activeSelf)
                                {
                                    PhantomDie(phantomlist[i]);
                                }
                            }
                        }
                    }
                }

            }
            else
            {
                // A phantom that is not the real one just dies by itself when damaged past the
                // same threshold.
                if (ai.onwer.Hp < ai.SkillParams.BlackManPhantomOldHp - 1000 || ai.onwer.Hp == 2)
                {
                    CreatureSync.SyncSkillAction(ai, -1, 1);
                    PhantomDie(ai.onwer);
                }
            }
            // Skill timing runs after the damage check, and only a phantom that is not mid-skill
            // checks for a new one.
            AiDoNothing.AddSkillTime(ai);

            if (!IsUsingSkill(ai))
            {
                CheckSkill(ai);
            }
        }
    }

    public class AiBloodBug : AiDoNothing
    {
        /// <summary>
        /// Picks a wander centre and the next move target within 8 units of it. Without a centre it
        /// only rolls a rest period.
        /// </summary>
        public override void Init(AiController ai)
        {
            if (KNetworkManager.IsMultiple())
            {
                // In multiplayer the centre comes from the spawn message, keeping the creature's
                // current z; a creatureId of 0 in that message means no centre was sent.
                var msg = Messages.Deserialize<CreatureMsg>(ai.onwer.netIdentity.CustomData);
                if (msg.creatureId != 0)
                {
                    ai.SkillParams.MoveCenterPos = new Vector3(msg.x, msg.y,
                        ai.onwer.transform.position.z);
                }
                else
                {
                    // CurTick is set to twice the rest ticks and the method returns without
                    // picking a new move target.
                    ai.RandomRestTicks();
                    ai.CurTick = ai.NeedRestTicks * 2;
                    return;
                }
            }
            else
            {
                // In single player a zero vector counts as no centre set.
                if (ai.SkillParams.MoveCenterPos == Vector3.zero)
                {
                    ai.RandomRestTicks();
                    ai.CurTick = ai.NeedRestTicks * 2;
                    return;
                }

            }
            ai.RandomNextMovePosInRange(ai.SkillParams.MoveCenterPos, 8f);
            ai.RandomRestTicks();
        }

        /// <summary>
        /// Moves toward NextMovePos at MoveSpeed per second, and picks a new target when it
        /// arrives, when the path is blocked or when the tick budget is exceeded.
        /// </summary>
        public override void Execute(AiController ai)
        {
            ++ai.CurTick;
            // Copied before Init can reroll NeedRestTicks, so the check below adds the old count
            // to the current one.
            int NeedRestTicks = ai.NeedRestTicks;
            float moveSpeed = ai.onwer.MoveSpeed;
            ai.onwer.IsWalking = false;
            Transform tran = ai.transform;
            if (Vector2.Distance(tran.position, ai.NextMovePos) >= 1f && CheckState.CheckCanGo(tran.position, ai.NextMovePos))
            {
                // Matches the target's z to the current z so that MoveTowards only moves in the
                // plane.
                ai.NextMovePos.z = tran.position.z;
                tran.position = Vector3.MoveTowards(tran.position, ai.NextMovePos, moveSpeed * Time.deltaTime);
                ai.Face(ai.NextMovePos);
            }
            else
            {
                // Within 1 unit of the target, or blocked, Init picks a new target.
                Init(ai);
            }
            // Example: with NeedRestTicks 100 and no reroll this frame, Init runs again once
            // CurTick exceeds 200.
            if (ai.CurTick > NeedRestTicks + ai.NeedRestTicks)
            {
                Init(ai);
            }
        }
    }

    /// <summary>
    /// Boss with two charge skills. When it is a player's pet it switches to the pet routine with
    /// its skills plugged in.
    /// </summary>
    public class AiBossBoar : AiMonster
    {
        public override void Init(AiController ai)
        {
            ai.ActionParams = new ActionParams();
            // Slots start close to ready: slot 0 needs just over 1 second of skill time (7 to 8),
            // and slot 1 just over 0.2 (1.2 to 1.4), so slot 1 usually fires first.
            ai.ActionParams.SkillCD = new float[][]{
                new float[] { 7, 8 },
                new float[] { 1.2f, 1.4f }
            };
            ai.ActionParams.ActionTimes.Add(new float[][]{// 直线冲锋
                    new float[] { 0, 0.85f },
                    new float[] { 0, 0.75f },
                    new float[] { 0, 0.1f }
                });
            ai.ActionParams.ActionTimes.Add(new float[][]{// 钻地，出墙冲锋
                    new float[] { 0, 0.01f },
                    new float[] { 0, 0.28f },
                    new float[] { 0, 0.01f }
                });
            SkillStates = new ActionStateType[]{
                ActionStateType.BossBoar0,
                ActionStateType.BossBoar1,
            };
        }

        /// <summary>
        /// As a pet that follows its owner it uses the pet hit reaction; otherwise it uses the
        /// monster's.
        /// </summary>
        public override void OnHit(AiController ai, Character target)
        {
            if (CheckState.IsPlayerPetAndFollow(ai))
            {
                AiDoNothing.PetOnHit(ai, target);
            }
            else
            {
                base.OnHit(ai, target);
            }
        }

        public override void Execute(AiController ai)
        {
            // Cooldowns advance before the pet check, so they run in both modes.
            AiDoNothing.AddSkillTime(ai);
            if (CheckState.IsPlayerPetAndFollow(ai))
            {
                AiDoNothing.PetExecute(ai, UseSkill);
                return;
            }

            base.Execute(ai);

            // While wandering the warn radius returns to WarnRange; the 1.5 factor applies while
            // attacking, chasing or using a skill.
            if (ai.CurState == ActionStateType.RandomMove)
            {
                ai.onwer.Warn.GetComponent<CircleCollider2D>().radius = ai.onwer.WarnRange;
            }
            else if (ai.CurState == ActionStateType.Attack || ai.CurState == ActionStateType.MoveTo ||
                IsUsingSkill(ai))
            {
                // A wider radius once engaged makes it harder for a target to slip out of warn
                // range.
                ai.onwer.Warn.GetComponent<CircleCollider2D>().radius = ai.onwer.WarnRange * 1.5f;
            }

        }

        /// <summary>
        /// Skill hook for the pet and monster routines. Returning true tells the caller the state
        /// has been handled.
        /// </summary>
        public override bool UseSkill(AiController ai, IFightTarget target)
        {
            // When the target is already in attack range the result is always true: either a skill
            // starts or the boar idles until one is ready.
            if (ai.onwer.AttackRange.GetComponent<AttackRange>().InRange(target))
            {
                if (!CheckSkill(ai, target))
                {
                    ai.CurState = ActionStateType.DoNothing;
                }
                return true;
            }
            // Out of range, the result is true only if a skill actually started, so the caller can
            // fall back to chasing or attacking.
            return CheckSkill(ai, target);

        }
    }

    /// <summary>
    /// Boss that fires a ball skill. A ball hit stuns it and ends its effect; its animator triggers
    /// are driven directly.
    /// </summary>
    public class AiBossSeldario : AiDoNothing
    {
        public override void Init(AiController ai)
        {
            ai.ActionParams = new ActionParams();
            // First shot becomes ready after 0.5 seconds of skill time (2 to 2.5), and 2.5 seconds
            // after each later shot.
            ai.ActionParams.SkillCD = new float[][]{
                new float[] { 2, 2.5f },
            };
            ai.ActionParams.ActionTimes.Add(new float[][]{ // 射出球
                    new float[] { 0, 0.5f },
                    new float[] { 0, 2.5f },
                    new float[] { 0, 0.5f }
                });
            SkillStates = new ActionStateType[]{
                ActionStateType.BossSeldario0,
            };
        }

        /// <summary>
        /// Records the attacker but leaves its state unchanged.
        /// </summary>
        public override void OnHit(AiController ai, Character target)
        {
            if (IsUsingSkill(ai) || ai.CurState == ActionStateType.Stop)
            {
                return;
            }
            ai.IsOnHit = true;
            ai.OnHitSecs = 0;
            ai.LastTarget = target;
        }

        /// <summary>
        /// Waits until the effect component is initialised; no timers run before that.
        /// </summary>
        public override void Execute(AiController ai)
        {
            BossSeldarioEffect bce = ai.onwer.ExBodyModels.GetComponent<BossSeldarioEffect>();
            // ExBodyModels is assumed to carry a BossSeldarioEffect; its flags gate everything
            // below.
            if (!bce.IsInit)
            {
                return;
            }
            AiDoNothing.AddSkillTime(ai);

            // With the effect inactive the boss is held in DoNothing, though its skill timer still
            // advances.
            if (!bce.IsEffect)
            {
                ai.CurState = ActionStateType.DoNothing;
                return;
            }

            if (IsUsingSkill(ai))
            {
                return;
            }

            // Widens warn range once a target is seen, and fires the skill if ready.
            if (CheckState.GetWarnTarget(ai.onwer) != null)
            {
                CheckSkill(ai);
                ai.onwer.Warn.GetComponent<CircleCollider2D>().radius = ai.onwer.WarnRange * 1.5f;
            }

            // Only an idle boss starts wandering, and wandering resets the warn radius.
            if (ai.CurState != ActionStateType.DoNothing || ai.CurState == ActionStateType.Stop)
            {
                return;
            }
            ai.CurState = ActionStateType.RandomMove;
            ai.onwer.Warn.GetComponent<CircleCollider2D>().radius = ai.onwer.WarnRange;
        }

        /// <summary>
        /// Reacts only while the ball skill is active: it syncs, plays the stun animation, drops to
        /// DoNothing and ends the effect.
        /// </summary>
        public void OnSeldarioBallHit(AiController ai)
        {
            if (ai.CurState == ActionStateType.BossSeldario0)
            {
                CreatureSync.SyncSkillAction(ai, -1, 1);
                TriggerGiddy(ai);
                ai.CurState = ActionStateType.DoNothing;
                ai.onwer.ExBodyModels.GetComponent<BossSeldarioEffect>().EndEffect();
            }
        }

        /// <summary>
        /// Each trigger helper clears the other two triggers first, because Animator triggers
        /// remain set until consumed and a stale one could fire afterwards.
        /// </summary>
        public void TriggerSkill(AiController ai)
        {
            Animator anim = ai.onwer.ExBodyModels.GetComponent<Animator>();
            anim.ResetTrigger("Giddy");
            anim.ResetTrigger("Idle");
            anim.SetTrigger("Skill");
        }

        public void TriggerGiddy(AiController ai)
        {
            Animator anim = ai.onwer.ExBodyModels.GetComponent<Animator>();
            anim.ResetTrigger("Skill");
            anim.ResetTrigger("Idle");
            anim.SetTrigger("Giddy");
        }

        public void TriggerIdle(AiController ai)
        {
            Animator anim = ai.onwer.ExBodyModels.GetComponent<Animator>();
            anim.ResetTrigger("Skill");
            anim.ResetTrigger("Giddy");
            anim.SetTrigger("Idle");
        }


    }
}
