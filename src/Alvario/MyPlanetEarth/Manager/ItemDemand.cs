/*
 * Demand levels from LOW as 0 up to VERY_HIGH as 3.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Manager
{
    public enum ItemDemand
    {
        LOW,
        MEDIUM,
        HIGH,
        VERY_HIGH
    }
}
