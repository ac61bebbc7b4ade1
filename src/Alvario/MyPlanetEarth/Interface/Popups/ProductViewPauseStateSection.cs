/*
 * Shows or hides one UI object per configured pause condition, following a building's
 * pause-condition flags. Setup stores the building, subscribes UpdateUI to its pause-state event
 * and draws once. UnregisterEvents is the matching release of that subscription, and it skips the
 * call when Setup never ran.
 */
using System;
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Interactables;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class ProductViewPauseStateSection : MonoBehaviour
    {
        [Serializable]
        public class PauseStateEntry
        {
            [SerializeField] public Building.PauseConditions pauseCondition;
            [SerializeField] public GameObject entry;
        }
        
        [SerializeField] protected List<PauseStateEntry> _pauseStateEntries;

        protected Building _building;

        public virtual void Setup(Building building)
        {
            _building = building;
            _building.OnPauseStateChanged += UpdateUI;
            UpdateUI();
        }

        public bool HasPauseCondition(Building building)
        {
            foreach (var pauseStateEntry in _pauseStateEntries)
            {
                // Enum.HasFlag is true when every bit of the entry's condition is set, so an entry
                // whose condition is the zero value always matches.
                if (building.PauseCondition.HasFlag(pauseStateEntry.pauseCondition))
                {
                    return true;
                }
            }

            return false;
        }

        public void UnregisterEvents()
        {
            if (_building != null)
            {
                _building.OnPauseStateChanged -= UpdateUI;
            }
        }

        /// <summary>
        /// The pauseStates argument is not read; each entry is re-evaluated from
        /// _building.PauseCondition, so Setup must have run first.
        /// </summary>
        public virtual void UpdateUI(Building.PauseStates pauseStates = Building.PauseStates.ConditionPaused)
        {
            _pauseStateEntries.ForEach(pauseStateEntry =>
            {
                pauseStateEntry.entry.SetActive(_building.PauseCondition.HasFlag(pauseStateEntry.pauseCondition));
            });
        }
    }
}
