/*
 * Runs a fleeing creature's behaviour as a per-frame state machine. It wanders or idles until it
 * is hit or sees a warn target, then flees and drops one money about every second. After a fixed
 * escape time, or after being boxed in by walls, it switches to an open-door state. All timers
 * live in ai.SkillParams: Init zeroes them and Execute advances them with Time.deltaTime.
 * NpcOpenDoorStart runs a progress bar, NpcOpenDoorCancel can stop it from OnHit, and
 * NpcOpenDoorResult spawns a door effect and removes the creature. HpChange may drop a random item
 * whenever health falls into a lower tenth of its maximum.
 */
using Mirror;
using UnityEngine;

namespace Keplerth
{
    public class AiTreasureGoblin : AiDoNothing
    {
        /// <summary>
        /// These fields are static, so they apply to every instance. Once
        /// SkillParams.TreasureGoblinOpenDoorCount reaches this value, OnHit no longer interrupts
        /// an open-door in progress.
        /// </summary>
        public static int OpenDoorCount = 3;
        /// <summary>
        /// This is how many seconds of fleeing pass before Execute switches to OpenDoorEscape. In
        /// the Stop state, the creature is removed once the escape time exceeds this plus
        /// OpenDoorTimeRate, which is 14 seconds with the defaults.
        /// </summary>
        public static float EscapeTimeRate = 6;
        /// <summary>
        /// The creature must stay boxed in for longer than this many seconds, on consecutive
        /// frames, before it switches to opening a door.
        /// </summary>
        public static float InWallTimeRate = 1;
        /// <summary>
        /// This value is used only as part of the Stop-state removal deadline.
        /// </summary>
        public static float OpenDoorTimeRate = 8;

        /// <summary>
        /// Execute treats a nonzero escape time as meaning the creature has already fled, so any
        /// value left over from before would send it straight back to Escape.
        /// </summary>
        public override void Init(AiController ai)
        {
            ai.SkillParams.TreasureGoblinOpenDoorCount = 0;
            ai.SkillParams.TreasureGoblinEscapeTime = 0;
            ai.SkillParams.TreasureGoblinInWallTime = 0;
            ai.SkillParams.TreasureGoblinDropMoneyTime = 0;
        }

        /// <summary>
        /// A hit starts fleeing. Stop and Escape are left unchanged, so the escape timer is not
        /// restarted. In OpenDoorEscape, the hit cancels the door progress bar and reverts to
        /// Escape, unless the open-door counter has already reached OpenDoorCount; in that case the
        /// state stays.
        /// </summary>
        public override void OnHit(AiController ai, Character target)
        {
            if (ai.CurState == ActionStateType.Stop ||
                ai.CurState == ActionStateType.Escape)
                return;
            if(ai.CurState == ActionStateType.OpenDoorEscape)
            {
                if (ai.SkillParams.TreasureGoblinOpenDoorCount >= OpenDoorCount)
                    return;

                NpcOpenDoorCancel(ai);
            }

            ai.CurState = ActionStateType.Escape;
        }

        /// <summary>
        /// Spawns the OpenDoor prefab from the owner's RifterExModel at the owner's position and
        /// reports the event to the server in multiplayer. It then deletes the creature from the
        /// active monster list.
        /// </summary>
        public void NpcOpenDoorResult(AiController ai)
        {
            GameObject.Instantiate(ai.onwer.ExBodyModels.GetComponent<RifterExModel>().OpenDoor).transform.position=ai.onwer.transform.position;
            if (KNetworkManager.IsMultiple())
                Config.Messages.CmdTreasureGoblinOpenDoor(Config.FloorIndex, ai.onwer.netIdentity);

            Config.MonsterSpawn.Actives.Delete(ai.onwer, true);
        }

        public void NpcOpenDoorStart(AiController ai)
        {
            ai.onwer.GetComponent<SliderControler>().BeginProgress(ProgressType.NpcOpenDoor);
        }

        /// <summary>
        /// Only the side that has authority over the owner cancels the progress bar; every other
        /// side returns without doing anything.
        /// </summary>
        public void NpcOpenDoorCancel(AiController ai)
        {
            if (!ai.onwer.hasAuthority)
                return;

            ai.onwer.GetComponent<SliderControler>().CancleProgress(true);
        }

        public override void Execute(AiController ai)
        {
            // This block runs once: after the assignment, FriendlyForce[0] is -2 and later frames
            // skip it. The player is added to the warn list only if it is within WarnRange on that
            // first frame.
            if (ai.onwer.FriendlyForce[0] != -2)
            {
                ai.onwer.FriendlyForce = new int[2] { -2, Config.PlayerCharacter.Force };
                if (Vector2.Distance(Config.PlayerCharacter.transform.position, ai.transform.position) < ai.onwer.WarnRange)
                {
                    ai.onwer.Warn.AddTarget(Config.PlayerCharacter);
                }
            }

            // While a door is being opened, Execute changes nothing; that state ends through the
            // progress-bar methods or through OnHit.
            if (ai.CurState == ActionStateType.OpenDoorEscape)
                return;

            // A creature in Stop that has already fled keeps counting escape time and is deleted
            // after EscapeTimeRate + OpenDoorTimeRate. A creature that never fled has an escape
            // time of 0 and simply waits.
            if (ai.CurState == ActionStateType.Stop)
            {
                if (ai.SkillParams.TreasureGoblinEscapeTime > 0)
                {
                    ai.SkillParams.TreasureGoblinEscapeTime += Time.deltaTime;
                    if (ai.SkillParams.TreasureGoblinEscapeTime > EscapeTimeRate+OpenDoorTimeRate)
                        Config.MonsterSpawn.Actives.Delete(ai.onwer, true);
                }
                return;
            }
            if(ai.CurState == ActionStateType.Escape)
            {
                ai.SkillParams.TreasureGoblinEscapeTime += Time.deltaTime;
                ai.SkillParams.TreasureGoblinDropMoneyTime += Time.deltaTime;
                // The drop timer is reset to 0 rather than reduced by 1, so at most one money
                // drops per frame, at roughly one-second intervals.
                if (ai.SkillParams.TreasureGoblinDropMoneyTime > 1)
                {
                    ai.SkillParams.TreasureGoblinDropMoneyTime = 0;
                    Config.DropItems.DropMoney(1, ai.onwer.transform.position);
                }
                // The escape-time test runs before the wall test, so after EscapeTimeRate seconds
                // the creature switches state wherever it stands.
                if (ai.SkillParams.TreasureGoblinEscapeTime > EscapeTimeRate)
                {
                    ai.CurState = ActionStateType.OpenDoorEscape;
                    return;
                }
                // Any frame that has a free direction resets the wall timer. Only continuous
                // blocking for longer than InWallTimeRate triggers the door.
                if (CheckInWall(ai)) 
                {
                    ai.SkillParams.TreasureGoblinInWallTime += Time.deltaTime;
                    if (ai.SkillParams.TreasureGoblinInWallTime > InWallTimeRate)
                    {
                        ai.CurState = ActionStateType.OpenDoorEscape;
                        return;
                    }
                }
                else
                    ai.SkillParams.TreasureGoblinInWallTime = 0;

                return;
            }
            // This is reached for states other than Stop, Escape and OpenDoorEscape. A creature
            // that has fled before resumes Escape instead of wandering.
            if (ai.SkillParams.TreasureGoblinEscapeTime > 0)
            {
                ai.CurState = ActionStateType.Escape;
                return;
            }

            if (CheckState.GetInSightWarnTarget(ai.onwer) != null)
            {
                ai.CurState = ActionStateType.Escape;
                return;
            }
            // Other active states, such as RandomMove, are kept; only None is replaced.
            if (ai.CurState != ActionStateType.None)
                return;

            ai.CurState = ActionStateType.RandomMove;
        }

        /// <summary>
        /// Tests 24 directions of length 1.5 around the owner, rotating 15 degrees each time so
        /// they cover the full circle. It returns false at the first passable direction and true
        /// only if all 24 are blocked.
        /// </summary>
        private bool CheckInWall(AiController ai)
        {
            var pos=ai.onwer.transform.position;
            Quaternion roation=Quaternion.AngleAxis(15, Vector3.forward);

            var fpos=Vector3.right*1.5f;
            for(int i=0;i<24;++i)
            {
                if (CheckState.CheckCanGo(pos + fpos, pos))
                    return false;
                fpos = roation * fpos;
            }
            return true;
        }

        /// <summary>
        /// Compares the tenth-of-maximum band before and after the change. With MaxHp 100, a change
        /// from 35 to 28 gives bands 3 and 2, so a drop can happen; 35 to 31 stays in band 3 and
        /// returns. Death and healing never drop anything. Crossing several bands at once still
        /// gives a single roll.
        /// </summary>
        public void HpChange(AiController ai,int oldHp,int newHp)
        {
            if (newHp <= 0)
                return;
            int lvl2 = oldHp * 10 / ai.onwer.MaxHp;
            int lvl1 = newHp * 10 / ai.onwer.MaxHp;
            if (lvl2 <= lvl1)
                return;

            if (Random.value < 0.3f)
            {
                int[] DropItems = DataBase.ConfigCreature.getDropItem(ai.onwer.CreatureId);

                System.Collections.Generic.List<int> drops = new System.Collections.Generic.List<int>();
                for (int i = 0; i < DropItems.Length; i++)
                {
                    // Item id 2712 is never picked. If the creature's drop list holds only that
                    // id, nothing drops.
                    if (DropItems[i] != 2712)
                        drops.Add(DropItems[i]);
                }
                if (drops.Count > 0)
                {
                    // Random.Range with int arguments excludes the upper bound, so each index from
                    // 0 to Count-1 has an equal chance.
                    var itemId = drops[Random.Range(0, drops.Count)];
                    ItemData itemData = new ItemData();
                    itemData.SetBaseData(itemId, 1);
                    Config.DropItems.DropItem(itemData, ai.onwer.transform.position, DropType.None);
                }
            }
        }
    }
}
