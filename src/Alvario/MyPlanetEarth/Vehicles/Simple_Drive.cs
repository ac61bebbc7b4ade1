/*
 * Moves a Vehicle along a graph of Waypoints. Each frame it turns toward the current waypoint and
 * drives forward. Within 4 units of that waypoint, it switches to the neighbour it picked at
 * random in advance. A waypoint's used flag marks occupancy: it is set while a vehicle targets the
 * waypoint, cleared when the vehicle leaves it or is destroyed, and the vehicle holds position
 * while its next chosen waypoint is marked used. A waypoint whose neighbour list has zero capacity
 * hands the vehicle to VehicleManager for redirection.
 */
using UnityEngine;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Vehicles
{
    [RequireComponent(typeof(Vehicle))]
    public class Simple_Drive : MonoBehaviour
    {
        public Waypoint currentWaypoint;

        private Vehicle vehicle;

        /// <summary>
        /// Index into the current waypoint's neighbour list; it is drawn when that waypoint becomes
        /// the target, so the next hop is fixed in advance.
        /// </summary>
        private int randomNeighbour;

        private Quaternion targetRotation;
        private Quaternion lastFrameTargetRotation;
        private float vehicleSpeed;

        void Start()
        {
            vehicle = GetComponent<Vehicle>();
            vehicleSpeed = vehicle.speed;
            currentWaypoint = vehicle.currentWaypoint;

            currentWaypoint.used = true;
            // The integer Random.Range excludes its upper bound, giving 0 to Count-1; with no
            // neighbours it returns 0.
            randomNeighbour = Random.Range(0, currentWaypoint.neighbour.Count);
        }

        void Update()
        {
            if (currentWaypoint == null) return;

            // Tests the list's Capacity rather than its Count. Setting IsRedirecting keeps this
            // branch and the arrival check below from firing again on later frames.
            if (currentWaypoint.neighbour.Capacity == 0 && 
                !vehicle.IsRedirecting)
            {
                currentWaypoint.used = false;
                StartCoroutine(VehicleManager.Instance.RedirectVehicle(vehicle));
                vehicle.IsRedirecting = true;
                
                return;
            }

            // The arrival radius is 4 units, and the check is skipped while the vehicle is
            // redirecting.
            if (Vector3.Distance(this.transform.position, currentWaypoint.coordinates) < 4.0f && 
                !vehicle.IsRedirecting)
            {
                currentWaypoint.used = false;

                // With no neighbours, the vehicle keeps its current waypoint and marks it used
                // again.
                if (currentWaypoint.neighbour.Count > 0)
                {
                    currentWaypoint = currentWaypoint.neighbour[randomNeighbour];
                }

                currentWaypoint.used = true;
                // Draws the next hop now, so the wait check below looks at the waypoint after this
                // one.
                randomNeighbour = Random.Range(0, currentWaypoint.neighbour.Count);
            }

            targetRotation = Quaternion.LookRotation(currentWaypoint.coordinates - transform.position);
            // The Slerp factor grows with speed and turnRatio; for example, speed 10, turnRatio
            // 0.5 and deltaTime 0.02 give 0.1 of the remaining turn per frame.
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, vehicle.speed * vehicle.turnRatio * Time.deltaTime);
            lastFrameTargetRotation = targetRotation;

            // A dead-end waypoint has no next hop to wait for, so the vehicle keeps driving
            // forward.
            if (currentWaypoint.neighbour.Count == 0)
            {
                transform.Translate(Vector3.forward * Time.deltaTime * vehicle.speed);

                return;
            }

            // The vehicle waits in place, still turning, while the chosen next waypoint is marked
            // used.
            if (!currentWaypoint.neighbour[randomNeighbour].used)
            {
                transform.Translate(Vector3.forward * Time.deltaTime * vehicle.speed);
            }
        }

        private void OnDestroy()
        {
            // Clears the flag so other vehicles do not wait on a waypoint held by a destroyed
            // vehicle.
            currentWaypoint.used = false;
        }
    }
}
