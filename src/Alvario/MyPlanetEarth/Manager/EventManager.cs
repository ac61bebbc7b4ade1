/*
 * Loads the scripted events for the current scenario and runs each one when its condition becomes
 * true after a relevant game change. OnStartGame parses every configured condition and action and
 * files each event under every observer type it reports. It then subscribes type-specific handlers
 * to game values, buildings, upgrades, trading, storage and sequences, and checks all conditions
 * once. A handler re-checks only its own type's events and queues those whose condition holds.
 * OnTick executes one queued event per call and records its id as finished, which stops it
 * triggering again until ReactivateEvent clears it. OnExitGame unsubscribes and empties all state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings;
using static Alvario.MyPlanetEarth.Interactables.House;
using Alvario.MyPlanetEarth.IngameLevelEditor;
using Alvario.MyPlanetEarth.Parser;
using Alvario.MyPlanetEarth.Savegame;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Manager
{
    public class EventManager
    {
        /// <summary>
        /// Each observer type maps to the events whose conditions depend on it; one event can sit
        /// under several types, so a change to any of them re-checks it.
        /// </summary>
        private readonly Dictionary<EventObserverType, List<GameEvent>> _scripts = new();
        /// <summary>
        /// Events whose condition held but which have not run yet; IsEventFinished counts them as
        /// finished, so repeated checks before the next tick do not queue the same event twice.
        /// </summary>
        private readonly Queue<GameEvent> _triggeredEvents = new();
        
        /// <summary>
        /// Holds the ids of executed events; it is not readonly because Load swaps in a whole new
        /// set.
        /// </summary>
        private HashSet<int> _finishedEvents = new();

        public void OnStartGame()
        {
            // Inside the level editor no events are loaded or subscribed, so OnTick and the
            // handlers stay idle.
            if (IngameLevelEditorManager.Instance.InEditor)
            {
                return;
            }

            var configs = GameEventsTemplate.GetConfigsByScenario(GameManager.Instance.CurrentScenario.Id);
            var events = new List<GameEvent>();

            foreach (var config in configs)
            {
                // A config whose condition or action fails to parse is logged and skipped, so one
                // bad entry does not stop the other events from loading.
                try
                {
                    var condition = ScriptParser.Parse(config.Condition);
                    var action = ScriptParser.Parse(config.Action);
                    events.Add(new GameEvent(config.Id, condition, action));
                }
                catch (Exception exception)
                {
                    Debug.LogError($"Exception occured in event with id [{config.Id}]: {exception}");
                }
            }
            
            // Reused for every event: GetEventObserverTypes fills it, and Clear empties it
            // afterwards so one event's types do not leak into the next event's buckets.
            var types = new HashSet<EventObserverType>();
            foreach (var e in events)
            {
                e.GetEventObserverTypes(types);

                foreach (var type in types)
                {
                    // Buckets are created only on demand, so types no event observes have no
                    // entry, and CheckConditions returns early for them.
                    if (!_scripts.ContainsKey(type) || _scripts[type] == null)
                    {
                        _scripts[type] = new List<GameEvent>();
                    }

                    _scripts[type].Add(e);
                }
                types.Clear();
            }

            // Handlers are subscribed before the full check, and the full check queues events
            // whose conditions already hold at start instead of waiting for the first change.
            RegisterEvents();
            CheckConditions();
        }

        public void OnExitGame()
        {
            UnregisterEvents();
            
            // OnStartGame appends to existing buckets, so without this clear a second start would
            // file every event twice.
            _scripts.Clear();
            _triggeredEvents.Clear();
            _finishedEvents.Clear();
        }

        public void OnTick()
        {
            // When nothing is queued the tick does nothing.
            if (!_triggeredEvents.Any())
            {
                return;
            }

            // Only one event runs per tick, so if three events trigger on the same change they
            // execute over three ticks in the order they were queued.
            var currEvent = _triggeredEvents.Dequeue();
            if (currEvent == null)
            {
                return;
            }
            
            currEvent.Execute();
            // The id is recorded after Execute, so an event stays counted as finished between
            // dequeue and execution only through this set.
            _finishedEvents.Add(currEvent.Id);
        }

        public void ReactivateEvent(int id)
        {
            // This only makes the event eligible again; it is queued on the next change its bucket
            // observes, or not at all if none comes.
            _finishedEvents.Remove(id);
        }

        public bool IsEventFinished(int id)
        {
            // Returns true for executed ids and for events still waiting in the queue; the queue
            // part is a linear scan.
            return _finishedEvents.Contains(id) || _triggeredEvents.Where(x => (x.Id == id)).Any();
        }

        /// <summary>
        /// Each handler ignores its argument and only re-checks the bucket for one observer type;
        /// the differing parameter lists let it subscribe to events with different signatures.
        /// </summary>
        private void CheckBuildings(Building value) => CheckConditions(EventObserverType.BUILDING);

        private void CheckSocial(float value) => CheckConditions(EventObserverType.SOCIAL);

        private void CheckEcology(float value) => CheckConditions(EventObserverType.ECOLOGY);

        private void CheckEconomy(float value) => CheckConditions(EventObserverType.ECONOMY);
        
        private void CheckMoney(int value) => CheckConditions(EventObserverType.MONEY);

        private void CheckForest(int value) => CheckConditions(EventObserverType.FOREST);
        
        private void CheckEnergy(int value) => CheckConditions(EventObserverType.ENERGY);
        
        private void CheckWorkplaces(int value) => CheckConditions(EventObserverType.WORKPLACES);

        private void CheckTotalEnergy(int value) => CheckConditions(EventObserverType.REQUIRED_ENERGY);

        private void CheckTraffic(int value) => CheckConditions(EventObserverType.TRAFFIC);

        private void CheckFreeSpace(int value) => CheckConditions(EventObserverType.FREE_SPACE);
        
        private void CheckPopulation(int value) => CheckConditions(EventObserverType.POPULATION);
        
        private void CheckTechnologies(TechnologiesTemplate value) => CheckConditions(EventObserverType.TECHNOLOGY);

        private void CheckEducationPrograms(EducationProgramTemplate value) => CheckConditions(EventObserverType.EDUCATION_PROGRAM);

        private void CheckGlobalUpgrades(GlobalUpgradesTemplate value) => CheckConditions(EventObserverType.GLOBAL_UPGRADES);

        private void CheckUpgrades(UpgradesTemplate value) => CheckConditions(EventObserverType.UPGRADES);

        private void CheckPopulationNeeds(PopulationNeed populationNeed) => CheckConditions(EventObserverType.POPULATION_NEEDS);

        private void CheckTrades(Trade trade) => CheckConditions(EventObserverType.TRADING);
        
        /// <summary>
        /// The two STORAGE overloads match the item-added and item-removed events and the
        /// parameterless cleared event, which all map to the same bucket.
        /// </summary>
        private void CheckStorage(StorableTemplate template, int count) => CheckConditions(EventObserverType.STORAGE);

        private void CheckStorage() => CheckConditions(EventObserverType.STORAGE);

        /// <summary>
        /// As with STORAGE, both overloads re-check the INTERNAL_STORAGE bucket, whichever process
        /// building's storage changed.
        /// </summary>
        private void CheckInternalStorage(StorableTemplate template, int count) => CheckConditions(EventObserverType.INTERNAL_STORAGE);

        private void CheckInternalStorage() => CheckConditions(EventObserverType.INTERNAL_STORAGE);

        private void CheckTrash(float value) => CheckConditions(EventObserverType.TRASH);

        private void CheckTrashRate(float value) => CheckConditions(EventObserverType.TRASH_RATE);

        private void CheckTrashCapacity(float value) => CheckConditions(EventObserverType.TRASH_CAPACITY);

        private void CheckNuclearTrash(float value) => CheckConditions(EventObserverType.NUCLEAR_TRASH);

        private void CheckScriptingConditions() => CheckConditions(EventObserverType.SCRIPTING);

        /// <summary>
        /// For example, when money changes, every MONEY event that is not executed or queued has
        /// its condition evaluated, and each one that passes is queued, with list order deciding
        /// queue order.
        /// </summary>
        private void CheckConditions(EventObserverType eventType)
        {
            if (!_scripts.ContainsKey(eventType) || _scripts[eventType] == null)
            {
                return;
            }

            foreach (var evt in _scripts[eventType])
            {
                // Because queued events count as finished, an event filed under two types that
                // both change before the next tick is queued only once.
                if (IsEventFinished(evt.Id))
                {
                    continue;
                }
                            
                if (evt.CheckCondition())
                {
                    _triggeredEvents.Enqueue(evt);
                }
            }
        }

        private void CheckConditions()
        {
            // Checks every observer type in turn; types without a bucket return at once.
            foreach (EventObserverType eventType in Enum.GetValues(typeof(EventObserverType)))
            {
                CheckConditions(eventType);
            }
        }
        
        public void Save(GameStatsSavedata save)
        {
            // Only executed ids are stored; events still queued at save time are not included.
            save.FinishedEvents =  _finishedEvents;
        }

        public void Load(GameStatsSavedata save)
        {
            // The loaded ids are copied into a fresh set, so later changes here do not alter the
            // save object's collection; events that were queued but not executed can trigger again
            // after loading.
            _finishedEvents = new HashSet<int>(save.FinishedEvents);
        }

        /// <summary>
        /// Every subscription here must have a matching removal in UnregisterEvents, otherwise the
        /// handler keeps firing after the game exits.
        /// </summary>
        private void RegisterEvents()
        {
            GameManager.Instance.OnSocialChanged += CheckSocial;
            GameManager.Instance.OnEcologyChanged += CheckEcology;
            GameManager.Instance.OnEconomyChanged += CheckEconomy;

            GameManager.Instance.OnMoneyChanged += CheckMoney;

            GameManager.Instance.GameValues.Forest.OnValueChanged += CheckForest;
            GameManager.Instance.GameValues.Energy.OnValueChanged += CheckEnergy;
            GameManager.Instance.GameValues.Workplaces.OnValueChanged += CheckWorkplaces;
            GameManager.Instance.GameValues.TotalRequiredEnergy.OnValueChanged += CheckTotalEnergy;
            GameManager.Instance.GameValues.Traffic.OnValueChanged += CheckTraffic;
            GameManager.Instance.GameValues.FreeSpace.OnValueChanged += CheckFreeSpace;
            GameManager.Instance.GameValues.Population.OnValueChanged += CheckPopulation;
            
            BuildingManager.Instance.OnBuildingRegistered += CheckBuildings;
            BuildingManager.Instance.OnBuildingUnregistered += CheckBuildings;
            // Buildings registered after start get their upgrade and storage subscriptions through
            // this handler, because the ForEach calls below only reach buildings that exist now.
            BuildingManager.Instance.OnBuildingRegistered += RegisterBuildingEvents;

            GameManager.Instance.TechnologyUpgrades.OnTechnologyUnlocked += CheckTechnologies;
            GameManager.Instance.EducationProgramUpgrades.OnEducationProgramUnlocked += CheckEducationPrograms;
            GameManager.Instance.GlobalUpgrades.OnGlobalUpgradeUnlocked += CheckGlobalUpgrades;
            // Covers only the buildings that exist at start; later ones are hooked through
            // RegisterBuildingEvents.
            BuildingManager.Instance.GetBuildings().ForEach(x => x.UpgradeState.OnUnlockUpgrade += CheckUpgrades);
            
            GameManager.Instance.PopulationNeeds.OnPopulationNeedsFinished += CheckPopulationNeeds;
            
            TradingManager.Instance.OnExportTradeBought += CheckTrades;
            TradingManager.Instance.OnImportTradeBought += CheckTrades;

            GlobalStorage.Instance.OnItemAdded += CheckStorage;
            GlobalStorage.Instance.OnItemRemoved += CheckStorage;
            GlobalStorage.Instance.OnStorageCleared += CheckStorage;
            // Three separate passes subscribe the added, removed and cleared events of every
            // process building's own storage.
            BuildingManager.Instance.GetProcessBuildings().ForEach(x => x.Storage.OnItemAdded += CheckInternalStorage);
            BuildingManager.Instance.GetProcessBuildings().ForEach(x => x.Storage.OnItemRemoved += CheckInternalStorage);
            BuildingManager.Instance.GetProcessBuildings().ForEach(x => x.Storage.OnStorageCleared += CheckInternalStorage);

            GameManager.Instance.GameValues.WorldTrash.OnValueChanged += CheckTrash;
            // Three trash values share the same handler, so a change to any of them re-checks the
            // whole TRASH bucket.
            GameManager.Instance.GameValues.DisposedTrash.OnValueChanged += CheckTrash;
            GameManager.Instance.GameValues.FuelTrash.OnValueChanged += CheckTrash;
            GameManager.Instance.GameValues.TrashIncreaseRate.OnValueChanged += CheckTrashRate;
            GameManager.Instance.GameValues.TrashRecycleRate.OnValueChanged += CheckTrashRate;
            GameManager.Instance.GameValues.DisposedTrashCapacity.OnValueChanged += CheckTrashCapacity;
            GameManager.Instance.GameValues.FuelTrashCapacity.OnValueChanged += CheckTrashCapacity;
            GameManager.Instance.GameValues.NuclearTrash.OnValueChanged += CheckNuclearTrash;
            GameManager.Instance.GameValues.NuclearTrashCapacity.OnValueChanged += CheckNuclearTrash;

            GameManager.Instance.SequenceManager.OnSequenceFinished += CheckScriptingConditions;
        }

        private void UnregisterEvents()
        {
            GameManager.Instance.OnSocialChanged -= CheckSocial;
            GameManager.Instance.OnEcologyChanged -= CheckEcology;
            GameManager.Instance.OnEconomyChanged -= CheckEconomy;

            GameManager.Instance.OnMoneyChanged -= CheckMoney;

            GameManager.Instance.GameValues.Forest.OnValueChanged -= CheckForest;
            GameManager.Instance.GameValues.Energy.OnValueChanged -= CheckEnergy;
            GameManager.Instance.GameValues.Workplaces.OnValueChanged -= CheckWorkplaces;
            GameManager.Instance.GameValues.TotalRequiredEnergy.OnValueChanged -= CheckTotalEnergy;
            GameManager.Instance.GameValues.Traffic.OnValueChanged -= CheckTraffic;
            GameManager.Instance.GameValues.FreeSpace.OnValueChanged -= CheckFreeSpace;
            GameManager.Instance.GameValues.Population.OnValueChanged -= CheckPopulation;

            BuildingManager.Instance.OnBuildingRegistered -= CheckBuildings;
            BuildingManager.Instance.OnBuildingUnregistered -= CheckBuildings;
            BuildingManager.Instance.OnBuildingRegistered -= RegisterBuildingEvents;

            GameManager.Instance.TechnologyUpgrades.OnTechnologyUnlocked -= CheckTechnologies;
            GameManager.Instance.EducationProgramUpgrades.OnEducationProgramUnlocked -= CheckEducationPrograms;
            GameManager.Instance.GlobalUpgrades.OnGlobalUpgradeUnlocked -= CheckGlobalUpgrades;
            // Reaches the buildings registered at exit, including those hooked later through
            // RegisterBuildingEvents.
            BuildingManager.Instance.GetBuildings().ForEach(x => x.UpgradeState.OnUnlockUpgrade -= CheckUpgrades);

            GameManager.Instance.PopulationNeeds.OnPopulationNeedsFinished -= CheckPopulationNeeds;

            TradingManager.Instance.OnExportTradeBought -= CheckTrades;
            TradingManager.Instance.OnImportTradeBought -= CheckTrades;
            
            GlobalStorage.Instance.OnItemAdded -= CheckStorage;
            GlobalStorage.Instance.OnItemRemoved -= CheckStorage;
            GlobalStorage.Instance.OnStorageCleared -= CheckStorage;
            BuildingManager.Instance.GetProcessBuildings().ForEach(x => x.Storage.OnItemAdded -= CheckInternalStorage);
            BuildingManager.Instance.GetProcessBuildings().ForEach(x => x.Storage.OnItemRemoved -= CheckInternalStorage);
            BuildingManager.Instance.GetProcessBuildings().ForEach(x => x.Storage.OnStorageCleared -= CheckInternalStorage);
            
            GameManager.Instance.GameValues.WorldTrash.OnValueChanged -= CheckTrash;
            GameManager.Instance.GameValues.DisposedTrash.OnValueChanged -= CheckTrash;
            GameManager.Instance.GameValues.FuelTrash.OnValueChanged -= CheckTrash;
            GameManager.Instance.GameValues.TrashIncreaseRate.OnValueChanged -= CheckTrashRate;
            GameManager.Instance.GameValues.TrashRecycleRate.OnValueChanged -= CheckTrashRate;
            GameManager.Instance.GameValues.DisposedTrashCapacity.OnValueChanged -= CheckTrashCapacity;
            GameManager.Instance.GameValues.FuelTrashCapacity.OnValueChanged -= CheckTrashCapacity;
            GameManager.Instance.GameValues.NuclearTrash.OnValueChanged -= CheckNuclearTrash;
            GameManager.Instance.GameValues.NuclearTrashCapacity.OnValueChanged -= CheckNuclearTrash;
            
            GameManager.Instance.SequenceManager.OnSequenceFinished -= CheckScriptingConditions;
        }

        /// <summary>
        /// Links a newly registered building to the same upgrade handler used at start, and for
        /// process buildings also its storage events.
        /// </summary>
        private void RegisterBuildingEvents(Building building)
        {
            building.UpgradeState.OnUnlockUpgrade += CheckUpgrades;

            if (building is ProcessBuilding processBuilding)
            {
                processBuilding.Storage.OnItemAdded += CheckInternalStorage;
                processBuilding.Storage.OnItemRemoved += CheckInternalStorage;
                processBuilding.Storage.OnStorageCleared += CheckInternalStorage;
            }
        }
    }
}
