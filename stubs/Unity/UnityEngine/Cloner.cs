// Stand-in for Unity's Instantiate copy: deep-copies a hierarchy and its components' serialized fields, re-pointing inner references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Assembly s_engine = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (!(original is GameObject) && !(original is Component))
            {
                Object copy = (Object)New(original.GetType());
                CopyFields(original, copy, original.GetType(), map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            GameObject root = CopyTree(source, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, pair.Value, c.GetType(), map, 0);
                }
            }
            root.name = source.name + "(Clone)";
            Transform t = root.transform;
            if (parent != null)
            {
                t.m_parent = parent;
                parent.m_children.Add(t);
            }
            else
            {
                root.m_scene = SceneManagement.SceneManager.CreationScene;
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if (worldSpace || parent == null)
            {
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }
            root.m_asset = false;
            root.RefreshHierarchy();
            return (Object)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = GameObject.CreateAsset(source.name);
            map[source] = copy;
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.m_activeSelf = source.m_activeSelf;
            if (source.transform is RectTransform)
            {
                copy.AddComponent(typeof(RectTransform));
            }
            source.transform.CopyState(copy.transform);
            map[source.transform] = copy.transform;
            foreach (Component c in source.m_components)
            {
                if (c is Transform || c.m_destroyed)
                {
                    continue;
                }
                Component cc = (Component)New(c.GetType());
                cc.m_gameObject = copy;
                if (c is Behaviour b)
                {
                    ((Behaviour)cc).enabled = b.enabled;
                }
                copy.m_components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.m_children)
            {
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.m_parent = copy.transform;
                copy.transform.m_children.Add(cc.transform);
                cc.m_asset = false;
            }
            return copy;
        }

        private static object New(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        private static FieldInfo[] Fields(Type type)
        {
            if (s_fields.TryGetValue(type, out FieldInfo[] fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                bool engine = t.Assembly == s_engine;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serializable(f.FieldType, engine))
                    {
                        continue;
                    }
                    if (engine ? (f.Attributes & FieldAttributes.NotSerialized) == 0 : JsonUtility.IsSerializedField(f))
                    {
                        list.Add(f);
                    }
                }
            }
            fields = list.ToArray();
            s_fields[type] = fields;
            return fields;
        }

        private static bool Serializable(Type type, bool engine)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsPointer)
            {
                return false;
            }
            // Nested containers pass this check, so a jagged array or a List of Lists counts as
            // serializable here and such fields are copied. Unity does not serialize nested
            // container types, so in Unity these fields would not survive Instantiate.
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && Serializable(type.GetElementType(), engine);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(type.GetGenericArguments()[0], engine);
            }
            if (type.Assembly == s_engine)
            {
                return !type.IsAbstract && !type.IsInterface;
            }
            if (engine || type.Assembly == typeof(object).Assembly)
            {
                return false;
            }
            return (type.Attributes & TypeAttributes.Serializable) != 0 && !type.IsAbstract && !type.IsInterface;
        }

        private static void CopyFields(object source, object target, Type type, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in Fields(type))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map, depth + 1));
            }
        }

        private static object CopyValue(object value, Type type, Dictionary<object, object> map, int depth)
        {
            if (value == null)
            {
                bool plainClass = type.IsClass && type != typeof(string) && !type.IsArray && !typeof(Object).IsAssignableFrom(type)
                    && type.Assembly != s_engine && !(type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>));
                return plainClass && depth < 10 ? New(type) : null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out object copy) ? copy : o;
            }
            Type actual = value.GetType();
            if (actual.IsPrimitive || actual.IsEnum || value is string)
            {
                return value;
            }
            if (depth > 10)
            {
                return null;
            }
            if (value is Array array)
            {
                Type element = actual.GetElementType();
                Array copy = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), element, map, depth + 1), i);
                }
                return copy;
            }
            if (value is IList list && actual.IsGenericType && actual.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = actual.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(actual);
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, element, map, depth + 1));
                }
                return copy;
            }
            if (actual.IsValueType)
            {
                if (actual.Assembly != s_engine)
                {
                    CopyFields(value, value, actual, map, depth);
                }
                return value;
            }
            // The copy is built from the value's runtime type, and arrays use their actual element
            // type, so a derived instance in a base-typed field stays derived with all of its
            // fields. Without SerializeReference, Unity's serializer rebuilds such a value as the
            // declared field type.
            object target = New(actual);
            CopyFields(value, target, actual, map, depth);
            return target;
        }
    }
}
