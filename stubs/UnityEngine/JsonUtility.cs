// Stand-in for the Unity engine's JsonUtility: JSON of an object's serialized fields, by Unity's rules, through Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        /// <summary>
        /// Null fields are left out of the JSON here. Unity writes a null string as "" and a null
        /// serializable class field as an object with default field values.
        /// </summary>
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldResolver(),
            NullValueHandling = NullValueHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj)
        {
            return obj == null ? "" : JsonConvert.SerializeObject(obj, Formatting.None, Settings);
        }

        /// <summary>Fields missing from the JSON keep the values the type's constructor gave them.</summary>
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }

        /// <summary>
        /// Unity's rules: instance fields that are public or marked [SerializeField], not
        /// [NonSerialized], readonly or const; no properties; no jagged or multi-dimensional
        /// arrays, nested lists or dictionaries; class-typed fields only when [Serializable].
        /// </summary>
        private sealed class UnityFieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (IsSerialized(f))
                        {
                            members.Add(f);
                        }
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }

#pragma warning disable SYSLIB0050 // [Serializable] and [NonSerialized] are what Unity reads, not formatter use.
            private static bool IsSerialized(FieldInfo f)
            {
                if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
                {
                    return false;
                }
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                {
                    return false;
                }
                return IsSerializableType(f.FieldType, true);
            }

            private static bool IsSerializableType(Type type, bool allowCollection)
            {
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal))
                {
                    return true;
                }
                if (type.IsArray)
                {
                    return allowCollection && type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType(), false);
                }
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    return allowCollection && IsSerializableType(type.GetGenericArguments()[0], false);
                }
                if (typeof(IEnumerable).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract || type.IsGenericType)
                {
                    return false;
                }
                if (type.Namespace == "UnityEngine" && type.IsValueType)
                {
                    return true;
                }
                return (type.Attributes & TypeAttributes.Serializable) != 0;
            }
#pragma warning restore SYSLIB0050
        }
    }
}
