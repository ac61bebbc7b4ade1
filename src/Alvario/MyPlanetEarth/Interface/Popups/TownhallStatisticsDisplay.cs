/*
 * Calls Setup on every statistics entry assigned in the inspector, in list order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class TownhallStatisticsDisplay : MonoBehaviour
    {
        [SerializeField]
        List<TownhallStatisticsDisplayEntry> _entries;

        public void Setup()
        {
            _entries.ForEach(entry => entry.Setup());
        }
    }
}
