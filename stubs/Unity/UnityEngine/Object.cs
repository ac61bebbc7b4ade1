// Stand-in for UnityEngine.Object: identity, name, null once destroyed, Destroy (end of frame), Instantiate (deep copy), Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextId;
        private readonly int m_id = ++s_nextId;
        private string m_name;
        internal bool m_destroyed;

        public virtual string name
        {
            get => m_name;
            set => m_name = value;
        }

        public override int GetHashCode() => m_id;

        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_destroyed;

        public override string ToString() => $"{name} ({GetType().FullName})";

        private static bool Compare(Object a, Object b)
        {
            bool aNull = a is null;
            bool bNull = b is null;
            if (aNull && bNull)
            {
                return true;
            }
            if (bNull)
            {
                return a.m_destroyed;
            }
            if (aNull)
            {
                return b.m_destroyed;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object a, Object b) => Compare(a, b);

        public static bool operator !=(Object a, Object b) => !Compare(a, b);

        public static implicit operator bool(Object o) => !(o is null) && !o.m_destroyed;

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (obj)
            {
                EngineLoop.ScheduleDestroy(obj, t);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj)
            {
                EngineLoop.DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // An object that is not at the root of its hierarchy is skipped without a message
            // here; Unity logs a warning that DontDestroyOnLoad only works for root GameObjects.
            if (go && go.transform.parent == null)
            {
                go.MoveToScene(SceneManagement.SceneManager.DontDestroyScene);
            }
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, true, position, rotation);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object o in FindAll(typeof(T)))
            {
                found.Add((T)o);
            }
            return found.ToArray();
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in FindAll(type))
            {
                return o;
            }
            return null;
        }

        private static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in GameObject.Live())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.m_components)
                {
                    if (type.IsInstanceOfType(c) && !c.m_destroyed)
                    {
                        yield return c;
                    }
                }
            }
        }
    }
}
