/*
 * Extension helpers for Unity vectors, ints, floats, game objects, transforms, components,
 * dictionaries and lists, each working on its own. The only shared state is the System.Random
 * field in ListExtensions, which Shuffle and GetRandom draw from, while the Unity-named shuffles
 * use UnityEngine.Random.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System;

namespace Alvario.Extensions
{
    public static class Vector2Extension
    {
        /// <summary>
        /// Rotate the given vector by float degrees and return it
        /// Usefull for Offsets
        /// </summary>
        public static Vector2 Rotate(this Vector2 v, float degrees)
        {
            // The angle is converted to radians once, and positive degrees turn counter-clockwise
            // in an x-right, y-up frame. For example, (1, 0) rotated by 90 gives about (0, 1).
            float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
            float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);

            // Both components are saved first because v.x is overwritten before the new v.y is
            // computed from the old x.
            float tx = v.x;
            float ty = v.y;
            v.x = (cos * tx) - (sin * ty);
            v.y = (sin * tx) + (cos * ty);
            return v;
        }
    }


    public static class IntExtension
    {
        /// <summary>
        /// Counts the number of 1-Bits in the value.
        /// For example, the value 0x1C (11100) will return 3.
        /// </summary>
        public static int CountBits(this int value)
        {
            int count = 0;
            while (value != 0)
            {
                count++;
                // value - 1 flips the lowest set bit and the zeros below it, so the AND clears
                // exactly that bit. For example, 11100 becomes 11000, then 10000, then 0, which
                // takes three passes.
                value &= value - 1;
            }
            return count;
        }
    }

    public static class FloatExtension
    {
        public static int RoundToNextNumberStep(this float value, int numberStep)
        {
            // Rounds to the nearest int first, then raises a non-multiple to the next multiple.
            // For example, 7.4 with step 5 gives 7, 7 % 5 is 2, and 7 - 2 + 5 = 10. A numberStep
            // of 0 throws DivideByZeroException.
            int roundToInt = Mathf.RoundToInt(value);
            if (roundToInt % numberStep != 0)
            {
                roundToInt = (roundToInt - (roundToInt % numberStep)) + numberStep;
            }
            return roundToInt;
        }
    }

    public static class GameObjectExtension
    {
        public static void SetLayerRecursively(this GameObject obj, int newLayer)
        {
            // Unity's overloaded == also treats a destroyed object as null, so a destroyed object
            // ends the walk without error.
            if (null == obj)
            {
                return;
            }

            obj.layer = newLayer;

            // Depth-first, so every descendant at any depth gets the layer.
            for (int i = 0; i < obj.transform.childCount; i++)
            {
                Transform child = obj.transform.GetChild(i);
                if (null == child || child == obj.transform)
                {
                    continue;
                }

                SetLayerRecursively(child.gameObject, newLayer);
            }
        }
    }

    public static class TransformExtension
    {
        public static bool ContainsChild(this Transform transform, Transform child)
        {
            // Only direct children are compared, so a grandchild returns false.
            int childCount = transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                if (child == transform.GetChild(i))
                    return true;
            }
            return false;
        }
    }

    public static class ComponentExtension
    {
        public static T CopyComponent<T>(this T original, GameObject destination) where T : Component
        {
            // The runtime type is used rather than T, so a subclass passed as its base type is
            // copied as the subclass.
            System.Type type = original.GetType();
            Component copy = destination.AddComponent(type);
            // Only public fields are collected, so properties and non-public fields keep whatever
            // values AddComponent gave the copy.
            var fields = GetAllFields(type);

            foreach (FieldInfo field in fields)
            {
                field.SetValue(copy, field.GetValue(original));
            }
            return copy as T;
        }

        public static IEnumerable<FieldInfo> GetAllFields(System.Type t)
        {
            if (t == null)
                return Enumerable.Empty<FieldInfo>();

            // Recursion stops when BaseType is null past System.Object. Inherited public fields
            // show up once per level and are set several times with the same value.
            return t.GetFields().Concat(GetAllFields(t.BaseType));
        }

    }

    public static class Vector3Extension
    {

        public static Vector2 xy(this Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }

        public static Vector2 xz(this Vector3 v)
        {
            return new Vector2(v.x, v.z);
        }

        public static Vector2 yz(this Vector3 v)
        {
            return new Vector2(v.y, v.z);
        }

        /// <summary>
        /// Vector3 is a struct, so the Set methods return a new vector and the caller's stays
        /// unchanged until it is reassigned.
        /// </summary>
        public static Vector3 SetX(this Vector3 v, float x)
        {
            return new Vector3(x, v.y, v.z);
        }

        public static Vector3 SetY(this Vector3 v, float y)
        {
            return new Vector3(v.x, y, v.z);
        }

        public static Vector3 SetZ(this Vector3 v, float z)
        {
            return new Vector3(v.x, v.y, z);
        }
    }

    public static class DictionaryExtensions
    {
        /// <summary>
        /// Loops through all dictionary values and does the action for each
        /// </summary>
        public static void ForEachValue<T, T2>(this IDictionary<T, T2> dictionary, Action<T2> action)
        {
            // For a Dictionary, adding or removing entries inside action makes this loop throw
            // InvalidOperationException.
            foreach (var item in dictionary.Values)
            {
                action.Invoke(item);
            }
        }
    }

    public static class ListExtensions
    {
        private static readonly System.Random RandomGen = new System.Random();

        public static IList<T> ShuffledUnity<T>(this IList<T> list)
        {
            // Works on a copy, so the input list keeps its order.
            var newList = new List<T>(list);
            var n = list.Count;
            // Fisher–Yates from the end: slot n swaps with a random slot in 0..n. Range(int, int)
            // excludes its maximum, hence n + 1.
            while (n > 1)
            {
                n--;
                var k = UnityEngine.Random.Range(0, n + 1);
                var value = newList[k];
                newList[k] = newList[n];
                newList[n] = value;
            }
            return newList;
        }

        public static void Shuffle<T>(this IList<T> list)
        {
            var n = list.Count;
            while (n > 1)
            {
                n--;
                var k = RandomGen.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        public static void ShuffleUnity<T>(this IList<T> list)
        {
            var n = list.Count;
            while (n > 1)
            {
                n--;
                var k = UnityEngine.Random.Range(0, n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        public static T GetRandom<T>(this IList<T> list)
        {
            // Next(0, Count) yields 0..Count-1. On an empty list it yields 0, and the indexer then
            // throws ArgumentOutOfRangeException.
            return list[RandomGen.Next(0, list.Count)];
        }


        public static List<T> Initialize<T>(this List<T> list, System.Func<T> assignment)
        {
            // Only existing slots are overwritten, so a list given just a capacity has Count 0 and
            // stays empty. assignment runs once per slot.
            for (int i = 0; i < list.Count; i++)
            {
                list[i] = assignment();
            }
            return list;
        }

        public static List<T> Initialize<T>(this List<T> list) where T : new()
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i] = new T();
            }
            return list;
        }

        /// <summary>
        /// Executes an Action for each item in the List, listing its current index
        /// </summary>
        public static List<T> ForEach<T>(this List<T> list, System.Action<T, int> action)
        {
            // Unlike List.ForEach, this passes the index as well and returns the list for
            // chaining.
            for (int i = 0; i < list.Count; i++)
            {
                action.Invoke(list[i], i);
            }
            return list;
        }

    }
}
