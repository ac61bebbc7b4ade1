// Stand-in for UnityEngine.Bounds: an axis-aligned box (centre and extents) that grows to take in points.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Keeps centre and extents but lacks Unity's extents property, Contains and Intersects;
    /// Encapsulate takes only points.
    /// </summary>
    [Serializable]
    [JsonObject(MemberSerialization.Fields)]
    public struct Bounds
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Extents * 2f; set => m_Extents = value * 0.5f; }
        public Vector3 min => m_Center - m_Extents;
        public Vector3 max => m_Center + m_Extents;

        public void Encapsulate(Vector3 point)
        {
            Vector3 lo = Vector3.Min(min, point);
            Vector3 hi = Vector3.Max(max, point);
            m_Extents = (hi - lo) * 0.5f;
            m_Center = lo + m_Extents;
        }

        public override string ToString() => "Center: " + m_Center + ", Extents: " + m_Extents;
    }
}
