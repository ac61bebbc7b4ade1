using System;
using System.Collections.Generic;

namespace Alvario.MyPlanetEarth.Helper
{
    /// <summary>
    /// A weighted random selection system that allows choosing random items based on their assigned weights.
    /// Items with higher weights have a proportionally greater chance of being selected.
    /// Uses an accumulated weight system to ensure proper probability distribution.
    /// </summary>
    /// <typeparam name="T">The type of items to be randomly selected.</typeparam>
    class WeightedRandom<T>
    {
        public struct Entry
        {
            public double accumulatedWeight;
            public T item;
        }

        private List<Entry> entries = new List<Entry>();
        private double accumulatedWeight;
        private Random rand = new Random();

        public List<Entry> Entries => entries;

        public void AddEntry(T item, double weight)
        {
            accumulatedWeight += weight;
            entries.Add(new Entry { item = item, accumulatedWeight = accumulatedWeight });
        }

        public T GetRandom()
        {
            double r = rand.NextDouble() * accumulatedWeight;

            foreach (Entry entry in entries)
            {
                if (entry.accumulatedWeight >= r)
                {
                    return entry.item;
                }
            }
            return default;
        }
    }
}
