/*
 * Keeps the number of cars and trucks in line with the traffic game value and the active
 * buildings. Setup starts a coroutine that may spawn one vehicle at a free waypoint every
 * spawnRate seconds, and it subscribes to traffic changes. Stop fades out the tracked vehicles,
 * ends this component's coroutines and unsubscribes, so Setup should only follow a Stop, as in
 * Restart. The _vehicles list is the source of truth, and _vehicleCount is rebuilt from it after
 * every add or remove.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.ResourceBuildings;
using Alvario.MyPlanetEarth.Utility;
using Alvario.MyPlanetEarth.Vehicles;

namespace Alvario.MyPlanetEarth.Manager {
    public class VehicleManager : MonoBehaviour {
        private readonly List<Vehicle> _vehicles = new List<Vehicle>();
        /// <summary>
        /// Per-type counts. The dictionary is empty until the first spawn and again after Stop;
        /// GetVehicleCount reads a missing key as 0.
        /// </summary>
        private readonly Dictionary<VehicleType, int> _vehicleCount = new Dictionary<VehicleType, int>();

        private static VehicleManager instance;
        public static VehicleManager Instance { get { return instance; } }

        [Header("Prefabs")]
        public GameObject carPrefab;
        public GameObject truckPrefab;

        [Header("Materials")]
        public List<Material> carMaterials = new List<Material>();
        public List<Material> truckMaterials = new List<Material>();

        [Header("Options")]
        public float vehicleToBuildingRatio = 2;
        public float spawnRate = 1f;
        public float transitionTime = 3f;

        [Tooltip("The lower the value, the smoother the transition.")]
        public float transitionSmoothness = 0.1f;

        private void Awake() {

            if(instance == null) {
                instance = this;
                return;
            }

            throw new DuplicateSingletonException();
        }

        public void Setup() {
            StartCoroutine(SpawnLoop());

            GameManager.Instance.GameValues.Traffic.OnValueChanged += OnTrafficChanged;
        }

        public void Stop() {
            foreach(Vehicle vehicle in instance._vehicles) {
                vehicle.FadeOut();
            }

            StopAllCoroutines();
            GameManager.Instance.GameValues.Traffic.OnValueChanged -= OnTrafficChanged;
            _vehicles.Clear();
            _vehicleCount.Clear();
        }

        public void Restart() {
            Stop();
            Setup();
        }

        private IEnumerator SpawnLoop() {
            while(true) {

                if(CanSpawn()) {
                    SpawnVehicle();
                }

                yield return new WaitForSeconds(spawnRate);
            }
        }

        private void SpawnVehicle() {
            int houseCount = 0;
            int factoryCount = 0;

            foreach(Building building in BuildingManager.Instance.GetBuildings()) {
                if (building.IsPaused()) continue;

                if(building is House) {
                    houseCount++;
                } else if(building is ProductEnergyBuilding || building is ResourceBuilding || building is ProcessBuilding) {
                    factoryCount++;
                }
            }

            // Cars are tried first, and trucks only when the car test fails. A type spawns only
            // when it has fewer vehicles than buildings / ratio and the building count is a whole
            // multiple of the ratio. With ratio 2 and 6 houses the cap is 3, so a car spawns while
            // there are under 3 cars. With 5 houses, 5 % 2 = 1, so no car spawns.
            if(houseCount / vehicleToBuildingRatio > GetVehicleCount(VehicleType.Car) && (int)(houseCount % vehicleToBuildingRatio) == 0) {
                Spawn(VehicleType.Car);
            } else if(factoryCount / vehicleToBuildingRatio > GetVehicleCount(VehicleType.Truck) && (int)(factoryCount % vehicleToBuildingRatio) == 0) {
                Spawn(VehicleType.Truck);
            }
        }

        private void Spawn(VehicleType vehicleType) {
            // GetEmptyWaypoint marks the waypoint used. Each material list needs at least one
            // entry for the random index to be valid.
            Waypoint entry = WaypointManager.Instance.GetEmptyWaypoint();

            if(vehicleType == VehicleType.Car) {
                Vehicle vehicle = Instantiate(carPrefab, entry.coordinates, Quaternion.identity).GetComponent<Vehicle>();
                vehicle.currentWaypoint = entry;
                vehicle.gameObject.GetComponentInChildren<Renderer>().material = carMaterials[Random.Range(0, carMaterials.Count)];
                _vehicles.Add(vehicle);
            }
            else if(vehicleType == VehicleType.Truck) {
                Vehicle vehicle = Instantiate(truckPrefab, entry.coordinates, Quaternion.identity).GetComponent<Vehicle>();
                vehicle.currentWaypoint = entry;
                vehicle.gameObject.GetComponentInChildren<Renderer>().material = truckMaterials[Random.Range(0, truckMaterials.Count)];
                _vehicles.Add(vehicle);
            }

            ComputeVehicleCount();
        }

        /// <summary>
        /// Coroutine that releases the vehicle's waypoint and starts its fade. After transitionTime
        /// it moves the vehicle to a fresh free waypoint and updates both the Vehicle and its
        /// Simple_Drive. It clears IsRedirecting last.
        /// </summary>
        public IEnumerator RedirectVehicle(Vehicle vehicle) {
            vehicle.currentWaypoint.used = false;
            StartCoroutine(vehicle.TransitionVisibility(transitionTime, 0f));

            yield return new WaitForSeconds(transitionTime);

            Waypoint exit = WaypointManager.Instance.GetEmptyWaypoint();
            StartCoroutine(vehicle.TransitionVisibility(0f, transitionTime));
            // The exit waypoint needs at least one neighbour, since the facing direction is taken
            // toward neighbour[0].
            vehicle.gameObject.transform.SetPositionAndRotation(exit.coordinates, Quaternion.LookRotation(exit.neighbour[0].coordinates - exit.coordinates));

            vehicle.currentWaypoint = exit;
            vehicle.GetComponent<Simple_Drive>().currentWaypoint = exit;
            vehicle.IsRedirecting = false;
        }

        public void RemoveVehicle(Vehicle vehicle) {
            _vehicles.Remove(vehicle);

            ComputeVehicleCount();
        }

        private void ComputeVehicleCount() {
            _vehicleCount[VehicleType.Car] = 0;
            _vehicleCount[VehicleType.Truck] = 0;

            foreach(Vehicle vehicle in _vehicles) {
                _vehicleCount[vehicle.Type]++;
            }
        }

        private int GetVehicleCount(VehicleType type) {
            if (!_vehicleCount.ContainsKey(type)) return 0;

            return _vehicleCount[type];
        }

        private int GetTotalVehicleCount() {
            return GetVehicleCount(VehicleType.Car) + GetVehicleCount(VehicleType.Truck);
        }

        private bool CanSpawn() {
            // The vehicle cap is a tenth of traffic, truncated. Traffic 47 gives 4, so a spawn is
            // allowed while fewer than 4 vehicles exist.
            return (int)(GameManager.Instance.GameValues.Traffic.GetValue() * 0.1f) > GetTotalVehicleCount();
        }

        private void OnTrafficChanged(int traffic) {

            // Example: traffic 30 caps at 3. With 5 vehicles the difference is 2, so two random
            // vehicles are removed. A rise in traffic removes nothing, and SpawnLoop fills up
            // later.
            int difference = GetTotalVehicleCount() - (int)(traffic * 0.1f);
            if (difference <= 0) {
                return;
            }
            
            for(int i = 0; i < difference; i++) {
                Vehicle vehicle = RandomUtility.GetRandomElement(_vehicles);
                // Removing before the next draw keeps the same vehicle from being picked twice and
                // keeps the counts current.
                RemoveVehicle(vehicle);
                vehicle.FadeOut();
            }
        }
    }
}
