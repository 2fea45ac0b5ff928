/*
 * Keeps the targets of type T that are inside this object's 2D trigger. OnTriggerEnter2D adds
 * components that pass filterTarget, OnTriggerExit2D removes them, and the Select methods query
 * that list for all matches or for the nearest match. A separate ignore list is kept beside it:
 * adding or clearing a target also removes it from that list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Keplerth
{
    public class RangeChecker<T> : MonoBehaviour where T : IRangeTarget
    {
        public void ClearTargets()
        {
            Targets.Clear();
            IgnoreTargets.Clear();
        }

        public void ClearTarget(T target)
        {
            Targets.Remove(target);
            IgnoreTargets.Remove(target);
        }

        public List<T> SelectTargetAll()
        {
            return SelectTargetAll(filterTarget);
        }

        /// <summary>
        /// Returns the shared allTargets list, rebuilt on every call, so a result kept from an
        /// earlier call is overwritten. Duplicates in Targets appear only once.
        /// </summary>
        public List<T> SelectTargetAll(Func<T, bool> filter)
        {
            this.allTargets.Clear();
            foreach (T target in Targets)
            {
                if (filter(target) && !allTargets.Contains(target))
                {
                    allTargets.Add(target);
                }
            }
            return allTargets;
        }

        //选择最近的目标
        public T SelectTarget()
        {
            return SelectTarget(filterTarget);
        }

        //选择最近的目标
        public T SelectTarget(Func<T, bool> filter)
        {
            T selectTarget = default;
            // Starts at Int32.MaxValue, so the first match always wins the comparison. If nothing
            // matches, the method returns default, which is null for reference types.
            double distance = Int32.MaxValue;
            foreach (T target in Targets)
            {
                if (filter(target) && target != null && target.gameObject != null)
                {
                    Vector3 targetPos;
                    // For a Character, the distance is measured to its model's hand rather than to
                    // its root transform.
                    if (target.gameObject.GetComponent<Character>() != null)
                        targetPos = target.gameObject.GetComponent<Character>().CharacterModel.hand.transform.position;
                    else
                        targetPos = target.transform.position;
                    if (gameObject == null)
                        continue;
                    Vector3 pos;
                    // Own position includes the CircleCollider2D offset when there is one, so
                    // distances are taken from the collider's centre.
                    var collider = gameObject.GetComponent<CircleCollider2D>();
                    if (collider != null)
                        pos = transform.position + (Vector3)collider.offset;
                    else
                        pos = transform.position;
                    float tmp = Vector2.Distance(pos, targetPos);
                    // Uses strict greater-than, so on a tie the target earlier in Targets is kept.
                    if (distance > tmp)
                    {
                        distance = tmp;
                        selectTarget = target;
                    }
                }
            }
            return selectTarget;
        }

        public virtual void OnTriggerEnter2D(Collider2D other)
        {
            T c = other.GetComponent<T>();
            // The filter applies only on entry; exit removes a component whether or not it passed.
            if (c != null && filterTarget(c))
            {
                AddTarget(c);
            }
        }

        public virtual void OnTriggerExit2D(Collider2D other)
        {
            T c = other.GetComponent<T>();
            if (c != null)
            {
                ClearTarget(c);
            }
        }

        public List<T> Targets = new List<T>();

        private List<T> allTargets = new List<T>();

        /// <summary>
        /// Accepts everything by default. An override restricts both trigger entry and the
        /// parameterless Select methods.
        /// </summary>
        public virtual bool filterTarget(T target)
        {
            return true;
        }

        public bool InRange(T target)
        {
            return Targets.Contains(target);
        }

        public void AddTarget(T target)
        {
            // Duplicate adds are ignored, and adding a target also takes it off the ignore list.
            if (!InRange(target))
            {
                Targets.Add(target);
                IgnoreTargets.Remove(target);
            }
        }

        private List<T> IgnoreTargets = new List<T>();
        public void AddIgnore(T target) { if (!InIgnore(target)) { IgnoreTargets.Add(target); } }
        public void ClearIgnores() { IgnoreTargets.Clear(); }
        public bool InIgnore(T target) { return IgnoreTargets.Contains(target); }
        public int GetIgnoreCount() { return IgnoreTargets.Count; }
    }
}
