/*
 * Declares an empty component with no fields, methods or behaviour.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.GUI
{
    public class PopupCanvas : MonoBehaviour
    {
    }
}
