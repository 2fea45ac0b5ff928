/*
 * Attack-range trigger that also notifies the owner's AI whenever a fight target passing
 * filterTarget enters or leaves.
 */
using UnityEngine;

namespace Keplerth
{
    public class AttackRange : TargetRange
    {
        /// <summary>
        /// Colliders without an IFightTarget, or rejected by filterTarget, are ignored. For
        /// accepted ones, the base handler runs first and then the AI is told through
        /// EnterAtkRange.
        /// </summary>
        public override void OnTriggerEnter2D(Collider2D other)
        {
            IFightTarget fightTarget = other.GetComponent<IFightTarget>();
            if (fightTarget != null)
            {
                if (filterTarget(fightTarget))
                {
                    base.OnTriggerEnter2D(other);
                    this.Self.aiCon.ai.EnterAtkRange(this.Self.aiCon);
                }
            }
        }
        /// <summary>
        /// Mirrors the enter handler: the base exit handling runs, then ExitAtkRange is called.
        /// </summary>
        public override void OnTriggerExit2D(Collider2D other)
        {
            IFightTarget fightTarget = other.GetComponent<IFightTarget>();
            if (fightTarget != null)
            {
                if (filterTarget(fightTarget))
                {
                    base.OnTriggerExit2D(other);
                    this.Self.aiCon.ai.ExitAtkRange(this.Self.aiCon);
                }
            }
        }
    }
}
