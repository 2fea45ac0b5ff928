/*
 * Keeps a creature's copies on every machine in step. Hp, MaxHp, Hunger and MaxHunger travel as
 * SyncVars; on copies without authority their hooks write them into Character. The four netId
 * links mark pets and mounts and decide the authority lock. Skill replay goes from SyncSkillAction
 * on the authority to CmdSkillAction, to the server's RpcSkillAction, to DoSkillAction on each
 * other copy. DoSkillAction remembers the skill and phase it is showing in syncActionState,
 * syncActionIndex and syncActionStage, and sends each message to the begin, phase, tick, data,
 * end, break or event handler. Every command or RPC is a send method that writes its arguments,
 * plus an invoker registered in the static constructor that must read them back in the same order.
 */
using System;
using System.Collections;
using Mirror;
using UnityEngine;
using Quavora;
using Object = UnityEngine.Object;

namespace Keplerth
{
    /// <summary>
    /// On every creature (players included): the values kept in step over the network, the pet and
    /// mount links, and the commands and RPCs that replay what the creature's authority does (buffs,
    /// skills, thoughts, progress bars, drones, shields) on the other copies. A command runs on the
    /// server, which tells every client by RPC; the copy with authority has already done it and
    /// skips the RPC.
    /// </summary>
    public class CreatureSync : NetworkBehaviour
    {
        #region SyncVars

        /// <summary>
        /// Hp as the server holds it. NetworkHp changes it under dirty bit 1, and OnHpChanged
        /// copies it into Character on copies without authority.
        /// </summary>
        [SyncVar(hook = nameof(OnHpChanged))]
        public int Hp;

        /// <summary>
        /// MaxHp as the server holds it, changed through NetworkMaxHp under dirty bit 2 and copied
        /// into Character by OnMaxHpChanged.
        /// </summary>
        [SyncVar(hook = nameof(OnMaxHpChanged))]
        public int MaxHp;

        /// <summary>
        /// Hunger as the server holds it, a ushort on the wire. It is changed through NetworkHunger
        /// under dirty bit 4 and copied by OnHungerChanged.
        /// </summary>
        [SyncVar(hook = nameof(OnHungerChanged))]
        public ushort Hunger;

        /// <summary>
        /// MaxHunger as the server holds it, changed through NetworkMaxHunger under dirty bit 8 and
        /// copied by OnMaxHungerChanged.
        /// </summary>
        [SyncVar(hook = nameof(OnMaxHungerChanged))]
        public ushort MaxHunger;

        /// <summary>netId of this creature's fighting pet, 0 for none.</summary>
        [SyncVar]
        public uint petNetId;

        /// <summary>netId of this creature's mount, 0 for none.</summary>
        [SyncVar]
        public uint horseNetId;

        /// <summary>netId of the creature this one follows as a pet, 0 for none.</summary>
        [SyncVar]
        public uint petOnwerNetId;

        /// <summary>netId of the creature riding this one, 0 for none.</summary>
        [SyncVar]
        public uint horseOnwerNetId;

        /// <summary>
        /// netId of the creature this one's action state is bound to, set on the server; for a
        /// Black Man phantom it is the true boss that its death resets.
        /// </summary>
        [SyncVar]
        public uint ActionStateNetId;

        /// <summary>Whether this process is a host, where the server's SyncVar hooks run at once.</summary>
        static bool IsHost
        {
            // With both sides active, the server and a local client share this very object. The
            // setters below then call the hook themselves, so the host's client gets the new value
            // too.
            get { return NetworkServer.active && NetworkClient.active; }
        }

        /// <summary>
        /// Each Network setter owns one dirty bit. The bits double in the order the SyncVars are
        /// declared: 1 for Hp, 2, 4, 8, 16, 32, 64, 128 and 256 for ActionStateNetId. A setter that
        /// is given the value the field already holds returns at once, so it sets no bit and calls
        /// no hook.
        /// </summary>
        public int NetworkHp
        {
            get { return Hp; }
            set
            {
                if (Hp == value)
                {
                    return;
                }
                // Bit 1 marks Hp so that the next sync sends it to the clients.
                SetDirtyBit(1uL);
                Hp = value;
                if (IsHost)
                {
                    // This is the host's own client. The hook still leaves Character alone when
                    // this object has authority there.
                    OnHpChanged(value);
                }
            }
        }

        /// <summary>
        /// The same change check and host hook as NetworkHp, under dirty bit 2.
        /// </summary>
        public int NetworkMaxHp
        {
            get { return MaxHp; }
            set
            {
                if (MaxHp == value)
                {
                    return;
                }
                // Bit 2 marks MaxHp for the next sync.
                SetDirtyBit(2uL);
                MaxHp = value;
                if (IsHost)
                {
                    OnMaxHpChanged(value);
                }
            }
        }

        /// <summary>
        /// The same pattern for Hunger, under dirty bit 4.
        /// </summary>
        public ushort NetworkHunger
        {
            get { return Hunger; }
            set
            {
                if (Hunger == value)
                {
                    return;
                }
                // Bit 4 marks Hunger for the next sync.
                SetDirtyBit(4uL);
                Hunger = value;
                if (IsHost)
                {
                    OnHungerChanged(value);
                }
            }
        }

        /// <summary>
        /// The same pattern for MaxHunger, under dirty bit 8.
        /// </summary>
        public ushort NetworkMaxHunger
        {
            get { return MaxHunger; }
            set
            {
                if (MaxHunger == value)
                {
                    return;
                }
                // Bit 8 marks MaxHunger for the next sync.
                SetDirtyBit(8uL);
                MaxHunger = value;
                if (IsHost)
                {
                    OnMaxHungerChanged(value);
                }
            }
        }

        /// <summary>
        /// The link setters below have no hook. Other code reads the synced netId fields directly,
        /// so a setter only sets the bit and stores the value. This one uses bit 16.
        /// </summary>
        public uint NetworkpetNetId
        {
            get { return petNetId; }
            set
            {
                if (petNetId == value)
                {
                    return;
                }
                // Bit 16 marks the pet link for the next sync.
                SetDirtyBit(16uL);
                petNetId = value;
            }
        }

        /// <summary>
        /// The mount link, under dirty bit 32.
        /// </summary>
        public uint NetworkhorseNetId
        {
            get { return horseNetId; }
            set
            {
                if (horseNetId == value)
                {
                    return;
                }
                // Bit 32 marks the mount link for the next sync.
                SetDirtyBit(32uL);
                horseNetId = value;
            }
        }

        /// <summary>
        /// The pet owner link, under dirty bit 64. It is one of the two links that
        /// IsAuthorityLocked reads.
        /// </summary>
        public uint NetworkpetOnwerNetId
        {
            get { return petOnwerNetId; }
            set
            {
                if (petOnwerNetId == value)
                {
                    return;
                }
                // Bit 64 marks the pet owner link for the next sync.
                SetDirtyBit(64uL);
                petOnwerNetId = value;
            }
        }

        /// <summary>
        /// The rider link, under dirty bit 128. It is the other link that IsAuthorityLocked reads.
        /// </summary>
        public uint NetworkhorseOnwerNetId
        {
            get { return horseOnwerNetId; }
            set
            {
                if (horseOnwerNetId == value)
                {
                    return;
                }
                // Bit 128 marks the rider link for the next sync.
                SetDirtyBit(128uL);
                horseOnwerNetId = value;
            }
        }

        /// <summary>
        /// The action-state binding, under dirty bit 256, the last of the nine bits.
        /// </summary>
        public uint NetworkActionStateNetId
        {
            get { return ActionStateNetId; }
            set
            {
                if (ActionStateNetId == value)
                {
                    return;
                }
                // Bit 256 marks the binding for the next sync.
                SetDirtyBit(256uL);
                ActionStateNetId = value;
            }
        }

        // The hooks carry the server's values to the copies; the copy with authority owns them.
        void OnHpChanged(int hp)
        {
            // The authority has already set its own Character.Hp, so the value coming back from
            // the server must not overwrite it. On the other copies the write happens only when
            // the value differs.
            Character character = GetComponent<Character>();
            if (!hasAuthority && character.Hp != hp)
            {
                character.Hp = hp;
            }
        }

        void OnMaxHpChanged(int maxHp)
        {
            // Same rule as OnHpChanged: only copies without authority take the server's MaxHp, and
            // only when it differs.
            Character character = GetComponent<Character>();
            if (!hasAuthority && character.MaxHp != maxHp)
            {
                character.MaxHp = maxHp;
            }
        }

        void OnHungerChanged(ushort hunger)
        {
            // Character.Hunger is cast to ushort, the SyncVar's type, before comparing. The check
            // therefore runs on the same scale the network carries.
            Character character = GetComponent<Character>();
            if (!hasAuthority && (ushort)character.Hunger != hunger)
            {
                character.Hunger = hunger;
            }
        }

        void OnMaxHungerChanged(ushort maxHunger)
        {
            // MaxHunger is compared the same way, after a cast to ushort.
            Character character = GetComponent<Character>();
            if (!hasAuthority && (ushort)character.MaxHunger != maxHunger)
            {
                character.MaxHunger = maxHunger;
            }
        }

        /// <summary>
        /// Clears the synced values before the object goes back to the creature pool, so the next
        /// creature made from it starts unbound and with no skill playing.
        /// </summary>
        public void ResetVars()
        {
            // The fields are written directly, not through the Network setters. No dirty bit is
            // set and no hook runs, so nothing is sent and Character is not touched while the
            // object is being pooled.
            Hp = 0;
            MaxHp = 0;
            Hunger = 0;
            MaxHunger = 0;
            petNetId = 0;
            horseNetId = 0;
            petOnwerNetId = 0;
            horseOnwerNetId = 0;
            ActionStateNetId = 0;
            // Without this, a stale syncActionIndex could match the next creature's first skill.
            // DoSkillAction would then skip BeginSyncedSkill for it.
            ClearSyncedSkill();
        }

        #endregion

        #region Authority lock

        /// <summary>
        /// A creature bound to an owner as its pet or mount keeps the owner's authority: the
        /// proximity checker does not hand it to a nearer player, and others may not command it.
        /// </summary>
        public bool IsAuthorityLocked()
        {
            // A netId of 0 means no link. Either the pet owner link or the rider link alone is
            // enough to lock the creature.
            return petOnwerNetId != 0 || horseOnwerNetId != 0;
        }

        /// <summary>Whether the lock is held by this player (it owns the pet or rides the mount).</summary>
        public bool IsAuthorityLockedByPlayer(Character player)
        {
            // Returns false for a null player and for a player whose netId is still 0. Without the
            // netId check, such a player would match every creature whose two owner links are both
            // 0, that is every unbound creature.
            if (player == null)
            {
                return false;
            }
            uint playerNetId = player.netId;
            return playerNetId != 0 && (petOnwerNetId == playerNetId || horseOnwerNetId == playerNetId);
        }

        #endregion

        #region Floor and tent

        /// <summary>Moves the creature to another floor: its data and its network visibility.</summary>
        public void DoChangeFloor(int floor)
        {
            // Both floor records are set. Without a NetworkIdentity only the Character moves, and
            // its network visibility is left as it was.
            GetComponent<Character>().CurFloor = floor;
            NetworkIdentity identity = GetComponent<NetworkIdentity>();
            if (identity != null)
            {
                identity.FloorIndex = floor;
            }
        }

        /// <summary>A creature leaving a tent: it stands at the tent and fades in over a second.</summary>
        public void TentCreatureFadeIn(float posX, float posY)
        {
            // Only x and y come from the tent. The creature keeps its own z, which holds its draw
            // depth.
            Vector3 pos = new Vector3(posX, posY, transform.position.z);
            transform.position = pos;
            // In a networked game the NetworkTransform is told to jump to the tent. Otherwise it
            // would slide the creature there from the old position.
            if (KNetworkManager.IsMultiple())
            {
                GetComponent<NetworkTransform>().Teleport(pos);
            }
            // The sprites start fading in over one second from the first frame.
            StartCoroutine(FadeIn(1f));
        }

        IEnumerator FadeIn(float secs)
        {
            // The renderers and their starting alphas are captured once. Each one fades from 0 up
            // to its own alpha, not up to 1. Example: a sprite at alpha 0.8 shows 0.4 when half a
            // second has passed.
            SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();
            float[] alphas = new float[renderers.Length];
            for (int i = 0; i < renderers.Length; i++)
            {
                alphas[i] = renderers[i].color.a;
            }
            // The first frame uses t = 0, so every sprite begins fully transparent. The loop can
            // end a little short of secs, so the final call puts every sprite back at its full
            // starting alpha.
            for (float t = 0; t < secs; t += Time.deltaTime)
            {
                SetAlpha(renderers, alphas, t / secs);
                yield return null;
            }
            SetAlpha(renderers, alphas, 1f);
        }

        static void SetAlpha(SpriteRenderer[] renderers, float[] alphas, float scale)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                // A renderer destroyed during the fade compares equal to null under Unity and is
                // skipped. Its slot in alphas stays aligned by index with the others.
                if (renderers[i] == null)
                {
                    continue;
                }
                Color c = renderers[i].color;
                renderers[i].color = new Color(c.r, c.g, c.b, alphas[i] * scale);
            }
        }

        #endregion

        #region Skill actions

        /// <summary>
        /// Sent by the authority of a creature while it uses a skill: actionIndex is the skill's row
        /// (-1 when the message is not a phase), stage its phase, data what the other copies need to
        /// play it the same way (a position from ActionStateSyncVector3, or an int). With index -1,
        /// stage 0 ends the skill, stage 1 breaks it off and stage -1 is an event of the state.
        /// </summary>
        public static void SyncSkillAction(AiController ai, int actionIndex, int stage, IFightTarget target = null, byte[] data = null)
        {
            // In a game that is not networked there are no other copies to inform, so nothing is
            // sent.
            if (!KNetworkManager.IsMultiple())
            {
                return;
            }
            Character onwer = ai.onwer;
            // Only the copy with authority sends. A copy that is replaying a skill never echoes it
            // back.
            if (onwer == null || !onwer.hasAuthority)
            {
                return;
            }
            // A target that is null or has no NetworkIdentity goes out as a null identity, and the
            // receiving copy gets a null target.
            NetworkIdentity targetIdentity = target != null ? target.transform.GetComponent<NetworkIdentity>() : null;
            // The state sent is the AI's current state at the time of the call. DoSkillAction
            // casts it back to ActionStateType, and EndSyncedSkill uses it as the state the AI
            // takes next.
            onwer.GetComponent<CreatureSync>().CmdSkillAction((int)ai.CurState, actionIndex, stage, targetIdentity, data);
        }

        // The skill this copy is replaying, its row (-1: none) and the phase last shown.
        ActionStateType syncActionState = ActionStateType.DoNothing;
        /// <summary>
        /// -1 means this copy is replaying no skill.
        /// </summary>
        int syncActionIndex = -1;
        /// <summary>
        /// Starting at -1 means phase 0 of a new skill always counts as a change and its start is
        /// played.
        /// </summary>
        int syncActionStage = -1;

        void ClearSyncedSkill()
        {
            syncActionState = ActionStateType.DoNothing;
            syncActionIndex = -1;
            syncActionStage = -1;
        }

        /// <summary>Plays on a copy without authority what the authority's skill is doing.</summary>
        void DoSkillAction(int state, int actionIndex, int stage, NetworkIdentity targetIdentity, byte[] data)
        {
            // A phase message (actionIndex 0 or above) first makes sure the right skill is
            // running, then plays the phase start once. After that it plays either the data or the
            // per-frame tick. Example: three messages with stages 0, 0 and 1 and no data run
            // PlaySkillStage for stage 0 and stage 1, and PlaySkillTick three times.
            AiController ai = GetComponent<Character>().aiCon;
            ActionStateType actionState = (ActionStateType)state;
            Character target = targetIdentity != null ? targetIdentity.GetComponent<Character>() : null;
            if (actionIndex >= 0)
            {
                // A different row or a different state means a new skill. BeginSyncedSkill resets
                // the phase, so the stage check below plays that skill's first phase.
                if (syncActionIndex != actionIndex || syncActionState != actionState)
                {
                    BeginSyncedSkill(ai, actionState, actionIndex);
                }
                // A message with no target keeps the last target the copy was given.
                if (target != null)
                {
                    ai.LastTarget = target;
                }
                if (stage != syncActionStage)
                {
                    syncActionStage = stage;
                    PlaySkillStage(ai, actionState, stage, target);
                }
                // A message carrying data runs PlaySkillData in place of that frame's tick, so the
                // two never run for the same message.
                if (data != null)
                {
                    PlaySkillData(ai, actionState, stage, target, data);
                }
                else
                {
                    PlaySkillTick(ai, actionState, stage, target);
                }
                return;
            }
            // With index -1 the stage selects the kind of message. Every value other than 0 and 1
            // is handled as an event.
            switch (stage)
            {
                case 0:
                    EndSyncedSkill(ai, actionState, target);
                    break;
                case 1:
                    BreakSyncedSkill(ai);
                    break;
                default:
                    PlaySkillEvent(ai, actionState, data);
                    break;
            }
        }

        static bool IsBlackManSkill(ActionStateType state)
        {
            // The range check relies on BlackMan0 to BlackMan4 standing next to each other, in
            // that order, in ActionStateType.
            return state >= ActionStateType.BlackMan0 && state <= ActionStateType.BlackMan4;
        }

        void BeginSyncedSkill(AiController ai, ActionStateType state, int actionIndex)
        {
            syncActionState = state;
            syncActionIndex = actionIndex;
            // The stage goes back to -1 even if it matched the old skill's last phase, so the
            // first phase of the new skill still plays.
            syncActionStage = -1;
            // The copy's AI takes the authority's state, so its own logic sees the same skill
            // running.
            ai.CurState = state;
            // The Black Man moves itself through its skills here; their End turns NetworkTransform
            // back on.
            if (IsBlackManSkill(state))
            {
                // While NetworkTransform is off, the network position no longer moves this copy,
                // and the replayed skill positions it locally.
                GetComponent<NetworkTransform>().enabled = false;
            }
        }

        /// <summary>The skill ended on the authority: the copy runs the same End and takes the new state.</summary>
        void EndSyncedSkill(AiController ai, ActionStateType nextState, IFightTarget target)
        {
            IAction action;
            // End runs only if a skill was begun on this copy and its state has an entry in
            // Actions.ActionsDic. The AI is put in DoNothing before End is called, and the action
            // is skipped if it is not an ActionSkill.
            if (syncActionIndex >= 0 && Actions.ActionsDic.TryGetValue(syncActionState, out action))
            {
                ai.CurState = ActionStateType.DoNothing;
                ActionSkill skill = action as ActionSkill;
                if (skill != null)
                {
                    skill.End(ai, target);
                }
            }
            // The state from the message is applied whether or not an End ran, and the replay
            // fields are then cleared.
            ai.CurState = nextState;
            ClearSyncedSkill();
        }

        /// <summary>
        /// The skill was broken off without its End: a phantom dies, a Seldario hit by its ball
        /// falls giddy. (The Black Man sends it as its phantoms appear; its hiding reaches the
        /// copies through Messages.)
        /// </summary>
        void BreakSyncedSkill(AiController ai)
        {
            // Every other AI type ignores a break, and its replay fields are left as they were.
            if (ai.ai is AiBlackManPhantom)
            {
                ClearSyncedSkill();
                ai.CurState = ActionStateType.DoNothing;
                // The replay is cleared and the AI idled before the phantom is killed on this
                // copy.
                AiBlackManPhantom.PhantomDie(ai.onwer);
            }
            else if (ai.ai is AiBossSeldario)
            {
                // The replay is cleared before the giddy state starts. The boss's effect is
                // stopped last.
                ClearSyncedSkill();
                ((AiBossSeldario)ai.ai).TriggerGiddy(ai);
                ai.CurState = ActionStateType.DoNothing;
                ai.onwer.ExBodyModels.GetComponent<BossSeldarioEffect>().EndEffect();
            }
        }

        /// <summary>Events outside the phases, sent with index -1 and stage -1.</summary>
        void PlaySkillEvent(AiController ai, ActionStateType state, byte[] data)
        {
            Character onwer = ai.onwer;
            switch (state)
            {
                case ActionStateType.BossGoblin1:
                    // A BossGoblin1 event without data is the gesture, and one with data is a
                    // place for the effect.
                    if (data == null)
                    {
                        // the summoning gesture
                        onwer.Weapon.IsAttack = true;
                        onwer.BodyAnimator.SetTrigger("Skill2");
                    }
                    else
                    {
                        // the effect where a skeleton will rise; the authority makes the skeleton
                        Vector3 pos = ActionStateSyncVector3.Deserialize(data);
                        // The third skill object is shown at the received point with z set to 0
                        // and removed after 2.5 seconds. Only the visual is made here.
                        GameObject suite = Object.Instantiate(ai.SkillAction.SkillObj[2]);
                        pos.z = 0;
                        suite.transform.position = pos;
                        Object.Destroy(suite, 2.5f);
                    }
                    break;
                case ActionStateType.BossZombie0:
                    // A BossZombie0 event stops the looping attack sound on this copy.
                    onwer.Weapon.CloseContinuesAttackSound();
                    break;
            }
        }

        /// <summary>What a phase shows when it starts, for phases that need no data.</summary>
        void PlaySkillStage(AiController ai, ActionStateType state, int stage, Character target)
        {
            // Each case here runs once per phase change of the skill, not every frame.
            Character onwer = ai.onwer;
            switch (state)
            {
                case ActionStateType.BossGoblin0:
                    if (stage == 1)
                    {
                        // Phase 1 of BossGoblin0 plays its Skill1 body animation and marks the
                        // weapon as attacking.
                        onwer.BodyAnimator.SetTrigger("Skill1");
                        onwer.Weapon.IsAttack = true;
                    }
                    break;
                case ActionStateType.BossInsect1:
                    if (stage == 0)
                    {
                        // Phase 0 of BossInsect1 shows the custom prefab and starts the EatBugs
                        // animation.
                        onwer.ExBodyModels.GetComponent<MonsterExModel>().CustomPerfabs.SetActive(true);
                        onwer.ExBodyModels.GetComponent<Animator>().SetTrigger("EatBugs");
                    }
                    break;
                case ActionStateType.BossInsect2:
                case ActionStateType.BossInsect3:
                    if (stage == 0)
                    {
                        // The counter goes back to 0 so that the first aimed bullet in
                        // PlaySkillData, which checks for 0, plays the weapon attack.
                        ai.SkillParams.BossInsectTrackBullet = 0;
                        onwer.ExBodyModels.GetComponent<Animator>().SetTrigger("BerrageAttack");
                        onwer.ExBodyModels.GetComponent<InsectBossAni>().WeaponPrepare();
                    }
                    break;
                case ActionStateType.BlackMan0:
                    if (stage == 0)
                    {
                        BossBlackManAniScript blackMan = onwer.ExBodyModels.GetComponent<BossBlackManAniScript>();
                        // The normal model, the shadow and the body collision box are hidden, and
                        // the extra body model takes their place for the skill.
                        onwer.CharacterModel.ModelNode.SetActive(false);
                        onwer.Shadow.SetActive(false);
                        onwer.BodyMutexBox.SetActive(false);
                        onwer.ExBodyModels.SetActive(true);
                        // The weapon's rotation is reset to zero before the six-hit animation
                        // starts.
                        blackMan.WeaponNode.transform.localRotation = Quaternion.Euler(0, 0, 0);
                        blackMan.BlackManAni.SetTrigger("BossBlackManSkill0");
                        blackMan.PlaySixHitSkillStartSound();
                    }
                    break;
                case ActionStateType.BlackMan1:
                    if (stage == 0)
                    {
                        // Phase 0 of BlackMan1 starts its Skill1 animation.
                        onwer.ExBodyModels.GetComponent<BossBlackManAniScript>().BlackManAni.SetTrigger("BossBlackManSkill1");
                    }
                    else if (stage == 1)
                    {
                        // stays put until the charge end point arrives
                        ai.SkillParams.ChargeTargetPos = ai.transform.position;
                    }
                    else if (stage == 2)
                    {
                        BossBlackManAniScript blackMan = onwer.ExBodyModels.GetComponent<BossBlackManAniScript>();
                        // Both charge daggers are hidden when the charge reaches phase 2.
                        blackMan.ChargeDagger[0].SetActive(false);
                        blackMan.ChargeDagger[1].SetActive(false);
                    }
                    break;
                case ActionStateType.BlackMan2:
                    if (stage == 1)
                    {
                        onwer.ExBodyModels.GetComponent<BossBlackManAniScript>().BlackManAni.SetTrigger("BossBlackManSkill2Left");
                        // The body collision box hidden by BlackMan0 comes back when phase 1 of
                        // BlackMan2 starts.
                        onwer.BodyMutexBox.SetActive(true);
                    }
                    else if (stage == 2)
                    {
                        // BlackMan2 and the phantom's skill end their phase 2 in the same way.
                        PlayBlackManSkill2End(onwer);
                    }
                    break;
                case ActionStateType.BlackMan4:
                    if (stage == 1)
                    {
                        // Phase 1 of BlackMan4 starts its Skill4-1 animation.
                        onwer.ExBodyModels.GetComponent<BossBlackManAniScript>().BlackManAni.SetTrigger("BossBlackManSkill4-1");
                    }
                    break;
                case ActionStateType.BlackManPhantom0:
                    if (stage == 2)
                    {
                        // The phantom ends its phase 2 in the same way as BlackMan2.
                        PlayBlackManSkill2End(onwer);
                    }
                    break;
                case ActionStateType.BossSeldario0:
                    if (stage == 0)
                    {
                        // Phase 0 of BossSeldario0 turns the boss to face 0 and stops its walk
                        // before the skill animation starts.
                        onwer.Face(0);
                        onwer.IsWalking = false;
                        ((AiBossSeldario)ai.ai).TriggerSkill(ai);
                    }
                    break;
                case ActionStateType.BossMutantParastor0:
                    // Without a target, neither phase of this skill plays anything.
                    if (target == null)
                    {
                        break;
                    }
                    if (stage == 0)
                    {
                        onwer.CharacterModel.FaceAttack(target.transform.position);
                        // The trigger name is built from the prefix and the facing that FaceAttack
                        // has just set. The facing must therefore be set first.
                        string triggerName = ActionBossMutantParasytor0.SetTriggerName(onwer.CharacterModel.FaceIndex, "AttackFar_");
                        onwer.ExBodyModels.GetComponent<Animator>().SetTrigger(triggerName);
                    }
                    else if (stage == 1)
                    {
                        // The far attack is made at the target's position, and its hit script gets
                        // the boss as its master.
                        GameObject farAttack = Object.Instantiate(onwer.ExBodyModels.GetComponent<BossMutantParasytorAni>().FarAttackObj);
                        farAttack.transform.position = target.transform.position;
                        farAttack.GetComponent<BossMutantParasytorFarAttack>().HitScript.Master = onwer;
                    }
                    break;
                case ActionStateType.BossZombie0:
                    if (stage == 1)
                    {
                        // The zombie's charge hit node is turned on with the model's master, and
                        // afterimages are drawn every 0.07.
                        BossZombieExModel zombie = onwer.ExBodyModels.GetComponent<BossZombieExModel>();
                        zombie.ChargeHitNode.SetActive(true);
                        zombie.ChargeHitNode.GetComponent<ChargeHit>().master = zombie.Master;
                        onwer.AfterimageTimeInterval = 0.07f;
                    }
                    break;
            }
        }

        static void PlayBlackManSkill2End(Character onwer)
        {
            BossBlackManAniScript blackMan = onwer.ExBodyModels.GetComponent<BossBlackManAniScript>();
            // Both side triggers are cleared first, so a left or right trigger still waiting
            // cannot fire after the end animation.
            blackMan.BlackManAni.ResetTrigger("BossBlackManSkill2Left");
            blackMan.BlackManAni.ResetTrigger("BossBlackManSkill2Right");
            blackMan.BlackManAni.SetTrigger("BossBlackManSkill2End");
            blackMan.WeaponNode.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }

        /// <summary>What goes on every frame of a phase.</summary>
        void PlaySkillTick(AiController ai, ActionStateType state, int stage, Character target)
        {
            // Of all the skills, only BlackMan1 has anything to do each frame.
            if (state != ActionStateType.BlackMan1)
            {
                return;
            }
            if (stage == 0 && target != null)
            {
                // the dagger follows the side the target stands on
                BossBlackManAniScript blackMan = ai.onwer.ExBodyModels.GetComponent<BossBlackManAniScript>();
                // A target at or left of the boss counts as left. Example: target x 3.0 and boss x
                // 5.0 give -2, which is 0 or less, so dagger 0 shows and dagger 1 hides.
                bool isLeft = target.transform.position.x - ai.transform.position.x <= 0;
                blackMan.ChargeDagger[0].SetActive(isLeft);
                blackMan.ChargeDagger[1].SetActive(!isLeft);
                blackMan.HandRotation();
            }
            else if (stage == 1)
            {
                // Moves at speed 20 toward the charge end point. That point is the boss's own
                // position until BlackMan1 data arrives.
                AiController.QuickMove(ai, ai.SkillParams.ChargeTargetPos, 20);
            }
        }

        /// <summary>A phase's data: the positions and numbers the authority chose.</summary>
        void PlaySkillData(AiController ai, ActionStateType state, int stage, Character target, byte[] data)
        {
            // Each case here reads a data array whose format is fixed by the authority. A position
            // is read with ActionStateSyncVector3, and a number is read from the first four bytes.
            Character onwer = ai.onwer;
            switch (state)
            {
                case ActionStateType.BossGoblin2:
                    {
                        // the axe thrown at the target
                        Vector3 targetPos = ActionStateSyncVector3.Deserialize(data);
                        // Equips weapon 1108 and sets bullet 1607, the ids this throw uses. The
                        // throw is then aimed at the received position.
                        onwer.EquipWeapon(1108);
                        onwer.Weapon.BulletId = 1607;
                        onwer.Weapon.AttackTagPos = targetPos;
                        onwer.Weapon.GetComponent<SpriteRenderer>().enabled = true;
                        onwer.CharacterModel.HideWeaponHold();
                        onwer.CharacterModel.FaceAttack(targetPos);
                        onwer.Weapon.Animator.SetTrigger("Skill3L");
                        onwer.Weapon.transform.localRotation = new Quaternion(0, 0, 0, 0);
                        onwer.Weapon.IsAttack = true;
                    }
                    break;
                case ActionStateType.BossGoblin3:
                    {
                        // the slashing charge
                        ai.QuickMoveTargetPos = ActionStateSyncVector3.Deserialize(data);
                        // The slash's side comes from the x positions: a target to the right of
                        // the creature plays Skill4_Right, and anything else plays Skill4_Left.
                        onwer.Weapon.IsAttack = false;
                        onwer.CharacterModel.FaceAttack(ai.QuickMoveTargetPos);
                        onwer.Weapon.Animator.SetTrigger(ai.transform.position.x < ai.QuickMoveTargetPos.x ? "Skill4_Right" : "Skill4_Left");
                        onwer.IsNeedAfterimage = true;
                    }
                    break;
                case ActionStateType.BossBoar0:
                    {
                        // the boar's charge
                        ai.QuickMoveTargetPos = ActionStateSyncVector3.Deserialize(data);
                        // A player's pet keeps its body collision box during the charge. Any other
                        // creature drops it.
                        if (!CheckState.IsPlayerPet(ai))
                        {
                            onwer.BodyMutexBox.SetActive(false);
                        }
                        onwer.BodyAnimator.SetTrigger("Skill1");
                        onwer.CharacterModel.FaceAttack(ai.QuickMoveTargetPos);
                        onwer.IsNeedAfterimage = true;
                    }
                    break;
                case ActionStateType.BossInsect0:
                    {
                        // an egg falling where the authority laid one
                        GameObject egg = Object.Instantiate<GameObject>(ai.SkillParams.MonsterEgg);
                        // The egg is made at the position the authority sent.
                        egg.transform.position = ActionStateSyncVector3.Deserialize(data);
                    }
                    break;
                case ActionStateType.BossInsect1:
                    {
                        // one blood bug drained into the boss with as many drops as the authority sent
                        if (target == null)
                        {
                            break;
                        }
                        // flyNum is how many drops the authority made. Each drop is made here with
                        // the target as its start and the boss as its end, and the target's model
                        // is hidden.
                        int flyNum = BitConverter.ToInt32(data, 0);
                        for (int i = 0; i < flyNum; i++)
                        {
                            GameObject blood = Object.Instantiate(ai.SkillParams.BloodPrefab);
                            blood.GetComponent<FlyBlood>().InitBullet(target, onwer);
                        }
                        target.CharacterModel.ModelNode.SetActive(false);
                        target.BodyAnimator.SetTrigger("BossInsectSucking");
                    }
                    break;
                case ActionStateType.BossInsect2:
                    {
                        // one aimed bullet of a volley
                        Vector3 aimPos = ActionStateSyncVector3.Deserialize(data);
                        // Only the first bullet of a volley, while the counter is still 0 from
                        // phase 0, plays the weapon attack. The later bullets only fire.
                        if (ai.SkillParams.BossInsectTrackBullet == 0)
                        {
                            onwer.ExBodyModels.GetComponent<InsectBossAni>().WeaponAttack();
                        }
                        // Bullets leave from a point offset by (-0.39, 0.39) from the boss, aimed
                        // at the received position.
                        Vector3 pos = ai.transform.position + new Vector3(-0.39f, 0.39f);
                        float angle = CharacterModel.Angle_360(pos, aimPos);
                        Weapon.Berrage360(onwer, angle, angle, 1, 0, 0, pos, 5, 1661);
                        // Each bullet adds 0.13, so after three bullets the counter is 0.39. Phase
                        // 0 of BossInsect2 or BossInsect3 sets it back to 0.
                        ai.SkillParams.BossInsectTrackBullet += 0.13f;
                    }
                    break;
                case ActionStateType.BossInsect3:
                    {
                        // the barrage pattern the authority drew
                        onwer.ExBodyModels.GetComponent<InsectBossAni>().WeaponAttack();
                        // Values 0 to 4 choose one of the five barrages. Any other value only
                        // plays the weapon attack.
                        switch (BitConverter.ToInt32(data, 0))
                        {
                            case 0:
                                ActionBossInsect3.Berrage0(ai);
                                break;
                            case 1:
                                ActionBossInsect3.Berrage1(ai);
                                break;
                            case 2:
                                ActionBossInsect3.Berrage2(ai);
                                break;
                            case 3:
                                ActionBossInsect3.Berrage3(ai);
                                break;
                            case 4:
                                ActionBossInsect3.Berrage4(ai);
                                break;
                        }
                    }
                    break;
                case ActionStateType.BlackMan1:
                    // This point is where the phase 1 tick moves the boss to.
                    ai.SkillParams.ChargeTargetPos = ActionStateSyncVector3.Deserialize(data);
                    break;
                case ActionStateType.BlackMan3:
                    {
                        // the strike the authority drew on the phase's first frame, -1 after it
                        BossBlackManAniScript blackMan = onwer.ExBodyModels.GetComponent<BossBlackManAniScript>();
                        // Values 0 to 3 choose one of four strike animations. Other values, such
                        // as the -1 sent after the first frame, choose none, but the hand still
                        // turns and the body box comes on.
                        switch (BitConverter.ToInt32(data, 0))
                        {
                            case 0:
                                blackMan.BlackManAni.SetTrigger("BossBlackManSkill3");
                                break;
                            case 1:
                                blackMan.BlackManAni.SetTrigger("BossBlackManSkill5");
                                break;
                            case 2:
                                blackMan.BlackManAni.SetTrigger("BossBlackManSkill6");
                                break;
                            case 3:
                                blackMan.BlackManAni.SetTrigger("BossBlackManSkill7");
                                break;
                        }
                        blackMan.HandRotation();
                        onwer.BodyMutexBox.SetActive(true);
                    }
                    break;
                case ActionStateType.BossSeldario0:
                    {
                        // the charge block where the authority placed it
                        GameObject charge = Object.Instantiate(onwer.ExBodyModels.GetComponent<BossSeldarioEffect>().ChargePrefeb);
                        charge.transform.position = ActionStateSyncVector3.Deserialize(data);
                        // The charge block is placed at the received position and initialised with
                        // the boss as its owner.
                        charge.GetComponent<SeldarioCharge>().Init(onwer);
                    }
                    break;
                case ActionStateType.BossMutantParastor1:
                    {
                        // the near strike at the target's position
                        onwer.CharacterModel.FaceAttack(ActionStateSyncVector3.Deserialize(data));
                        // FaceAttack runs first because the trigger name uses the facing it sets.
                        string triggerName = ActionBossMutantParasytor0.SetTriggerName(onwer.CharacterModel.FaceIndex, "AttackNear_");
                        onwer.ExBodyModels.GetComponent<Animator>().SetTrigger(triggerName);
                    }
                    break;
                case ActionStateType.BossZombie0:
                    {
                        // the zombie's charge
                        ai.QuickMoveTargetPos = ActionStateSyncVector3.Deserialize(data);
                        if (!CheckState.IsPlayerPet(ai))
                        {
                            onwer.BodyMutexBox.SetActive(false);
                        }
                        // The charge-prepare animation starts from its first frame, and the held
                        // weapon gives way to the skill weapon node.
                        onwer.BodyAnimator.Play("BossZombie_ChargePrepare", 0, 0);
                        onwer.CharacterModel.FaceAttack(ai.QuickMoveTargetPos);
                        onwer.IsNeedAfterimage = true;
                        onwer.CharacterModel.HideWeaponHold();
                        BossZombieExModel zombie = onwer.ExBodyModels.GetComponent<BossZombieExModel>();
                        zombie.SkillWeaponNode.SetActive(true);
                        // The skill weapon is rotated to point from the hand to the charge end
                        // point.
                        float angle = CharacterModel.Angle_360(onwer.CharacterModel.hand.position, ai.QuickMoveTargetPos);
                        zombie.SkillWeaponNode.transform.localRotation = Quaternion.Euler(0, 0, angle);
                        // The weapon is mirrored on x only when the end point is to the right of
                        // the creature. A point at the same x keeps the normal scale.
                        zombie.SkillWeaponNode.transform.localScale = ai.QuickMoveTargetPos.x <= onwer.transform.position.x ? Vector3.one : new Vector3(-1, 1, 1);
                    }
                    break;
            }
        }

        #endregion

        #region Command and RPC user code

        /// <summary>
        /// Runs on the server, as its invoker checks, and passes the buff on to every client
        /// without checking it.
        /// </summary>
        public void CallCmdBuffAttach(int id, int typeIndex)
        {
            RpcBuffAttach(id, typeIndex);
        }

        public void CallRpcBuffAttach(int id, int typeIndex)
        {
            // The authority attached the buff itself before sending, so attaching it again there
            // would double it.
            if (hasAuthority)
            {
                return;
            }
            GetComponent<BuffControl>().AttachBuff(id, (BuffTypeIndex)typeIndex, true);
        }

        /// <summary>
        /// Runs on the server and passes the detach on to every client.
        /// </summary>
        public void CallCmdBuffDetach(int id, int typeIndex)
        {
            RpcBuffDetach(id, typeIndex);
        }

        public void CallRpcBuffDetach(int id, int typeIndex)
        {
            // The authority has already detached the buff before sending.
            if (hasAuthority)
            {
                return;
            }
            GetComponent<BuffControl>().DetachBuff(id, (BuffTypeIndex)typeIndex, true);
        }

        /// <summary>
        /// Runs on the server and passes the clear on to every client.
        /// </summary>
        public void CallCmdBuffClearAll()
        {
            RpcBuffClearAll();
        }

        public void CallRpcBuffClearAll()
        {
            // The authority has already cleared its buffs.
            if (hasAuthority)
            {
                return;
            }
            GetComponent<BuffControl>().DeadClearAllBuff();
        }

        /// <summary>
        /// The server passes every skill message on as it came. Only clients without authority
        /// replay it, in DoSkillAction.
        /// </summary>
        public void CallCmdSkillAction(int state, int actionIndex, int stage, NetworkIdentity target, byte[] data)
        {
            RpcSkillAction(state, actionIndex, stage, target, data);
        }

        public void CallRpcSkillAction(int state, int actionIndex, int stage, NetworkIdentity target, byte[] data)
        {
            // The authority is the copy that played the skill, so replaying it there would play it
            // twice.
            if (hasAuthority)
            {
                return;
            }
            DoSkillAction(state, actionIndex, stage, target, data);
        }

        /// <summary>
        /// Runs on the server and passes the thought id on to every client.
        /// </summary>
        public void CallCmdStartMind(int id)
        {
            RpcStartMind(id);
        }

        public void CallRpcStartMind(int id)
        {
            // The authority has already started this thought.
            if (hasAuthority)
            {
                return;
            }
            GetComponent<Character>().CharacterMind.StartMind(id);
        }

        /// <summary>
        /// Runs on the server and passes the shield's count on to every client.
        /// </summary>
        public void CallCmdSetAmberShield(int resistTimes)
        {
            RpcSetAmberShield(resistTimes);
        }

        public void CallRpcSetAmberShield(int resistTimes)
        {
            if (hasAuthority)
            {
                return;
            }
            // A copy that has no AmberShield in its children ignores the message.
            AmberShield shield = GetComponentInChildren<AmberShield>();
            if (shield != null)
            {
                shield.SetResistTimes(resistTimes);
            }
        }

        /// <summary>
        /// Runs on the server and passes the collection drone's move on to every client.
        /// </summary>
        public void CallCmdSetCollectionDrone(bool findItemEffect, Vector3 position, int count)
        {
            RpcSetCollectionDrone(findItemEffect, position, count);
        }

        public void CallRpcSetCollectionDrone(bool findItemEffect, Vector3 position, int count)
        {
            if (hasAuthority)
            {
                return;
            }
            // A copy that has no CollectionDrone in its children ignores the move.
            CollectionDrone drone = GetComponentInChildren<CollectionDrone>();
            if (drone != null)
            {
                drone.SyncMoveTo(findItemEffect, position, count);
            }
        }

        /// <summary>
        /// Runs on the server and passes the landmine drone's target on to every client.
        /// </summary>
        public void CallCmdSetLandmineDrone(uint targetNetId)
        {
            RpcSetLandmineDrone(targetNetId);
        }

        public void CallRpcSetLandmineDrone(uint targetNetId)
        {
            if (hasAuthority)
            {
                return;
            }
            // A copy that has no LandmineDrone in its children ignores the target.
            LandmineDrone drone = GetComponentInChildren<LandmineDrone>();
            if (drone != null)
            {
                drone.SyncMoveTo(targetNetId);
            }
        }

        /// <summary>
        /// Runs on the server and passes the progress bar's start on to every client.
        /// </summary>
        public void CallCmdBeginProgress(int progressType, int itemId, float progressTimeSecs)
        {
            RpcBeginProgress(progressType, itemId, progressTimeSecs);
        }

        public void CallRpcBeginProgress(int progressType, int itemId, float progressTimeSecs)
        {
            if (hasAuthority)
            {
                return;
            }
            // The progress bar is started on the SliderControler of each copy without authority.
            GetComponent<SliderControler>().RpcBeginProgress(progressType, itemId, progressTimeSecs);
        }

        /// <summary>
        /// Runs on the server and passes the cancel on to every client.
        /// </summary>
        public void CallCmdCancelProgress()
        {
            RpcCancelProgress();
        }

        public void CallRpcCancelProgress()
        {
            if (hasAuthority)
            {
                return;
            }
            // The progress bar is cancelled on the SliderControler of each copy without authority.
            GetComponent<SliderControler>().RpcCancelProgress();
        }

        /// <summary>
        /// Runs on the server for whichever player sent it and passes it on to every client.
        /// </summary>
        public void CallCmdFinishNpcMission()
        {
            RpcFinishNpcMission();
        }

        /// <summary>Every copy of the NPC drops the finished mission; Mind.ResetMission did it on the sender.</summary>
        public void CallRpcFinishNpcMission()
        {
            // No authority check: every copy clears the mission ids, idles the AI and sets mission
            // 0 on its mind.
            Character character = GetComponent<Character>();
            character.AnimalData.MissionListId = 0;
            character.AnimalData.MissionId = 0;
            character.aiCon.CurState = ActionStateType.DoNothing;
            character.CharacterMind.DoSetMission(0);
        }

        /// <summary>
        /// Runs on the server and passes the feeding on to every client.
        /// </summary>
        public void CallCmdFeedParticle()
        {
            RpcFeedParticle();
        }

        /// <summary>The crumbs at the mouth of an animal eating on another player's screen.</summary>
        public void CallRpcFeedParticle()
        {
            if (hasAuthority)
            {
                return;
            }
            Character character = GetComponent<Character>();
            // The feed type comes from the creature table for this creature's id. It chooses which
            // crumbs appear at the mouth position.
            int feedType = DataBase.ConfigCreature.getFeedType(character.CreatureId);
            Config.ParticleManagerScript.LoadFeedParticleSys(feedType, character.CharacterModel.MouthPos(), character.CharacterModel.LeftFaceWidth());
        }

        public void CallRpcTentCreatureFadeIn(float posX, float posY)
        {
            // There is no command for this RPC, so only the server starts it. No authority check
            // is made, so every client's copy fades in.
            TentCreatureFadeIn(posX, posY);
        }

        #endregion

        #region Weaver: send methods

        public void CmdBuffAttach(int id, int typeIndex)
        {
            // The arguments are written in parameter order. InvokeCmdCmdBuffAttach must read them
            // back in the same order and with the same packed types.
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(id);
            writer.WritePackedInt32(typeIndex);
            // The name must match the one registered in the static constructor. The message goes
            // out on channel 0.
            SendCommandInternal(typeof(CreatureSync), "CmdBuffAttach", writer, 0);
        }

        public void RpcBuffAttach(int id, int typeIndex)
        {
            // Same layout as the command, read back by InvokeRpcRpcBuffAttach.
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(id);
            writer.WritePackedInt32(typeIndex);
            SendRPCInternal(typeof(CreatureSync), "RpcBuffAttach", writer, 0);
        }

        public void CmdBuffDetach(int id, int typeIndex)
        {
            // Written in the order InvokeCmdCmdBuffDetach reads them.
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(id);
            writer.WritePackedInt32(typeIndex);
            SendCommandInternal(typeof(CreatureSync), "CmdBuffDetach", writer, 0);
        }

        public void RpcBuffDetach(int id, int typeIndex)
        {
            // Written in the order InvokeRpcRpcBuffDetach reads them.
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(id);
            writer.WritePackedInt32(typeIndex);
            SendRPCInternal(typeof(CreatureSync), "RpcBuffDetach", writer, 0);
        }

        public void CmdBuffClearAll()
        {
            // Carries no arguments. Only the name selects the handler.
            NetworkWriter writer = new NetworkWriter();
            SendCommandInternal(typeof(CreatureSync), "CmdBuffClearAll", writer, 0);
        }

        public void RpcBuffClearAll()
        {
            NetworkWriter writer = new NetworkWriter();
            SendRPCInternal(typeof(CreatureSync), "RpcBuffClearAll", writer, 0);
        }

        public void CmdSkillAction(int state, int actionIndex, int stage, NetworkIdentity target, byte[] data)
        {
            // State, row and stage go out as packed ints, then the target identity, then the data
            // with its length.
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(state);
            writer.WritePackedInt32(actionIndex);
            writer.WritePackedInt32(stage);
            writer.WriteNetworkIdentity(target);
            // The length prefix lets a null array come back as null at the other end.
            // DoSkillAction relies on that to choose between a tick and data.
            writer.WriteBytesAndSize(data);
            SendCommandInternal(typeof(CreatureSync), "CmdSkillAction", writer, 0);
        }

        public void RpcSkillAction(int state, int actionIndex, int stage, NetworkIdentity target, byte[] data)
        {
            // The same five fields in the same order as CmdSkillAction, read back by
            // InvokeRpcRpcSkillAction.
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(state);
            writer.WritePackedInt32(actionIndex);
            writer.WritePackedInt32(stage);
            writer.WriteNetworkIdentity(target);
            writer.WriteBytesAndSize(data);
            SendRPCInternal(typeof(CreatureSync), "RpcSkillAction", writer, 0);
        }

        public void CmdStartMind(int id)
        {
            NetworkWriter writer = new NetworkWriter();
            // The thought id, read back by InvokeCmdCmdStartMind.
            writer.WritePackedInt32(id);
            SendCommandInternal(typeof(CreatureSync), "CmdStartMind", writer, 0);
        }

        public void RpcStartMind(int id)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(id);
            SendRPCInternal(typeof(CreatureSync), "RpcStartMind", writer, 0);
        }

        public void CmdSetAmberShield(int resistTimes)
        {
            NetworkWriter writer = new NetworkWriter();
            // The shield count, read back by InvokeCmdCmdSetAmberShield.
            writer.WritePackedInt32(resistTimes);
            SendCommandInternal(typeof(CreatureSync), "CmdSetAmberShield", writer, 0);
        }

        public void RpcSetAmberShield(int resistTimes)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(resistTimes);
            SendRPCInternal(typeof(CreatureSync), "RpcSetAmberShield", writer, 0);
        }

        public void CmdSetCollectionDrone(bool findItemEffect, Vector3 position, int count)
        {
            NetworkWriter writer = new NetworkWriter();
            // Bool, vector, then packed int. InvokeCmdCmdSetCollectionDrone reads them in this
            // order.
            writer.WriteBoolean(findItemEffect);
            writer.WriteVector3(position);
            writer.WritePackedInt32(count);
            SendCommandInternal(typeof(CreatureSync), "CmdSetCollectionDrone", writer, 0);
        }

        public void RpcSetCollectionDrone(bool findItemEffect, Vector3 position, int count)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteBoolean(findItemEffect);
            writer.WriteVector3(position);
            writer.WritePackedInt32(count);
            SendRPCInternal(typeof(CreatureSync), "RpcSetCollectionDrone", writer, 0);
        }

        public void CmdSetLandmineDrone(uint targetNetId)
        {
            NetworkWriter writer = new NetworkWriter();
            // The target goes out as a packed unsigned netId, not as an identity.
            writer.WritePackedUInt32(targetNetId);
            SendCommandInternal(typeof(CreatureSync), "CmdSetLandmineDrone", writer, 0);
        }

        public void RpcSetLandmineDrone(uint targetNetId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedUInt32(targetNetId);
            SendRPCInternal(typeof(CreatureSync), "RpcSetLandmineDrone", writer, 0);
        }

        public void CmdBeginProgress(int progressType, int itemId, float progressTimeSecs)
        {
            NetworkWriter writer = new NetworkWriter();
            // Two packed ints and a float, in the order InvokeCmdCmdBeginProgress reads them.
            writer.WritePackedInt32(progressType);
            writer.WritePackedInt32(itemId);
            writer.WriteSingle(progressTimeSecs);
            SendCommandInternal(typeof(CreatureSync), "CmdBeginProgress", writer, 0);
        }

        public void RpcBeginProgress(int progressType, int itemId, float progressTimeSecs)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WritePackedInt32(progressType);
            writer.WritePackedInt32(itemId);
            writer.WriteSingle(progressTimeSecs);
            SendRPCInternal(typeof(CreatureSync), "RpcBeginProgress", writer, 0);
        }

        public void CmdCancelProgress()
        {
            NetworkWriter writer = new NetworkWriter();
            SendCommandInternal(typeof(CreatureSync), "CmdCancelProgress", writer, 0);
        }

        public void RpcCancelProgress()
        {
            NetworkWriter writer = new NetworkWriter();
            SendRPCInternal(typeof(CreatureSync), "RpcCancelProgress", writer, 0);
        }

        /// <summary>[Command(requiresAuthority = false)]: any player finishing the NPC's mission sends it.</summary>
        public void CmdFinishNpcMission()
        {
            NetworkWriter writer = new NetworkWriter();
            // The extra true argument matches the command's own description above.
            SendCommandInternal(typeof(CreatureSync), "CmdFinishNpcMission", writer, 0, true);
        }

        public void RpcFinishNpcMission()
        {
            NetworkWriter writer = new NetworkWriter();
            SendRPCInternal(typeof(CreatureSync), "RpcFinishNpcMission", writer, 0);
        }

        public void CmdFeedParticle()
        {
            NetworkWriter writer = new NetworkWriter();
            SendCommandInternal(typeof(CreatureSync), "CmdFeedParticle", writer, 0);
        }

        public void RpcFeedParticle()
        {
            NetworkWriter writer = new NetworkWriter();
            SendRPCInternal(typeof(CreatureSync), "RpcFeedParticle", writer, 0);
        }

        /// <summary>
        /// This RPC has no command counterpart and is only sent from the server.
        /// </summary>
        public void RpcTentCreatureFadeIn(float posX, float posY)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.WriteSingle(posX);
            writer.WriteSingle(posY);
            SendRPCInternal(typeof(CreatureSync), "RpcTentCreatureFadeIn", writer, 0);
        }

        #endregion

        #region Weaver: readers

        /// <summary>
        /// Registers each handler under its name. The strings must match those passed to
        /// SendCommandInternal and SendRPCInternal. Twelve commands and thirteen RPCs are
        /// registered; only the tent fade has no command.
        /// </summary>
        static CreatureSync()
        {
            RegisterCommandDelegate(typeof(CreatureSync), "CmdBuffAttach", InvokeCmdCmdBuffAttach);
            RegisterCommandDelegate(typeof(CreatureSync), "CmdBuffDetach", InvokeCmdCmdBuffDetach);
            RegisterCommandDelegate(typeof(CreatureSync), "CmdBuffClearAll", InvokeCmdCmdBuffClearAll);
            RegisterCommandDelegate(typeof(CreatureSync), "CmdSkillAction", InvokeCmdCmdSkillAction);
            RegisterCommandDelegate(typeof(CreatureSync), "CmdStartMind", InvokeCmdCmdStartMind);
            RegisterCommandDelegate(typeof(CreatureSync), "CmdSetAmberShield", InvokeCmdCmdSetAmberShield);
            RegisterCommandDelegate(typeof(CreatureSync), "CmdSetCollectionDrone", InvokeCmdCmdSetCollectionDrone);
            RegisterCommandDelegate(typeof(CreatureSync), "CmdSetLandmineDrone", InvokeCmdCmdSetLandmineDrone);
            RegisterCommandDelegate(typeof(CreatureSync), "CmdBeginProgress", InvokeCmdCmdBeginProgress);
            RegisterCommandDelegate(typeof(CreatureSync), "CmdCancelProgress", InvokeCmdCmdCancelProgress);
            RegisterCommandDelegate(typeof(CreatureSync), "CmdFinishNpcMission", InvokeCmdCmdFinishNpcMission);
            RegisterCommandDelegate(typeof(CreatureSync), "CmdFeedParticle", InvokeCmdCmdFeedParticle);
            RegisterRpcDelegate(typeof(CreatureSync), "RpcBuffAttach", InvokeRpcRpcBuffAttach);
            RegisterRpcDelegate(typeof(CreatureSync), "RpcBuffDetach", InvokeRpcRpcBuffDetach);
            RegisterRpcDelegate(typeof(CreatureSync), "RpcBuffClearAll", InvokeRpcRpcBuffClearAll);
            RegisterRpcDelegate(typeof(CreatureSync), "RpcSkillAction", InvokeRpcRpcSkillAction);
            RegisterRpcDelegate(typeof(CreatureSync), "RpcStartMind", InvokeRpcRpcStartMind);
            RegisterRpcDelegate(typeof(CreatureSync), "RpcSetAmberShield", InvokeRpcRpcSetAmberShield);
            RegisterRpcDelegate(typeof(CreatureSync), "RpcSetCollectionDrone", InvokeRpcRpcSetCollectionDrone);
            RegisterRpcDelegate(typeof(CreatureSync), "RpcSetLandmineDrone", InvokeRpcRpcSetLandmineDrone);
            RegisterRpcDelegate(typeof(CreatureSync), "RpcBeginProgress", InvokeRpcRpcBeginProgress);
            RegisterRpcDelegate(typeof(CreatureSync), "RpcCancelProgress", InvokeRpcRpcCancelProgress);
            RegisterRpcDelegate(typeof(CreatureSync), "RpcFinishNpcMission", InvokeRpcRpcFinishNpcMission);
            RegisterRpcDelegate(typeof(CreatureSync), "RpcFeedParticle", InvokeRpcRpcFeedParticle);
            RegisterRpcDelegate(typeof(CreatureSync), "RpcTentCreatureFadeIn", InvokeRpcRpcTentCreatureFadeIn);
        }

        /// <summary>
        /// Each command invoker refuses to run where no server is active and logs an error. C#
        /// evaluates the arguments from left to right, so the reads below happen in the written
        /// order.
        /// </summary>
        protected static void InvokeCmdCmdBuffAttach(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdBuffAttach called on client.");
                return;
            }
            ((CreatureSync)obj).CallCmdBuffAttach(reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        protected static void InvokeCmdCmdBuffDetach(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdBuffDetach called on client.");
                return;
            }
            ((CreatureSync)obj).CallCmdBuffDetach(reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        protected static void InvokeCmdCmdBuffClearAll(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdBuffClearAll called on client.");
                return;
            }
            ((CreatureSync)obj).CallCmdBuffClearAll();
        }

        /// <summary>
        /// Reads back the five fields written by CmdSkillAction, in order: three packed ints, an
        /// identity, then the bytes.
        /// </summary>
        protected static void InvokeCmdCmdSkillAction(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSkillAction called on client.");
                return;
            }
            ((CreatureSync)obj).CallCmdSkillAction(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadNetworkIdentity(), reader.ReadBytesAndSize());
        }

        protected static void InvokeCmdCmdStartMind(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdStartMind called on client.");
                return;
            }
            ((CreatureSync)obj).CallCmdStartMind(reader.ReadPackedInt32());
        }

        protected static void InvokeCmdCmdSetAmberShield(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetAmberShield called on client.");
                return;
            }
            ((CreatureSync)obj).CallCmdSetAmberShield(reader.ReadPackedInt32());
        }

        /// <summary>
        /// Reads bool, vector and packed int, the order CmdSetCollectionDrone wrote them.
        /// </summary>
        protected static void InvokeCmdCmdSetCollectionDrone(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetCollectionDrone called on client.");
                return;
            }
            ((CreatureSync)obj).CallCmdSetCollectionDrone(reader.ReadBoolean(), reader.ReadVector3(), reader.ReadPackedInt32());
        }

        protected static void InvokeCmdCmdSetLandmineDrone(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdSetLandmineDrone called on client.");
                return;
            }
            ((CreatureSync)obj).CallCmdSetLandmineDrone(reader.ReadPackedUInt32());
        }

        /// <summary>
        /// Reads two packed ints then a float, the order CmdBeginProgress wrote them.
        /// </summary>
        protected static void InvokeCmdCmdBeginProgress(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdBeginProgress called on client.");
                return;
            }
            ((CreatureSync)obj).CallCmdBeginProgress(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadSingle());
        }

        protected static void InvokeCmdCmdCancelProgress(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdCancelProgress called on client.");
                return;
            }
            ((CreatureSync)obj).CallCmdCancelProgress();
        }

        /// <summary>
        /// Handles the command that any player may send, as registered above.
        /// </summary>
        protected static void InvokeCmdCmdFinishNpcMission(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdFinishNpcMission called on client.");
                return;
            }
            ((CreatureSync)obj).CallCmdFinishNpcMission();
        }

        protected static void InvokeCmdCmdFeedParticle(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("Command CmdFeedParticle called on client.");
                return;
            }
            ((CreatureSync)obj).CallCmdFeedParticle();
        }

        /// <summary>
        /// Each RPC invoker refuses to run where no client is active and logs an error. The
        /// authority check is left to the CallRpc method.
        /// </summary>
        protected static void InvokeRpcRpcBuffAttach(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcBuffAttach called on server.");
                return;
            }
            ((CreatureSync)obj).CallRpcBuffAttach(reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        protected static void InvokeRpcRpcBuffDetach(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcBuffDetach called on server.");
                return;
            }
            ((CreatureSync)obj).CallRpcBuffDetach(reader.ReadPackedInt32(), reader.ReadPackedInt32());
        }

        protected static void InvokeRpcRpcBuffClearAll(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcBuffClearAll called on server.");
                return;
            }
            ((CreatureSync)obj).CallRpcBuffClearAll();
        }

        /// <summary>
        /// Reads the skill message back in the same order RpcSkillAction wrote it.
        /// </summary>
        protected static void InvokeRpcRpcSkillAction(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSkillAction called on server.");
                return;
            }
            ((CreatureSync)obj).CallRpcSkillAction(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadNetworkIdentity(), reader.ReadBytesAndSize());
        }

        protected static void InvokeRpcRpcStartMind(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcStartMind called on server.");
                return;
            }
            ((CreatureSync)obj).CallRpcStartMind(reader.ReadPackedInt32());
        }

        protected static void InvokeRpcRpcSetAmberShield(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSetAmberShield called on server.");
                return;
            }
            ((CreatureSync)obj).CallRpcSetAmberShield(reader.ReadPackedInt32());
        }

        protected static void InvokeRpcRpcSetCollectionDrone(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSetCollectionDrone called on server.");
                return;
            }
            ((CreatureSync)obj).CallRpcSetCollectionDrone(reader.ReadBoolean(), reader.ReadVector3(), reader.ReadPackedInt32());
        }

        protected static void InvokeRpcRpcSetLandmineDrone(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSetLandmineDrone called on server.");
                return;
            }
            ((CreatureSync)obj).CallRpcSetLandmineDrone(reader.ReadPackedUInt32());
        }

        protected static void InvokeRpcRpcBeginProgress(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcBeginProgress called on server.");
                return;
            }
            ((CreatureSync)obj).CallRpcBeginProgress(reader.ReadPackedInt32(), reader.ReadPackedInt32(), reader.ReadSingle());
        }

        protected static void InvokeRpcRpcCancelProgress(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcCancelProgress called on server.");
                return;
            }
            ((CreatureSync)obj).CallRpcCancelProgress();
        }

        protected static void InvokeRpcRpcFinishNpcMission(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcFinishNpcMission called on server.");
                return;
            }
            ((CreatureSync)obj).CallRpcFinishNpcMission();
        }

        protected static void InvokeRpcRpcFeedParticle(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcFeedParticle called on server.");
                return;
            }
            ((CreatureSync)obj).CallRpcFeedParticle();
        }

        /// <summary>
        /// Reads the two floats in the order RpcTentCreatureFadeIn wrote them: x, then y.
        /// </summary>
        protected static void InvokeRpcRpcTentCreatureFadeIn(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcTentCreatureFadeIn called on server.");
                return;
            }
            ((CreatureSync)obj).CallRpcTentCreatureFadeIn(reader.ReadSingle(), reader.ReadSingle());
        }

        #endregion
    }
}
