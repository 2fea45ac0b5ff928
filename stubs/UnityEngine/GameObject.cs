// Stand-in for the Unity engine's GameObject: components, activation with OnEnable/OnDisable, Find by name or path, tags, layers, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        // components[0] is always the Transform (or RectTransform).
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool activeSelfFlag = true;
        // Kept by DontDestroyOnLoad when a scene is loaded.
        internal bool keepOnLoad;
        // Root of a prefab made with EngineLoop.CreatePrefab: not in the scene, never active in the hierarchy.
        internal bool isPrefabAsset;
        private string tagValue = "Untagged";

        /// <summary>
        /// A plain field that stores any int, unlike Unity, whose layer property accepts only 0 to
        /// 31 and logs an error for other values.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false, false)
        {
            EngineLoop.AddRoot(this);
        }

        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, false)
        {
            EngineLoop.AddRoot(this);
            foreach (var type in components)
            {
                if (type != typeof(Transform) && type != typeof(RectTransform))
                {
                    AddComponent(type);
                }
            }
        }

        /// <summary>Builds a GameObject that is not yet in the scene (used by Instantiate and CreatePrefab).</summary>
        internal GameObject(string name, bool rect, bool unused)
        {
            this.name = name;
            var previous = Component.constructingFor;
            Component.constructingFor = this;
            try
            {
                tr = rect ? new RectTransform() : new Transform();
            }
            finally
            {
                Component.constructingFor = previous;
            }
            components.Add(tr);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;

        public bool activeSelf => activeSelfFlag;

        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelfFlag || destroyed)
                {
                    return false;
                }
                var parent = tr.parentTr;
                return parent != null ? parent.owner.activeInHierarchy : !isPrefabAsset;
            }
        }

        /// <summary>Activates or deactivates the object; components whose active state changes get Awake/OnEnable or OnDisable, and coroutines stop on deactivation.</summary>
        public void SetActive(bool value)
        {
            if (activeSelfFlag == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            EngineLoop.HierarchyChanged();
            if (was != activeInHierarchy)
            {
                EngineLoop.SyncTree(this);
            }
        }

        public string tag
        {
            get { return tagValue; }
            // Any string is accepted here, and null becomes Untagged; Unity instead throws for a
            // tag that is not defined in the Tag Manager.
            set { tagValue = value ?? "Untagged"; }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds a component; Awake and OnEnable run now if the GameObject is active.</summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform))
            {
                UseRectTransform();
                return tr;
            }
            if (componentType == typeof(Transform))
            {
                return tr;
            }
            if (NeedsRectTransform(componentType))
            {
                UseRectTransform();
            }
            var component = CreateComponent(componentType);
            EngineLoop.SyncComponent(component);
            return component;
        }

        /// <summary>Creates a component of the type on this object without lifecycle calls.</summary>
        internal Component CreateComponent(Type componentType)
        {
            var previous = Component.constructingFor;
            Component.constructingFor = this;
            Component component;
            try
            {
                component = (Component)Activator.CreateInstance(componentType, true);
            }
            finally
            {
                Component.constructingFor = previous;
            }
            component.owner = this;
            components.Add(component);
            EngineLoop.HierarchyChanged();
            return component;
        }

        // UI components live on a RectTransform in Unity (they require one).
        private static bool NeedsRectTransform(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                string ns = t.Namespace ?? "";
                if (ns == "UnityEngine.UI" || ns == "TMPro" || t.FullName == "UnityEngine.EventSystems.UIBehaviour" || t.FullName == "UnityEngine.Canvas")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Replaces the Transform with a RectTransform that keeps its place, parent, children and local values.</summary>
        internal void UseRectTransform()
        {
            if (tr is RectTransform)
            {
                return;
            }
            var previous = Component.constructingFor;
            Component.constructingFor = this;
            RectTransform rect;
            try
            {
                rect = new RectTransform();
            }
            finally
            {
                Component.constructingFor = previous;
            }
            var old = tr;
            rect.localPos = old.localPos;
            rect.localRot = old.localRot;
            rect.localScl = old.localScl;
            rect.parentTr = old.parentTr;
            rect.children.AddRange(old.children);
            foreach (var child in rect.children)
            {
                child.parentTr = rect;
            }
            if (old.parentTr != null)
            {
                var siblings = old.parentTr.children;
                siblings[siblings.IndexOf(old)] = rect;
            }
            components[0] = rect;
            tr = rect;
            old.destroyed = true;
            EngineLoop.HierarchyChanged();
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T found && !c.destroyed)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            foreach (var c in components)
            {
                if (c is T found && !c.destroyed)
                {
                    result.Add(found);
                }
            }
            return result.ToArray();
        }

        /// <summary>Depth-first over this object and its children, active objects only (Unity's default).</summary>
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return default;
            }
            var own = GetComponent<T>();
            if (own != null)
            {
                return own;
            }
            foreach (var child in tr.children.ToArray())
            {
                var found = child.owner.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var result = new List<T>();
            CollectInChildren(result);
            return result.ToArray();
        }

        private void CollectInChildren<T>(List<T> result)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (var c in components)
            {
                if (c is T found && !c.destroyed)
                {
                    result.Add(found);
                }
            }
            foreach (var child in tr.children.ToArray())
            {
                child.owner.CollectInChildren(result);
            }
        }

        /// <summary>This object, then its parents, active objects only.</summary>
        public T GetComponentInParent<T>()
        {
            for (var t = tr; t != null; t = t.parentTr)
            {
                if (t.owner.activeInHierarchy)
                {
                    var found = t.owner.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default;
        }

        /// <summary>Finds an active GameObject by name, or by a path "a/b/c" matched at any depth ("/a/b" must start at a root).</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool fromRoot = name[0] == '/';
            string[] parts = name.Trim('/').Split('/');
            foreach (var root in EngineLoop.RootsSnapshot())
            {
                var found = FindIn(root, parts, fromRoot);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static GameObject FindIn(GameObject go, string[] parts, bool fromRoot)
        {
            if (!go.activeInHierarchy)
            {
                return null;
            }
            if (go.name == parts[0])
            {
                var t = go.tr;
                for (int i = 1; i < parts.Length && t != null; i++)
                {
                    t = t.FindChild(parts[i]);
                }
                if (t != null && t.owner.activeInHierarchy)
                {
                    return t.owner;
                }
            }
            if (fromRoot)
            {
                return null;
            }
            foreach (var child in go.tr.children.ToArray())
            {
                var found = FindIn(child.owner, parts, false);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null);

        /// <summary>Calls the named method on every MonoBehaviour of this active object (with the value, or with no parameters); logs an error when none has it.</summary>
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (var c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed)
                {
                    continue;
                }
                var method = EngineLoop.FindMessageMethod(c.GetType(), methodName, value);
                if (method != null)
                {
                    received = true;
                    EngineLoop.Call(c, method, method.GetParameters().Length == 1 ? new[] { value } : null);
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }
}
