// Stand-in for the Unity engine's player loop: the scene's root objects, lifecycle messages by reflection, the frame loop, Destroy, prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The engine's part, driven by the start program and the tests: RunFrame advances the clock and calls
    /// Start/FixedUpdate/Update/LateUpdate, Invoke and coroutines; Build and CreatePrefab make scene objects and prefabs in code.
    /// </summary>
    public static class EngineLoop
    {
        internal enum Phase
        {
            Load,
            Start,
            FixedUpdate,
            Update,
            Coroutines,
            LateUpdate,
            EndOfFrame,
            Idle
        }

        // Frame times are float sums; a due time this close counts as reached.
        internal const double TimeEpsilon = 1e-5;

        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static int frameCount;
        internal static long fixedStepCount;
        internal static Phase phase = Phase.Idle;
        private static bool inFrame;
        // OnApplicationQuit goes out once, at the end of the frame in which Application.Quit was first called.
        private static bool quitSent;
        private static int deferDepth;

        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<GameObject> prefabs = new List<GameObject>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<KeyValuePair<Object, double>> delayedDestroys = new List<KeyValuePair<Object, double>>();
        private static readonly List<Exception> errors = new List<Exception>();
        private static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Exceptions thrown by game code that the loop called (logged and kept, as Unity does).</summary>
        public static IReadOnlyList<Exception> Errors => errors;

        /// <summary>When true, an exception thrown by game code that the loop called is rethrown instead of only logged.</summary>
        public static bool RethrowExceptions { get; set; }

        /// <summary>Frames run since the last Reset.</summary>
        public static int FrameCount => frameCount;

        /// <summary>
        /// One frame: pending Destroy calls and scene loads, the clock advances by deltaTime (scaled by Time.timeScale),
        /// Start for new components, FixedUpdate steps of 0.02 s, Update, Invoke and coroutines (null, WaitForSeconds),
        /// LateUpdate, WaitForEndOfFrame coroutines, then the objects destroyed during the frame are removed and Input's Down/Up edges cleared;
        /// after the frame in which Application.Quit is first called, OnApplicationQuit.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            if (inFrame)
            {
                throw new InvalidOperationException("RunFrame was called from inside a frame.");
            }
            inFrame = true;
            try
            {
                frameCount++;
                phase = Phase.Load;
                FlushDestroys();
                SceneManager.ProcessPendingLoads();
                Time.Advance(Math.Max(0f, deltaTime));

                phase = Phase.Start;
                RunStarts();

                phase = Phase.FixedUpdate;
                while (Time.fixedTimeD + Time.fixedDeltaTime <= Time.timeD + TimeEpsilon)
                {
                    Time.fixedTimeD += Time.fixedDeltaTime;
                    fixedStepCount++;
                    Time.inFixedStep = true;
                    try
                    {
                        CallAll("FixedUpdate");
                        Physics2D.Simulate(Time.fixedDeltaTime);
                        CoroutineRunner.Resume(Phase.FixedUpdate);
                    }
                    finally
                    {
                        Time.inFixedStep = false;
                    }
                    FlushDestroys();
                }

                phase = Phase.Update;
                RunStarts();
                CallAll("Update");
                FlushDestroys();

                phase = Phase.Coroutines;
                InvokeScheduler.RunDue();
                CoroutineRunner.Resume(Phase.Coroutines);
                FlushDestroys();

                phase = Phase.LateUpdate;
                CallAll("LateUpdate");
                FlushDestroys();

                phase = Phase.EndOfFrame;
                CoroutineRunner.Resume(Phase.EndOfFrame);
                FlushDelayedDestroys();
                FlushDestroys();
                Input.EndFrame();
                if (Application.QuitRequested && !quitSent)
                {
                    quitSent = true;
                    CallAll("OnApplicationQuit");
                    FlushDestroys();
                }
            }
            finally
            {
                phase = Phase.Idle;
                inFrame = false;
            }
        }

        public static void RunFrames(int count, float deltaTime)
        {
            for (int i = 0; i < count; i++)
            {
                RunFrame(deltaTime);
            }
        }

        /// <summary>
        /// Runs code that makes scene objects the way a scene load does: Awake/OnEnable wait until build returns,
        /// so the fields set after AddComponent are in place when Awake runs. SceneManager runs scene builders through it.
        /// </summary>
        public static void Build(Action build)
        {
            deferDepth++;
            try
            {
                build();
            }
            finally
            {
                deferDepth--;
                if (deferDepth == 0)
                {
                    foreach (var root in RootsSnapshot())
                    {
                        SyncTree(root);
                    }
                }
            }
        }

        /// <summary>
        /// Makes a prefab root: an asset outside the scene that Instantiate copies. Its objects get no lifecycle calls,
        /// are never found by Find, and stay across scene loads. Parent child objects under it before adding their components.
        /// </summary>
        public static GameObject CreatePrefab(string name, params Type[] components)
        {
            var go = new GameObject(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, false);
            go.isPrefabAsset = true;
            prefabs.Add(go);
            foreach (var type in components)
            {
                if (type != typeof(Transform) && type != typeof(RectTransform))
                {
                    go.AddComponent(type);
                }
            }
            return go;
        }

        /// <summary>Clears everything without calling OnDisable/OnDestroy: scene objects, prefabs, coroutines, invokes, the clock, the active scene, a quit request and the recorded errors. Registered scene builders stay.</summary>
        public static void Reset()
        {
            if (inFrame)
            {
                throw new InvalidOperationException("Reset was called from inside a frame.");
            }
            foreach (var go in roots.ToArray())
            {
                MarkDestroyed(go);
            }
            foreach (var go in prefabs.ToArray())
            {
                MarkDestroyed(go);
            }
            roots.Clear();
            HierarchyChanged();
            prefabs.Clear();
            destroyQueue.Clear();
            delayedDestroys.Clear();
            CoroutineRunner.Clear();
            InvokeScheduler.Clear();
            SceneManager.ResetState();
            Physics2D.ResetContacts();
            Time.Reset();
            errors.Clear();
            Application.CancelQuit();
            quitSent = false;
            frameCount = 0;
            fixedStepCount = 0;
            deferDepth = 0;
            phase = Phase.Idle;
        }

        // ---- scene roots ----

        internal static void AddRoot(GameObject go)
        {
            if (go.isPrefabAsset)
            {
                if (!prefabs.Contains(go))
                {
                    prefabs.Add(go);
                }
                return;
            }
            roots.Add(go);
            HierarchyChanged();
        }

        internal static void RemoveRoot(GameObject go)
        {
            if (!roots.Remove(go))
            {
                prefabs.Remove(go);
            }
            HierarchyChanged();
        }

        internal static int RootIndex(GameObject go) => go.isPrefabAsset ? 0 : roots.IndexOf(go);

        internal static void SetRootIndex(GameObject go, int index)
        {
            if (!roots.Remove(go))
            {
                return;
            }
            roots.Insert(Math.Max(0, Math.Min(index, roots.Count)), go);
            HierarchyChanged();
        }

        internal static GameObject[] RootsSnapshot() => roots.ToArray();

        // The active objects and the objects found by type, kept until the hierarchy next changes (an object made,
        // moved, (de)activated or destroyed, a component added or destroyed): the frame's messages and the scripts'
        // FindObjectsOfType read them many times a frame.
        private static int hierarchyVersion;
        private static int activeVersion = -1;
        private static List<GameObject> activeObjects;
        private static int foundVersion = -1;
        private static readonly Dictionary<Type, Array> found = new Dictionary<Type, Array>();

        internal static void HierarchyChanged()
        {
            hierarchyVersion++;
        }

        /// <summary>The active objects of type T (game objects and live components), in hierarchy order; callers do not change the array.</summary>
        internal static T[] FindAllActive<T>() where T : Object
        {
            if (foundVersion != hierarchyVersion)
            {
                found.Clear();
                foundVersion = hierarchyVersion;
            }
            Array cached;
            if (!found.TryGetValue(typeof(T), out cached))
            {
                var result = new List<T>();
                foreach (var go in ActiveObjects())
                {
                    if (go is T g)
                    {
                        result.Add(g);
                    }
                    foreach (var c in go.components)
                    {
                        if (c is T one && !c.destroyed)
                        {
                            result.Add(one);
                        }
                    }
                }
                cached = result.ToArray();
                found[typeof(T)] = cached;
            }
            return (T[])cached;
        }

        /// <summary>Every GameObject active in the hierarchy, depth first, root order (a list nobody changes).</summary>
        private static List<GameObject> ActiveObjects()
        {
            if (activeVersion != hierarchyVersion)
            {
                var result = new List<GameObject>();
                foreach (var root in roots.ToArray())
                {
                    CollectActive(root, result);
                }
                activeObjects = result;
                activeVersion = hierarchyVersion;
            }
            return activeObjects;
        }

        private static void CollectActive(GameObject go, List<GameObject> result)
        {
            if (!go.activeSelfFlag || go.destroyed)
            {
                return;
            }
            result.Add(go);
            foreach (var child in go.tr.children)
            {
                CollectActive(child.owner, result);
            }
        }

        // ---- lifecycle ----

        /// <summary>Brings one component in line with its GameObject: Awake once when first active, OnEnable/OnDisable as active-and-enabled changes.</summary>
        internal static void SyncComponent(Component c)
        {
            if (deferDepth > 0 || c.destroyed || c.owner == null)
            {
                return;
            }
            var go = c.owner;
            if (go.activeInHierarchy && !c.awoken)
            {
                c.awoken = true;
                CallMessage(c, "Awake");
                if (c.destroyed)
                {
                    return;
                }
            }
            bool shouldEnable = c.awoken && c.IsEnabledFlag && go.activeInHierarchy && !c.destroyed;
            if (shouldEnable && !c.enabledCalled)
            {
                c.enabledCalled = true;
                CallMessage(c, "OnEnable");
            }
            else if (!shouldEnable && c.enabledCalled)
            {
                c.enabledCalled = false;
                CallMessage(c, "OnDisable");
            }
        }

        /// <summary>Syncs every component of the object and its children after an activation change; deactivation stops their coroutines.</summary>
        internal static void SyncTree(GameObject go)
        {
            if (deferDepth > 0 || go.destroyed)
            {
                return;
            }
            bool active = go.activeInHierarchy;
            foreach (var c in go.components.ToArray())
            {
                if (!active && c is MonoBehaviour mb)
                {
                    CoroutineRunner.StopAll(mb);
                }
                if (ReferenceEquals(c.owner, go) && go.components.Contains(c))
                {
                    SyncComponent(c);
                }
            }
            foreach (var child in go.tr.children.ToArray())
            {
                if (ReferenceEquals(child.parentTr, go.tr))
                {
                    SyncTree(child.owner);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.owner != null && b.owner.components.Contains(b))
            {
                SyncComponent(b);
            }
        }

        /// <summary>Sends a parameterless message to the awake components of the object and its children that are active.</summary>
        internal static void SendToTree(GameObject go, string message)
        {
            if (deferDepth > 0 || !go.activeInHierarchy)
            {
                return;
            }
            foreach (var c in go.components.ToArray())
            {
                if (c.awoken && !c.destroyed)
                {
                    CallMessage(c, message);
                }
            }
            foreach (var child in go.tr.children.ToArray())
            {
                SendToTree(child.owner, message);
            }
        }

        private static void RunStarts()
        {
            foreach (var go in ActiveObjects())
            {
                foreach (var c in go.components.ToArray())
                {
                    if (c.started || !c.enabledCalled || c.destroyed)
                    {
                        continue;
                    }
                    c.started = true;
                    var result = CallMessage(c, "Start");
                    if (result is IEnumerator routine && c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
        }

        // The project's script execution order (its settings, kept across Reset): lower runs first, unlisted scripts at 0.
        private static readonly Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();

        /// <summary>Sets a script's place in the execution order of Update and the other frame messages, as the project settings do.</summary>
        public static void SetExecutionOrder(Type script, int order)
        {
            executionOrder[script] = order;
        }

        private static void CallAll(string message)
        {
            var due = new List<Component>();
            foreach (var go in ActiveObjects())
            {
                foreach (var c in go.components)
                {
                    if (c.started && FindMethod(c.GetType(), message) != null)
                    {
                        due.Add(c);
                    }
                }
            }
            if (executionOrder.Count > 0)
            {
                // A stable sort: scripts of the same order keep the hierarchy's order.
                var keys = new long[due.Count];
                for (int i = 0; i < keys.Length; i++)
                {
                    keys[i] = ((long)Order(due[i]) << 32) + i;
                }
                var sorted = due.ToArray();
                Array.Sort(keys, sorted);
                due = new List<Component>(sorted);
            }
            foreach (var c in due)
            {
                if (!c.destroyed && c.enabledCalled)
                {
                    CallMessage(c, message);
                }
            }
        }

        private static int Order(Component c)
        {
            int order;
            return executionOrder.TryGetValue(c.GetType(), out order) ? order : 0;
        }

        private static object CallMessage(Component c, string message)
        {
            var method = FindMethod(c.GetType(), message);
            return method != null ? Call(c, method) : null;
        }

        /// <summary>The parameterless instance method of this name (any visibility), searched from the type up through its bases.</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (name == null)
            {
                return null;
            }
            var key = (type, name);
            if (methodCache.TryGetValue(key, out var cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (var t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
            {
                found = t.GetMethod(name, AnyInstance, null, Type.EmptyTypes, null);
            }
            methodCache[key] = found;
            return found;
        }

        /// <summary>A method for SendMessage: one parameter that takes the value, else no parameters.</summary>
        internal static MethodInfo FindMessageMethod(Type type, string name, object value)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(AnyInstance))
                {
                    if (m.Name != name)
                    {
                        continue;
                    }
                    var ps = m.GetParameters();
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                    {
                        return m;
                    }
                }
            }
            return FindMethod(type, name);
        }

        internal static object Call(object target, MethodInfo method, object[] args = null)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                Report(e.InnerException);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            errors.Add(e);
            if (RethrowExceptions)
            {
                ExceptionDispatchInfo.Capture(e).Throw();
            }
            Debug.LogError(e.ToString());
        }

        // ---- Destroy ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            if (delay > 0f)
            {
                delayedDestroys.Add(new KeyValuePair<Object, double>(obj, Time.timeD + delay));
                return;
            }
            if (!obj.destroyQueued)
            {
                obj.destroyQueued = true;
                destroyQueue.Add(obj);
            }
        }

        private static void FlushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var obj in batch)
                {
                    DestroyNow(obj);
                }
            }
        }

        private static void FlushDelayedDestroys()
        {
            if (delayedDestroys.Count == 0)
            {
                return;
            }
            foreach (var pair in delayedDestroys.ToArray())
            {
                if (pair.Value <= Time.timeD + TimeEpsilon)
                {
                    delayedDestroys.Remove(pair);
                    QueueDestroy(pair.Key, 0f);
                }
            }
        }

        /// <summary>Destroys now: OnDisable and OnDestroy, coroutines and invokes end, the object leaves the hierarchy and compares equal to null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform t:
                    t.destroyQueued = false;
                    Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    break;
                default:
                    obj.destroyed = true;
                    HierarchyChanged();
                    break;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.enabledCalled)
            {
                c.enabledCalled = false;
                CallMessage(c, "OnDisable");
            }
            if (c is MonoBehaviour mb)
            {
                CoroutineRunner.StopAll(mb);
                InvokeScheduler.Forget(mb);
            }
            if (c.awoken)
            {
                CallMessage(c, "OnDestroy");
            }
            c.owner?.components.Remove(c);
            c.destroyed = true;
            HierarchyChanged();
        }

        private static void DestroyGameObject(GameObject go)
        {
            go.destroyQueued = true;
            var tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (var g in tree)
            {
                foreach (var c in g.components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        CoroutineRunner.StopAll(mb);
                    }
                    if (c.enabledCalled && !c.destroyed)
                    {
                        c.enabledCalled = false;
                        CallMessage(c, "OnDisable");
                    }
                }
            }
            foreach (var g in tree)
            {
                foreach (var c in g.components.ToArray())
                {
                    if (c is MonoBehaviour mb)
                    {
                        CoroutineRunner.StopAll(mb);
                        InvokeScheduler.Forget(mb);
                    }
                    if (c.awoken && !c.destroyed)
                    {
                        CallMessage(c, "OnDestroy");
                    }
                }
            }
            if (go.tr.parentTr != null)
            {
                go.tr.parentTr.children.Remove(go.tr);
                go.tr.parentTr = null;
                HierarchyChanged();
            }
            else
            {
                RemoveRoot(go);
            }
            MarkDestroyed(go);
        }

        private static void CollectTree(GameObject go, List<GameObject> result)
        {
            result.Add(go);
            foreach (var child in go.tr.children.ToArray())
            {
                CollectTree(child.owner, result);
            }
        }

        private static void MarkDestroyed(GameObject go)
        {
            var tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (var g in tree)
            {
                foreach (var c in g.components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        CoroutineRunner.StopAll(mb);
                        InvokeScheduler.Forget(mb);
                    }
                    c.destroyed = true;
                }
                g.destroyed = true;
            }
            HierarchyChanged();
        }

        /// <summary>Destroys every scene root not kept with DontDestroyOnLoad (for SceneManager).</summary>
        internal static void UnloadSceneObjects()
        {
            foreach (var go in roots.ToArray())
            {
                if (!go.keepOnLoad)
                {
                    DestroyNow(go);
                }
            }
        }
    }
}
