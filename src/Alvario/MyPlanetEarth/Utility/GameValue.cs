/*
 * Wraps a value and raises OnValueChanged on every assignment, even of an equal value. Subclasses
 * can write _value directly to skip the notification.
 */
using System;

namespace Alvario.MyPlanetEarth.Utility
{
    public class GameValue<T>
    {
        public event Action<T> OnValueChanged;

        protected T _value;

        public virtual T Value
        {
            get { return _value; }
            set
            {
                _value = value;
                OnValueChanged?.Invoke(_value);
            }
        }
    }
}
