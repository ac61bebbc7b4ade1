using System.Collections.Generic;
using Alvario.MyPlanetEarth.Interactables;

namespace Alvario.MyPlanetEarth.Savegame
{
    /// <summary>
    /// Storage Savedata for the sequential storage. 
    /// Timestamps have to be saved aswell.
    /// </summary>
    public class SequentialStorageSavedata : StorageSavedata
    {
        public List<SequentialStorageTimestamp> timestamps = new List<SequentialStorageTimestamp>();

        /// <summary>
        /// In addition to the slot data it's necessary to save the timestamps
        /// </summary>
        /// <param name="storage"> The storage</param>
        public void Save(SequentialStorageBehaviour storage)
        {
            if (storage == null)
                return;
            AddDataFromSlots(storage.Slots);

            //It's important that the element not used anymore are removed
            timestamps.Clear();
            storage.Timestamps.ForEach(timestamp =>
            {
                timestamps.Add(timestamp);
            });
        }
    }
}
