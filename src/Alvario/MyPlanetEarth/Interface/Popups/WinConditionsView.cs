/*
 * Rebuilds the list of victory missions. It clears its own children, then instantiates and sets up
 * one entry under this object for each mission in MissionManager.
 */
using UnityEngine;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class WinConditionsView : MonoBehaviour
    {
        [SerializeField]
        private WinConditionsViewEntry _entryPrefab;

        public void Setup()
        {
            gameObject.ClearContent();
            foreach (var mission in MissionManager.Instance.VictoryMissionList)
            {
                var entry = Instantiate(_entryPrefab, transform);
                entry.Setup(mission);
            }
        }
    }
}
