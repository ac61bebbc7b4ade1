// Stand-in for UnityEngine.UI.AspectRatioFitter: the aspect ratio as state; it resizes nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class AspectRatioFitter : UIBehaviour
    {
        [SerializeField] private float m_AspectRatio = 1f;

        public float aspectRatio
        {
            get => m_AspectRatio;
            set => m_AspectRatio = value;
        }
    }
}
