// Stand-in for UnityEngine.UI.Slider: a value kept within minValue..maxValue, with onValueChanged; nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Clamps and stores a value, firing onValueChanged when it changes, but lacks Unity's
    /// wholeNumbers rounding, normalizedValue and SetValueWithoutNotify.
    /// </summary>
    public class Slider : Selectable
    {
        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;

        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float minValue
        {
            get => m_MinValue;
            set
            {
                if (m_MinValue != value)
                {
                    m_MinValue = value;
                    Set(m_Value);
                }
            }
        }

        public float maxValue
        {
            get => m_MaxValue;
            set
            {
                if (m_MaxValue != value)
                {
                    m_MaxValue = value;
                    Set(m_Value);
                }
            }
        }

        public virtual float value
        {
            get => m_Value;
            set => Set(value);
        }

        private void Set(float input)
        {
            float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == newValue)
            {
                return;
            }
            m_Value = newValue;
            onValueChanged.Invoke(newValue);
        }
    }
}
