// Stand-in for UnityEngine.UI.ScrollRect: content/viewport and the normalized scroll position with onValueChanged; no scrolling maths.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

        public UnityEvent<Vector2> onValueChanged = new UnityEvent<Vector2>();

        public RectTransform content
        {
            get => m_Content;
            set => m_Content = value;
        }

        // Without a viewport Unity views through the scroll rect's own rectangle.
        public RectTransform viewport
        {
            get => m_Viewport != null ? m_Viewport : transform as RectTransform;
            set => m_Viewport = value;
        }

        public float horizontalNormalizedPosition
        {
            get => m_NormalizedPosition.x;
            set => SetNormalizedPosition(new Vector2(value, m_NormalizedPosition.y));
        }

        public float verticalNormalizedPosition
        {
            get => m_NormalizedPosition.y;
            set => SetNormalizedPosition(new Vector2(m_NormalizedPosition.x, value));
        }

        /// <summary>
        /// Stores the value and fires onValueChanged at once, moving no content; Unity moves the
        /// content and reports the change from LateUpdate.
        /// </summary>
        private void SetNormalizedPosition(Vector2 position)
        {
            if (position == m_NormalizedPosition)
            {
                return;
            }
            m_NormalizedPosition = position;
            onValueChanged.Invoke(position);
        }
    }
}
