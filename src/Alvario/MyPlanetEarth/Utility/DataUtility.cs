/*
 * Extension and helper methods for collections. On null or empty input, each returns a default or
 * empty result instead of throwing.
 */
using System.Collections.Generic;
using System.Linq;

namespace Alvario.MyPlanetEarth.Utility
{
    /// <summary>
    /// Utility class providing extension methods for working with collections and lists.
    /// Includes methods for checking null/empty collections, navigating elements, and manipulating list data.
    /// </summary>
    public static class DataUtility
    {
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> collection)
        {
            return collection == null || !collection.Any();
        }

        public static T NextElement<T>(List<T> list, T element)
        {
            if (list.IsNullOrEmpty())
            {
                return default;
            }

            var currentIndex = list.IndexOf(element);
            // An element not in the list gives index -1, which wraps to the first item. For [a, b,
            // c] and c, (2 + 1) % 3 picks a.
            var nextIndex = (currentIndex + 1) % list.Count;

            return list[nextIndex];
        }

        public static T Top<T>(this IEnumerable<T> collection, int index = 0)
        {
            if (collection.IsNullOrEmpty())
            {
                return default;
            }

            // The index counts back from the end: 0 is the last element and 1 the one before it.
            // An index at or past the count throws from ElementAt.
            return collection.ElementAt(collection.Count() - 1 - index);
        }

        public static List<T> GetTopElements<T>(this List<T> list, int count)
        {
            var result = new List<T>();
            if (list == null)
            {
                return result;
            }

            // Starts count places before the end, clamped at 0, so the result keeps list order.
            // Five items with count 2 give items 3 and 4, and a count above five gives all five.
            for (var i = UnityEngine.Mathf.Max(list.Count - count, 0); i < list.Count; ++i)
            {
                if (i >= list.Count)
                {
                    break;
                }

                result.Add(list[i]);
            }

            return result;
        }
    }
}
