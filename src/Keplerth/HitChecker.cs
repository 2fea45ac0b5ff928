using UnityEngine;

namespace Keplerth
{
    /// <summary>
    /// Base of the hit boxes of weapons, bullets, charges and skill waves. Each time a collider
    /// starts touching this trigger, the T on it (a creature or a placement) is offered to
    /// filterTarget, and hit is called for it when it passes. A target is offered once per
    /// contact, so a hit box that stays on a target strikes it once; the subclasses keep their
    /// own lists against targets that touch with several colliders.
    /// </summary>
    public abstract class HitChecker<T> : MonoBehaviour where T : IRangeTarget
    {
        public virtual void OnTriggerEnter2D(Collider2D other)
        {
            T target = other.GetComponent<T>();
            if (target != null && filterTarget(target))
            {
                hit(target);
            }
        }

        /// <summary>
        /// Whether this hit box may strike the target at all (usually by force).
        /// </summary>
        public abstract bool filterTarget(T target);

        /// <summary>
        /// Applies the hit to a target that passed filterTarget.
        /// </summary>
        public abstract void hit(T target);
    }
}
