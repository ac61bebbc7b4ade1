using System.Collections.Generic;
using UnityEngine;
using Alvario.MyPlanetEarth.Interactables;

namespace Alvario.MyPlanetEarth.Savegame
{
    /// <summary>
    /// The same as the ProcessBuildingSavedata but for Farms, which includes data about their grown up fields
    /// </summary>
    public class FarmSavedata : ProcessBuildingSavedata
    {
        public List<Vector2Int> FieldOriginCells = new List<Vector2Int>();
    }
}
