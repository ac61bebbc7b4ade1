/*
 * Base for town hall views that report a summed value for each BNE type.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public abstract class TownhallBNEView : MonoBehaviour
    {
        public abstract float GetTotalBNEValue(BNEType type);
    }
}
