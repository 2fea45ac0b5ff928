/*
 * Keeps the list of buff instances active on one character and decides when they are applied,
 * stacked, replaced, ticked, removed, saved and restored. AttachBuff checks immunities and the
 * stacking and replacement rules, then DoAttachBuff creates one Buff object per nonzero effect
 * slot from the BuffClasses table, which InitBuff must fill first. FixedUpdate ticks every entry
 * and removes those whose Update reports completion, while DetachBuff, DetachBuffByAction and
 * DeadClearAllBuff remove entries on demand. In multiplayer the copy with authority also sends
 * each change through CreatureSync, and a copy without authority applies a change only when it is
 * flagged as coming from the server. The Buff subclasses at the end decide when ValueChange runs:
 * on attach, on detach, every tick, or every 1, 3, 5 or 10 seconds.
 */
using System.Collections.Generic;
using System;
using ProtoBuf;
using UnityEngine;
using Quavora;

namespace Keplerth
{
    [ProtoContract]
    public class BuffControl : MonoBehaviour        //Buff和debuff的管理机
    {
        public Character onwer;     //附加这个buff的对象
        /// <summary>
        /// AttachBuff appends an id here every time it takes the new-attach path, so the same id
        /// can appear more than once.
        /// </summary>
        public List<int> RangeBuffs { get; set; } = new List<int>();        //范围Buff的id
        /// <summary>
        /// Maps an effect id from a buff's config slots to the Buff subclass to create.
        /// DoAttachBuff passes (id, slot, typeIndex, addTimePercent) to Activator, so every mapped
        /// type needs a constructor with that signature. An effect id with no entry here throws
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<int, Type> BuffClasses = new Dictionary<int, Type>();      //用以初始化实例化用
        /// <summary>
        /// Holds one entry per effect slot, not one per buff id. A buff whose three effect ids are
        /// all nonzero appears three times, with Index 0, 1 and 2.
        /// </summary>
        public List<Buff> Buffs { get; set; } = new List<Buff>();      //存档buff列表

        /// <summary>
        /// Fills the table only while it is empty, so repeated calls do nothing. It must run before
        /// the first DoAttachBuff, or the lookup there fails.
        /// </summary>
        public static void InitBuff()
        {
            if (BuffClasses.Count == 0)
            {
                BuffClasses[1] = typeof(BuffFieldAtOnce);           //立即执行1
                BuffClasses[2] = typeof(BuffFieldLastSec);          //持续执行1s 再改也行
                BuffClasses[3] = typeof(BuffFieldOver);             //结束时执行
                BuffClasses[4] = typeof(BuffFieldLastFrame);        //持续执行一帧
                BuffClasses[5] = typeof(BuffFieldLast3Sec);
                BuffClasses[6] = typeof(BuffFieldLast5Sec);
                BuffClasses[7] = typeof(BuffFieldLast10Sec);
            }
        }

        /// <summary>
        /// addTimePercent lengthens the configured duration. For example, a duration of 10 with
        /// addTimePercent 0.5 gives a LeftTime of 10 * 1.5 = 15 when an existing buff is refreshed.
        /// A typeIndex other than None skips the stacking and replacement rules and only prevents
        /// duplicates.
        /// </summary>
        public void AttachBuff(int id, BuffTypeIndex typeIndex = BuffTypeIndex.None, bool isServerChanged = false, float addTimePercent = 0)
        {
            if (id == 0) return;            //防止空id写入
            // This runs before the immunity checks, so the animation plays even when the buff is
            // rejected further down.
            if (id == 137 && onwer.Horse == null)
            {
                Trap9Base.DoAnim(onwer.transform);
            }
            bool isUpdate = false;
            // Any positive immunity counter that matches the buff's effect type rejects the attach
            // and skips the UI refresh. A stun is also rejected while DebuffSleep is positive.
            // Effect types not listed here are never blocked.
            switch ((BuffEffectType)DataBase.ConfigBuff.getEffectType(id))              //效果免疫
            {
                case BuffEffectType.BuffNoneEffect:
                    if (onwer.ImmuneBuffNoneType > 0)
                        return;
                    break;
                case BuffEffectType.DebuffNoneEffect:
                    if (onwer.ImmuneDebuffNoneType > 0)
                        return;
                    break;
                case BuffEffectType.DebuffBleed:
                    if (onwer.ImmuneDebuffBleed > 0)
                        return;
                    break;
                case BuffEffectType.DebuffPoison:
                    if (onwer.ImmuneDebuffPoison > 0)
                        return;
                    break;
                case BuffEffectType.Stun:
                    if (onwer.ImmuneDebuffStun > 0 || onwer.DebuffSleep > 0)
                        return;
                    break;
            }
            if (typeIndex == BuffTypeIndex.None)
            {
                // Ids to replace are collected and detached only after the loop, so Buffs is not
                // changed while it is being iterated.
                List<int> removeBuffId = new List<int>();
                int type = DataBase.ConfigBuff.getType(id);
                int lvl = DataBase.ConfigBuff.getLevel(id);
                int maxOverlay = DataBase.ConfigBuff.getMaxOverlayTimes(id);
                for (int i = 0; i < Buffs.Count; ++i)       //遍历是否存在
                {
                    if (id == Buffs[i].Id)
                    {
                        // Every entry of an already-active id, one per effect slot, has its timer
                        // reset. The stack count then rises by one up to maxOverlay. For example,
                        // with maxOverlay 3, OverlayTimes goes 1 to 2. Detach(false) followed by
                        // Attach removes and re-applies the value change at the new stack count
                        // while keeping the particle effect.
                        Buffs[i].LeftTime = DataBase.ConfigBuff.getDurationTime(id) * (addTimePercent + 1);
                        if (Buffs[i].OverlayTimes < maxOverlay)
                        {
                            Buffs[i].Detach(false);
                            ++Buffs[i].OverlayTimes;
                            Buffs[i].Attach();
                        }
                        isUpdate = true;
                    }
                    else if (type == Buffs[i].BuffType)      //存在同类buff即判等级 大丢小不丢
                    {
                        // An equal level also replaces. A lower level returns at once, before any
                        // queued removals run, so nothing is detached or added. For example,
                        // adding level 2 while level 3 is active does nothing.
                        if (lvl >= Buffs[i].BuffLevel)
                        {
                            removeBuffId.Add(Buffs[i].Id);
                        }
                        else
                        {
                            return;
                        }
                    }
                    // These checks run for every entry, including entries whose id already
                    // matched, so an id can be queued more than once. A repeated DetachBuff finds
                    // no matching entries left locally.
                    if (type == 24)                         //鱼腩膏替换药水类
                    {
                        if (Buffs[i].BuffType == 20 || Buffs[i].BuffType == 22)
                            removeBuffId.Add(Buffs[i].Id);
                    }
                    else if (type == 20 || type == 22)
                    {
                        //鱼腩膏已经存在的情况下不再添加药水类
                        if (Buffs[i].BuffType == 24)
                            return;
                    }
                }
                if (removeBuffId.Count != 0)
                {
                    for (int j = 0; j < removeBuffId.Count; ++j)
                    {
                        // isServerChanged is passed on, so replacements follow the same network
                        // gating as the attach that caused them.
                        DetachBuff(removeBuffId[j], BuffTypeIndex.None, isServerChanged);
                    }
                }
            }
            else
            {
                // For equipment-slot attaches, an id already present for the same slot index is
                // ignored outright, with no timer refresh and no stacking.
                for (int i = 0; i < Buffs.Count; ++i)
                {
                    if (id == Buffs[i].Id && (int)typeIndex == Buffs[i].TypeIndex)
                        return;
                }
            }
            
            // A refresh only updated the existing entries, so new instances are created only when
            // no entry with this id was found.
            if (!isUpdate)
            {
                DoAttachBuff(id, (int)typeIndex, isServerChanged, addTimePercent);
                RangeBuffs.Add(id);
            }
            if (onwer.IsPlayer && KNetworkManager.IsLocalPlayer(onwer))
            {
                BuffManager.This.UpdateBuffUI(Buffs);
            }
        }

        /// <summary>
        /// In multiplayer, once the owner has a network id, the copy with authority sends
        /// CmdBuffAttach and then still applies the buff locally. Other copies continue only when
        /// isServerChanged is set. Each nonzero effect slot 0 to 2 yields one instance, which is
        /// initialised with the owner and attached before it is added to Buffs.
        /// </summary>
        private void DoAttachBuff(int id, int typeIndex, bool isServerChanged = false, float addTimePercent = 0)
        {
            if (KNetworkManager.IsMultiple() && onwer.netId != 0)
            {
                if (onwer.hasAuthority)
                {
                    onwer.GetComponent<CreatureSync>().CmdBuffAttach(id, typeIndex);
                }
                else if (!isServerChanged)
                {
                    return;
                }
            }
            object o = null;
            int iEffectId0 = DataBase.ConfigBuff.getEffectId0(id);
            int iEffectId1 = DataBase.ConfigBuff.getEffectId1(id);
            int iEffectId2 = DataBase.ConfigBuff.getEffectId2(id);
            if (iEffectId0 != 0)
            {
                o = Activator.CreateInstance(BuffClasses[iEffectId0], // Effect Id
                                                id, 0, typeIndex, addTimePercent);
                ((Buff)o).Init(onwer);                   // Owner
                ((Buff)o).Attach();                      // Attach Buff
                Buffs.Add((Buff)o);                     // Add to List 
            }
            if (iEffectId1 != 0)
            {
                o = Activator.CreateInstance(BuffClasses[iEffectId1], // Effect Id
                                                id, 1, typeIndex, addTimePercent);
                ((Buff)o).Init(onwer);                   // Owner
                ((Buff)o).Attach();                      // Attach Buff
                Buffs.Add((Buff)o);
            }
            if (iEffectId2 != 0)
            {
                o = Activator.CreateInstance(BuffClasses[iEffectId2], // Effect Id
                                                id, 2, typeIndex, addTimePercent);
                ((Buff)o).Init(onwer);                   // Owner
                ((Buff)o).Attach();                      // Attach Buff
                Buffs.Add((Buff)o);
            }
            // o is the last instance created, so the particle is attached only to the
            // highest-numbered nonzero slot. When all three slots are zero, nothing is added and
            // no particle is spawned.
            if (o != null)
            {
                SetBuffEffect(id, (Buff)o);
            }
        }

        /// <summary>
        /// Spawns the configured particle only when the name has more than one character, a
        /// particle manager exists and the instance has no effect yet. A name of zero or one
        /// character means no particle. The prefab and texture paths are built under
        /// "Particle/Perferb/" and "Particle/".
        /// </summary>
        private void SetBuffEffect(int id, Buff o)
        {
            string iBuffParticle = DataBase.ConfigBuff.getBuffParticle(id);
            if (iBuffParticle.Length > 1 && Config.ParticleManagerScript != null && o.Effect == null)
            {
                o.Effect = Config.ParticleManagerScript.ShowBuffParticle(onwer.gameObject, "Particle/Perferb/" + iBuffParticle,
                                            "Particle/" + DataBase.ConfigBuff.getBuffParticleTexture(id));
            }
        }

        /// <summary>
        /// Collects the base buffs of every skill the creature has. A skill list whose first entry
        /// is 0 counts as empty, and zero or negative buff ids are skipped. The buffs are attached
        /// with isServerChanged set to true, so copies without authority apply them locally as
        /// well.
        /// </summary>
        public void AttachBaseBuffs()
        {
            List<int> baseBuffs = new List<int>();
            int[] a = DataBase.ConfigCreature.getCreatureSkill(onwer.CreatureId);
            if (a.Length != 0 && a[0] != 0)
            {
                for (var i = 0; i < a.Length; i++)
                {
                    foreach (int attachBuff in DataBase.ConfigCreatureSkill.getBaseBuff(a[i]))
                    {
                        if(attachBuff != 0)
                            baseBuffs.Add(attachBuff);
                    }
                }
            }
            if (baseBuffs.Count > 0)
            {
                for (var i = 0; i < baseBuffs.Count; i++)
                {
                    if (baseBuffs[i] > 0)
                        AttachBuff(baseBuffs[i], BuffTypeIndex.None, true);
                }
            }
        }

        /// <summary>
        /// For players, only the local copy, or any copy in single player, clears buffs. A canClean
        /// value of 1 always removes the entry, 3 removes it unless the player character's
        /// DifficultyLevel is 1, and any other value keeps it. Iterating from the end lets RemoveAt
        /// run without shifting entries not yet visited.
        /// </summary>
        public void DeadClearAllBuff()
        {
            if (onwer.IsPlayer)
            {
                if (KNetworkManager.IsMultiple() && !onwer.isLocalPlayer)
                {
                    return;
                }
                for (int i = Buffs.Count - 1; i >= 0; i--)
                {
                    int canClean = DataBase.ConfigBuff.getCanClean(Buffs[i].Id);
                    int removeBuffId = 0;
                    // This stays -1 for canClean 1, so that case sends CmdBuffDetach with -1,
                    // while case 3 sends the entry's real slot.
                    int removeBuffTypeIndex = -1;
                    switch (canClean) {
                        case 1:
                            Buffs[i].Detach();
                            removeBuffId = Buffs[i].Id;
                            Buffs.RemoveAt(i);
                            break;
                        case 3:
                            {
                                if (Config.PlayerCharacter.DifficultyLevel != 1)
                                {
                                    Buffs[i].Detach();
                                    removeBuffId = Buffs[i].Id;
                                    removeBuffTypeIndex = Buffs[i].TypeIndex;
                                    Buffs.RemoveAt(i);
                                }
                            }
                            break;
                    }
                    if (removeBuffId != 0 && KNetworkManager.IsMultiple() && onwer.hasAuthority)
                    {
                        onwer.GetComponent<CreatureSync>().CmdBuffDetach(removeBuffId, removeBuffTypeIndex);
                    }
                }
                if (KNetworkManager.IsLocalPlayer(onwer))
                {
                    BuffManager.This.UpdateBuffUI(Buffs);
                }
                return;
            }
            else
            {
                // Non-player creatures lose every buff regardless of canClean, and the network
                // receives a single clear-all command instead of one detach per entry.
                for (int i = Buffs.Count - 1; i >= 0; i--)
                {
                    Buffs[i].Detach();
                }
                Buffs.Clear();
                if (KNetworkManager.IsMultiple() && onwer.hasAuthority)
                {
                    onwer.GetComponent<CreatureSync>().CmdBuffClearAll();
                }
            }
        }

        //====================击中时触发=========================
        public void DetachBuffByAction(bool isOnHit = false)
        {
            // Does nothing unless isOnHit is true. DetachBuff can remove several entries that
            // share the id, which leaves i past the end of the shrunken list, so that index is
            // skipped.
            for (int i = Buffs.Count - 1; i >= 0; i--)
            {
                if (i >= Buffs.Count) continue;
                if (isOnHit && DataBase.ConfigBuff.getDetachOnHit(Buffs[i].Id) == 1)
                {
                    DetachBuff(Buffs[i].Id, 0);
                }
            }
        }

        /// <summary>
        /// The first branch removes every entry with this id and exactly this TypeIndex. The other
        /// branch ignores TypeIndex and removes at most one entry per effect Index. Network gating
        /// matches DoAttachBuff: the copy with authority sends CmdBuffDetach and continues, and
        /// other copies continue only when isServerChanged is set.
        /// </summary>
        public void DetachBuff(int id, BuffTypeIndex typeIndex = BuffTypeIndex.None, bool isServerChanged = false)
        {
            if (id == 0) return;            //buff id为0不允许删除
            if (KNetworkManager.IsMultiple() && onwer.netId != 0)
            {
                if (onwer.hasAuthority)
                {
                    onwer.GetComponent<CreatureSync>().CmdBuffDetach(id, (int)typeIndex);
                }else if (!isServerChanged)
                {
                    return;
                }
            }
            if ((BuffTypeIndex)typeIndex == 0 || typeIndex == BuffTypeIndex.Hand || typeIndex == BuffTypeIndex.Shoes)
            {
                for (int i = Buffs.Count - 1; i >= 0; i--)
                {
                    if (Buffs[i].Id == id && (int)typeIndex == Buffs[i].TypeIndex)
                    {
                        Buffs[i].Detach();
                        Buffs.RemoveAt(i);
                    }
                }
            }
            else
            {
                int bitData = 0;        //防止buff对同一个对象附加多次，导致上层效果变动时额外附附加的一部分回不去
                // Example: entries for id 5 with Index 0, 1, 0, scanned from the end. The last
                // Index 0 is removed and bit 0 is set, then Index 1 is removed and bit 1 is set.
                // The first Index 0 is kept because bit 0 is already set, so exactly one
                // attachment's slots are removed.
                for (int i = Buffs.Count - 1; i >= 0; i--)
                {
                    if (Buffs[i].Id == id)
                    {
                        if ((bitData >> Buffs[i].Index & 1) == 0)           // Attach时已经attach过该位置
                        {
                            bitData |= 1 << Buffs[i].Index;
                            Buffs[i].Detach();
                            Buffs.RemoveAt(i);
                        }
                    }
                }
            }
                
            if (onwer.IsPlayer && KNetworkManager.IsLocalPlayer(onwer))
            {
                BuffManager.This.UpdateBuffUI(Buffs);
            }
        }

        /// <summary>
        /// Ticks buffs only where this copy owns them: in single player, or when there is no
        /// network id, or when it has authority. A true result from Update counts as finished, so
        /// the entry is detached, removed and, under authority, announced with its slot.
        /// removeBuffId only signals that something was removed this tick, which triggers the UI
        /// refresh.
        /// </summary>
        private void FixedUpdate()
        {
            int removeBuffId = 0;
            if (KNetworkManager.IsMultiple() && onwer.netId != 0 && !onwer.hasAuthority)
            {
                return;
            }
            bool netAuth = KNetworkManager.IsMultiple() && onwer.hasAuthority;
            for (int i = Buffs.Count - 1;i >= 0; --i)
            {
                // Stops without refreshing the UI if the list has been emptied during this loop.
                if (Buffs.Count == 0)
                {
                    return;
                }
                if (Buffs[i].Update())
                {
                    Buffs[i].Detach();
                    removeBuffId = Buffs[i].Id;
                    int removeBuffTypeIndex = Buffs[i].TypeIndex;
                    Buffs.RemoveAt(i);
                    if (netAuth)
                    {
                        GetComponent<CreatureSync>().CmdBuffDetach(removeBuffId, removeBuffTypeIndex);
                    }
                }
            }
            if (removeBuffId != 0 && onwer.IsPlayer && KNetworkManager.IsLocalPlayer(onwer))
            {
                BuffManager.This.UpdateBuffUI(Buffs);
            }
        }

        /// <summary>
        /// Matches on id alone, so an entry in any slot or under any TypeIndex counts.
        /// </summary>
        public bool IsBuffExist(int id)
        {
            for (int i = 0; i < Buffs.Count; i++)
            {
                if (id == Buffs[i].Id)
                    return true;
            }
            return false;
        }

        public void SaveData(bool isCreateBackUp = false)
        {
            // An empty list is treated as corrupt and is not written, so the previous save file
            // stays in place.
            if (Buffs.Count == 0)
            {
                Debug.LogError("BuffList 数据损坏 不存档");
                return;
            }
            for (int i = 0; i < Buffs.Count; ++i)
            {
                Buffs[i] = Buffs[i];            //Stub
            }
            Data.SaveToCharacter(Config.BuffDataFileName, Buffs, isCreateBackUp);
        }

        /// <summary>
        /// Binds this controller to the player character and replaces the list with the saved one.
        /// When nothing is saved, it returns without touching the UI. Walking from the end, entries
        /// with TypeIndex 0 or above are dropped, and the rest are initialised and attached again.
        /// </summary>
        public void LoadData()
        {
            onwer = Config.PlayerCharacter;
            Buffs = Data.LoadFromCharacter<List<Buff>>(Config.BuffDataFileName);
            if (Buffs == null)
                return;

            int lastId = 0;
            bool isNet = KNetworkManager.IsMultiple();
            for (int i = Buffs.Count - 1; i >= 0; --i)
            {
                if (Buffs[i].TypeIndex >= 0)
                {
                    Buffs.RemoveAt(i);
                    continue;
                }
                // Consecutive entries of the same id share one particle request, so a multi-slot
                // buff gets a single effect.
                if (Buffs[i].Id != lastId)
                {
                    SetBuffEffect(Buffs[i].Id, Buffs[i]);
                }
                Buffs[i].Init(onwer);
                Buffs[i].Attach();
                lastId = Buffs[i].Id;
                if (isNet)
                {
                    // In multiplayer every restored entry is announced separately, one command per
                    // slot, with no authority check.
                    onwer.GetComponent<CreatureSync>().CmdBuffAttach(lastId, Buffs[i].TypeIndex);
                }
            }
            // The creature's characteristic buff is detached and attached again, so it ends up
            // freshly applied through the normal attach path rather than refreshed or doubled.
            int characteristicBuffId = DataBase.ConfigCharacterisic.getBuffId(DataBase.ConfigCreature.getCharacterisic(onwer.CreatureId));
            if (characteristicBuffId != 0) {
                onwer.transform.GetComponent<BuffControl>().DetachBuff(characteristicBuffId);
                onwer.transform.GetComponent<BuffControl>().AttachBuff(characteristicBuffId);
            }
            BuffManager.This.UpdateBuffUI(Buffs);
        }
    }

    //====================Buff实例声明===================================
    [ProtoContract(SkipConstructor = true)]
    public class BuffFieldAtOnce : Buff
    {
        /// <summary>
        /// Matches the constructor signature that DoAttachBuff passes to Activator.
        /// </summary>
        public BuffFieldAtOnce(int id, int index, int indexType, float addTimePercent) : base(id, index, indexType, addTimePercent) { }
        /// <summary>
        /// The change is applied on attach and reverted on detach, so a stack increase in
        /// AttachBuff reverts and then re-applies it.
        /// </summary>
        public override void Attach()
        {
            base.Attach();
            ValueChange();
        }

        public override void Detach(bool clearEffect = true)
        {
            base.Detach(clearEffect);
            ValueChangeBack();
        }
    }

    [ProtoContract(SkipConstructor = true)]
    public class BuffFieldLastSec : Buff
    {
        public BuffFieldLastSec(int id, int index, int indexType, float addTimePercent) : base(id, index, indexType, addTimePercent) { }

        /// <summary>
        /// Time.deltaTime read inside FixedUpdate returns the fixed step. The timer resets to 0
        /// rather than subtracting one second, so the overshoot is lost. For example, 0.98 + 0.04 =
        /// 1.02 fires, and the next count starts from 0.
        /// </summary>
        public override bool Update()
        {
            EffectTime += Time.deltaTime;
            if (EffectTime >= 1.0f)
            {
                ValueChange();
                EffectTime = 0;
            }
            return base.Update();
        }
    }

    [ProtoContract(SkipConstructor = true)]
    public class BuffFieldOver : Buff
    {
        public BuffFieldOver(int id, int index, int indexType, float addTimePercent) : base(id, index, indexType, addTimePercent) { }

        /// <summary>
        /// The change is applied only on detach, which includes the Detach(false) that AttachBuff
        /// performs on each stack increase.
        /// </summary>
        public override void Detach(bool clearEffect = true)
        {
            base.Detach(clearEffect);
            ValueChange();
        }
    }

    [ProtoContract(SkipConstructor = true)]
    public class BuffFieldLastFrame : Buff
    {
        public BuffFieldLastFrame(int id, int index, int indexType, float addTimePercent) : base(id, index, indexType, addTimePercent) { }

        /// <summary>
        /// Applies the change on every fixed tick for as long as the buff lasts.
        /// </summary>
        public override bool Update()
        {
            ValueChange();
            return base.Update();
        }
    }

    [ProtoContract(SkipConstructor = true)]
    public class BuffFieldLast3Sec : Buff
    {
        public BuffFieldLast3Sec(int id, int index, int indexType, float addTimePercent) : base(id, index, indexType, addTimePercent) { }

        /// <summary>
        /// Same scheme as the one-second variant with a 3-second period, and any overshoot is
        /// dropped on reset.
        /// </summary>
        public override bool Update()
        {
            EffectTime += Time.deltaTime;
            if (EffectTime >= 3.0f)
            {
                ValueChange();
                EffectTime = 0;
            }
            return base.Update();
        }
    }

    [ProtoContract(SkipConstructor = true)]
    public class BuffFieldLast5Sec : Buff
    {
        public BuffFieldLast5Sec(int id, int index, int indexType, float addTimePercent) : base(id, index, indexType, addTimePercent) { }

        /// <summary>
        /// Same scheme with a 5-second period.
        /// </summary>
        public override bool Update()
        {
            EffectTime += Time.deltaTime;
            if (EffectTime >= 5.0f)
            {
                ValueChange();
                EffectTime = 0;
            }
            return base.Update();
        }
    }

    [ProtoContract(SkipConstructor = true)]
    public class BuffFieldLast10Sec : Buff
    {
        public BuffFieldLast10Sec(int id, int index, int indexType, float addTimePercent) : base(id, index, indexType, addTimePercent) { }

        /// <summary>
        /// Same scheme with a 10-second period.
        /// </summary>
        public override bool Update()
        {
            EffectTime += Time.deltaTime;
            if (EffectTime >= 10.0f)
            {
                ValueChange();
                EffectTime = 0;
            }
            return base.Update();
        }
    }
}
