/*
 * Contract for driving logic that is handed a Vector3 position.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Vehicles
{
    public interface IDriveAI
    {
        void Drive(Vector3 position);
    }
}
