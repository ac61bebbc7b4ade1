using System;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Savegame
{
    /// <summary>
    /// Meta Information for a save file, which is saved with the save file, so when the 
    /// saverfile wants to display all save files, it doesn't have to load the complid savegame data
    /// </summary>
    [Serializable]
    public class SavegameInfo
    {
        public int ScenarioId = -1;
        public string Name;
        public string SavegameName;
        public DateTime DateTime;
    }
}
