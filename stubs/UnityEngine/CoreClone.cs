// Stand-in for the Unity engine's Instantiate: deep copy of a GameObject tree with its components' fields, references into the tree pointing at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class CoreClone
    {
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                return CopyPlainObject(original);
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in ComponentPairs(map))
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            EngineLoop.AddRoot(clone);
            clone.tr.localPos = placed ? position : source.tr.position;
            clone.tr.localRot = placed ? rotation : source.tr.rotation;
            EngineLoop.SyncTree(clone);
            return (Object)map[original];
        }

        // Sprites, materials and other plain assets: a member-wise copy with its own id.
        private static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private static Object CopyPlainObject(Object original)
        {
            var copy = (Object)memberwiseClone.Invoke(original, null);
            copy.InitObject();
            copy.destroyQueued = false;
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private static IEnumerable<KeyValuePair<Component, Component>> ComponentPairs(Dictionary<object, object> map)
        {
            var pairs = new List<KeyValuePair<Component, Component>>();
            foreach (var pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    pairs.Add(new KeyValuePair<Component, Component>(c, (Component)pair.Value));
                }
            }
            return pairs;
        }

        /// <summary>Copies the objects, transforms and component instances (fields come later, once every copy exists).</summary>
        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, source.tr is RectTransform, false);
            go.activeSelfFlag = source.activeSelfFlag;
            go.tag = source.tag;
            go.layer = source.layer;
            go.hideFlags = source.hideFlags;
            map[source] = go;
            map[source.tr] = go.tr;
            go.tr.localPos = source.tr.localPos;
            go.tr.localRot = source.tr.localRot;
            go.tr.localScl = source.tr.localScl;
            if (source.tr is RectTransform sr && go.tr is RectTransform dr)
            {
                dr.sizeDeltaValue = sr.sizeDeltaValue;
                dr.pivotValue = sr.pivotValue;
                dr.anchorMinValue = sr.anchorMinValue;
                dr.anchorMaxValue = sr.anchorMaxValue;
            }
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                var copy = go.CreateComponent(c.GetType());
                if (c is Behaviour b)
                {
                    ((Behaviour)copy).enabledFlag = b.enabledFlag;
                }
                copy.hideFlags = c.hideFlags;
                map[c] = copy;
            }
            foreach (var child in source.tr.children)
            {
                var childCopy = CloneTree(child.owner, map);
                childCopy.tr.parentTr = go.tr;
                go.tr.children.Add(childCopy.tr);
            }
            return go;
        }

        // Instance fields of the type and its bases, except the engine's own bookkeeping in Object/Component/Behaviour/MonoBehaviour.
        private static FieldInfo[] FieldsOf(Type type)
        {
            if (fieldCache.TryGetValue(type, out var cached))
            {
                return cached;
            }
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour))
                {
                    continue;
                }
                foreach (var f in t.GetFields(AnyInstance))
                {
                    // Every instance field not marked [NonSerialized] is kept here, including
                    // private ones without [SerializeField] and readonly ones. Unity's Instantiate
                    // copies only serialized fields, so in Unity such fields keep whatever the
                    // copy's constructor and initializers gave them.
                    if (!f.IsNotSerialized)
                    {
                        list.Add(f);
                    }
                }
            }
            cached = list.ToArray();
            fieldCache[type] = cached;
            return cached;
        }

        /// <summary>
        /// Copies the fields Unity would carry over. A field holding an object of a plain class that is neither [Serializable]
        /// nor a collection keeps the value the copy's constructor gave it; so does a component's delegate field (an event).
        /// </summary>
        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            bool isComponent = source is Component;
            foreach (var f in FieldsOf(source.GetType()))
            {
                object value = f.GetValue(source);
                if (value is YieldInstruction || (value is Delegate && isComponent) || (value != null && !IsCarried(value)))
                {
                    continue;
                }
                f.SetValue(target, CopyValue(value, map));
            }
        }

        // Multi-dimensional arrays are not serialized by Unity, so the copy keeps its own.
        private static bool IsCarried(object value)
        {
            var type = value.GetType();
            if (value is Array a)
            {
                // Any one-dimensional array is carried whatever its element type, so an array of
                // arrays is copied here, and so is a list of lists through IsCollection. Unity
                // does not serialize jagged arrays or nested lists, so in Unity the copy keeps its
                // own value for them.
                return a.Rank == 1;
            }
            return value is Object || type.IsValueType || value is string || value is Delegate || IsCollection(type) || IsDeep(type);
        }

        private static bool IsCollection(Type type)
        {
            if (!type.IsGenericType)
            {
                return false;
            }
            var def = type.GetGenericTypeDefinition();
            // This stub copies Dictionary<,>, HashSet<> and SortedDictionary<,> fields into the
            // clone. Of these four, Unity serializes only List<>, so in Unity a dictionary or set
            // field of the copy keeps the value its constructor gave it.
            return def == typeof(List<>) || def == typeof(Dictionary<,>) || def == typeof(HashSet<>) || def == typeof(SortedDictionary<,>);
        }

        // [Serializable] classes of the game and the engine's own plain classes (UnityEvent and the like) are copied deeply.
        private static bool IsDeep(Type type)
        {
            string ns = type.Namespace ?? "";
            return !typeof(YieldInstruction).IsAssignableFrom(type)
                && ((type.IsSerializable && !ns.StartsWith("System")) || ns.StartsWith("UnityEngine"));
        }

        /// <summary>Engine objects are remapped into the copy; arrays, collections and deep classes are copied; anything else is shared.</summary>
        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out var mapped) ? mapped : o;
            }
            var type = value.GetType();
            if (type.IsValueType || value is string)
            {
                return value;
            }
            if (map.TryGetValue(value, out var already))
            {
                return already;
            }
            if (value is Delegate d)
            {
                return RemapDelegate(d, map);
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (IsCollection(type))
            {
                return CopyCollection(value, type, map);
            }
            if (!IsDeep(type))
            {
                return value;
            }
            var instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            map[value] = instance;
            CopyFields(value, instance, map);
            return instance;
        }

        private static object CopyCollection(object value, Type type, Dictionary<object, object> map)
        {
            var copy = Activator.CreateInstance(type);
            map[value] = copy;
            if (value is IDictionary dict)
            {
                var target = (IDictionary)copy;
                foreach (DictionaryEntry e in dict)
                {
                    target[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
                }
                return copy;
            }
            if (value is IList list)
            {
                var target = (IList)copy;
                foreach (var item in list)
                {
                    var element = item is Delegate d ? RemapDelegate(d, map) : CopyValue(item, map);
                    if (item == null || element != null)
                    {
                        target.Add(element);
                    }
                }
                return copy;
            }
            var add = type.GetMethod("Add");
            foreach (var item in (IEnumerable)value)
            {
                add.Invoke(copy, new[] { CopyValue(item, map) });
            }
            return copy;
        }

        /// <summary>
        /// A handler on an object of the copied tree is moved to its copy (like a listener set in the editor); a handler on
        /// another engine object or a static one is kept; a lambda's closure is dropped, as handlers added at run time are not copied.
        /// </summary>
        private static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (var single in d.GetInvocationList())
            {
                Delegate kept;
                if (single.Target == null || (single.Target is Object && !map.ContainsKey(single.Target)))
                {
                    kept = single;
                }
                else if (single.Target is Object && map.TryGetValue(single.Target, out var target))
                {
                    kept = Delegate.CreateDelegate(single.GetType(), target, single.Method);
                }
                else
                {
                    kept = null;
                }
                result = Delegate.Combine(result, kept);
            }
            return result;
        }
    }
}
