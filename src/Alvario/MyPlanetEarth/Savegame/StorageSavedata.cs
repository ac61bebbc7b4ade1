using System.Collections.Generic;
using Alvario.MyPlanetEarth.Interactables;

namespace Alvario.MyPlanetEarth.Savegame
{
    /// <summary>
    /// Savedata for a storage. Just contains the item and theire numbers
    /// </summary>
    public class StorageSavedata : Savedata
    {
        //Dictonaries are saved as "arrays" in the json. Mapping item id to the number of items
        public Dictionary<int, int> Items = new Dictionary<int, int>();

        /// <summary>
        /// Compress the data of a storage
        /// </summary>
        /// <param name="slots">The slots that needs to be compressed</param>
        public void AddDataFromSlots(List<StorageSlot> slots)
        {
            foreach (var slot in slots)
            {
                Items.Add(slot.item.Id, slot.count);
            }
        }
    }
}
