/*
 * Maps each AI action state to one shared action object and implements the generic attacks and the
 * multi-part boss skills. An AiController looks up its current state in ActionsDic and calls
 * DoAction once per frame. Skill actions move through timed parts whose elapsed times live in the
 * controller's ActionParams, not in the action object, so one instance can serve every creature. A
 * skill ends by returning the controller to DoNothing, running its End hook, zeroing its timers
 * and sending an end message through CreatureSync.
 */
using Mirror;
using System;
using System.Collections.Generic;
using UnityEngine;
using Quavora;

namespace Keplerth
{
    /// <summary>
    /// Holds the static lookup from state type to the action that runs it.
    /// </summary>
    public class Actions
    {
        /// <summary>
        /// Each entry is a single instance shared by every AiController, so per-creature data must
        /// stay on the controller (ActionParams, SkillParams, QuickMoveTargetPos). CurActionIndex
        /// is the skill's slot in that boss's ActionParams.ActionTimes, so numbering restarts at 0
        /// for each boss. DoNothing and Stop get separate but identical ActionDoNothing objects.
        /// </summary>
        public static readonly Dictionary<ActionStateType, IAction> ActionsDic =
          new Dictionary<ActionStateType, IAction>()
          {
                { ActionStateType.DoNothing,new ActionDoNothing() },
                { ActionStateType.Stop,new ActionDoNothing() },
                { ActionStateType.Task,new ActionTask() },
              { ActionStateType.FeedTask, new ActionFeedTask() },
                { ActionStateType.TreeTask,new ActionTreeTask() },
              { ActionStateType.WallTask, new ActionWallTask() },
                { ActionStateType.RandomMove,new ActionRandomMove() },
              { ActionStateType.NpcRandomAction, new ActionNpcRandomAction() },
              { ActionStateType.MoveTo,new ActionMoveTo() },
              { ActionStateType.HumanoidMoveAndAttack,new ActionHumanoidMoveAndAttack() },
              { ActionStateType.HumanoidRandomFace, new ActionHumanoidRandomFace()},
              { ActionStateType.MoveToStand,new ActionMoveToStand() },
              { ActionStateType.Follow,new ActionFollow() },
                { ActionStateType.Attack,new ActionAttack() },
              { ActionStateType.ContinuousAttack, new ActionContinuousAttack() },
              { ActionStateType.Escape, new ActionEscape() },
              { ActionStateType.OpenDoorEscape,new ActionOpenDoor()},
              { ActionStateType.QuickMove, new ActionQuickMove() },
              { ActionStateType.MoveToAtk, new ActionMoveToAtk() },
              { ActionStateType.MoveToPos, new ActionMoveToPos() },
              { ActionStateType.ItemMission, new ActionItemMission() },
              { ActionStateType.MoveByAtkWall, new ActionMoveByAtkWall() },
              //战斗技能
              {ActionStateType.BossGoblin0, new ActionBossGoblin0(){CurActionIndex = 0} },
              {ActionStateType.BossGoblin1,new ActionBossGoblin1(){CurActionIndex = 1} },
              {ActionStateType.BossGoblin2, new ActionBossGoblin2(){CurActionIndex = 2} },
              {ActionStateType.BossGoblin3, new ActionBossGoblin3(){CurActionIndex = 3} },
              {ActionStateType.BossGoblin4, new ActionBossGoblin4(){CurActionIndex = 4} },
              {ActionStateType.BossBoar0,new ActionBossBoar0(){CurActionIndex = 0} },
              {ActionStateType.BossBoar1,new ActionBossBoar1(){CurActionIndex = 1} },
              {ActionStateType.BossInsect0,new ActionBossInsect0(){CurActionIndex = 0 }},
              {ActionStateType.BossInsect1,new ActionBossInsect1(){CurActionIndex = 1 }},
              {ActionStateType.BossInsect2,new ActionBossInsect2(){CurActionIndex = 2 }},
              {ActionStateType.BossInsect3,new ActionBossInsect3(){CurActionIndex = 3 }},
              //黑人
              {ActionStateType.BlackMan0,new ActionBlackMan0(){CurActionIndex = 0}},
              {ActionStateType.BlackMan1,new ActionBlackMan1(){CurActionIndex = 1}},
              {ActionStateType.BlackMan2,new ActionBlackMan2(){CurActionIndex = 2}},
              {ActionStateType.BlackMan3,new ActionBlackMan3(){CurActionIndex = 3}},
              {ActionStateType.BlackMan4,new ActionBlackMan4(){CurActionIndex = 4}},
              {ActionStateType.BlackManPhantom0,new ActionBlackManPhantom0(){CurActionIndex = 0}},
              {ActionStateType.BossSeldario0,new ActionBossSeldario0(){CurActionIndex = 0}},
              {ActionStateType.BossMutantParastor0,new ActionBossMutantParasytor0(){CurActionIndex = 0}},
              {ActionStateType.BossMutantParastor1,new ActionBossMutantParasytor1(){CurActionIndex = 1}},
              {ActionStateType.BossZombie0,new ActionBossZombie0(){CurActionIndex = 0}},
              {ActionStateType.AttackInSight, new ActionAtackInSight()},
          };
    }

    /// <summary>
    /// Base action whose hooks do nothing. It serves as the idle state and as the root of every
    /// skill.
    /// </summary>
    public class ActionDoNothing : IAction
    {
        public virtual void Init(AiController ai)
        {

        }

        public virtual void DoAction(AiController ai)
        {

        }

        /// <summary>
        /// By default an action may always be chosen. Skills override this to require a range or a
        /// target.
        /// </summary>
        public virtual bool CheckCanUse(AiController ai, IFightTarget target)
        {
            return true;
        }

    }
    /// <summary>
    /// Per-controller timing tables read by the skill actions.
    /// </summary>
    public class ActionParams
    {
        public float[][] SkillCD;    //技能的冷却时间
        /// <summary>
        /// Indexed first by a skill's CurActionIndex, then by part. Each part is a pair: element 0
        /// is the elapsed time, which DoAction adds to, and element 1 is the part's length.
        /// </summary>
        public List<float[][]> ActionTimes = new List<float[][]>();  //技能每段日月积累的时间
    }
    //技能
    public class ActionSkill : ActionDoNothing
    {
        /// <summary>
        /// Left at -1 on the base class. Every registered skill sets it in ActionsDic, and it must
        /// point to an existing ActionTimes entry, or the list indexing throws.
        /// </summary>
        public int CurActionIndex = -1;
        /// <summary>
        /// Called on every frame the skill runs, before the part logic, not only on the first
        /// frame.
        /// </summary>
        public virtual void Begin(AiController ai, IFightTarget target)
        {


        }

        /// <summary>
        /// Runs one frame of a multi-part skill. It picks the target, finds the first part whose
        /// elapsed time has not passed its length, runs that part and adds Time.deltaTime to it.
        /// Example with part lengths {0.5, 1.0}: part 0 runs each frame until its elapsed time
        /// exceeds 0.5, part 1 then runs until its time exceeds 1.0, and on the next frame the
        /// skill ends.
        /// </summary>
        public override void DoAction(AiController ai)
        {
            // Keeps the previous target while the owner's Warn filter still accepts it. Otherwise
            // it tries the attack target and then the warn target.
            IFightTarget lastTarget = ai.LastTarget;
            if (!ai.onwer.Warn.filterTarget(lastTarget))
            {
                lastTarget = CheckState.GetAtkTarget(ai.onwer);
                if (lastTarget == null)
                {
                    lastTarget = CheckState.GetWarnTarget(ai.onwer);
                }
            }

            // With no target left, the skill stops at once and cleans up as if it had completed.
            if (lastTarget == null)
            {
                ActionEnd(ai, lastTarget);
                return;
            }

            Begin(ai, lastTarget);
            // The end check below is made only when the loop reaches the final part. Parts are
            // spent strictly in order.
            int lastIndex = ai.ActionParams.ActionTimes[CurActionIndex].Length - 1;
 
            for (int i = 0; i < ai.ActionParams.ActionTimes[CurActionIndex].Length; i++)
            {
                if (i == lastIndex && IsEnd(ai, lastIndex))
                {
                    ActionEnd(ai, lastTarget);
                    return;
                }
                // A part counts as spent once its elapsed time is strictly greater than its
                // length. A part with length 0 still runs for exactly one frame (0 > 0 is false).
                if (ai.ActionParams.ActionTimes[CurActionIndex][i][0] > ai.ActionParams.ActionTimes[CurActionIndex][i][1])
                {
                    continue;
                }
                // Reports the active skill and part to the network on every frame the part runs,
                // not only when the part changes.
                CreatureSync.SyncSkillAction(ai, CurActionIndex, i, lastTarget, null);
                // Time is added after the Part call. On a part's first frame its elapsed time is
                // therefore exactly 0, and the subclasses test for that to run one-time setup.
                switch (i)
                {
                    case 0:
                        Part0(ai, lastTarget); ai.ActionParams.ActionTimes[CurActionIndex][i][0] += Time.deltaTime; break;
                    case 1:
                        Part1(ai, lastTarget); ai.ActionParams.ActionTimes[CurActionIndex][i][0] += Time.deltaTime; break;
                    case 2:
                        Part2(ai, lastTarget); ai.ActionParams.ActionTimes[CurActionIndex][i][0] += Time.deltaTime; break;
                    default: break;
                }
                // Only one part runs per frame.
                return;
            }
        }

        /// <summary>
        /// The order matters. The state returns to idle first, End restores the owner's visuals,
        /// ResetTime sets the elapsed times back to 0 so the next use starts from part 0, and index
        /// -1 tells listeners the skill is over.
        /// </summary>
        private void ActionEnd(AiController ai, IFightTarget target)
        {
            ai.CurState = ActionStateType.DoNothing;
            End(ai, target);
            ResetTime(ai);
            CreatureSync.SyncSkillAction(ai, -1, 0, target, null);
        }

        /// <summary>
        /// The parameter is a part index, not a count. The test matches the skip rule in DoAction.
        /// </summary>
        public bool IsEnd(AiController ai, int length)
        {
            if (ai.ActionParams.ActionTimes[CurActionIndex][length][0] > ai.ActionParams.ActionTimes[CurActionIndex][length][1])
            {
                return true;
            }
            return false;
        }


        public virtual void End(AiController ai, IFightTarget target)
        {

        }

        public virtual void Part0(AiController ai, IFightTarget target)
        {

        }

        public virtual void Part1(AiController ai, IFightTarget target)
        {

        }

        public virtual void Part2(AiController ai, IFightTarget target)
        {

        }

        public virtual void Part3(AiController ai, IFightTarget target)
        {

        }

        /// <summary>
        /// Clears only the elapsed values. The configured part lengths in element 1 are kept.
        /// </summary>
        private void ResetTime(AiController ai)
        {
            for (int i = 0; i < ai.ActionParams.ActionTimes[CurActionIndex].Length; i++)
            {
                ai.ActionParams.ActionTimes[CurActionIndex][i][0] = 0;
            }
        }
    }

    //攻击
    public class ActionAttack : ActionDoNothing
    {
        /// <summary>
        /// Each frame it aims at the current attack target. If there is none, it falls back to
        /// DoNothing.
        /// </summary>
        public override void DoAction(AiController ai)
        {
            IFightTarget lastTarget = CheckState.GetAtkTarget(ai.onwer);
            if (lastTarget == null)
            {
                ai.CurState = ActionStateType.DoNothing;
                return;
            }
            // The target is cast to Character to reach its hand position. A target of any other
            // IFightTarget type would throw InvalidCastException.
            ai.onwer.PlayAttack(((Character)lastTarget).CharacterModel.hand.transform.position, true, false);
        }

    }

    //仅视野内攻击
    public class ActionAtackInSight : ActionDoNothing
    {
        /// <summary>
        /// Like ActionAttack, but it takes its target from CheckState.GetInSightAtkTarget and
        /// passes false instead of true as the second PlayAttack argument.
        /// </summary>
        public override void DoAction(AiController ai)
        {
            IFightTarget lastTarget = CheckState.GetInSightAtkTarget(ai.onwer);
            if (lastTarget == null)
            {
                ai.CurState = ActionStateType.DoNothing;
                return;
            }
            ai.onwer.PlayAttack(((Character)lastTarget).CharacterModel.hand.transform.position, false, false);
        }
    }

    //黑人
    #region BlackMan
    public class ActionBlackMan0 : ActionSkill
    {
        /// <summary>
        /// On the skill's first frame it hides the normal model, shadow and body mutex box and
        /// shows the ExBodyModels rig. This gives the later BlackMan skills the rig they animate.
        /// </summary>
        public override void Part0(AiController ai, IFightTarget target)
        {
            if (ai.ActionParams.ActionTimes[CurActionIndex][0][0] == 0)
            {
                ai.onwer.CharacterModel.ModelNode.SetActive(false);
                ai.onwer.Shadow.SetActive(false);
                ai.onwer.BodyMutexBox.SetActive(false);
                ai.onwer.ExBodyModels.SetActive(true);
                ai.onwer.ExBodyModels.GetComponent<BossBlackManAniScript>().WeaponNode.transform.localRotation = Quaternion.Euler(0, 0, 0);
                ai.onwer.ExBodyModels.GetComponent<BossBlackManAniScript>().BlackManAni.SetTrigger("BossBlackManSkill0");
                ai.onwer.ExBodyModels.GetComponent<BossBlackManAniScript>().PlaySixHitSkillStartSound();
            }
        }
        /// <summary>
        /// Like the other BlackMan skills, End turns NetworkTransform back on and sets
        /// lastSyncFaceIndex to -1.
        /// </summary>
        public override void End(AiController ai, IFightTarget target)
        {
            ai.onwer.GetComponent<NetworkTransform>().enabled = true;
            ai.onwer.lastSyncFaceIndex = -1;
        }
    }

    public class ActionBlackMan1 : ActionSkill
    {

        /// <summary>
        /// The aiming phase. While part 0's elapsed time is at most 1.65, it re-reads the warn
        /// target each frame and updates the dagger side and charge point. After that the aim is
        /// frozen.
        /// </summary>
        public override void Part0(AiController ai, IFightTarget target)
        {
            BossBlackManAniScript blackMan = ai.onwer.ExBodyModels.GetComponent<BossBlackManAniScript>();
            float timeCount = ai.ActionParams.ActionTimes[CurActionIndex][0][0];
            if (timeCount == 0)
            {
                blackMan.BlackManAni.SetTrigger("BossBlackManSkill1");
            }
            // Returns quietly if the warn target is gone, which leaves the last stored charge
            // point in place.
            if (timeCount <= 1.65f)
            {
                target = CheckState.GetWarnTarget(ai.onwer);
                if (target == null)
                {
                    return;
                }

                // A target directly above or below the boss (equal x) counts as left.
                bool isLeft = target.transform.position.x - ai.transform.position.x <= 0;
                blackMan.ChargeDagger[0].SetActive(isLeft);
                blackMan.ChargeDagger[1].SetActive(!isLeft);
                blackMan.HandRotation();

                // The charge point is 6 units from the boss toward the target. Example: boss at
                // (0,0), target at (3,4), direction (0.6,0.8), charge point (3.6,4.8).
                Vector3 dir = Vector3.Normalize(target.transform.position - ai.transform.position);
                ai.SkillParams.ChargeTargetPos = ai.transform.position + dir * 6;
            }
        }

        /// <summary>
        /// On its first frame it shortens the charge so it stops before blocking obstacles and
        /// syncs the result. On every frame it moves toward that point with AiController.QuickMove.
        /// </summary>
        public override void Part1(AiController ai, IFightTarget target)
        {
            if (ai.ActionParams.ActionTimes[CurActionIndex][1][0] == 0)
            {
                Vector3 start = ai.onwer.transform.position;
                Vector3 end = ai.SkillParams.ChargeTargetPos;
                // RaycastAll returns every hit along the path in WallAndPlacementMask, not only
                // the first, so the loop below has to find the nearest blocker itself.
                RaycastHit2D[] hits = Physics2D.RaycastAll(start, end - start, Vector2.Distance(start, end), Config.WallAndPlacementMask);
                if (hits != null)
                {
                    // 999 marks "no blocker found". Distances are measured to each hit object's
                    // transform position, not to the ray's contact point.
                    float min = 999;
                    foreach (var hit in hits)
                    {
                        TilePlacement placement = hit.collider.transform.GetComponent<TilePlacement>();
                        // Only placements with an active WalkBox and a DestroyLevel of 9 or more
                        // stop the charge. Objects tagged SpecialDoor stop it regardless.
                        if (placement != null && placement.WalkBox.activeSelf)
                        {
                            if (placement.TiledObject.Tile.DestroyLevel >= 9)
                            {
                                float tmp = Vector2.Distance(start, hit.transform.position);
                                min = Mathf.Min(min, tmp);
                            }
                        }
                        else if (hit.transform.tag == "SpecialDoor")
                        {
                            float tmp = Vector2.Distance(start, hit.transform.position);
                            min = Mathf.Min(min, tmp);
                        }
                    }
                    if (min != 999)
                    {
                        // Stops 0.25 before the blocker, but never closer than 0.1 from the start.
                        // Example: start (0,0), end (6,0), blocker at 2.5 gives (2.25,0). A
                        // blocker at 0.3 gives 0.05, which is raised to 0.1.
                        min -= 0.25f;
                        ai.SkillParams.ChargeTargetPos = start + Vector3.Normalize(end - start) * Mathf.Max(0.1f, min);
                    }
                }

                // A second sync for part 1 that carries the final charge point, sent after any
                // shortening.
                CreatureSync.SyncSkillAction(ai, CurActionIndex, 1, target, ActionStateSyncVector3.Serialize(ai.SkillParams.ChargeTargetPos));

            }
            AiController.QuickMove(ai, ai.SkillParams.ChargeTargetPos, 20);
        }

        /// <summary>
        /// Hides both charge daggers when the final part begins.
        /// </summary>
        public override void Part2(AiController ai, IFightTarget target)
        {
            if (ai.ActionParams.ActionTimes[CurActionIndex][2][0] == 0)
            {
                ai.onwer.ExBodyModels.GetComponent<BossBlackManAniScript>().ChargeDagger[0].SetActive(false);
                ai.onwer.ExBodyModels.GetComponent<BossBlackManAniScript>().ChargeDagger[1].SetActive(false);
            }
        }


        public override void End(AiController ai, IFightTarget target)
        {
            ai.onwer.GetComponent<NetworkTransform>().enabled = true;
            ai.onwer.lastSyncFaceIndex = -1;
        }
    }

    public class ActionBlackMan2 : ActionSkill
    {
        /// <summary>
        /// Plays the left-side animation and turns the body mutex box back on, which
        /// ActionBlackMan0 had disabled.
        /// </summary>
        public override void Part1(AiController ai, IFightTarget target)
        {
            if (ai.ActionParams.ActionTimes[CurActionIndex][1][0] == 0)
            {
                BossBlackManAniScript blackMan = ai.onwer.ExBodyModels.GetComponent<BossBlackManAniScript>();
                blackMan.BlackManAni.SetTrigger("BossBlackManSkill2Left");

                //设置互斥
                ai.onwer.BodyMutexBox.SetActive(true);
            }
        }

        /// <summary>
        /// Clears both side triggers before setting the end trigger, so a side swing still queued
        /// in the Animator cannot play after the finish.
        /// </summary>
        public override void Part2(AiController ai, IFightTarget target)
        {
            if (ai.ActionParams.ActionTimes[CurActionIndex][2][0] == 0)
            {
                BossBlackManAniScript blackMan = ai.onwer.ExBodyModels.GetComponent<BossBlackManAniScript>();
                blackMan.BlackManAni.ResetTrigger("BossBlackManSkill2Left");
                blackMan.BlackManAni.ResetTrigger("BossBlackManSkill2Right");
                blackMan.BlackManAni.SetTrigger("BossBlackManSkill2End");
                blackMan.WeaponNode.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
        }

        public override void End(AiController ai, IFightTarget target)
        {
            ai.onwer.GetComponent<NetworkTransform>().enabled = true;
            ai.onwer.lastSyncFaceIndex = -1;
        }
    }

    public class ActionBlackMan3 : ActionSkill
    {

        /// <summary>
        /// randomIndex is set only on part 1's first frame. On later frames the sync below sends
        /// -1, so the chosen index goes out just once.
        /// </summary>
        public override void Part1(AiController ai, IFightTarget target)
        {
            int randomIndex = -1;
            if (ai.ActionParams.ActionTimes[CurActionIndex][1][0] == 0)
            {
                BossBlackManAniScript blackMan = ai.onwer.ExBodyModels.GetComponent<BossBlackManAniScript>();
                string triggerName;
                // Range with int arguments excludes the upper bound, giving 0 to 3. The default
                // case cannot be reached.
                randomIndex = UnityEngine.Random.Range(0, 4);   //不要随到枪
                switch (randomIndex)
                {
                    case 0:
                        triggerName = "BossBlackManSkill3";break;
                    case 1:
                        triggerName = "BossBlackManSkill5";break;
                    case 2:
                        triggerName = "BossBlackManSkill6";break;
                    case 3:
                        triggerName = "BossBlackManSkill7";break;
                    default:
                        triggerName = "BossBlackManSkill3";break;
                }
                blackMan.BlackManAni.SetTrigger(triggerName);
            }
            ai.onwer.ExBodyModels.GetComponent<BossBlackManAniScript>().HandRotation();
            ai.onwer.BodyMutexBox.SetActive(true);
            // Sends randomIndex as raw BitConverter bytes in the machine's byte order.
            CreatureSync.SyncSkillAction(ai, CurActionIndex, 1, target, BitConverter.GetBytes(randomIndex));

        }

        /// <summary>
        /// Reads ai.SkillCD at CurActionIndex + 1, which is entry 4 for this skill.
        /// </summary>
        public override void End(AiController ai, IFightTarget target)
        {
            //进入CD
            if (ai.SkillCD[CurActionIndex + 1][0] < ai.SkillCD[CurActionIndex + 1][1])
            {
                // When that entry's first value is below its second, every entry except the last
                // gets its first value set one above its second.
                for (int i = 0; i < ai.SkillCD.Length - 1; i++)
                {
                    ai.SkillCD[i][0] = ai.SkillCD[i][1] + 1;
                }
            }
            ai.onwer.ExBodyModels.GetComponent<BossBlackManAniScript>().WeaponNode.transform.localRotation = Quaternion.Euler(0, 0, 0);
            ai.onwer.GetComponent<NetworkTransform>().enabled = true;
            ai.onwer.lastSyncFaceIndex = -1;
        }
    }

    public class ActionBlackMan4 : ActionSkill
    {

        public override void Part1(AiController ai, IFightTarget target)
        {
            if (ai.ActionParams.ActionTimes[CurActionIndex][1][0] == 0)
            {
                ai.onwer.ExBodyModels.GetComponent<BossBlackManAniScript>().BlackManAni.SetTrigger("BossBlackManSkill4-1");
            }
        }

        /// <summary>
        /// ai.ai must be an AiBlackMan. Otherwise the as-cast gives null and ResetAllSkillCD throws
        /// before the visuals are restored.
        /// </summary>
        public override void End(AiController ai, IFightTarget target)
        {
            ((ai.ai as AiBlackMan)).ResetAllSkillCD(ai);
            ai.onwer.ExBodyModels.GetComponent<BossBlackManAniScript>().WeaponNode.transform.localRotation = Quaternion.Euler(0, 0, 0);
            ai.onwer.GetComponent<NetworkTransform>().enabled = true;
            ai.onwer.lastSyncFaceIndex = -1;
        }

    }

    /// <summary>
    /// Only the final part has behaviour, the same trigger reset and finish as
    /// ActionBlackMan2.Part2. With no End override, it leaves NetworkTransform and
    /// lastSyncFaceIndex as they are.
    /// </summary>
    public class ActionBlackManPhantom0 : ActionSkill
    {
        public override void Part2(AiController ai, IFightTarget target)
        {
            if (ai.ActionParams.ActionTimes[CurActionIndex][2][0] == 0)
            {
                BossBlackManAniScript blackMan = ai.onwer.ExBodyModels.GetComponent<BossBlackManAniScript>();
                blackMan.BlackManAni.ResetTrigger("BossBlackManSkill2Left");
                blackMan.BlackManAni.ResetTrigger("BossBlackManSkill2Right");
                blackMan.BlackManAni.SetTrigger("BossBlackManSkill2End");
                blackMan.WeaponNode.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
        }
    }
    #endregion

    //野猪
    #region BossBoar
    public class ActionBossBoar0 : ActionSkill
    {
        /// <summary>
        /// Range limit for the dash, compared against the hand-to-hand distance.
        /// </summary>
        private float useDistance = 4;
        /// <summary>
        /// Besides deciding, this writes ai.QuickMoveTargetPos, which Part0 and Part1 later read.
        /// It must therefore be called before the skill starts.
        /// </summary>
        public override bool CheckCanUse(AiController ai, IFightTarget target)
        {
            IFightTarget atkTarget = CheckState.GetAtkTarget(ai.onwer);
            Vector3 tp = ((Character)target).CharacterModel.hand.transform.position;
            Vector3 op = ai.onwer.CharacterModel.hand.transform.position;
            float dis = Vector3.Distance(tp, op);
            // A following player pet may always dash. Any other boar dashes only when the target
            // is within 4 and there is no attack target.
            if (CheckState.IsPlayerPetAndFollow(ai) || (dis < useDistance && atkTarget == null))
            {
                Vector3 dir = Vector3.Normalize(tp - op);
                // The dash point is 100 units along the direction to the target, so QuickMove
                // keeps going past it. Example: owner (0,0), target (0,2), point (0,100).
                ai.QuickMoveTargetPos = op + dir * 100;
                return true;
            }
            return false;
        }

        /// <summary>
        /// On the first frame it syncs the dash point and starts the charge visuals.
        /// </summary>
        public override void Part0(AiController ai, IFightTarget target)
        {
            if (ai.ActionParams.ActionTimes[CurActionIndex][0][0] == 0)
            {
                CreatureSync.SyncSkillAction(ai, CurActionIndex, 0, null, ActionStateSyncVector3.Serialize(ai.QuickMoveTargetPos));
                // A player pet keeps its body mutex box during the dash. Other boars drop it, and
                // End turns it back on.
                if (!CheckState.IsPlayerPet(ai))
                {
                    ai.onwer.BodyMutexBox.SetActive(false);
                }
                ai.onwer.BodyAnimator.SetTrigger("Skill1");
                ai.onwer.CharacterModel.FaceAttack(ai.QuickMoveTargetPos);
                ai.onwer.IsNeedAfterimage = true;
            }
        }

        /// <summary>
        /// Pushes the owner toward the stored dash point on every frame of part 1.
        /// </summary>
        public override void Part1(AiController ai, IFightTarget target)
        {
            AiController.QuickMove(ai, ai.QuickMoveTargetPos, 3);
        }

        /// <summary>
        /// Undoes every Part0 change. Weapon.IsAttack is also cleared, although this skill does not
        /// set it itself.
        /// </summary>
        public override void End(AiController ai, IFightTarget target)
        {
            ai.onwer.BodyMutexBox.SetActive(true);
            ai.onwer.Weapon.IsAttack = false;
            ai.onwer.IsNeedAfterimage = false;
        }
    }

    public class ActionBossBoar1 : ActionSkill
    {
        /// <summary>
        /// Usable only while an attack target exists.
        /// </summary>
        public override bool CheckCanUse(AiController ai, IFightTarget target)
        {
            if (CheckState.GetAtkTarget(ai.onwer) != null)
            {
                return true;
            }
            // Slot 1 is hard-coded and matches this skill's CurActionIndex of 1. Each failed check
            // lowers the first value of that SkillCD entry by 0.1.
            ai.ActionParams.SkillCD[1][0] -= 0.1f;  //没有目标，进入CD
            return false;
        }
        /// <summary>
        /// Fires one attack at the target's hand on part 1's first frame. The target must be a
        /// Character.
        /// </summary>
        public override void Part1(AiController ai, IFightTarget target)
        {
            if (ai.ActionParams.ActionTimes[CurActionIndex][1][0] == 0)
            {
                Vector3 shootPos = ((Character)target).CharacterModel.hand.transform.position;
                ai.onwer.PlayAttack(shootPos, true, false);

            }
        }

    }
    #endregion

    //科科
    #region BossSeldario
    public class ActionBossSeldario0 : ActionSkill
    {
        /// <summary>
        /// On the first frame it stops and faces the boss, starts the skill animation through
        /// AiBossSeldario and spawns one charge object on a random nearby cell.
        /// </summary>
        public override void Part0(AiController ai, IFightTarget target)
        {
            if (ai.ActionParams.ActionTimes[CurActionIndex][0][0] == 0)
            {
                ai.onwer.Face(0);
                ai.onwer.IsWalking = false;
                (ai.ai as AiBossSeldario).TriggerSkill(ai);
                Vector3 position = ai.transform.position;
                // Converts the world position to half-unit grid cells. Example: x 10.25 becomes
                // (10.0 * 2) = 20. The spawn offset is scaled back by 0.5 below.
                int x = (int)((position.x - 0.25f) * 2.0f);
                int y = (int)((position.y - 0.25f) * 2.0f);
                int extend = 8;
                float range = 3.5f;
                // Ten accepted attempts at most, because rejected offsets below undo the
                // increment.
                for (int i = 0; i < 10; i++)
                {
                    int dirx = (int)((UnityEngine.Random.value * 2.0f - 1.0f) * extend);  //第一次生成-8 - 8
                    int diry = (int)((UnityEngine.Random.value * 2.0f - 1.0f) * extend);
                    // Rejects offsets within 3.5 cells (squared 12.25) and retries without using
                    // up an attempt. Example: (3,2) gives 13 and is kept. (2,2) gives 8 and is
                    // redrawn.
                    if (dirx * dirx + diry * diry < range * range)
                    {
                        i--;
                        continue;
                    }
                    Tile tile = Config.TiledMap.GetPlacementTile(x + dirx, y + diry, int.MaxValue);
                    // Spawns on a cell with no placement tile or a passable one. The tenth
                    // accepted attempt spawns whatever the tile is, so a charge always appears.
                    if (tile == null || tile.CheckCanGo() || i == 9)
                    {
                        // Returns right after the first spawn, so each use creates exactly one
                        // charge.
                        GameObject obj = GameObject.Instantiate(ai.onwer.ExBodyModels.GetComponent<BossSeldarioEffect>().ChargePrefeb);
                        obj.transform.position = position + new Vector3(dirx * 0.5f, diry * 0.5f);
                        obj.GetComponent<SeldarioCharge>().Init(ai.onwer);
                        CreatureSync.SyncSkillAction(ai, 0, 0, null, ActionStateSyncVector3.Serialize(obj.transform.position));
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The owner's ai must be an AiBossSeldario, as in Part0. End returns it to idle.
        /// </summary>
        public override void End(AiController ai, IFightTarget target)
        {
            (ai.ai as AiBossSeldario).TriggerIdle(ai);
        }
    }
    #endregion

    //闰土
    #region BossGoblin
    public class ActionBossGoblin0 : ActionSkill
    {
        private float useDistance = 1.0f;
        /// <summary>
        /// GetColliderCanGo is given the target and boss positions. The skill is usable only when
        /// it returns an object within 1.0 of the boss, and it returns false when the result is
        /// null.
        /// </summary>
        public override bool CheckCanUse(AiController ai, IFightTarget target)
        {
            GameObject obj = CheckState.GetColliderCanGo(target.transform.position, ai.transform.position);
            if (obj != null && Vector2.Distance(obj.transform.position, ai.transform.position) < useDistance)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starts the Skill1 animation and turns on Weapon.IsAttack on the first frame of part 1.
        /// </summary>
        public override void Part1(AiController ai, IFightTarget target)
        {
            if (ai.ActionParams.ActionTimes[CurActionIndex][1][0] == 0)
            {
                ai.onwer.BodyAnimator.SetTrigger("Skill1");
                ai.onwer.Weapon.IsAttack = true;
            }
        }


        /// <summary>
        /// Clears a pending OnHit trigger and stops the weapon's attack state.
        /// </summary>
        public override void End(AiController ai, IFightTarget target)
        {
            ai.onwer.BodyAnimator.ResetTrigger("OnHit");
            ai.onwer.Weapon.IsAttack = false;
        }
    }

    /// <summary>
    /// Has no range or target condition. Whether it does anything is decided in Part1.
    /// </summary>
    public class ActionBossGoblin1 : ActionSkill
    {
        public override bool CheckCanUse(AiController ai, IFightTarget target)
        {
            return true;
        }

        public override void Part1(AiController ai, IFightTarget target)
        {
            if (ai.ActionParams.ActionTimes[CurActionIndex][1][0] == 0)
            {
                int id = 307;//骷髅战士
                int count = ai.SkillAction.GetMosterCount(id);
                // Tops the count of that monster id up to 3. Example: 1 alive spawns 2. With 3 or
                // more alive, no sync, animation or spawn happens.
                if (count < 3)
                {
                    CreatureSync.SyncSkillAction(ai, -1, -1, null, null);
                    ai.onwer.Weapon.IsAttack = true;
                    ai.onwer.BodyAnimator.SetTrigger("Skill2");
                    // Each spawn gets its own random value in [0, 1].
                    for (int i = 0; i < 3 - count; i++)
                    {
                        ai.SkillAction.CreateBossGoblinSuite(UnityEngine.Random.Range(0, 1.0f));
                    }
                }
            }
        }

        public override void End(AiController ai, IFightTarget target)
        {
            ai.onwer.BodyAnimator.ResetTrigger("OnHit");
            ai.onwer.Weapon.IsAttack = false;
        }
    }

    public class ActionBossGoblin2 : ActionSkill
    {
        private float useDistance = 3.5f;
        /// <summary>
        /// Usable only when the target is farther than 3.5, the opposite of the close-range skills.
        /// </summary>
        public override bool CheckCanUse(AiController ai, IFightTarget target)
        {
            if (Vector3.Distance(((Character)target).CharacterModel.hand.transform.position, ai.onwer.CharacterModel.hand.transform.position) > useDistance)
            {
                return true;
            }
            return false;
        }

        public override void Part1(AiController ai, IFightTarget target)
        {
            // The target position is captured once, on the first frame, and sent in the sync. The
            // shot aims where the target was then.
            if (ai.ActionParams.ActionTimes[CurActionIndex][1][0] == 0)
            {
                Vector3 tragetPos = target.transform.position;
                CreatureSync.SyncSkillAction(ai, CurActionIndex, 1, target, ActionStateSyncVector3.Serialize(tragetPos));
                ai.onwer.EquipWeapon(1108);
                ai.onwer.Weapon.BulletId = 1607;
                ai.onwer.Weapon.AttackTagPos = tragetPos;
                ai.onwer.Weapon.GetComponent<SpriteRenderer>().enabled = true;
                ai.onwer.CharacterModel.HideWeaponHold();
                ai.onwer.CharacterModel.FaceAttack(tragetPos);
                ai.onwer.Weapon.Animator.SetTrigger("Skill3L");
                ai.onwer.Weapon.transform.localRotation = new Quaternion(0, 0, 0, 0);
                ai.onwer.Weapon.IsAttack = true;
            }
        }

        /// <summary>
        /// Swaps the skill weapon back to the one End equips and shows the held weapon again.
        /// </summary>
        public override void End(AiController ai, IFightTarget target)
        {
            ai.onwer.EquipWeapon(1011);
            ai.onwer.Weapon.IsAttack = false;
            ai.onwer.CharacterModel.ShowWeaponHold();
        }
    }

    public class ActionBossGoblin3 : ActionSkill
    {
        private float useDistance = 3.0f;
        /// <summary>
        /// Same range and dash setup as ActionBossBoar0, with a 3.0 limit and no pet or
        /// attack-target condition.
        /// </summary>
        public override bool CheckCanUse(AiController ai, IFightTarget target)
        {
            Vector3 tp = ((Character)target).CharacterModel.hand.transform.position;
            Vector3 op = ai.onwer.CharacterModel.hand.transform.position;
            if (Vector3.Distance(tp, op) < useDistance)
            {
                Vector3 dir = Vector3.Normalize(tp - op);
                ai.QuickMoveTargetPos = op + dir * 100;
                return true;
            }
            return false;
        }

        public override void Part0(AiController ai, IFightTarget target)
        {
            if (ai.ActionParams.ActionTimes[CurActionIndex][0][0] == 0)
            {
                CreatureSync.SyncSkillAction(ai, CurActionIndex, 0, target, ActionStateSyncVector3.Serialize(ai.QuickMoveTargetPos));
                ai.onwer.Weapon.IsAttack = false;
                ai.onwer.CharacterModel.FaceAttack(ai.QuickMoveTargetPos);
                // The animation side follows the dash point's x. An equal x takes the left
                // animation.
                if (ai.transform.position.x < ai.QuickMoveTargetPos.x)
                {
                    ai.onwer.Weapon.Animator.SetTrigger("Skill4_Right");
                }
                else
                {
                    ai.onwer.Weapon.Animator.SetTrigger("Skill4_Left");
                }
                ai.onwer.IsNeedAfterimage = true;
            }
        }

        public override void Part1(AiController ai, IFightTarget target)
        {
            AiController.QuickMove(ai, ai.QuickMoveTargetPos, 3);
        }

        /// <summary>
        /// Clears the attack flag and afterimage that Part0 and the dash relied on.
        /// </summary>
        public override void End(AiController ai, IFightTarget target)
        {
            ai.onwer.Weapon.IsAttack = false;
            ai.onwer.IsNeedAfterimage = false;
        }
    }

    public class ActionBossGoblin4 : ActionSkill
    {
        private float useDistance = 2f;
        /// <summary>
        /// Usable only when the target's hand is within 2 of the owner's hand.
        /// </summary>
        public override bool CheckCanUse(AiController ai, IFightTarget target)
        {
            if (Vector3.Distance(((Character)target).CharacterModel.hand.transform.position, ai.onwer.CharacterModel.hand.transform.position) < useDistance)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fires one attack at the target's hand on part 1's first frame. The target must be a
        /// Character.
        /// </summary>
        public override void Part1(AiController ai, IFightTarget target)
        {
            if (ai.ActionParams.ActionTimes[CurActionIndex][1][0] == 0)
            {
                Vector3 shootPos = ((Character)target).CharacterModel.hand.transform.position;
                ai.onwer.PlayAttack(shootPos, true, false);
            }
        }
    }
    #endregion
}
