// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: back-reference to the GameObject, enabled, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each component picks up the GameObject being built when it is constructed, and forwards tag,
    /// name, lookups and messages to it. MonoBehaviour hands coroutines to CoroutineRunner and
    /// Invoke calls to InvokeScheduler, whose pending entries the frame loop runs after Update.
    /// </summary>
    public class Component : Object
    {
        // The GameObject that AddComponent (or Instantiate) is building; the constructor picks it up.
        [ThreadStatic]
        internal static GameObject constructingFor;

        internal GameObject owner;
        // Lifecycle state kept by the engine loop.
        internal bool awoken;
        internal bool started;
        internal bool enabledCalled;

        /// <summary>
        /// A component made with new outside AddComponent or Instantiate gets a null owner and no
        /// warning, whereas Unity logs a warning when a MonoBehaviour is created with new.
        /// </summary>
        public Component()
        {
            owner = constructingFor;
        }

        public GameObject gameObject => owner;

        public Transform transform => owner?.transform;

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        internal override string GetName() => owner != null ? owner.name : base.GetName();

        internal override void SetName(string value)
        {
            if (owner != null)
            {
                owner.name = value;
            }
            else
            {
                base.SetName(value);
            }
        }

        /// <summary>Behaviours count as enabled only when their enabled flag is set; other components always do.</summary>
        internal virtual bool IsEnabledFlag => true;

        public T GetComponent<T>() => owner.GetComponent<T>();

        public T[] GetComponents<T>() => owner.GetComponents<T>();

        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();

        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();

        public void SendMessage(string methodName) => owner.SendMessage(methodName);

        public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        /// <summary>Setting it calls OnEnable/OnDisable when the GameObject is active.</summary>
        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                EngineLoop.EnabledChanged(this);
            }
        }

        internal override bool IsEnabledFlag => enabledFlag;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine up to its first yield now; the frame loop resumes it. Returns null (with an error) when the GameObject is inactive.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!CanStartCoroutine())
            {
                return null;
            }
            return CoroutineRunner.Start(this, routine);
        }

        /// <summary>Starts the IEnumerator method of this name (any visibility, no parameters).</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            var method = EngineLoop.FindMethod(GetType(), methodName);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            if (!CanStartCoroutine())
            {
                return null;
            }
            return CoroutineRunner.Start(this, (IEnumerator)method.Invoke(this, null));
        }

        private bool CanStartCoroutine()
        {
            if (destroyed || owner == null || !owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return false;
            }
            return true;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                CoroutineRunner.Stop(routine);
            }
        }

        public void StopAllCoroutines() => CoroutineRunner.StopAll(this);

        /// <summary>Calls the named method (any visibility, no parameters) after time seconds of game time.</summary>
        public void Invoke(string methodName, float time) => InvokeScheduler.Add(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => InvokeScheduler.Add(this, methodName, time, repeatRate);

        public void CancelInvoke() => InvokeScheduler.Cancel(this, null);

        public void CancelInvoke(string methodName) => InvokeScheduler.Cancel(this, methodName);

        public bool IsInvoking() => InvokeScheduler.IsInvoking(this, null);

        public bool IsInvoking(string methodName) => InvokeScheduler.IsInvoking(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }

    /// <summary>Pending Invoke/InvokeRepeating calls, run by the frame loop after Update.</summary>
    internal static class InvokeScheduler
    {
        private sealed class Entry
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Due;
            public float Rate;
            public bool Cancelled;
        }

        private static readonly List<Entry> entries = new List<Entry>();

        internal static void Add(MonoBehaviour owner, string method, float time, float rate)
        {
            entries.Add(new Entry { Owner = owner, Method = method, Due = Time.timeD + Math.Max(0f, time), Rate = rate });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (var e in entries)
            {
                if (ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method))
                {
                    e.Cancelled = true;
                }
            }
            entries.RemoveAll(e => e.Cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (var e in entries)
            {
                if (!e.Cancelled && ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method))
                {
                    return true;
                }
            }
            return false;
        }

        internal static void Clear() => entries.Clear();

        /// <summary>Calls every due entry; a repeating one catches up on the calls it is owed, as many as fit in the elapsed time.</summary>
        internal static void RunDue()
        {
            double now = Time.timeD;
            foreach (var e in entries.ToArray())
            {
                int guard = 0;
                while (!e.Cancelled && e.Due <= now + EngineLoop.TimeEpsilon && guard++ < 10000)
                {
                    if (e.Owner.destroyed)
                    {
                        e.Cancelled = true;
                        break;
                    }
                    if (e.Rate < 0f)
                    {
                        e.Cancelled = true;
                    }
                    else
                    {
                        // A rate of zero runs once per frame.
                        e.Due = e.Rate > 0f ? e.Due + e.Rate : now + 1e-9;
                    }
                    var method = EngineLoop.FindMethod(e.Owner.GetType(), e.Method);
                    if (method == null)
                    {
                        Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                        e.Cancelled = true;
                        break;
                    }
                    EngineLoop.Call(e.Owner, method);
                }
            }
            entries.RemoveAll(e => e.Cancelled);
        }

        internal static void Forget(MonoBehaviour owner) => Cancel(owner, null);
    }
}
