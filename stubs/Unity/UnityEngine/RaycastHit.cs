// Stand-in for UnityEngine.RaycastHit: where a physics ray met a collider.
namespace UnityEngine
{
    public struct RaycastHit
    {
        private Vector3 m_Point;
        private Vector3 m_Normal;
        private float m_Distance;
        private Collider m_Collider;

        internal RaycastHit(Vector3 point, Vector3 normal, float distance, Collider collider)
        {
            m_Point = point;
            m_Normal = normal;
            m_Distance = distance;
            m_Collider = collider;
        }

        public Vector3 point => m_Point;
        public Vector3 normal => m_Normal;
        public float distance => m_Distance;
        public Collider collider => m_Collider;
        /// <summary>
        /// Always the collider's transform here; Unity prefers the attached Rigidbody's transform.
        /// </summary>
        public Transform transform => m_Collider != null ? m_Collider.transform : null;
    }
}
