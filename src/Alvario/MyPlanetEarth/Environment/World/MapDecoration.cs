/*
 * Inspector data for a decoration placed on the map: its footprint in grid cells, an editor id
 * that other code sets, and a serialized list of the cells it covers. RequireComponent ensures a
 * BoxCollider is present.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Grids.Cells;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Environment.World
{
    [RequireComponent(typeof(BoxCollider))]
    public class MapDecoration : MonoBehaviour
    {
        [Header("MapDecoration Attributes")]
        [SerializeField] private Vector2Int sizeOnGrid;

        [Header("MapDecoration Runtimevalues")]
        [SerializeField] private int editorId;
        [SerializeField] private List<BaseCell> placedCells = new List<BaseCell>();

        public Vector2Int SizeOnGrid => sizeOnGrid;
        public int EditorId { get => editorId; set => editorId = value; }
    }
}
