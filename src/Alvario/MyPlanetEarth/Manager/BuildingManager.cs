/*
 * Keeps the scene-wide registry of placed buildings and answers queries over it by type or
 * template id. It also owns the highlight mask that limits interaction to one building. Buildings
 * add and remove themselves through RegisterBuilding and UnregisterBuilding, which fire
 * OnBuildingRegistered and OnBuildingUnregistered; from Start, those events are relayed as
 * MissionValues with amount 1 for mission tracking. A BuildingPauseRules instance created in Awake
 * rebuilds the energy-paused and workplace-paused lists, which are exposed through this class.
 * Static helpers load a building prefab by template name, instantiate it and hand it to placement
 * through navigation mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.SocialBuildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings;
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Parser;
using UnityEngine;
using UnityEngine.Events;

namespace Alvario.MyPlanetEarth.Manager {
    public class BuildingManager : MonoBehaviour {

        private static BuildingManager instance;
        /// <summary>
        /// RegisterBuilding skips a building that is already present, so this list holds no
        /// duplicates. It includes roads; each query decides whether to filter them out.
        /// </summary>
        private readonly List<Building> registeredBuildings = new List<Building>();


        [Header("BuildingsManager References")]
        [SerializeField]
        private GameObject problemPinPrefab;
        [SerializeField]
        private GameObject sleepingEffectPrefab;

        private BuildingPauseRules _buildingPauseRules;

        //mask variables
        private Building _maskedBuilding;

        public UnityAction<MissionValues> OnBuildingRegisteredMission;
        public UnityAction<MissionValues> OnBuildingUnregisteredMission;
        
        public static BuildingManager Instance => instance;
        public GameObject ProblemPinPrefab => problemPinPrefab;
        public GameObject SleepingEffectPrefab => sleepingEffectPrefab;
        /// <summary>
        /// These are the live lists owned by BuildingPauseRules, which clears and refills them on
        /// every recalculation, so callers should not keep them across changes.
        /// </summary>
        public List<Building> EnergyBasedPausedBuildings => _buildingPauseRules.EnergyBasedPausedBuildings;
        public List<Building> WorkplaceBasedPausedBuildings => _buildingPauseRules.WorkplaceBasedPausedBuildings;

        public event Action<Building> OnBuildingRegistered;
        public event Action<Building> OnBuildingUnregistered;
        
        private void Awake() {
            // The pause rules are built only for the accepted instance, because their constructor
            // subscribes to game value events; a second manager throws DuplicateSingletonException
            // instead of replacing the first.
            if (instance == null) {
                instance = this;
                _buildingPauseRules = new BuildingPauseRules(this);
            } else {
                throw new DuplicateSingletonException();
            }
        }

        /// <summary>
        /// From here on, every registry change is relayed as a mission event keyed by the
        /// building's template id.
        /// </summary>
        private void Start() {
            OnBuildingUnregistered += SetupBuildingUnregisteredMission;
            OnBuildingRegistered += SetupBuildingRegisteredMission;
        }

        /// <summary>
        /// Clears the static reference and removes the pause rules' subscriptions to the game value
        /// events.
        /// </summary>
        private void OnDestroy() {
            instance = null;
            _buildingPauseRules.OnDestroy();
        }

        /// <summary>
        /// Each building counts as one unit: registering a building whose template id is 12 raises
        /// OnBuildingRegisteredMission with (12, 1f).
        /// </summary>
        private void SetupBuildingRegisteredMission(Building building) {
            MissionValues missionValues = new MissionValues(building.Template.Id, 1f);
            
            OnBuildingRegisteredMission?.Invoke(missionValues);
        }
        private void SetupBuildingUnregisteredMission(Building building) {
            MissionValues missionValues = new MissionValues(building.Template.Id, 1f);
            
            OnBuildingUnregisteredMission?.Invoke(missionValues);
        }

        /// <summary>
        /// The building is added before the event fires, so handlers that query the registry
        /// already see it. A repeated registration returns without firing anything.
        /// </summary>
        public void RegisterBuilding(Building building) {
            
            if (registeredBuildings.Contains(building)) {
                return;
            }
            registeredBuildings.Add(building);
            OnBuildingRegistered?.Invoke(building);
        }
        
        /// <summary>
        /// The building is removed before the event fires, so handlers no longer find it. An
        /// unknown building is ignored and no event fires.
        /// </summary>
        public void UnregisterBuilding(Building building) {
            if (!registeredBuildings.Contains(building)) {
                return;
            }
            registeredBuildings.Remove(building);
            OnBuildingUnregistered?.Invoke(building);
        }


        /// <summary>
        /// Excludes Road instances and returns a new list, so callers can change the result without
        /// touching the registry.
        /// </summary>
        public List<Building> GetBuildings() {
            return registeredBuildings.Where(x => x is not Road).ToList();
        }

        /// <summary>
        /// Matches by template id and, unlike the parameterless overload, includes roads.
        /// </summary>
        public List<Building> GetBuildings(int id) {
            return registeredBuildings.FindAll(x => x.Template.Id == id);
        }

        /// <summary>
        /// The type test also matches subclasses, so GetBuildings&lt;Building&gt;() returns every
        /// entry, roads included.
        /// </summary>
        public List<T> GetBuildings<T>() where T : Building{
            List<T> buildings = new List<T>();
            foreach (Building building in registeredBuildings) {
                if (building is T building1) {
                    buildings.Add(building1);
                }
            }

            return buildings;
        }

        public List<Road> GetRoads() {
            return GetBuildings<Road>();
        }

        public List<House> GetHouses() {
            List<House> houses = new List<House>();
            foreach (Building building in registeredBuildings) {
                if (building is House houseBuilding) {
                    houses.Add(houseBuilding);
                }
            }

            return houses;
        }

        public List<RecyclingBuilding> GetRecyclingBuildings() {
            List<RecyclingBuilding> houses = new List<RecyclingBuilding>();
            foreach (Building building in registeredBuildings) {
                if (building is RecyclingBuilding recyclingBuilding) {
                    houses.Add(recyclingBuilding);
                }
            }

            return houses;
        }

        public List<EnergyBuilding> GetEnergyBuildings() {
            List<EnergyBuilding> houses = new List<EnergyBuilding>();
            foreach (Building building in registeredBuildings) {
                if (building is EnergyBuilding recyclingBuilding) {
                    houses.Add(recyclingBuilding);
                }
            }

            return houses;
        }

        public List<ProcessBuilding> GetProcessBuildings() {
            List<ProcessBuilding> houses = new List<ProcessBuilding>();
            foreach (Building building in registeredBuildings) {
                if (building is ProcessBuilding recyclingBuilding) {
                    houses.Add(recyclingBuilding);
                }
            }

            return houses;
        }
        

        /// <summary>
        /// Counts every building whose PauseCondition flags include NoEnergy, whatever other flags
        /// are set; a building flagged both NoEnergy and NoRoad still counts. Roads are not
        /// excluded here.
        /// </summary>
        public int GetUndersuppliedBuildingCount() {
            int count = 0;

            foreach (var building in registeredBuildings) {
                if ((building.PauseCondition & Building.PauseConditions.NoEnergy) != 0) {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// True when any non-road building has the template's id; the template type itself is not
        /// checked beyond its id.
        /// </summary>
        public bool HasSocialBuilding(SocialBuildingsTemplate template) {
            return registeredBuildings.Find(x => x is not Road && x.Template.Id == template.Id) != null;
        }
        public bool HasBuilding<T>() where T : Building{
            return registeredBuildings.Any(x => x is T);
        }
        public bool HasBuilding(int id) {
            return registeredBuildings.Any(x => x.Template.Id == id);
        }

        /// <summary>
        /// Returns the first match in registration order, derived types included, or null when none
        /// is registered.
        /// </summary>
        public T GetSocialBuilding<T>() where T : SocialBuilding {
            return registeredBuildings.Find(x => x is T) as T;
        }

        /// <summary>
        /// Clears the registry without firing OnBuildingUnregistered for the removed buildings,
        /// then empties the paused lists.
        /// </summary>
        public void Reset() {
            registeredBuildings.Clear();
            _buildingPauseRules.Reset();
        }

        /// <summary>
        /// Looks up buildings by template id, narrows them with the query condition and takes the
        /// first result. When no building has that id, it returns null without touching the mask or
        /// the UI. Otherwise the target is masked and highlighted in the dialogue UI and the
        /// highlighting manager, and the current input mode is unpaused; a null target from the
        /// condition still reaches these calls and clears the mask.
        /// </summary>
        public Building HighlightBuilding(int buildingId, BuildingQueryCondition queryCondition = BuildingQueryCondition.None) {
            List<Building> buildings = GetBuildings(buildingId);
            if (!buildings.Any()) {
                return null;
            }
            Building target = BuildingQueryConditionUtility.Apply(queryCondition, buildings)?.FirstOrDefault();

            MaskInteraction(target);
            HUD.Instance.DialogueUI.HighlightBuilding(target);
            HighlightingManager.Instance.HighlightBuilding(target);
            InputModeManager.Instance.UnpauseCurrentMode();

            return target;
        }

        /// <summary>
        /// Reverses HighlightBuilding: the mask is cleared first so every building becomes
        /// interactable again, then the dialogue highlight closes and the input mode is paused.
        /// </summary>
        public void CloseHighlight() {
            UnmaskInteraction();
            HUD.Instance.DialogueUI.CloseHighlight();
            InputModeManager.Instance.PauseCurrentMode();
        }

        public void MaskInteraction(Building building) {
            _maskedBuilding = building;
        }
        
        public void UnmaskInteraction() {
            _maskedBuilding = null;
        }

        /// <summary>
        /// With no mask, every building passes; while a highlight is active, only the masked
        /// building does.
        /// </summary>
        public bool IsBuildingInteractable(Building building) {
            return _maskedBuilding == null || _maskedBuilding == building;
        }

        /// <summary>
        /// Builds the resource path from the template name with spaces removed: "Solar Farm" gives
        /// "Buildings/SolarFarm.prefab". A null template returns null instead of a load operation.
        /// </summary>
        public static AssetLoadOperation<GameObject> LoadBuilding(BuildingsTemplate template) {
            if (template == null) {
                return null;
            }

            return ResourceManager.Instance.LoadRessource<GameObject>("Buildings/" + template.Name.Replace(" ", "") + ".prefab");
        }

        /// <summary>
        /// Loading is asynchronous. The placeable is created in the OnDone callback, and nothing is
        /// created when the asset failed to load.
        /// </summary>
        public static void BuyBuilding(BuildingsTemplate template) {
            LoadBuilding(template).OnDone += x => {
                if (x.Asset == null) {
                    return;
                }

                Placeable placeable = InstantiatePlaceable(x.Asset);
                InputModeManager.Instance.StartNavigationMode(placeable);
            };
        }

        /// <summary>
        /// The prefab root must carry a Placeable component. Setup runs before the instance is
        /// returned for placement.
        /// </summary>
        public static Placeable InstantiatePlaceable(GameObject prefab) {
            Placeable placeable = Instantiate(prefab).GetComponent<Placeable>();
            placeable.Setup();
            return placeable;
        }
    }
}
