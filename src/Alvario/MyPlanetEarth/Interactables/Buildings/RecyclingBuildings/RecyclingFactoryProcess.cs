/*
 * A looping timed process tied to one RecyclingFactory: each time it finishes, it adds one random
 * unlocked recyclable item to the factory's storage. It runs only while a TrashDepony exists, the
 * storage is not full and the building is not paused. It checks these conditions on start and on
 * every pause-state change of the building. When the storage is cleared, the building recomputes
 * its pause conditions. OnRemove drops the two building subscriptions made in Setup.
 */
using UnityEngine;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings
{
    public class RecyclingFactoryProcess : Process
    {
        private readonly RecyclingFactory _building;

        /// <summary>
        /// The value passed to the base here is replaced in OnStart by the upgraded recycle time.
        /// </summary>
        public RecyclingFactoryProcess(RecyclingFactory building) : base(-1f)
        {
            _building = building;
            Setup();
        }

        public RecyclingFactoryProcess(RecyclingFactory building, Processdata processData) : base(processData)
        {
            _building = building;
            Setup();
        }

        public override void OnStart()
        {
            base.OnStart();
            SetRecycleTime();
            HandlePauseStateChange();
        }

        private void Setup()
        {
            OnFinish += OnProcessFinish;
            _building.OnPauseStateChanged += HandlePauseStateChange;
            _building.Storage.OnStorageCleared += CheckStorageAvailable;
        }

        private void SetRecycleTime()
        {
            // Setting both values makes every start run a full cycle at the current upgraded
            // duration.
            startValue = RecyclingBuildingsTemplate.GetUpgradedRecycleTime(_building);
            currentValue = startValue;
        }

        public override void OnRemove()
        {
            _building.OnPauseStateChanged -= HandlePauseStateChange;
            _building.Storage.OnStorageCleared -= CheckStorageAvailable;
        }

        private void OnProcessFinish(Process process)
        {
            StorableTemplate randomRecycleableItem = RandomUtility.GetRandomElement(StorableTemplate.GetUnlockedRecycleableItems());
            _building.Storage.AddToStorage(randomRecycleableItem, 1);
        }

        /// <summary>
        /// The default argument lets OnStart call this without a state; the argument is ignored and
        /// the current conditions are read instead.
        /// </summary>
        private void HandlePauseStateChange(Building.PauseStates pauseState = default)
        {
            if (_building.HasTrashDeposit && !_building.Storage.IsFull && !_building.IsPaused())
            {
                Unpause();
            }
            else
            {
                Pause();
            }
        }

        private void CheckStorageAvailable()
        {
            _building.SetPausedConditions();
        }

        public override bool IsLooping()
        {
            return true;
        }
    }
}
