/*
 * Extends IRangeTarget, so any fight target also exposes its GameObject and Transform; Hit takes
 * the source, the attack, a buff list and an int hit extension, and callers may leave out the
 * particle path.
 */
using Mirror;
using System.Collections.Generic;
using UnityEngine;
using Quavora;
namespace Keplerth
{
    public interface IFightTarget : IRangeTarget
    {
        int Force { get; }
        bool IsBeDying { get; }
        int[] FriendlyForce { get; }
        bool Alive { get; }
        CharacterType Type { get; }
        void Hit(Character source, WeaponAttack wa, List<int> buffList, int hitTypeExt, string particleHitTarget = "Particle/Perferb/HitParticle/Default");
    }
}
