// Stand-in for UnityEngine.UI.LayoutElement: layout sizes as state only.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        [SerializeField] private float m_MinWidth = -1f;

        public virtual float minWidth
        {
            get => m_MinWidth;
            set => m_MinWidth = value;
        }
    }
}
