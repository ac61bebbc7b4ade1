/*
 * Shows the last eight claimed items of a recycling factory as a fixed row of eight icon slots.
 * Setup clears old children, builds the slots empty, subscribes UpdateUI to the storage-cleared
 * event and fills them; Dispose removes that subscription. UpdateUI maps the factory's
 * claim-history ids to storable templates slot by slot.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class RecyclingFactoryHistoryView : MonoBehaviour
    {
        [SerializeField] private RecyclingFactoryHistoryViewEntry _entryPrefab;
        [SerializeField] private Transform _content;
        
        
        private readonly List<RecyclingFactoryHistoryViewEntry> _entries = new List<RecyclingFactoryHistoryViewEntry>();

        private RecyclingFactory _recyclingFactory;
        
        
        public void Setup(RecyclingFactory recyclingFactory)
        {
            _content.ClearContent();
            _entries.Clear();
            
            // With a null factory the view stays empty and no event is hooked.
            if (recyclingFactory == null)
            {
                return;
            }

            _recyclingFactory = recyclingFactory;
            
            for (var i = 0; i < 8; i++)
            {
                var entry = Instantiate(_entryPrefab, _content);
                entry.Setup(null);
                _entries.Add(entry);
            }

            _recyclingFactory.Storage.OnStorageCleared += UpdateUI;
            
            UpdateUI();
        }


        public void Dispose()
        {
            if (_recyclingFactory != null)
            {
                _recyclingFactory.Storage.OnStorageCleared -= UpdateUI;
            }
        }

        public void UpdateUI()
        {
            var history = _recyclingFactory.ClaimHistory.GetTopElements(8);
            
            for (var i = 0; i < _entries.Count; i++)
            {
                // Slots past the end of the history get null and are hidden; e.g. three history
                // ids fill slots 0 to 2 and leave slots 3 to 7 empty.
                var item = i < history.Count? Configuration.Templates.StorableTemplate.GetTemplateById(history[i]) : null;
                _entries[i].Setup(item);
            }
        }
    }
}
