/*
 * Hands out elements without repeats until each has been given once, then refills the remaining
 * list from the full list. Sequential and random draws remove from the same remaining list, so
 * mixing them shares one cycle. Random draws also try to avoid the element last drawn at random,
 * which matters after a refill, when that element is available again.
 */
using System.Collections.Generic;
using System.Linq;

namespace Alvario.MyPlanetEarth.Utility
{
    /// <summary>
    /// A class that manages a pool of elements with support for sequential and random access.
    /// Provides methods to retrieve elements either in order or randomly, with the ability
    /// to get multiple elements at once. Ensures randomized elements are not repeated consecutively.
    /// </summary>
    /// <typeparam name="T">The type of elements stored in the pool</typeparam>
    public class Pool<T>
    {
        /// <summary>
        /// The total number of elements, not the number left in the current cycle.
        /// </summary>
        public int Count => _elements.Count;

        private readonly List<T> _elements = new List<T>();
        private readonly List<T> _currentElements = new List<T>();
        /// <summary>
        /// Index in _elements of the last random pick, where -1 means none yet. Equal elements
        /// share the index of their first occurrence.
        /// </summary>
        private int _previousRandomElementId = -1;

        public Pool(params T[] elements)
        {
            _elements.AddRange(elements);
            _currentElements.AddRange(elements);
        }

        public Pool(List<T> elements)
        {
            _elements.AddRange(elements);
            _currentElements.AddRange(elements);
        }

        public T GetNext()
        {
            if (!_elements.Any())
            {
                return default;
            }

            CheckCurrentPool();
            // Taking index 0 gives constructor order: for Pool(a, b, c), successive calls return
            // a, b, c, then a again after the refill.
            return TakeElement(0);
        }

        public List<T> GetNext(int count)
        {
            var elements = new List<T>();
            for (int i = 0; i < count; i++)
            {
                elements.Add(GetNext());
            }

            return elements;
        }

        public T GetRandom()
        {
            if (!_elements.Any())
            {
                return default;
            }

            CheckCurrentPool();
            return TakeRandomElement();
        }

        public List<T> GetRandom(int count)
        {
            var elements = new List<T>();
            for (int i = 0; i < count; i++)
            {
                elements.Add(GetRandom());
            }

            return elements;
        }

        private T TakeRandomElement()
        {
            var element = RandomUtility.GetRandomElement(_currentElements);
            // If the pick matches the previous random one, the next remaining element is used
            // instead, wrapping to the first. With only one element left, this is that same
            // element.
            if (CheckPreviousRandomElement(element))
            {
                element = DataUtility.NextElement(_currentElements, element);
            }

            SetPreviousRandomElement(element);
            // Remove drops only the first equal entry, so duplicate values are taken one at a
            // time.
            _currentElements.Remove(element);

            return element;
        }

        private T TakeElement(int index)
        {
            var element = _currentElements[index];
            _currentElements.Remove(element);

            return element;
        }

        private void CheckCurrentPool()
        {
            if (!_currentElements.Any())
            {
                _currentElements.AddRange(_elements);
            }
        }

        private bool CheckPreviousRandomElement(T element)
        {
            return _elements.IndexOf(element) == _previousRandomElementId;
        }

        private void SetPreviousRandomElement(T element)
        {
            _previousRandomElementId = _elements.IndexOf(element);
        }
    }
}
