/*
 * Decides which buildings are paused for lack of energy or of workers by sharing the available
 * totals among buildings in priority order. Any change to energy, required energy, population or
 * workplaces triggers a full recalculation. Both lists are cleared and each is refilled by its own
 * greedy pass; shortage sounds then play on state changes, and each non-road building is told to
 * update its paused conditions. BuildingManager owns this object, exposes its lists and calls
 * OnDestroy to remove the event subscriptions.
 */
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.ProductionBuildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.ResourceBuildings;

namespace Alvario.MyPlanetEarth.Manager {
    public class BuildingPauseRules {
        
        private delegate int PriorityMethod(Building building);

        private readonly BuildingManager _buildingManager;
        
        /// <summary>
        /// Shortage state from the previous recalculation, kept so that sounds play only when the
        /// state changes.
        /// </summary>
        private bool _energyShortage;
        private bool _populationShortage;

        private List<Building> energyBasedPausedBuilings = new List<Building>();
        private List<Building> workplacesBasedPausedBuildings = new List<Building>();

        public List<Building> EnergyBasedPausedBuildings { get { return energyBasedPausedBuilings; } }
        public List<Building> WorkplaceBasedPausedBuildings { get { return workplacesBasedPausedBuildings; } }
        
        /// <summary>
        /// Subscribes through GameManager.Instance, which therefore has to be set when the owning
        /// BuildingManager runs Awake.
        /// </summary>
        public BuildingPauseRules(BuildingManager buildingManager) {
            _buildingManager = buildingManager;
            GameManager.Instance.GameValues.Energy.OnValueChanged += ConditionCheck;
            GameManager.Instance.GameValues.TotalRequiredEnergy.OnValueChanged += ConditionCheck;
            GameManager.Instance.GameValues.Population.OnValueChanged += ConditionCheck;
            GameManager.Instance.GameValues.Workplaces.OnValueChanged += ConditionCheck;
        }

        public void OnDestroy() {
            GameManager.Instance.GameValues.Energy.OnValueChanged -= ConditionCheck;
            GameManager.Instance.GameValues.TotalRequiredEnergy.OnValueChanged -= ConditionCheck;
            GameManager.Instance.GameValues.Population.OnValueChanged -= ConditionCheck;
            GameManager.Instance.GameValues.Workplaces.OnValueChanged -= ConditionCheck;
        }

        public void Reset() {
            energyBasedPausedBuilings.Clear();
            workplacesBasedPausedBuildings.Clear();
        }

        /// <summary>
        /// The changed value is ignored; everything is recomputed from the current totals.
        /// SetPausedConditions runs last, after both lists have been rebuilt.
        /// </summary>
        private void ConditionCheck(int value) {
            Reset();

            EnergyCheck();
            WorkplacesCheck();
            HandleSounds();
            
            foreach (Building building in _buildingManager.GetBuildings()) {
                building.SetPausedConditions();
            }
        }

        /// <summary>
        /// Greedy allocation in ascending EnergyPriority: each building takes its upgraded energy
        /// cost from what is left, or is paused if the cost does not fit. A paused building
        /// consumes nothing, so a later, cheaper one can still run. With 10 energy and costs 4, 8,
        /// 3 in that order, the first runs (6 left), the second is paused, and the third runs (3
        /// left).
        /// </summary>
        private void EnergyCheck() {
            List<Building> buildings = SortByEnergyPriority(_buildingManager.GetBuildings());
            int energy = GameManager.Instance.GameValues.Energy.GetValue();
            foreach (Building building in buildings) {
                // Energy producers, and buildings already paused for a missing road, never draw
                // from the pool or enter the list.
                if (building is EnergyBuilding || building.IsConditionPaused(Building.PauseConditions.NoRoad)) {
                    continue;
                }
                
                int cost = BuildingsTemplate.GetUpgradedRequiredEnergy(building);

                // Buildings that need no energy are never paused by this check.
                if (cost == 0) {
                    continue;
                }
                
                if (energy < cost) {
                    energyBasedPausedBuilings.Add(building);
                } else {
                    energy -= cost;
                }
            }
        }
        
        /// <summary>
        /// Runs the same greedy pass over population against upgraded workplace counts. Energy
        /// buildings take part here; only road-paused buildings and buildings with no workplaces
        /// are skipped.
        /// </summary>
        private void WorkplacesCheck() {
            List<Building> buildings = SortByWorkplacePriority(_buildingManager.GetBuildings());
            int population = GameManager.Instance.GameValues.Population.GetValue();
            foreach (Building building in buildings) {
                if (building.IsConditionPaused(Building.PauseConditions.NoRoad)) {
                    continue;
                }
                
                int cost = BuildingsTemplate.GetUpgradedWorkplaces(building);
                
                if (cost == 0) {
                    continue;
                }

                if (population < cost) {
                    workplacesBasedPausedBuildings.Add(building);
                } else {
                    population -= cost;
                }
            }
        }

        /// <summary>
        /// For energy, both the start and the end of a shortage play a sound; for population, only
        /// the start does.
        /// </summary>
        private void HandleSounds() {
            bool energyShortage = energyBasedPausedBuilings.Any();
            bool populationShortage = workplacesBasedPausedBuildings.Any();

            if (!_energyShortage && energyShortage) {
                SoundManager.Instance.PlayPowerShortageSound();
            } else if (_energyShortage && !energyShortage) {
                SoundManager.Instance.PlayPowerRestoredSound();
            }
            
            if (!_populationShortage && populationShortage) {
                SoundManager.Instance.PlayPopulationShortageSound();
            }

            _energyShortage = energyShortage;
            _populationShortage = populationShortage;
        }

        private List<Building> SortByWorkplacePriority(List<Building> buildings) {
            return SortByPriority(buildings, GetWorkplacePriority);    
        }

        private List<Building> SortByEnergyPriority(List<Building> buildings) {
            return SortByPriority(buildings, GetEnergyPriority);    
        }

        /// <summary>
        /// Sorts a copy, so the manager's list is untouched. Lower priority values come first and
        /// are served first. List.Sort is not stable, so buildings with equal priority have no
        /// guaranteed order.
        /// </summary>
        private List<Building> SortByPriority(List<Building> buildings, PriorityMethod sortFunction) {
            List<Building> sortedBuildings = new List<Building>(buildings);

            sortedBuildings.Sort((a, b) => {
                int priorityA = sortFunction.Invoke(a);
                int priorityB = sortFunction.Invoke(b);

                if (priorityA > priorityB) {
                    return 1;
                } else if (priorityA < priorityB) {
                    return -1;
                } else {
                    return 0;
                }
            });

            return sortedBuildings;
        }

        /// <summary>
        /// The first matching type test wins, so the order of these checks decides the value for a
        /// building that matches several. Dumps come first (0), then energy, resource, production
        /// and recycling buildings, and everything else last (5).
        /// </summary>
        private int GetWorkplacePriority(Building building) {
            if (building is TrashDepony) {
                return 0;
            }
            if (building is AtomicTrashDepony) {
                return 0;
            }

            if (building is EnergyBuilding) {
                return 1;
            }

            if (building is ResourceBuilding) {
                return 2;
            }

            if (building is ProductionBuilding) {
                return 3;
            }

            if (building is RecyclingBuilding) {
                return 4;
            }

            return 5;
        }

        /// <summary>
        /// The value comes from the template, so all buildings of one template share a priority.
        /// </summary>
        private int GetEnergyPriority(Building building) {
            if (building == null) {
                return 0;
            }

            return building.Template.EnergyPriority;
        }
    }
}
