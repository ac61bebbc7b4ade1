/*
 * Caches a value produced by a subclass's Compute. The value changes only when ComputeValue runs,
 * which notifies listeners every time, even if the value is unchanged.
 */
using System;

namespace Alvario.MyPlanetEarth.Utility
{
    public abstract class DerivedValue<T>
    {
        public event Action<T> OnValueChanged;

        private T _value;

        public void ComputeValue()
        {
            _value = Compute();
            OnValueChanged?.Invoke(_value);
        }

        public T GetValue()
        {
            return _value;
        }

        protected abstract T Compute();
    }
}
