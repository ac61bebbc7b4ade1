// Stand-in for UnityEngine.RectTransform: pivot, size and anchored position (anchors at the parent's centre) as state.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        private Vector2 m_pivot = new Vector2(0.5f, 0.5f);
        private Vector2 m_sizeDelta = new Vector2(100f, 100f);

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

        public Rect rect => new Rect(-m_pivot.x * m_sizeDelta.x, -m_pivot.y * m_sizeDelta.y, m_sizeDelta.x, m_sizeDelta.y);

        // The anchors stay at the parent's centre (nothing moves them), so the anchored position is measured from there.
        private Vector2 AnchorReference
        {
            get
            {
                Rect pr = m_parent is RectTransform p ? p.rect : default;
                return new Vector2(pr.x + pr.width * 0.5f, pr.y + pr.height * 0.5f);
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
            if (axis == Axis.Horizontal)
            {
                m_sizeDelta.x = size;
            }
            else
            {
                m_sizeDelta.y = size;
            }
        }

        internal override void CopyState(Transform t)
        {
            base.CopyState(t);
            if (t is RectTransform rt)
            {
                rt.m_pivot = m_pivot;
                rt.m_sizeDelta = m_sizeDelta;
            }
        }
    }
}
