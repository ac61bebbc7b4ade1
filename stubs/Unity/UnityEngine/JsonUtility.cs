// Stand-in for UnityEngine.JsonUtility: Unity's field rules (public or [SerializeField], no properties) handed on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string ToJson(object obj, bool prettyPrint = false)
        {
            return obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);
        }

        /// <summary>
        /// No check is made on T here, unlike Unity, which throws when T is a MonoBehaviour or
        /// ScriptableObject type.
        /// </summary>
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, Settings);

        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, Settings);

        // Unity's rule for a field of the game's types: serialized when public or [SerializeField], unless readonly or [NonSerialized].
        internal static bool IsSerializedField(FieldInfo field)
        {
            return !field.IsInitOnly && !field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField)));
        }

        private class UnityFieldResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var properties = new List<JsonProperty>();
                var chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    chain.Insert(0, t);
                }
                foreach (Type t in chain)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!IsSerializedField(field) || !IsSerializable(field.FieldType) || properties.Any(p => p.PropertyName == field.Name))
                        {
                            continue;
                        }
                        JsonProperty property = CreateProperty(field, memberSerialization);
                        property.Readable = true;
                        property.Writable = true;
                        property.ValueProvider = new UnityValueProvider(field, property.ValueProvider);
                        properties.Add(property);
                    }
                }
                return properties;
            }

            private static bool IsSerializable(Type type)
            {
                if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                {
                    return true;
                }
                Type element = type.IsArray ? type.GetElementType()
                    : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
                if (element != null)
                {
                    return !element.IsArray && !(element.IsGenericType && element.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(element);
                }
                // Fields that refer to a UnityEngine.Object are left out here, whereas Unity's
                // ToJson writes them as an instance ID.
                if (type.IsGenericTypeDefinition || typeof(Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type)
                    || type.IsInterface || type.IsAbstract || type.IsPointer)
                {
                    return false;
                }
                // Any type from the same assembly as this class counts as serializable here even
                // without [Serializable], whereas Unity serializes a nested custom class or struct
                // only when it carries that attribute.
                if (type.Assembly == typeof(JsonUtility).Assembly)
                {
                    return true;
                }
                return type.IsSerializable && !typeof(IEnumerable).IsAssignableFrom(type) && type.Namespace?.StartsWith("System") != true;
            }
        }

        // Unity writes no nulls: a null string is "", a null list or array is empty, a null class is a fresh one.
        private class UnityValueProvider : IValueProvider
        {
            private readonly FieldInfo field;
            private readonly IValueProvider inner;

            public UnityValueProvider(FieldInfo field, IValueProvider inner)
            {
                this.field = field;
                this.inner = inner;
            }

            public void SetValue(object target, object value) => inner.SetValue(target, value);

            public object GetValue(object target)
            {
                object value = inner.GetValue(target);
                if (value != null)
                {
                    return value;
                }
                Type type = field.FieldType;
                if (type == typeof(string))
                {
                    return "";
                }
                if (type.IsArray)
                {
                    return Array.CreateInstance(type.GetElementType(), 0);
                }
                return type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null;
            }
        }
    }
}
