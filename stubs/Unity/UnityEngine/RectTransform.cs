// Stand-in for UnityEngine.RectTransform: anchors, pivot, size and anchored position as state, rect from the parent's rect.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        private Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_pivot = new Vector2(0.5f, 0.5f);
        private Vector2 m_sizeDelta = new Vector2(100f, 100f);

        public Vector2 anchorMin
        {
            get => m_anchorMin;
            set => m_anchorMin = value;
        }

        public Vector2 anchorMax
        {
            get => m_anchorMax;
            set => m_anchorMax = value;
        }

        public Vector2 pivot
        {
            get => m_pivot;
            set => m_pivot = value;
        }

        public Vector2 sizeDelta
        {
            get => m_sizeDelta;
            set => m_sizeDelta = value;
        }

        private Rect ParentRect => m_parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);

        private Vector2 Size
        {
            get
            {
                Rect pr = ParentRect;
                return new Vector2(pr.width * (m_anchorMax.x - m_anchorMin.x) + m_sizeDelta.x, pr.height * (m_anchorMax.y - m_anchorMin.y) + m_sizeDelta.y);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = Size;
                return new Rect(-m_pivot.x * size.x, -m_pivot.y * size.y, size.x, size.y);
            }
        }

        private Vector2 AnchorReference
        {
            get
            {
                Rect pr = ParentRect;
                return new Vector2(pr.xMin + pr.width * (m_anchorMin.x + (m_anchorMax.x - m_anchorMin.x) * m_pivot.x),
                    pr.yMin + pr.height * (m_anchorMin.y + (m_anchorMax.y - m_anchorMin.y) * m_pivot.y));
            }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Vector3 p = localPosition;
                Vector2 r = AnchorReference;
                return new Vector2(p.x - r.x, p.y - r.y);
            }
            set
            {
                Vector2 r = AnchorReference;
                localPosition = new Vector3(r.x + value.x, r.y + value.y, localPosition.z);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Rect pr = ParentRect;
            if (axis == Axis.Horizontal)
            {
                m_sizeDelta.x = size - pr.width * (m_anchorMax.x - m_anchorMin.x);
            }
            else
            {
                m_sizeDelta.y = size - pr.height * (m_anchorMax.y - m_anchorMin.y);
            }
        }

        internal override void CopyState(Transform t)
        {
            base.CopyState(t);
            if (t is RectTransform rt)
            {
                rt.m_anchorMin = m_anchorMin;
                rt.m_anchorMax = m_anchorMax;
                rt.m_pivot = m_pivot;
                rt.m_sizeDelta = m_sizeDelta;
            }
        }
    }
}
