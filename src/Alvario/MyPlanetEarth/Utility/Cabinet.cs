using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Alvario.MyPlanetEarth.Utility
{
    /// <summary>
    /// A generic dictionary-based collection class that allows storing multiple values per key.
    /// Provides functionality to manage a collection where each key can have multiple associated values,
    /// with support for adding, retrieving, and clearing individual keys or the entire collection.
    /// </summary>
    /// <typeparam name="T">The type of keys used in the cabinet</typeparam>
    /// <typeparam name="U">The type of values stored in the cabinet</typeparam>
    public class Cabinet<T, U>
    {
        [JsonProperty]
        private Dictionary<T, List<U>> Dictionary { get; set; } = new Dictionary<T, List<U>>();

        public List<U> GetValues(T key)
        {
            if (!Dictionary.ContainsKey(key))
            {
                return new List<U>();
            }

            return Dictionary[key];
        }

        public List<T> GetKeys()
        {
            return Dictionary.Keys.ToList();
        }

        public void Add(T key, U element)
        {
            if (!Dictionary.ContainsKey(key))
            {
                Dictionary[key] = new List<U>();
            }

            Dictionary[key].Add(element);
        }

        public void SetValues(T key, List<U> values)
        {
            if (values == null)
            {
                return;
            }

            Dictionary[key] = values;
        }

        public void Clear(T key)
        {
            if (!Dictionary.ContainsKey(key))
            {
                return;
            }

            Dictionary[key].Clear();
        }

        public void Clear()
        {
            Dictionary.Clear();
        }

        public bool Any(T key)
        {
            if (!Dictionary.ContainsKey(key))
            {
                return false;
            }

            return Dictionary[key].Any();
        }

        public IEnumerator<KeyValuePair<T, List<U>>> GetEnumerator()
        {
            return Dictionary.GetEnumerator();
        }
    }
}
