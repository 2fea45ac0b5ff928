// Stand-in for the Unity engine's UnityEvent and UnityAction: listener lists that Invoke calls in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Listeners added at run time are not serialized, so a copy made by Instantiate starts without them. Persistent
    /// listeners (set in the editor on a scene or prefab; here by the start) are serialized: a copy calls them on the copied objects.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized]
        private List<UnityAction> m_Calls;

        private List<UnityAction> m_PersistentCalls = new List<UnityAction>();

        /// <summary>A listener set in the editor (UnityEventTools.AddPersistentListener); it runs before the run-time ones.</summary>
        public void AddPersistentListener(UnityAction call)
        {
            m_PersistentCalls.Add(call);
        }

        private List<UnityAction> Calls
        {
            get { return m_Calls ?? (m_Calls = new List<UnityAction>()); }
        }

        public void AddListener(UnityAction call)
        {
            Calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Calls.Remove(call);
        }

        public void RemoveAllListeners()
        {
            Calls.Clear();
        }

        /// <summary>Calls a snapshot of the listeners, so a listener may add or remove listeners.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in m_PersistentCalls.ToArray())
            {
                call();
            }
            foreach (UnityAction call in Calls.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized]
        private List<UnityAction<T0>> m_Calls;

        // UnityAction<T0>, or UnityAction for a persistent call that takes no argument.
        private List<Delegate> m_PersistentCalls = new List<Delegate>();

        public void AddPersistentListener(UnityAction<T0> call)
        {
            m_PersistentCalls.Add(call);
        }

        public void AddPersistentListener(UnityAction call)
        {
            m_PersistentCalls.Add(call);
        }

        private List<UnityAction<T0>> Calls
        {
            get { return m_Calls ?? (m_Calls = new List<UnityAction<T0>>()); }
        }

        public void AddListener(UnityAction<T0> call)
        {
            Calls.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            Calls.Remove(call);
        }

        public void RemoveAllListeners()
        {
            Calls.Clear();
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in m_PersistentCalls.ToArray())
            {
                if (call is UnityAction<T0> withArg)
                {
                    withArg(arg0);
                }
                else
                {
                    ((UnityAction)call)();
                }
            }
            foreach (UnityAction<T0> call in Calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
