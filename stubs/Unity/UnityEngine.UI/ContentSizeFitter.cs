// Stand-in for UnityEngine.UI.ContentSizeFitter: present and enabled or not; it resizes nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
    }
}
