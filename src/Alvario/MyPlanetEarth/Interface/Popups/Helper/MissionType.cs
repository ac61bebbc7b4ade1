/*
 * Enumerates mission kinds; Undefined comes first, so it is value 0 and the default of an unset
 * field.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public enum MissionType
    {
        Undefined,
        Achieve,
        Build,
        Destroy,
        Percentage,
        Import,
        Export,
        Produce,
        Increase,
        Reduce,
        Technology,
        Greater,
        Less,
        Comparison
    }
}
