/*
 * Declares Highlighter as a MonoBehaviour component with no fields or methods of its own.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Effects
{
    public class Highlighter : MonoBehaviour
    {
    }
}
