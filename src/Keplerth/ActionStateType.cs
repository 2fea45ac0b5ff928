/*
 * Names AI action states as integers in declaration order from DoNothing = 0, so inserting a
 * member in the middle renumbers every member after it.
 */
using UnityEngine;

namespace Keplerth
{
    public enum ActionStateType
    {
        DoNothing = 0,  // 不做事
        /// <summary>
        /// None shares 0 with DoNothing, so either name means the same state, and Stop takes 1, not
        /// 2.
        /// </summary>
        None = DoNothing,
        Stop,
        Task,
        FeedTask,       // 喂食任务
        TreeTask,
        WallTask,
        RandomMove,     // 随机移动
        NpcRandomAction,
        MoveTo,
        HumanoidMoveAndAttack,
        HumanoidRandomFace,
        MoveToStand,
        Follow,
        Attack,
        ContinuousAttack,
        Escape,
        OpenDoorEscape,
        QuickMove,
        MoveToAtk,
        MoveToPos,
        ItemMission,
        MoveByAtkWall,
        BossGoblin0,
        BossGoblin1,
        BossGoblin2,
        BossGoblin3,
        BossGoblin4,
        BossBoar0,
        BossBoar1,
        BossInsect0,
        BossInsect1,
        BossInsect2,
        BossInsect3,
        BlackMan0,
        BlackMan1,
        BlackMan2,
        BlackMan3,
        BlackMan4,
        BlackManPhantom0,
        BossSeldario0,
        BossMutantParastor0,
        BossMutantParastor1,
        BossZombie0,
        /// <summary>
        /// As the last member, AttackInSight is 43, and new members added after it leave every
        /// earlier value unchanged.
        /// </summary>
        AttackInSight,
    }
}
