// Stand-in for the Unity engine's coroutines: Coroutine, the yield instructions, AsyncOperation, and the runner the frame loop drives.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>Base of a custom wait: a coroutine that yields it waits, one frame at a time, while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset()
        {
        }
    }

    /// <summary>A running coroutine; yielding it waits until it ends.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait
        {
            NextFrame,
            Seconds,
            FixedUpdate,
            EndOfFrame,
            Routine,
            Operation
        }

        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal Wait wait;
        internal double resumeAt;
        internal int yieldFrame;
        internal int yieldPhase;
        internal long yieldFixedStep;
        internal Coroutine waitingOn;
        // A routine started by yielding an IEnumerator belongs to this one and stops with it.
        internal Coroutine nested;
        internal AsyncOperation operation;
        internal bool finished;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();

        internal Coroutine()
        {
        }
    }

    /// <summary>A scene load started by SceneManager.LoadSceneAsync.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;

        internal AsyncOperation()
        {
        }

        public bool isDone { get; internal set; }

        /// <summary>0.9 while the load waits for activation (there is nothing to read from disk), 1 once done.</summary>
        public float progress { get; internal set; }

        /// <summary>When false, the load holds at progress 0.9 until set to true.</summary>
        public bool allowSceneActivation { get; set; } = true;
    }

    internal static class CoroutineRunner
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            running.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(Coroutine c)
        {
            if (c.finished)
            {
                return;
            }
            c.finished = true;
            running.Remove(c);
            if (c.nested != null)
            {
                Stop(c.nested);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in running.ToArray())
            {
                if (ReferenceEquals(c.owner, owner))
                {
                    Stop(c);
                }
            }
        }

        internal static void Clear() => running.Clear();

        /// <summary>Runs the routine to its next yield and records what it waits for.</summary>
        private static void Step(Coroutine c)
        {
            while (!c.finished)
            {
                bool moved;
                try
                {
                    moved = c.routine.MoveNext();
                }
                catch (Exception e)
                {
                    EngineLoop.Report(e);
                    moved = false;
                }
                if (c.finished)
                {
                    return;
                }
                if (!moved)
                {
                    Finish(c);
                    return;
                }
                c.yieldFrame = EngineLoop.frameCount;
                c.yieldPhase = (int)EngineLoop.phase;
                c.yieldFixedStep = EngineLoop.fixedStepCount;
                c.waitingOn = null;
                c.operation = null;
                switch (c.routine.Current)
                {
                    case WaitForSeconds w:
                        c.wait = Coroutine.Wait.Seconds;
                        c.resumeAt = Time.timeD + w.seconds;
                        return;
                    case WaitForFixedUpdate _:
                        c.wait = Coroutine.Wait.FixedUpdate;
                        return;
                    case WaitForEndOfFrame _:
                        c.wait = Coroutine.Wait.EndOfFrame;
                        return;
                    case Coroutine other:
                        if (other.finished)
                        {
                            c.wait = Coroutine.Wait.NextFrame;
                            return;
                        }
                        c.wait = Coroutine.Wait.Routine;
                        c.waitingOn = other;
                        other.waiters.Add(c);
                        return;
                    case IEnumerator inner:
                        var child = new Coroutine { owner = c.owner, routine = inner };
                        running.Add(child);
                        c.nested = child;
                        c.wait = Coroutine.Wait.Routine;
                        c.waitingOn = child;
                        child.waiters.Add(c);
                        Step(child);
                        return;
                    case AsyncOperation op:
                        c.wait = op.isDone ? Coroutine.Wait.NextFrame : Coroutine.Wait.Operation;
                        c.operation = op;
                        return;
                    default:
                        c.wait = Coroutine.Wait.NextFrame;
                        return;
                }
            }
        }

        /// <summary>Ends the routine and resumes the routines that waited for it, at once.</summary>
        private static void Finish(Coroutine c)
        {
            c.finished = true;
            running.Remove(c);
            foreach (var waiter in c.waiters.ToArray())
            {
                if (!waiter.finished && ReferenceEquals(waiter.waitingOn, c))
                {
                    waiter.waitingOn = null;
                    if (ReferenceEquals(waiter.nested, c))
                    {
                        waiter.nested = null;
                    }
                    Step(waiter);
                }
            }
            c.waiters.Clear();
        }

        /// <summary>Resumes the routines whose wait is over in the given phase of the frame loop.</summary>
        internal static void Resume(EngineLoop.Phase phase)
        {
            foreach (var c in running.ToArray())
            {
                if (c.finished)
                {
                    continue;
                }
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    Stop(c);
                    continue;
                }
                if (IsDue(c, phase))
                {
                    Step(c);
                }
            }
        }

        private static bool IsDue(Coroutine c, EngineLoop.Phase phase)
        {
            int frame = EngineLoop.frameCount;
            switch (c.wait)
            {
                case Coroutine.Wait.NextFrame:
                    return phase == EngineLoop.Phase.Coroutines && c.yieldFrame < frame;
                case Coroutine.Wait.Seconds:
                    return phase == EngineLoop.Phase.Coroutines && c.yieldFrame < frame && Time.timeD + EngineLoop.TimeEpsilon >= c.resumeAt;
                case Coroutine.Wait.Operation:
                    return phase == EngineLoop.Phase.Coroutines && c.operation.isDone;
                case Coroutine.Wait.FixedUpdate:
                    return phase == EngineLoop.Phase.FixedUpdate && c.yieldFixedStep < EngineLoop.fixedStepCount;
                case Coroutine.Wait.EndOfFrame:
                    return phase == EngineLoop.Phase.EndOfFrame
                        && (c.yieldFrame < frame || (c.yieldFrame == frame && c.yieldPhase < (int)EngineLoop.Phase.EndOfFrame));
                default:
                    return false;
            }
        }
    }
}
