// Stand-in for the Unity engine's UnityEngine.Object: name, instance id, the "destroyed equals null" rule, Instantiate, Destroy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideAndDontSave = 61
    }

    public class Object
    {
        private static int nextInstanceId;
        private int instanceId;
        private string objectName;
        // Set once the engine has really destroyed the object; from then on it compares equal to null.
        internal bool destroyed;
        // Set by Destroy until the end of the frame, so a second Destroy does nothing.
        internal bool destroyQueued;

        public Object()
        {
            InitObject();
        }

        internal void InitObject()
        {
            instanceId = ++nextInstanceId;
        }

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() => objectName;

        internal virtual void SetName(string value) => objectName = value;

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() => instanceId;

        public override string ToString() => destroyed ? "null" : (name ?? "") + " (" + GetType().FullName + ")";

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return this == null;
            }
            return other is Object o && this == o;
        }

        public override int GetHashCode() => instanceId;

        private static bool IsNull(Object o) => o is null || o.destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !IsNull(exists);

        /// <summary>Clones a GameObject (with its children and components) or the GameObject of a component, then calls Awake/OnEnable on the clone.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            return (T)CoreClone.Instantiate(original, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            return (T)CoreClone.Instantiate(original, true, position, rotation);
        }

        /// <summary>Destroys the object at the end of the current frame (or of the next frame when called between frames).</summary>
        public static void Destroy(Object obj)
        {
            EngineLoop.QueueDestroy(obj, 0f);
        }

        /// <summary>Destroys the object at the end of the first frame at which t more seconds of game time have passed.</summary>
        public static void Destroy(Object obj, float t)
        {
            EngineLoop.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            EngineLoop.DestroyNow(obj);
        }

        /// <summary>Keeps a root GameObject (or the root GameObject of a component) when SceneManager loads another scene.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go))
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = EngineLoop.FindAllActive<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return (T[])EngineLoop.FindAllActive<T>().Clone();
        }
    }
}
