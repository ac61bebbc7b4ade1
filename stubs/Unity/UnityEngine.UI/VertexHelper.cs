// Stand-in for UnityEngine.UI.VertexHelper: collects the vertices and triangles a Graphic builds (never uploaded).
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>
    /// Stores vertices and triangles, but lacks Unity's FillMesh to read them.
    /// </summary>
    public class VertexHelper
    {
        private readonly List<UIVertex> m_Verts = new List<UIVertex>();
        private readonly List<int> m_Indices = new List<int>();

        public void Clear()
        {
            m_Verts.Clear();
            m_Indices.Clear();
        }

        public void AddVert(UIVertex v)
        {
            m_Verts.Add(v);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            m_Indices.Add(idx0);
            m_Indices.Add(idx1);
            m_Indices.Add(idx2);
        }
    }
}
