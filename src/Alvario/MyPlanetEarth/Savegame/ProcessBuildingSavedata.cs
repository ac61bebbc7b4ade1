using UnityEngine;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Manager;
using static Alvario.MyPlanetEarth.Interactables.House;

namespace Alvario.MyPlanetEarth.Savegame
{
    /// <summary>
    /// Savedata for buildings, that have Production and Storages
    /// </summary>
    public class ProcessBuildingSavedata : BuildingSavedata
    {
        public int ProcessId;
        public StorageSavedata LocalStorageSavedata;

        // Buildings with multiple production options have to safe the choosen one
        public int ItemTemplateId = -1;

        public int Oil;
    }
}
