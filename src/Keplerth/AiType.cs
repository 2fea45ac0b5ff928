/*
 * Lists the AI kinds, numbered by declaration order from Monster = 0; AiCount stays last and
 * equals the number of kinds before it, so new kinds go just before it.
 */
using UnityEngine;
using Mirror;
using ProtoBuf;
using System.Buffers;
using System.Runtime.CompilerServices;

namespace Keplerth
{
    public enum AiType
    {
        Monster,
        Animal,
        Archer,
        AiBossGoblin,
        TreeMonster,
        WallMonster,
        AiBossBoar,
        AiShopNpc,
        AiNormalNpc,
        AiFightNpc,
        AiHorse,
        AiPet,
        AiMosterNet,
        AiBossInsect,
        AiBloodBug,
        AiMonsterDilling,
        AiMonsterPoison,
        AiBlackMan,
        AiBlackManPhantom,
        AiRunawayNpc,
        AiHumanoid,
        AiBossGrounder,
        AiTreasureGoblin,
        AiBossSeldario,
        AiBossMutantParasytor,
        AiDoNothing,
        AiBossZombie,
        AiMonsterGuard,
        AiMonsterShooter,
        /// <summary>
        /// At 29, one past AiMonsterShooter at 28, it can bound a loop or an array over all kinds.
        /// </summary>
        AiCount
    }
}
