/*
 * Picks random list or array elements, numbers, rotations and enum values through
 * UnityEngine.Random, so every result draws on Unity's shared random state. The element pickers
 * return default for a null or empty input instead of throwing, and the enum picker passes the
 * enum's values to the Array overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Utility
{
    public static class RandomUtility
    {
        public static T GetRandomElement<T>(this List<T> list)
        {
            if (list.IsNullOrEmpty())
            {
                return default;
            }

            // The integer Range excludes its maximum, so a Count of 3 yields 0, 1 or 2, always a
            // valid index.
            var randomIndex = UnityEngine.Random.Range(0, list.Count);
            return list[randomIndex];
        }

        public static T GetRandomElement<T>(T[] array)
        {
            if (array == null || !array.Any())
            {
                return default;
            }

            var randomIndex = UnityEngine.Random.Range(0, array.Length);
            return array[randomIndex];
        }

        public static T GetRandomElement<T>(Array array)
        {
            if (array == null || array.Length == 0)
            {
                return default;
            }

            var randomIndex = UnityEngine.Random.Range(0, array.Length);
            return (T)array.GetValue(randomIndex);
        }

        public static float GetRandom(float min, float max)
        {
            return UnityEngine.Random.Range(min, max);
        }

        /// <summary>
        /// Unlike the float overload above, max is never returned here.
        /// </summary>
        public static int GetRandom(int min, int max)
        {
            return UnityEngine.Random.Range(min, max);
        }

        public static Quaternion GetRandomRotation(Vector3 axis, float angleMin = 0, float angleMax = 359)
        {
            return Quaternion.AngleAxis(GetRandom(angleMin, angleMax), axis);
        }

        public static T GetRandomEnumeration<T>()
        {
            return GetRandomElement<T>(Enum.GetValues(typeof(T)));
        }
    }
}
