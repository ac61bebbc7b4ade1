/*
 * Builds and serves the directed waypoint graph that vehicles follow over the road grid.
 * SetupWaypoints, reached through OnLoad, visits each road and, for each adjacent road, adds
 * neighbour links inside the tile and into that neighbour according to the road type. Road tiles
 * are rotated in 90° steps. GetNeighboursWhileRotated turns the neighbour's side back into the
 * tile's own frame, and GetRotatedWaypoint shifts waypoint indices to match before linking.
 * GetEmptyWaypoint then hands out free waypoints with enough road ahead and marks them used.
 */
using System.Collections.Generic;
using UnityEngine;
using Unity.Mathematics;
using Alvario.Extensions;
using Alvario.MyPlanetEarth.Interactables.Buildings;
using Alvario.MyPlanetEarth.Vehicles;
using static Alvario.MyPlanetEarth.Interactables.Buildings.Road;

namespace Alvario.MyPlanetEarth.Manager {

    public class WaypointManager : MonoBehaviour {
        /// <summary>
        /// Number of waypoints, counting the start, that must lie along the first-neighbour chain
        /// of a waypoint handed out by GetEmptyWaypoint.
        /// </summary>
        [SerializeField] private int emptyWaypointRoadDepth = 5;

        private readonly List<Waypoint> waypoints = new List<Waypoint>();
        
        public List<Waypoint> Waypoints { get { return waypoints; } }

        private static WaypointManager instance;
        public static WaypointManager Instance { get { return instance; } }

        private void Awake() {

            if (instance == null) {
                instance = this;
                return;
            }

            throw new DuplicateSingletonException();
        }

        public void OnLoad() {
            SetupWaypoints();
        }

        /// <summary>
        /// Makes up to Waypoints.Count random draws and takes the first unused waypoint whose chain
        /// reaches emptyWaypointRoadDepth. An empty list returns the new Waypoint created here. The
        /// result is marked used, so a caller must clear used when a vehicle leaves it, as
        /// RedirectVehicle does.
        /// </summary>
        public Waypoint GetEmptyWaypoint() {
            Waypoint waypoint = new Waypoint();

            // shuffle the waypoints list
            waypoints.Shuffle();

            // Each try draws a fresh random index, so one waypoint can be checked more than once
            // while another is never checked.
            for(int i = 0; i < waypoints.Count; i++) {
                int j = UnityEngine.Random.Range(0, waypoints.Count);
                waypoint = waypoints[j];

                if (!waypoint.used && GetNeighbourDepthCount(waypoint, emptyWaypointRoadDepth) == emptyWaypointRoadDepth) break;
            }

            waypoint.used = true;

            return waypoint;
        }

        /// <summary>
        /// Follows neighbour[0] from point and counts visited waypoints, stopping at depth or at a
        /// dead end. With depth 5, point plus four successors returns 5; if the third waypoint has
        /// no neighbours, it returns 3. The depth cap also ends the walk on looping roads, and
        /// depth 0 returns 0.
        /// </summary>
        private int GetNeighbourDepthCount(Waypoint point, int depth) {
            int count = 0;
            Waypoint iteratingPoint = point;

            while(count != depth) {
                count++;

                if (iteratingPoint.neighbour.Count == 0) return count;

                iteratingPoint = iteratingPoint.neighbour[0];
            }

            return count;
        }

        public void SetupWaypoints() {
            // A null entry ends the whole pass, so roads after it get no links.
            foreach (Road road in BuildingManager.Instance.GetBuildings<Road>()) {
                if(road == null) {
                    return;
                }
                
                CreateWaypointsForRoadTypes(road);
            }
        }

        /// <summary>
        /// Each neighbouring road is handled on its own: the handler finds which side the neighbour
        /// lies on and adds the links for that side.
        /// </summary>
        public void CreateWaypointsForRoadTypes(Road road) {
            foreach(Road roadNeighbour in road.RoadNeighbours) {
                if(road.RoadType == RoadTypes.Straight) {
                    CreateStraightRoadWaypoints(road, roadNeighbour);
                } else if(road.RoadType == RoadTypes.Curve) {
                    CreateCurvedRoadWaypoints(road, roadNeighbour);
                } else if(road.RoadType == RoadTypes.Branch) {
                    CreateBranchRoadWaypoints(road, roadNeighbour);
                } else if(road.RoadType == RoadTypes.Crossing)
                {
                    CreateCrossRoadWaypoints(road, roadNeighbour);
                }
            }
        }

        private void CreateStraightRoadWaypoints(Road road, Road roadNeighbor) {
            int2 tempRoadGridPosition = road.OriginCell.GridPosition;
            int2 tempRoadNeighbourGridPosition = roadNeighbor.OriginCell.GridPosition;
            Neighbors currentRoadNeighbours = Neighbors.None;
            
            // Encodes the neighbour's grid offset as one bit: y-1 gives 0x4, x-1 gives 0x8, y+1
            // gives 0x1 and x+1 gives 0x2. The offsets exclude each other, so at most one bit is
            // set, and a road that is not directly adjacent leaves the mask at None.
            if (tempRoadGridPosition.x + 0 == tempRoadNeighbourGridPosition.x && tempRoadGridPosition.y - 1 == tempRoadNeighbourGridPosition.y) {
                currentRoadNeighbours += 0x4;
            }

            if (tempRoadGridPosition.x - 1 == tempRoadNeighbourGridPosition.x && tempRoadGridPosition.y + 0 == tempRoadNeighbourGridPosition.y) {
                currentRoadNeighbours += 0x8;
            }

            if (tempRoadGridPosition.x + 0 == tempRoadNeighbourGridPosition.x && tempRoadGridPosition.y + 1 == tempRoadNeighbourGridPosition.y) {
                currentRoadNeighbours += 0x1;
            }

            if (tempRoadGridPosition.x + 1 == tempRoadNeighbourGridPosition.x && tempRoadGridPosition.y + 0 == tempRoadNeighbourGridPosition.y) {
                currentRoadNeighbours += 0x2;
            }
            
            // Y angle of the visual child in whole degrees, expected to be a multiple of 90 for
            // the rotation helpers.
            int rotation = (int)road.transform.GetChild(0).transform.localRotation.eulerAngles.y;
            
            // Links inside the tile, one per lane: rotated waypoint 2 leads to 1, and 0 leads to
            // 3.
            GetRotatedWaypoint(road.WayPoints, rotation, 2).neighbour.Add(GetRotatedWaypoint(road.WayPoints, rotation, 1));
            GetRotatedWaypoint(road.WayPoints, rotation, 0).neighbour.Add(GetRotatedWaypoint(road.WayPoints, rotation, 3));

            // Only the rotated Top and Down sides connect out. On Top, exit 1 feeds the
            // neighbour's waypoint 2; on Down, exit 3 feeds its waypoint 0. Any other side adds
            // nothing.
            if (GetNeighboursWhileRotated(rotation, currentRoadNeighbours) == Neighbors.Top) {
                GetRotatedWaypoint(road.WayPoints, rotation, 1).neighbour.Add(GetRotatedWaypoint(roadNeighbor.WayPoints, rotation, 2));

                return;
            }

            if (GetNeighboursWhileRotated(rotation, currentRoadNeighbours) == Neighbors.Down) {
                GetRotatedWaypoint(road.WayPoints, rotation, 3).neighbour.Add(GetRotatedWaypoint(roadNeighbor.WayPoints, rotation, 0));
                return;
            }
        }
        private void CreateCurvedRoadWaypoints(Road road, Road roadNeighbor) {
            int2 tempRoadGridPosition = road.OriginCell.GridPosition;
            int2 tempRoadNeighbourGridPosition = roadNeighbor.OriginCell.GridPosition;
            Neighbors currentRoadNeighbours = Neighbors.None;

            // Same one-bit offset mask as in CreateStraightRoadWaypoints.
            if (tempRoadGridPosition.x + 0 == tempRoadNeighbourGridPosition.x && tempRoadGridPosition.y - 1 == tempRoadNeighbourGridPosition.y) {
                currentRoadNeighbours += 0x4;
            }

            if (tempRoadGridPosition.x - 1 == tempRoadNeighbourGridPosition.x && tempRoadGridPosition.y + 0 == tempRoadNeighbourGridPosition.y) {
                currentRoadNeighbours += 0x8;
            }

            if (tempRoadGridPosition.x + 0 == tempRoadNeighbourGridPosition.x && tempRoadGridPosition.y + 1 == tempRoadNeighbourGridPosition.y) {
                currentRoadNeighbours += 0x1;
            }

            if (tempRoadGridPosition.x + 1 == tempRoadNeighbourGridPosition.x && tempRoadGridPosition.y + 0 == tempRoadNeighbourGridPosition.y) {
                currentRoadNeighbours += 0x2;
            }

            int rotation = (int)road.transform.GetChild(0).transform.localRotation.eulerAngles.y;

            // The curve's single inside link runs from rotated waypoint 0 to 2. A rotated Top
            // neighbour gets exit 1 linked to its waypoint 2, and a rotated Right neighbour gets 2
            // linked to its waypoint 3.
            GetRotatedWaypoint(road.WayPoints, rotation, 0).neighbour.Add(GetRotatedWaypoint(road.WayPoints, rotation, 2));

            if (GetNeighboursWhileRotated(rotation, currentRoadNeighbours) == Neighbors.Top) {
                GetRotatedWaypoint(road.WayPoints, rotation, 1).neighbour.Add(GetRotatedWaypoint(roadNeighbor.WayPoints, rotation, 2));
                return;
            }

            if (GetNeighboursWhileRotated(rotation, currentRoadNeighbours) == Neighbors.Right) {
                GetRotatedWaypoint(road.WayPoints, rotation, 2).neighbour.Add(GetRotatedWaypoint(roadNeighbor.WayPoints, rotation, 3));
                return;
            }
        }
        private void CreateCrossRoadWaypoints(Road road, Road roadNeighbor) {
            int2 tempRoadGridPosition = road.OriginCell.GridPosition;
            int2 tempRoadNeighbourGridPosition = roadNeighbor.OriginCell.GridPosition;
            Neighbors currentRoadNeighbours = Neighbors.None;

            // Same one-bit offset mask as in CreateStraightRoadWaypoints.
            if (tempRoadGridPosition.x + 0 == tempRoadNeighbourGridPosition.x && tempRoadGridPosition.y - 1 == tempRoadNeighbourGridPosition.y) {
                currentRoadNeighbours += 0x4;
            }

            if (tempRoadGridPosition.x - 1 == tempRoadNeighbourGridPosition.x && tempRoadGridPosition.y + 0 == tempRoadNeighbourGridPosition.y) {
                currentRoadNeighbours += 0x8;
            }

            if (tempRoadGridPosition.x + 0 == tempRoadNeighbourGridPosition.x && tempRoadGridPosition.y + 1 == tempRoadNeighbourGridPosition.y) {
                currentRoadNeighbours += 0x1;
            }

            if (tempRoadGridPosition.x + 1 == tempRoadNeighbourGridPosition.x && tempRoadGridPosition.y + 0 == tempRoadNeighbourGridPosition.y) {
                currentRoadNeighbours += 0x2;
            }

            int rotation = (int)road.transform.GetChild(0).transform.localRotation.eulerAngles.y;
            
            // Each side feeds one entry waypoint of the neighbour from three local waypoints,
            // leaving out the one whose index differs by two. Top feeds neighbour 2 from 1, 2 and
            // 3 (not 0). Right feeds neighbour 3 (not 1), Down feeds neighbour 0 (not 2), and Left
            // feeds neighbour 1 (not 3).
            if (GetNeighboursWhileRotated(rotation, currentRoadNeighbours) == Neighbors.Top) {
                GetRotatedWaypoint(road.WayPoints, rotation, 1).neighbour.Add(GetRotatedWaypoint(roadNeighbor.WayPoints, rotation, 2));
                GetRotatedWaypoint(road.WayPoints, rotation, 2).neighbour.Add(GetRotatedWaypoint(roadNeighbor.WayPoints, rotation, 2));
                GetRotatedWaypoint(road.WayPoints, rotation, 3).neighbour.Add(GetRotatedWaypoint(roadNeighbor.WayPoints, rotation, 2));
                return;
            }

            if (GetNeighboursWhileRotated(rotation, currentRoadNeighbours) == Neighbors.Right) {
                GetRotatedWaypoint(road.WayPoints, rotation, 2).neighbour.Add(GetRotatedWaypoint(roadNeighbor.WayPoints, rotation, 3));
                GetRotatedWaypoint(road.WayPoints, rotation, 3).neighbour.Add(GetRotatedWaypoint(roadNeighbor.WayPoints, rotation, 3));
                GetRotatedWaypoint(road.WayPoints, rotation, 0).neighbour.Add(GetRotatedWaypoint(roadNeighbor.WayPoints, rotation, 3));
                return;
            }
            
            if (GetNeighboursWhileRotated(rotation, currentRoadNeighbours) == Neighbors.Down) {
                GetRotatedWaypoint(road.WayPoints, rotation, 1).neighbour.Add(GetRotatedWaypoint(roadNeighbor.WayPoints, rotation, 0));
                GetRotatedWaypoint(road.WayPoints, rotation, 3).neighbour.Add(GetRotatedWaypoint(roadNeighbor.WayPoints, rotation, 0));
                GetRotatedWaypoint(road.WayPoints, rotation, 0).neighbour.Add(GetRotatedWaypoint(roadNeighbor.WayPoints, rotation, 0));
                return;
            }

            if (GetNeighboursWhileRotated(rotation, currentRoadNeighbours) == Neighbors.Left) {
                GetRotatedWaypoint(road.WayPoints, rotation, 1).neighbour.Add(GetRotatedWaypoint(roadNeighbor.WayPoints, rotation, 1));
                GetRotatedWaypoint(road.WayPoints, rotation, 2).neighbour.Add(GetRotatedWaypoint(roadNeighbor.WayPoints, rotation, 1));
                GetRotatedWaypoint(road.WayPoints, rotation, 0).neighbour.Add(GetRotatedWaypoint(roadNeighbor.WayPoints, rotation, 1));
            }
        }
        private void CreateBranchRoadWaypoints(Road road, Road roadNeighbor) {
            int2 tempRoadGridPosition = road.OriginCell.GridPosition;
            int2 tempRoadNeighbourGridPosition = roadNeighbor.OriginCell.GridPosition;
            Neighbors currentRoadNeighbours = Neighbors.None;

            // Same one-bit offset mask as in CreateStraightRoadWaypoints.
            if (tempRoadGridPosition.x + 0 == tempRoadNeighbourGridPosition.x && tempRoadGridPosition.y - 1 == tempRoadNeighbourGridPosition.y) {
                currentRoadNeighbours += 0x4;
            }

            if (tempRoadGridPosition.x - 1 == tempRoadNeighbourGridPosition.x && tempRoadGridPosition.y + 0 == tempRoadNeighbourGridPosition.y) {
                currentRoadNeighbours += 0x8;
            }

            if (tempRoadGridPosition.x + 0 == tempRoadNeighbourGridPosition.x && tempRoadGridPosition.y + 1 == tempRoadNeighbourGridPosition.y) {
                currentRoadNeighbours += 0x1;
            }

            if (tempRoadGridPosition.x + 1 == tempRoadNeighbourGridPosition.x && tempRoadGridPosition.y + 0 == tempRoadNeighbourGridPosition.y) {
                currentRoadNeighbours += 0x2;
            }
            
            int rotation = (int)road.transform.GetChild(0).transform.localRotation.eulerAngles.y;
            
            // Like the crossing, but with two sources per side. Top feeds neighbour 2 from 2 and
            // 1, Right feeds neighbour 3 from 2 and 0, and Down feeds neighbour 0 from 0 and 1.
            // There is no Left case, so a neighbour on the rotated Left side gets no link.
            if (GetNeighboursWhileRotated(rotation, currentRoadNeighbours) == Neighbors.Top) {
                GetRotatedWaypoint(road.WayPoints, rotation, 2).neighbour.Add(GetRotatedWaypoint(roadNeighbor.WayPoints, rotation, 2));
                GetRotatedWaypoint(road.WayPoints, rotation, 1).neighbour.Add(GetRotatedWaypoint(roadNeighbor.WayPoints, rotation, 2));
                return;
            }

            if (GetNeighboursWhileRotated(rotation, currentRoadNeighbours) == Neighbors.Right) {
                GetRotatedWaypoint(road.WayPoints, rotation, 2).neighbour.Add(GetRotatedWaypoint(roadNeighbor.WayPoints, rotation, 3));
                GetRotatedWaypoint(road.WayPoints, rotation, 0).neighbour.Add(GetRotatedWaypoint(roadNeighbor.WayPoints, rotation, 3));
                return;
            }

            if (GetNeighboursWhileRotated(rotation, currentRoadNeighbours) == Neighbors.Down) {
                GetRotatedWaypoint(road.WayPoints, rotation, 0).neighbour.Add(GetRotatedWaypoint(roadNeighbor.WayPoints, rotation, 0));
                GetRotatedWaypoint(road.WayPoints, rotation, 1).neighbour.Add(GetRotatedWaypoint(roadNeighbor.WayPoints, rotation, 0));
                return;
            }
        }

        /// <summary>
        /// Rotates a one-bit mask by shifting the bit down once per 90°, wrapping from below 0b0001
        /// to 0b1000. Example: 0x4 at 180° becomes 0x2, then 0x1; 0x1 at 90° becomes 0 and wraps to
        /// 0x8. A negative angle is first made positive, so -90 runs as 270, which is three steps.
        /// </summary>
        private Neighbors GetNeighboursWhileRotated(int rotation, Neighbors mask) {
            int tempMask = (int)mask;
            
            if (rotation < 0) {
                rotation = 360 + rotation;
            }
            
            while (rotation != 0) {
                tempMask /= 2;

                if (tempMask < 0b0001) {
                    tempMask = 0b1000;
                }

                rotation -= 90; 
            }

            return (Neighbors)tempMask;
        }

        /// <summary>
        /// Shifts arrayCount by rotation / 90 and wraps once by the array length. With four
        /// waypoints and rotation 270, index 2 becomes 5 and wraps to 1; index 3 at 90 becomes 4
        /// and wraps to 0. Only one wrap is applied, so the sum must stay within one array length
        /// of the valid range.
        /// </summary>
        private Waypoint GetRotatedWaypoint(Waypoint[] waypoints, int rotation, int arrayCount) {
            int rotationTimes = rotation / 90;
            int filteredArrayCount = arrayCount;

            filteredArrayCount += rotationTimes;

            if (filteredArrayCount < 0){
                filteredArrayCount += waypoints.Length;
            }else if (filteredArrayCount > waypoints.Length - 1){
                filteredArrayCount -= waypoints.Length;
            }
            
            return waypoints[filteredArrayCount];
        }
    }
}
