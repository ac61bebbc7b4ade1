// Stand-in for UnityEngine.Behaviour: the enabled switch (OnEnable/OnDisable through MonoBehaviour).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool m_enabled = true;

        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value)
                {
                    return;
                }
                m_enabled = value;
                if (this is MonoBehaviour mb && !m_destroyed)
                {
                    mb.Refresh();
                }
            }
        }

        public bool isActiveAndEnabled => m_enabled && !m_destroyed && m_gameObject.activeInHierarchy;
    }
}
