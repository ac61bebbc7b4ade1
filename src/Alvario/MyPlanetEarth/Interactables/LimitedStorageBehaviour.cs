/*
 * Storage with a configurable capacity, ten by default. It raises OnStorageFull whenever an
 * addition leaves the stored amount at or above that capacity.
 */
using System;
using UnityEngine;
using Alvario.MyPlanetEarth.Configuration.Templates;

namespace Alvario.MyPlanetEarth.Interactables
{
    public class LimitedStorageBehaviour : StorageBehaviour
    {
        [Header("LimitedStorageBehaviour Attributes")]
        [SerializeField]
        private int maxStorage = 10;

        public int MaxStorage => maxStorage;
        /// <summary>
        /// Uses &gt;= so storage holding more than maxStorage still counts as full.
        /// </summary>
        public bool IsFull => CurrentStorage >= maxStorage;

        public event Action OnStorageFull;

        public override void AddToStorage(StorableTemplate item, int count)
        {
            base.AddToStorage(item, count);

            // Checked after every add, so each further add while full raises the event again.
            if (IsFull)
            {
                OnStorageFull?.Invoke();
            }
        }
    }
}
