using Unity.Mathematics;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Utility
{
    /// <summary>
    /// Utility class providing mathematical operations for vector manipulation and direction calculations.
    /// Includes methods for finding dominant directions, rotating vectors, calculating distances between points,
    /// and other vector-related operations.
    /// </summary>
    public static class MathUtility
    {
        /// <summary>
        /// Finds the dominant unit vector direction of a 2D vector by comparing x and y components.
        /// Returns a normalized vector aligned with the axis that has the greater absolute value,
        /// with components clamped between -1 and 1.
        /// </summary>
        /// <param name="vector">The input vector to analyze</param>
        /// <returns>A unit vector pointing in the dominant direction</returns>
        public static int2 DominantDirection(int2 vector)
        {
            if (Mathf.Abs(vector.x) > Mathf.Abs(vector.y))
            {
                return new int2(Mathf.Clamp(vector.x, -1, 1), 0);
            }

            return new int2(0, Mathf.Clamp(vector.y, -1, 1));
        }

        public static int2 RotateClockwise(int2 direction)
        {
            if (direction.x > 0)
            {
                return new int2(0, -1);
            }

            if (direction.y > 0)
            {
                return new int2(1, 0);
            }

            if (direction.x < 0)
            {
                return new int2(0, 1);
            }

            return new int2(-1, 0);
        }

        public static int2 Abs(int2 vector)
        {
            return new int2(Mathf.Abs(vector.x), Mathf.Abs(vector.y));
        }

        public static int Distance(int2 pointA, int2 pointB)
        {
            var difference = Abs(pointB - pointA);
            if (difference.x > difference.y)
            {
                return difference.x;
            }

            return difference.y;
        }

        public static bool IsNumberInRange(int number, int min, int max)
        {
            return number >= min && number < max;
        }

        public static bool IsNumberInRange(int number, int2 range)
        {
            return IsNumberInRange(number, range.x, range.y);
        }
    }
}
