using Alvario.MyPlanetEarth.Configuration.Templates;
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;

namespace Alvario.MyPlanetEarth.Interactables
{
    /// <summary>
    /// Component for Buildings with type of storage or building which store local items.
    /// The methods provided can be overwritten by a subclass which knows
    /// the internal needs.
    /// </summary>
    public class StorageBehaviour : MonoBehaviour
    {
        [Header("StorageBehaviour Runtimevalues")]
        [SerializeField]
        protected List<StorageSlot> slots = new List<StorageSlot>();

        public UnityAction<MissionValues> OnItemAddedMission;
        public UnityAction<MissionValues> OnItemRemovedMission;

        #region Accessors

        /// <summary>
        /// Returns the total count of items stored in the building.
        /// </summary>
        public int CurrentStorage
        {
            get
            {
                int count = 0;
                slots.ForEach(slot => count += slot.count);
                return count;
            }
        }

        public List<StorageSlot> Slots { get { return slots; } }

        #endregion

        #region Events

        public event Action<StorableTemplate, int> OnItemAdded;
        public event Action<StorableTemplate, int> OnItemRemoved;
        public event Action OnStorageCleared;

        #endregion

        #region Methods

        private void Start()
        {
            OnItemAdded += SetupItemAddedEvent;
            OnItemRemoved += SetupItemRemovedEvent;
        }

        private void SetupItemAddedEvent(StorableTemplate storable, int amount)
        {
            MissionValues helper = new MissionValues(storable.Id, amount);
            OnItemAddedMission?.Invoke(helper);
        }

        private void SetupItemRemovedEvent(StorableTemplate storable, int amount)
        {
            MissionValues helper = new MissionValues(storable.Id, amount);
            OnItemRemovedMission?.Invoke(helper);
        }

        /// <summary>
        /// Adds an object to this building local storage.
        /// </summary>
        public virtual void AddToStorage(StorableTemplate item, int count)
        {
            if (item == null)
                return;

            var slot = slots.Find(x => x.id == item.Id);
            if (slot == null)
                slots.Add(new StorageSlot(item, count));
            else
                slot.count += count;

            OnItemAdded?.Invoke(item, count);
        }

        /// <summary>
        /// Removes an object from this building local storage.
        /// </summary>
        public virtual void RemoveFromStorage(StorableTemplate item, int count)
        {
            var slot = slots.Find(x => x.id == item.Id);
            if (slot == null || slot.count < count)
                return;

            slot.count -= count;

            if (slot.count == 0)
                slots.Remove(slot);

            OnItemRemoved?.Invoke(item, count);
        }

        public virtual void RemoveAllItems()
        {
            slots.Clear();
            OnStorageCleared?.Invoke();
        }

        public virtual void MoveContentToOtherStorage(StorageBehaviour other)
        {
            foreach (var slot in slots)
                other.AddToStorage(slot.item, slot.count);

            slots.Clear();
            OnStorageCleared?.Invoke();
        }

        /// <summary>
        /// Returns the count of items with the same id in this storage.
        /// </summary>
        public int GetItemCountInStorage(StorableTemplate item)
        {
            int itemCount = 0;
            foreach (var slot in slots)
            {
                if (slot.item.Id == item.Id)
                    itemCount += slot.count;
            }

            return itemCount;
        }

        /// <summary>
        /// Returns true if an item is in this storage.
        /// </summary>
        public bool IsItemInStorage(StorableTemplate item)
        {
            foreach (var slot in slots)
            {
                if (slot.item == item && slot.count > 0)
                    return true;
            }

            return false;
        }

        #endregion
    }

    [Serializable]
    public class StorageSlot
    {
        public StorableTemplate item { get; private set; }
        public int id { get; private set; }
        public int count { get; set; }

        public StorageSlot(StorableTemplate item, int count)
        {
            this.item = item;
            this.id = item.Id;
            this.count = count;
        }
    }
}
