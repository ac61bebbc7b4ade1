// Stand-in for UnityEngine.Component: the link to its GameObject and the component lookups through it.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject => m_gameObject;

        public Transform transform => m_gameObject.m_transform;

        public override string name
        {
            get => m_gameObject.name;
            set => m_gameObject.name = value;
        }

        /// <summary>
        /// A tag that is not defined simply compares unequal here. Unity reports an undefined tag
        /// as an error.
        /// </summary>
        public bool CompareTag(string tag) => m_gameObject.tag == tag;

        public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>(false);

        public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>(false);

        public void SendMessage(string methodName) => m_gameObject.SendMessage(methodName);
    }
}
