using System;
using static Alvario.MyPlanetEarth.Interface.Pin;

namespace Alvario.MyPlanetEarth.Pins
{
    public interface IPinOwner
    {
        void ShowPin(string spritename, PinType pinType);
        event Action OnPinConditionReached;

        /// <summary>
        /// If this function is called, the pin fired an event because the condition has been reached.
        /// </summary>
        void OnPinClicked();

        /// <summary>
        /// Called if the pin as a unity object is destroyed.
        /// </summary>
        void OnPinDestroyed();

    }
}
