/*
 * Drives the generation cycles of one ProductEnergyBuilding. When the building is unpaused and no
 * cycle is running, a new cycle takes one resource unit, sets its duration from the upgraded
 * resource time and plays the impact effect. When the cycle finishes, cycleRunning is cleared and
 * the building's pause conditions are checked again. Event subscriptions are made in OnStart and
 * removed in OnRemove.
 */
using UnityEngine;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Effects;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings
{
    public class ProductEnergyBuildingProcess : Process
    {
        private const int REQUIRED_RESOURCE_COUNT = 1;

        private readonly ProductEnergyBuilding _building;

        public ProductEnergyBuildingProcess(ProductEnergyBuilding building) : base(0f)
        {
            _building = building;
            // Setup replaces the zero start value with the upgraded resource time.
            Setup();
        }

        public ProductEnergyBuildingProcess(ProductEnergyBuilding building, Processdata processData) : base(processData)
        {
            _building = building;
            Setup();
        }

        public override void OnRemove()
        {
            GlobalStorage.Instance.OnItemAdded -= CheckResourceAvailable;
            _building.OnPauseStateChanged -= HandlePauseStateChange;
        }

        public override void OnStart()
        {
            base.OnStart();
            GlobalStorage.Instance.OnItemAdded += CheckResourceAvailable;
            _building.OnPauseStateChanged += HandlePauseStateChange;
            _building.SetPausedConditions();
        }

        public bool IsProducing()
        {
            return cycleRunning;
        }

        private void Setup()
        {
            SetTime();

            // This clamps restored progress to the current duration. For example, a saved value of
            // 30 with an upgraded time of 20 becomes 20.
            currentValue = Mathf.Min(startValue, currentValue);
            OnFinish += FinishEnergyGeneration;
        }

        private void HandlePauseStateChange(Building.PauseStates pauseState)
        {
            HandleStateChange();
        }

        private void HandleStateChange()
        {
            if (!_building.IsPaused())
            {
                // The cycle is started before Unpause, so the resource is taken as the process
                // resumes.
                StartEnergyGenerationCycle();
                Unpause();
            }
            else
            {
                Pause();
            }
        }

        private void StartEnergyGenerationCycle()
        {
            // Without this guard, resuming in the middle of a cycle would take a second resource
            // unit.
            if (cycleRunning == true)
            {
                return;
            }

            SetTime();
            currentValue = startValue;
            GlobalStorage.Instance.RemoveFromStorage(_building.ResourceTemplate, 1);
            ImpactEffectUI.PlayImpactUIEffect(_building);

            cycleRunning = true;
        }

        public void FinishEnergyGeneration(Process process = null)
        {
            // Clearing this lets SetPausedConditions count storage again and lets the next unpause
            // begin a new cycle.
            cycleRunning = false;
            _building.SetPausedConditions();

            return;
        }

        private void CheckResourceAvailable(StorableTemplate product, int count)
        {
            // Items only matter while the process is paused, because a new item can clear
            // NoResource.
            if (paused)
            {
                _building.SetPausedConditions();
            }
        }

        private void SetTime()
        {
            startValue = EnergyBuildingsTemplate.GetUpgradedResourceTime(_building);
        }

        public override bool IsLooping()
        {
            return true;
        }
    }
}
