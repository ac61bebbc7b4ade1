// Stand-in for UnityEngine.SceneManagement.Scene: a handle to a loaded scene and its root objects.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int m_handle;

        internal Scene(int handle)
        {
            m_handle = handle;
        }

        public string name => SceneManager.NameOf(m_handle);

        public bool isLoaded => SceneManager.IsLoaded(m_handle);

        public bool IsValid() => m_handle != 0;

        /// <summary>
        /// Nothing checks here that the scene is valid and loaded, whereas Unity throws an
        /// ArgumentException for such a scene.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in GameObject.Live())
            {
                if (go.transform.parent == null && go.m_scene.m_handle == m_handle)
                {
                    roots.Add(go);
                }
            }
            return roots.ToArray();
        }

        public static bool operator ==(Scene a, Scene b) => a.m_handle == b.m_handle;

        public static bool operator !=(Scene a, Scene b) => a.m_handle != b.m_handle;

        public override bool Equals(object other) => other is Scene s && s.m_handle == m_handle;

        public override int GetHashCode() => m_handle;
    }
}
