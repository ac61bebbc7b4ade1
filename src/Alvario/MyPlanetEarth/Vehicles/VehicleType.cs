/*
 * Vehicle kinds; Car is value 0 and the default.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Vehicles
{
    public enum VehicleType
    {
        Car,
        Truck
    }
}
