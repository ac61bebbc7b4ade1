/*
 * Spawns one entry per storable item under the content transform. A flip toggle reorders the
 * entries either by translated name or by stock count. Each sort replaces the entry list with a
 * sorted copy and then writes the list order into the transforms' sibling indices, which sets
 * their order in the layout.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    using Configuration.Templates;
    using Helper;

    public class GlobalStorageView : MonoBehaviour
    {
        [SerializeField] private GlobalStorageViewEntry _entryPrefab;
        [SerializeField] private Transform _content;
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private FlipToggle _sortToggle;

        /// <summary>
        /// Holds the spawned entries in their current display order.
        /// </summary>
        List<GlobalStorageViewEntry> _entries = new List<GlobalStorageViewEntry>();

        public void Setup(List<StorableTemplate> items)
        {
            foreach (var item in items)
            {
                // Each call appends new entries to the list that already exists.
                var entry = Instantiate(_entryPrefab, _content);
                entry.Setup(item);
                _entries.Add(entry);
            }
            // The toggle switches between the two sort methods.
            _sortToggle.Setup(SortAlphabetical, SortNumerical, FlipToggleButtonType.RIGHT);
            // A normalized vertical position of 1 scrolls the list to its top.
            _scrollRect.verticalNormalizedPosition = 1;
        }

        private void SortAlphabetical()
        {
            // Sorting uses the translated name, so the order follows the current language.
            _entries = _entries.OrderBy(x => x.ItemName).ToList();
            UpdateSiblingIndices();
        }

        private void SortNumerical()
        {
            // Puts the highest stock first; because LINQ ordering is stable, entries with equal
            // counts keep their previous relative order.
            _entries = _entries.OrderByDescending(x => x.ItemCount).ToList();
            UpdateSiblingIndices();
        }

        private void UpdateSiblingIndices()
        {
            for (var i = 0; i < _entries.Count; i++)
            {
                // Sibling index i moves the entry to position i under its parent, so the visible
                // order matches the list.
                _entries[i].transform.SetSiblingIndex(i);
            }
        }
    }
}
