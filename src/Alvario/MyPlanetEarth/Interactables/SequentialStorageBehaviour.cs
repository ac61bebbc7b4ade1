/*
 * Keeps one timestamp per stored unit so the contents can be listed in the order they were added.
 * AddToStorage and RemoveFromStorage adjust the timestamps before passing to the base storage.
 * Clearing and moving content drop all timestamps. Load refills the slots through the base method
 * so that no fresh timestamps are made, then restores the saved timestamps.
 */
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Savegame;
using System.Collections.Generic;
using System.Linq;

namespace Alvario.MyPlanetEarth.Interactables
{
    public class SequentialStorageBehaviour : LimitedStorageBehaviour
    {
        public List<SequentialStorageTimestamp> Timestamps { get; private set; } = new List<SequentialStorageTimestamp>();

        #region Public

        public override void AddToStorage(StorableTemplate item, int count)
        {
            // Adding 3 units records three timestamps for that item id, all taken at nearly the
            // same moment.
            for (int i = 0; i < count; i++)
            {
                Timestamps.Add(new SequentialStorageTimestamp(item.Id));
            }
            base.AddToStorage(item, count);
        }

        public override void RemoveFromStorage(StorableTemplate item, int count)
        {
            // Each unit removes the newest timestamp for the item; if fewer timestamps exist than
            // count, the extra iterations remove nothing.
            for (int i = 0; i < count; i++)
            {
                RemoveRecentTimestamp(item);
            }
            base.RemoveFromStorage(item, count);
        }

        public override void RemoveAllItems()
        {
            Timestamps.Clear();
            base.RemoveAllItems();
        }

        public override void MoveContentToOtherStorage(StorageBehaviour other)
        {
            Timestamps.Clear();
            base.MoveContentToOtherStorage(other);
        }

        public void Load(SequentialStorageSavedata data)
        {
            Slots.Clear();
            Timestamps.Clear();
            foreach (var item in data.Items)
            {
                StorableTemplate template = StorableTemplate.GetTemplateById(item.Key);
                // Calling base directly skips the override, so loaded items don't get new
                // timestamps that would conflict with the saved ones.
                base.AddToStorage(template, item.Value);
            }
            data.timestamps.ForEach((timestamp) =>
            {
                Timestamps.Add(timestamp);
            });
        }

        public List<StorableTemplate> GetItems()
        {
            var itemList = new List<StorableTemplate>();

            // Yields one entry per stored unit, oldest first: apple, pear, apple added in that
            // order gives [apple, pear, apple]. OrderBy is stable, so equal timestamps keep their
            // list order.
            var orderedTimestamps = Timestamps.OrderBy(x => x.Timestamp);
            foreach (var timestamp in orderedTimestamps)
            {
                itemList.Add(StorableTemplate.GetTemplateById(timestamp.ItemId));
            }
            return itemList;
        }

        #endregion

        #region Private

        /// <summary>
        /// Removes the timestamp related to the most recent added item.
        /// </summary>
        private void RemoveRecentTimestamp(StorableTemplate item)
        {
            // OrderByDescending buffers the list before yielding, so removing from Timestamps
            // inside the loop is allowed; the return limits each call to one removal.
            var orderedTimestamps = Timestamps.OrderByDescending(x => x.Timestamp);
            foreach (var timestamp in orderedTimestamps)
            {
                if(timestamp.ItemId == item.Id)
                {
                    Timestamps.Remove(timestamp);
                    return;
                }
            }
        }

        #endregion
    }
}
