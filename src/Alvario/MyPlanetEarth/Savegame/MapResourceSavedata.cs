using UnityEngine;

namespace Alvario.MyPlanetEarth.Savegame
{
    /// <summary>
    /// Savedata for resources on the map
    /// </summary>
    public class MapResourceSavedata : Savedata
    {
        public string Name;
        public Vector3 Position;
        public Vector3 Rotation;
        public int LeftResources;
        public Vector2Int OriginCellIndex = Vector2Int.zero;
    }
}
