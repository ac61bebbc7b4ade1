/*
 * Defines a Unity MonoBehaviour component with no fields, methods or behavior.
 */
using UnityEngine;

using Alvario.MyPlanetEarth.Savegame;


namespace Alvario.MyPlanetEarth.Manager
{
    public class TrashManager : MonoBehaviour
    {
    }
}
