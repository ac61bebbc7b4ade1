/*
 * Places road tiles on the grid and keeps each tile's shape and rotation in step with the roads
 * next to it. Settling or deleting a road collects the orthogonally adjacent road tiles. From how
 * many there are and where they sit, it picks a straight, curve, branch or crossing shape, turns
 * the first child to match and swaps the mesh material. Roads in the 3x3 cell area returned for
 * the origin cell are then asked to recompute their shapes the same way. Each settled road also
 * adds four waypoints to the shared WaypointManager list and removes them on delete, and Save
 * writes the tile as a building record named "Road".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Helper.Placement;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;
using Alvario.MyPlanetEarth.Vehicles;
using Unity.Mathematics;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interactables.Buildings
{
    public class Road : Building, IMultiPlaceable
    {
        /// <summary>
        /// Each value is a single bit, so sides can be combined, e.g. Top | Left = 9.
        /// </summary>
        [Flags]
        public enum Neighbors
        {
            None = 0,
            Top = 1,
            Right = 2,
            Down = 4,
            Left = 8
        }

        /// <summary>
        /// SetRoadNeighbours adds this on each side of GridSize when it gathers NeighbourCells;
        /// with (0,0) the search area is just GridSize.
        /// </summary>
        [Header("Road Attributes")]
        [SerializeField]
        private int2 layerOffset = new(0, 0);

        /// <summary>
        /// Filled by SetRoadNeighbours and sorted by origin x; the setup methods depend on that
        /// order through First and Last.
        /// </summary>
        [SerializeField]
        private List<Road> roadNeighbours = new();

        [Header("Road Runtimevalues")]
        [SerializeField]
        private RoadTypes roadType;

        /// <summary>
        /// Indexed by (int)RoadType, so the entries must follow RoadTypes order: Straight, Curve,
        /// Branch, Crossing.
        /// </summary>
        [SerializeField]
        private List<Material> _roadMaterials = new();

        public RoadTypes RoadType { get => roadType; protected set => roadType = value; }
        public List<Road> RoadNeighbours => roadNeighbours;

        /// <summary>
        /// Filled only by InitializeWaypoints during Settle; until then the entries are null, which
        /// OnDrawGizmosSelected checks.
        /// </summary>
        private readonly Waypoint[] wayPoints = new Waypoint[4];

        public override void Setup()
        {
            // The config is loaded before base.Setup runs; LoadNextPlaceable later reads
            // Template.BuildPrice.
            LoadConfig<Configuration.Templates.SocialBuildingsTemplate>((int)Configuration.Config.ConfigType.SOCIAL_BUILDING);
            base.Setup();
        }

        public Waypoint[] WayPoints => wayPoints;

        private void InitializeWaypoints()
        {
            // The four points sit a quarter cell off the scaled grid position in x and z, in the
            // order +z-left, +z-right, -z-right, -z-left. Example: position (2,3) with cell size
            // (4,4) gives (7,0,13), (9,0,13), (9,0,11), (7,0,11).
            var cellSize = BaseGrid.Instance.CellSize;

            wayPoints[0] = new Waypoint(new Vector3((OriginCell.GridPosition.x * cellSize.x) + (-0.25f * cellSize.x), 0, (OriginCell.GridPosition.y * cellSize.y) + (0.25f * cellSize.y)));
            wayPoints[1] = new Waypoint(new Vector3((OriginCell.GridPosition.x * cellSize.x) + (0.25f * cellSize.x), 0, (OriginCell.GridPosition.y * cellSize.y) + (0.25f * cellSize.y)));
            wayPoints[2] = new Waypoint(new Vector3((OriginCell.GridPosition.x * cellSize.x) + (0.25f * cellSize.x), 0, (OriginCell.GridPosition.y * cellSize.y) + (-0.25f * cellSize.y)));
            wayPoints[3] = new Waypoint(new Vector3((OriginCell.GridPosition.x * cellSize.x) + (-0.25f * cellSize.x), 0, (OriginCell.GridPosition.y * cellSize.y) + (-0.25f * cellSize.y)));

            // This only adds the points to the shared list; Settle calls SetupWaypoints afterwards
            // so the manager processes them.
            WaypointManager.Instance.Waypoints.AddRange(wayPoints);
        }

        private void OnDrawGizmosSelected()
        {
            // Waypoints are created in Settle, so a road that has not settled draws nothing.
            if (wayPoints[0] == null)
            {
                return;
            }

            foreach (var waypoint in wayPoints)
            {
                // Red marks a waypoint flagged as used and green a free one; lines and cubes then
                // show each linked neighbour waypoint.
                if (waypoint.used)
                    Gizmos.color = Color.red;
                else
                    Gizmos.color = Color.green;

                Gizmos.DrawSphere(waypoint.coordinates + Vector3.up, 0.4f);

                if (waypoint.neighbour.Count > 0)
                {
                    foreach (var neighbour in waypoint.neighbour)
                    {
                        Gizmos.DrawLine(waypoint.coordinates, neighbour.coordinates + Vector3.up);
                        Gizmos.DrawCube(neighbour.coordinates + Vector3.up, Vector3.one);
                    }
                }
            }
        }

        private void DeInitializeWaypoints()
        {
            foreach (var waypoint in wayPoints)
            {
                // Each of this road's waypoints is removed first, and only then does the manager
                // rebuild from the points that remain.
                WaypointManager.Instance.Waypoints.Remove(waypoint);
            }
            WaypointManager.Instance.SetupWaypoints();
        }

        public AssetLoadOperation<GameObject> LoadNextPlaceable()
        {
            // Returns null when the price exceeds current money, so having exactly the price is
            // enough.
            if (Template.BuildPrice > GameManager.Instance.Money) return null;
            return ResourceManager.Instance.LoadRessource<GameObject>("Buildings/Road.prefab");
        }

        public override void Settle(BaseCell originCell)
        {
            base.Settle(originCell);

            // The road's own rotation is cleared because each shape is expressed only through the
            // first child's local rotation.
            this.transform.eulerAngles = Vector3.zero;
            SetRoadNeighbours();
            // This road's shape is set first, then roads in the 3x3 area recompute so that they
            // now count this road as a neighbour.
            SetOrientations();
            UpdateNeighbourOrientations();
            // Waypoints are added after the shapes are settled, and SetupWaypoints runs last so
            // the manager sees the new points.
            InitializeWaypoints();
            WaypointManager.Instance.SetupWaypoints();
        }

        public override void Delete()
        {
            base.Delete();
            // After base.Delete, the neighbour lists and nearby road shapes are recomputed, and
            // this road's waypoints leave the manager list.
            SetRoadNeighbours();
            UpdateNeighbourOrientations();
            DeInitializeWaypoints();
        }

        public override bool IsRotatable() => false;

        public override bool IsInteractable() => false;

        public override void SetPausedConditions()
        {

        }

        public void UpdateNeighbourOrientations()
        {
            // Every cell in this area that holds a Road recomputes its shape, including diagonal
            // cells and this road's own cell.
            var currentRoads = GridUtility.GetCellsInArea(OriginCell, new int2(3, 3));
            foreach (var cell in currentRoads)
            {
                if (cell.Placeable != null && cell.Placeable.GetComponent<Road>() != null)
                {
                    cell.Placeable.GetComponent<Road>().SetOrientations();
                }
            }
        }

        private void SetRoadNeighbours(BaseCell cell = null)
        {
            // Falls back to the origin cell; if there is no cell at all, both neighbour lists keep
            // their old contents.
            cell ??= OriginCell;

            if (cell == null)
            {
                return;
            }

            NeighbourCells.Clear();
            // The search area is GridSize widened by layerOffset on each side, with the cell
            // itself filtered out; SetupBranchRoad later uses this list to find the open side.
            NeighbourCells = GridUtility.GetNonDiagonalCellsInArea(cell, GridSize + layerOffset * 2, GridSize).Where(x => x.GridPosition.x != cell.GridPosition.x || x.GridPosition.y != cell.GridPosition.y).ToList();
            roadNeighbours.Clear();
            // The order is left, right, up (+y), down (-y).
            var indizes = new List<int2>
            {
                new(cell.GridPosition.x - 1, cell.GridPosition.y),
                new(cell.GridPosition.x + 1, cell.GridPosition.y),
                new(cell.GridPosition.x, cell.GridPosition.y + 1),
                new(cell.GridPosition.x, cell.GridPosition.y - 1)
            };
            
            foreach (var index in indizes)
            {
                var gridCell = BaseGrid.Instance.GetCell(index);
                if (RoadRuleset.IsRoadCell(gridCell))
                {
                    roadNeighbours.Add(gridCell.Placeable.GetComponent<Road>());
	            }
			}

            // OrderBy is stable, so ties in x keep insertion order and the result runs left, up,
            // down, right for whichever neighbours exist. Example: left and up neighbours give
            // [left, up].
            roadNeighbours = roadNeighbours.OrderBy(x => x.OriginCell.GridPosition.x).ToList();
        }

        public void SetOrientations(BaseCell cell = null)
        {
            cell ??= OriginCell;

            if (cell == null)
            {
                return;
            }

            SetRoadNeighbours(cell);

            // With no adjacent road, the shape, rotation and material stay as they were.
            if (roadNeighbours.Count == 0)
            {
                return;
            }

            if (roadNeighbours.Count == 1)
            {
                SetupStraightRoad(cell.GridPosition);
            }
            else if (roadNeighbours.Count == 2)
            {
                SetupCurveOrStraightRoad(cell.GridPosition);
            }
            else if (roadNeighbours.Count == 3)
            {
                SetupBranchRoad(cell.GridPosition);
            }
            else
            {
                // Reached when all four sides hold a road.
                SetupCrossingRoad();
            }

            // The material follows the chosen type; if the list is shorter than the index, the
            // current material stays.
            var index = (int)RoadType;
            if (index < _roadMaterials.Count)
                GetComponentInChildren<MeshRenderer>().sharedMaterial = _roadMaterials[index];
        }

        private void SetupStraightRoad(int2 roadCellIndex)
        {
            // A neighbour on the same row lies left or right, so the road is turned 90 degrees to
            // run along x; otherwise it stays at 0 and runs along y. A single neighbour gives a
            // dead end that is drawn straight.
            if (roadNeighbours.First().OriginCell.GridPosition.y == roadCellIndex.y)
            {
                transform.GetChild(0).localEulerAngles = new Vector3(0, 90, 0);
            }
            else
            {
                transform.GetChild(0).localEulerAngles = new Vector3(0, 0, 0);
            }

            RoadType = RoadTypes.Straight;
        }

        private void SetupCurveOrStraightRoad(int2 roadCellIndex)
        {
            var neighbour1 = roadNeighbours.First().OriginCell;
            var neighbour2 = roadNeighbours.Last().OriginCell;

            // Differing in both x and y means one horizontal and one vertical neighbour, which
            // makes a curve; a shared row or column means a straight road.
            if (neighbour1.GridPosition.x != neighbour2.GridPosition.x && neighbour1.GridPosition.y != neighbour2.GridPosition.y)
            {
                // Because of the x ordering, the first neighbour is the up or down one only when
                // there is no left neighbour. The cases are: up+right gives 0, down+right gives
                // 90, left+down gives 180, and left+up falls through to 270.
                if (neighbour1.GridPosition.x == roadCellIndex.x && neighbour1.GridPosition.y > roadCellIndex.y && neighbour2.GridPosition.x == roadCellIndex.x + 1)
                {
                    transform.GetChild(0).localEulerAngles = new Vector3(0, 0, 0);
                }
                else if (neighbour1.GridPosition.x == roadCellIndex.x && neighbour1.GridPosition.y < roadCellIndex.y && neighbour2.GridPosition.x == roadCellIndex.x + 1)
                {
                    transform.GetChild(0).localEulerAngles = new Vector3(0, 90, 0);
                }
                else if (neighbour1.GridPosition.x == roadCellIndex.x - 1 && neighbour2.GridPosition.y < roadCellIndex.y)
                {
                    transform.GetChild(0).localEulerAngles = new Vector3(0, 180, 0);
                }
                else
                {
                    transform.GetChild(0).localEulerAngles = new Vector3(0, 270, 0);
                }

                RoadType = RoadTypes.Curve;
            }
            else
            {
                // Left+right puts left first, on the same row, which gives 90; up+down puts up
                // first, which gives 0.
                SetupStraightRoad(roadCellIndex);
            }
        }

        private void SetupBranchRoad(int2 roadCellIndex)
        {
            // Removing the cells that hold a road neighbour leaves the open side, and the first
            // remaining cell decides the rotation.
            var emptyCells = new List<BaseCell>(NeighbourCells);
            foreach (var roadNeighbour in roadNeighbours)
            {
                emptyCells.Remove(emptyCells.Find(x => x.GridPosition.x == roadNeighbour.OriginCell.GridPosition.x && x.GridPosition.y == roadNeighbour.OriginCell.GridPosition.y));
            }

            var neighbourIndex = emptyCells.First().GridPosition;
            // The open side sets the rotation: left gives 0, up (+y) gives 90, right gives 180,
            // and down gives 270.
            if (neighbourIndex.x < roadCellIndex.x)
            {
                transform.GetChild(0).localEulerAngles = new Vector3(0, 0, 0);
            }
            else if (neighbourIndex.y > roadCellIndex.y)
            {
                transform.GetChild(0).localEulerAngles = new Vector3(0, 90, 0);
            }
            else if (neighbourIndex.x > roadCellIndex.x)
            {
                transform.GetChild(0).localEulerAngles = new Vector3(0, 180, 0);
            }
            else
            {
                transform.GetChild(0).localEulerAngles = new Vector3(0, 270, 0);
            }

            roadType = RoadTypes.Branch;
        }

        private void SetupCrossingRoad()
        {
            roadType = RoadTypes.Crossing;
            // All four sides connect, so the rotation is fixed at zero.
            transform.GetChild(0).localEulerAngles = new Vector3(0, 0, 0);
        }

        /// <summary>
        /// The order matters because each value's integer indexes _roadMaterials.
        /// </summary>
        public enum RoadTypes
        {
            Straight,
            Curve,
            Branch,
            Crossing
        }

        public override void Save(Savegame.Savegame savegame)
        {
            // A fresh record is created before base.Save on each call, and the asset name is set
            // afterwards; the record is then appended, so every call adds one entry.
            Savedata = new BuildingSavedata();
            base.Save(savegame);
            Savedata.AssetName = "Road";
            savegame.BaseBuildingsSaveData.Add(Savedata);
        }
    }
}
