/*
 * One DayNightSun target holding light rotation, intensity and colour, created as an asset from
 * the editor menu.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Environment.SunSettings
{
    [CreateAssetMenu(fileName = "SunPhase", menuName = "Environemnt/SunPhase")]
    public class SunPhase : ScriptableObject
    {
        public Vector3 rotation;
        public float intensity;
        public Color color;
    }
}
