// Stand-in for UnityEngine.GameObject: components, active state with lifecycle messages, tag/layer, scene, Find.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        private static List<GameObject> s_all = new List<GameObject>();
        private static int s_deadCount;

        // Stand-ins (Addressables placeholders) answer GetComponent of a missing type through it; null means none.
        internal static Func<GameObject, Type, Component> MissingComponent;

        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_asset;
        internal Scene m_scene;
        internal bool m_activeSelf = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        private GameObject(string name, bool asset)
        {
            this.name = name;
            m_asset = asset;
            m_scene = asset ? default : SceneManager.CreationScene;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            s_all.Add(this);
        }

        // Stand-ins (Addressables prefabs) build asset objects with it: no lifecycle, not in any scene, not found by Find.
        internal static GameObject CreateAsset(string name) => new GameObject(name, true);

        public Transform transform => m_transform;

        public GameObject gameObject => this;

        /// <summary>
        /// Any number is stored as the layer here, unlike Unity, which accepts only layers 0 to 31
        /// and reports an error for any other value.
        /// </summary>
        public int layer { get; set; }

        /// <summary>
        /// Any string is taken as the tag here, unlike Unity, which throws when the tag is not
        /// defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf => m_activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                {
                    if (!t.m_gameObject.m_activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        private GameObject Root
        {
            get
            {
                Transform t = m_transform;
                while (t.m_parent != null)
                {
                    t = t.m_parent;
                }
                return t.m_gameObject;
            }
        }

        internal bool IsAsset => Root.m_asset;

        internal bool IsLive => !m_destroyed && !IsAsset && activeInHierarchy;

        internal static IEnumerable<GameObject> Live()
        {
            for (int i = 0; i < s_all.Count; i++)
            {
                GameObject go = s_all[i];
                if (!go.m_destroyed && !go.IsAsset)
                {
                    yield return go;
                }
            }
        }

        internal static void Forget(GameObject go)
        {
            if (++s_deadCount > 256)
            {
                s_all.RemoveAll(g => g.m_destroyed);
                s_deadCount = 0;
            }
        }

        internal static void ResetAll()
        {
            s_all = new List<GameObject>();
            s_deadCount = 0;
        }

        internal void MoveToScene(Scene s) => m_scene = s;

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
            {
                return;
            }
            m_activeSelf = value;
            RefreshHierarchy();
        }

        internal void RefreshHierarchy()
        {
            if (m_destroyed)
            {
                return;
            }
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour mb && !c.m_destroyed)
                {
                    mb.Refresh();
                }
            }
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                child.m_gameObject.RefreshHierarchy();
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && FindComponent(t) == null)
                    {
                        AddComponent(t);
                    }
                }
            }
            if (componentType == typeof(RectTransform))
            {
                if (!(m_transform is RectTransform))
                {
                    RectTransform rt = new RectTransform();
                    m_transform.MoveInto(rt);
                    m_components[0] = rt;
                    m_transform = rt;
                }
                return m_transform;
            }
            Component c = NewComponent(componentType);
            c.m_gameObject = this;
            m_components.Add(c);
            if (c is MonoBehaviour mb)
            {
                mb.Refresh();
            }
            return c;
        }

        // As Unity, a component class with no parameterless constructor is made without one: the nearest base class's runs.
        private static Component NewComponent(Type type)
        {
            System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            if (type.GetConstructor(flags, Type.EmptyTypes) != null)
            {
                return (Component)Activator.CreateInstance(type, true);
            }
            object c = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            Type baseType = type.BaseType;
            while (baseType.GetConstructor(flags, Type.EmptyTypes) == null)
            {
                baseType = baseType.BaseType;
            }
            baseType.GetConstructor(flags, Type.EmptyTypes).Invoke(c, null);
            return (Component)c;
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c) && !c.m_destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            Component c = FindComponent(type);
            if (c == null && MissingComponent != null && !m_destroyed)
            {
                c = MissingComponent(this, type);
            }
            return c;
        }

        private void Collect<T>(List<T> results, bool children, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in m_components)
            {
                if (c is T t && !c.m_destroyed)
                {
                    results.Add(t);
                }
            }
            if (children)
            {
                foreach (Transform child in m_transform.m_children)
                {
                    child.m_gameObject.Collect(results, true, includeInactive);
                }
            }
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            Collect(list, false, true);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(list, true, includeInactive);
            return list.ToArray();
        }


        public T GetComponentInParent<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            for (Transform t = m_transform; t != null && list.Count == 0; t = t.m_parent)
            {
                t.m_gameObject.Collect(list, false, includeInactive);
            }
            return list.Count > 0 ? list[0] : default;
        }

        public void SendMessage(string methodName)
        {
            if (!IsLive)
            {
                return;
            }
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour mb && !c.m_destroyed)
                {
                    mb.Send(methodName);
                }
            }
        }

        public static GameObject FindWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, and null from FindWithTag, unlike
        /// Unity, which throws for an undefined tag.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Live())
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string path = name.TrimStart('/');
                string first = path.Split('/')[0];
                foreach (GameObject go in Live())
                {
                    if (go.m_transform.m_parent == null && go.name == first && go.activeInHierarchy)
                    {
                        Transform found = path == first ? go.m_transform : go.m_transform.Find(path.Substring(first.Length + 1));
                        if (found != null && found.gameObject.activeInHierarchy)
                        {
                            return found.gameObject;
                        }
                    }
                }
                return null;
            }
            foreach (GameObject go in Live())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }
}
