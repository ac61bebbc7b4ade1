/*
 * Empty Unity component with no fields or behaviour, so attaching it changes nothing.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Manager
{
    public class PopulationNeedsManager : MonoBehaviour
    {
    }
}
