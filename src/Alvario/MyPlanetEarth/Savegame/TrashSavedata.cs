/*
 * Saved state of one world trash container: its load, its grid cell position and its container
 * type.
 */
using Newtonsoft.Json;
using Alvario.MyPlanetEarth.Interactables;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Savegame
{
    public class TrashSavedata : Savedata
    {
        public float load;
        public Vector2Int cellPosition = Vector2Int.zero;
        public WorldTrashContainer.ContainerType type;
    }
}
