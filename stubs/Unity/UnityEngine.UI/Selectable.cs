// Stand-in for UnityEngine.UI.Selectable: interactable state (own flag and parent CanvasGroups), target graphic.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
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
