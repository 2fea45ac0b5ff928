using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Keplerth
{
    /// <summary>
    /// Runs work off the frame loop on the thread pool (RunAsync) and brings results back to it:
    /// actions queued from any thread (QueueOnMainThread) run in the next Update, on the frame loop.
    /// </summary>
    public class Loom : MonoBehaviour
    {
        /// <summary>At most this many jobs run at once; RunAsync refuses more.</summary>
        public static int maxThreads = 8;

        private static int numThreads;
        private static Loom current;
        private static readonly List<Action> actions = new List<Action>();
        private readonly List<Action> currentActions = new List<Action>();

        /// <summary>Makes the object whose Update runs the queued actions; on the frame loop only.</summary>
        private static void Initialize()
        {
            if (current != null)
            {
                return;
            }
            GameObject loom = new GameObject("Loom");
            DontDestroyOnLoad(loom);
            current = loom.AddComponent<Loom>();
        }

        public static void QueueOnMainThread(Action action)
        {
            lock (actions)
            {
                actions.Add(action);
            }
        }

        /// <summary>
        /// Starts the job on a pool thread and returns how many run now, this one counted. When
        /// maxThreads already run, the job is not started and the result is above maxThreads.
        /// </summary>
        public static int RunAsync(Action action)
        {
            Initialize();
            if (numThreads >= maxThreads)
            {
                return numThreads + 1;
            }
            int running = Interlocked.Increment(ref numThreads);
            ThreadPool.QueueUserWorkItem(RunAction, action);
            return running;
        }

        private static void RunAction(object action)
        {
            try
            {
                ((Action)action)();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            finally
            {
                Interlocked.Decrement(ref numThreads);
            }
        }

        private void Update()
        {
            lock (actions)
            {
                currentActions.Clear();
                currentActions.AddRange(actions);
                actions.Clear();
            }
            foreach (Action action in currentActions)
            {
                action();
            }
        }
    }
}
