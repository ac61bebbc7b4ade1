/*
 * A node in a graph of vehicle positions, with links to neighbouring nodes and a used flag. Both
 * constructors create an empty neighbour list, so it is never null after construction.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Vehicles
{
    public class Waypoint
    {
        public bool used;
        public Vector3 coordinates;
        public List<Waypoint> neighbour;
 
        public Waypoint(Vector3 position)
        {
            coordinates = position;
            neighbour = new List<Waypoint>();
        }
        
        public Waypoint()
        {
            coordinates = new Vector3();
            neighbour = new List<Waypoint>();
        }
    }
}
