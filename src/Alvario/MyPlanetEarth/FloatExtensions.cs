/*
 * Approximate float equality: true when the difference is below epsilon (0.01 by default), so
 * 1.005 matches 1.0.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth
{
    public static class FloatExtensions
    {
        public static bool IsEqual(this float value, float other, float epsilon = 0.01f)
        {
            return Mathf.Abs(value - other) < epsilon;
        }
    }
}
