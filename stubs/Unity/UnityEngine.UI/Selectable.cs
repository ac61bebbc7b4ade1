// Stand-in for UnityEngine.UI.Selectable: interactable state (own flag and parent CanvasGroups), target graphic; it takes the pointer's press.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }

        public Image image
        {
            get
            {
                // As made in the editor, a selectable's target graphic is the Image on its own object.
                if (m_TargetGraphic == null)
                {
                    m_TargetGraphic = GetComponent<Graphic>();
                    if (m_TargetGraphic == null)
                    {
                        m_TargetGraphic = gameObject.AddComponent<Image>();
                    }
                }
                return m_TargetGraphic as Image;
            }
            set => m_TargetGraphic = value;
        }

        public virtual bool IsInteractable()
        {
            return m_Interactable && GroupsAllowInteraction();
        }

        // Nothing reads the selection headless (no keyboard navigation), so selecting keeps no state.
        public virtual void Select()
        {
        }

        // As in Unity, a selectable takes the press itself (it never reaches a parent's handler); selecting keeps no state.
        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        private bool GroupsAllowInteraction()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                    if (group.ignoreParentGroups)
                    {
                        return true;
                    }
                }
            }
            return true;
        }
    }
}
