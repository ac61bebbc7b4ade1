/*
 * Runs a building that harvests a chosen resource on a repeating timer and adds it to its own
 * storage. ResourceBuilding holds the chosen resource and, for subclasses that require one, the
 * closest matching map resource. When no map resource is found, it sets the NoForest pause flag.
 * ResourceBuildingProcess is created on Settle or Load and wired to the building's pause and
 * storage events. It pauses or unpauses with the building, and on each finish it calls
 * YieldHarvest and recomputes the pause conditions.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Console;
using Alvario.MyPlanetEarth.Effects;
using Alvario.MyPlanetEarth.Environment.World;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Interactables.Buildings.Helper;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.ResourceBuildings
{
    public class ResourceBuilding : ProcessBuilding, IProductBuilding
    {
        protected ResourceBuildingProcess process;
        protected ResourceTemplate resourceTemplate;
        private MapResource targetMapResource;
        private MapResourceFinder mapResourceFinder = new MapResourceFinder();

        public Configuration.Templates.RessourceBuildingTemplate Template
        {
            get { return (Configuration.Templates.RessourceBuildingTemplate)base.Template; }
        }

        public ResourceBuildingProcess ResourceBuildingProcess => process;
        public ResourceTemplate ResourceTemplate { get => resourceTemplate; set => resourceTemplate = value; }
        public MapResource TargetMapResource => targetMapResource;

        public override void Setup()
        {
            // Loads this building's RessourceBuildingTemplate config before base.Setup runs.
            this.LoadConfig<Configuration.Templates.RessourceBuildingTemplate>(2);

            // Any change to the grid's map resources re-evaluates the pause conditions; OnDestroy
            // removes this handler.
            BaseGrid.Instance.GridResources.OnMapResourcesUpdated += SetPausedConditions;

            base.Setup();
        }

        protected virtual MapResourceType GetRequiredMapResourceType()
        {
            // NONE means no map resource is needed, so NoForest is never set. Subclasses override
            // this to require a resource type.
            return MapResourceType.NONE;
        }

        public override void Settle(BaseCell originCell)
        {
            base.Settle(originCell);
            StartProductionProcess();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            BaseGrid.Instance.GridResources.OnMapResourcesUpdated -= SetPausedConditions;
        }

        public override void Delete()
        {
            StopProductionProcess();
            base.Delete();
        }

        public override void SetPausedConditions()
        {
            if (GetRequiredMapResourceType() != MapResourceType.NONE)
            {
                // A new target is searched for only when there is none or the current one is used
                // up (amount 0 or below).
                if (targetMapResource == null || targetMapResource.CurrentResourceAmount <= 0)
                {
                    FindMapResource();
                }
                if (targetMapResource == null)
                {
                    PauseCondition |= PauseConditions.NoForest;
                }
                else
                {
                    PauseCondition &= ~PauseConditions.NoForest;
                }
            }
            base.SetPausedConditions();
        }

        public void FindMapResource()
        {
            // Picks the closest map resource of the required type to this building's position; the
            // result may be null.
            targetMapResource = mapResourceFinder.GetClosestMapResource(GetRequiredMapResourceType(), this.transform.position);

        }

        public virtual void SetItem(Configuration.Templates.StorableTemplate storableTemplate)
        {
            // Re-selecting the current resource does nothing, so the timer is not reset.
            if ((ResourceTemplate)storableTemplate == resourceTemplate) return;
            resourceTemplate = (ResourceTemplate)storableTemplate;
            process.OnProductChanged();

        }

        public void UnsetItem()
        {
            resourceTemplate = null;
            process.OnProductChanged();
        }


        public void StartProductionProcess(Processdata processData = null)
        {
            if (process != null) return;
            // Passing saved process data resumes that timer instead of starting a new one.
            process = processData == null ? new ResourceBuildingProcess(this) : new ResourceBuildingProcess(this, processData);
            ProcessManager.Instance.StartProcess(process);
        }

        public virtual void StopProductionProcess()
        {
            if (process == null) return;
            ProcessManager.Instance.StopProcess(process);
            process = null;
            // Stopping also clears the chosen resource.
            resourceTemplate = null;
        }

        public override PopupLoadOperation ShowUI()
        {
            return PopupManager.Instance.ShowPopup<ResourceBuildingPopup>(this);
        }

        #region Savedata
        public override void Save(Savegame.Savegame savegame)
        {
            var firstSave = true;

            // When Savedata is null, a new record is created, filled by base.Save, appended to the
            // savegame and then cleared.
            if (Savedata == null)
            {
                firstSave = false;
                Savedata = new ProcessBuildingSavedata();
            }
            base.Save(savegame);
            // -1 marks that there is no process and no chosen resource.
            Savedata.ProcessId = process != null ? process.Id : -1;
            Savedata.ItemTemplateId = resourceTemplate != null ? resourceTemplate.Id : -1;

            if (firstSave == false)
            {
                savegame.ProcessBuildingsSaveData.Add(Savedata);
                Savedata = null;
            }
        }

        public override void Load(Savegame.Savedata savedata)
        {
            var castedSavedata = (ProcessBuildingSavedata)savedata;
            // The resource is restored before the process starts, since the process's OnStart
            // pauses the building when no resource is set.
            resourceTemplate = Configuration.Templates.ResourceTemplate.GetConfig(castedSavedata.ItemTemplateId);

            var processData = ProcessManager.Instance.GetLoadedProcessDataById(castedSavedata.ProcessId);
            StartProductionProcess(processData);

            base.Load(castedSavedata);
        }
        #endregion

        public virtual void YieldHarvest()
        {
            if (resourceTemplate == null) return;
            if (targetMapResource != null)
            {
                // Each harvest takes 1 unit from the target map resource, when there is one.
                targetMapResource.Harvest(1);
            }
            // The amount added to storage is the upgraded output for this building, independent of
            // the 1 unit harvested.
            Storage.AddToStorage(resourceTemplate, ResourceTemplate.GetUpgradedOutput(this));
        }

        #region UserInterface
        public List<Configuration.Templates.StorableTemplate> GetProducedItems()
        {
            return Template.GetUnlockedResources();
        }

        public Process GetProductProcess()
        {
            return process;
        }

        public Configuration.Templates.StorableTemplate GetCurrentItem()
        {
            return resourceTemplate;
        }


        /// <summary>
        /// Resources have no ingredients, so this is always true.
        /// </summary>
        public bool CheckRequiredIngredients(Configuration.Templates.StorableTemplate template) { return true; }
        public bool IsProducing()
        {
            if (process == null) return false;
            // A resource building counts as producing whenever its timer is not paused.
            return !process.Paused;
        }

        public bool HasStorageSpace()
        {
            return !Storage.IsFull;
        }
        #endregion
    }

    public class ResourceBuildingProcess : Process
    {
        private readonly ResourceBuilding _building;

        public ResourceBuildingProcess(ResourceBuilding building) : base()
        {
            _building = building;
            // Event subscriptions are made in the constructor, so they exist before the process is
            // started.
            Setup();
        }

        public ResourceBuildingProcess(ResourceBuilding building, Processdata processData) : base(processData)
        {
            _building = building;
            Setup();
        }

        public override void OnRemove()
        {
            _building.OnPauseStateChanged -= HandlePauseStateChange;
            _building.Storage.OnStorageCleared -= CheckStorageAvailable;
        }

        public override void OnStart()
        {
            base.OnStart();

            // Sets the duration first. The building is then unpaused only when a resource is
            // already chosen, as after Load.
            SetProductionTime();
            if (_building.ResourceTemplate != null)
                _building.UnpausedByUser();
            else
                _building.PausedByUser();
        }

        public void OnProductChanged()
        {
            if (_building.ResourceTemplate != null)
            {
                // A newly chosen resource restarts the timer at its full duration.
                ResetProductionTime();
                _building.UnpausedByUser();
            }
            else
                _building.PausedByUser();
        }

        private void Setup()
        {
            OnFinish += HarvestFinished;


            _building.OnPauseStateChanged += HandlePauseStateChange;
            _building.Storage.OnStorageCleared += CheckStorageAvailable;
        }

        private void SetProductionTime()
        {
            var template = _building.ResourceTemplate;
            float time = 0;
            if (template != null)
            {
                // EXTENSIVE takes precedence over INTENSIVE when both are unlocked.
                if (_building.UpgradeState.IsFeatureUnlocked(Upgrades.UpgradeConfigToken.UpgradeTargetToken.EXTENSIVE))
                    time = template.TimeExtensive;
                else if (_building.UpgradeState.IsFeatureUnlocked(Upgrades.UpgradeConfigToken.UpgradeTargetToken.INTENSIVE))
                    time = template.TimeIntensive;
                else
                    time = template.Time;
            }

            startValue = time;
            // The RESOURCE_BUILDINGS debug flag overrides the duration with a fixed value of 2.
            if (DeveloperConsole.Instance.DebugFlags.HasFlag("RESOURCE_BUILDINGS"))
            {
                startValue = 2;
            }
            // The remaining time is clamped so it never exceeds the new duration; with no
            // resource, both values become at most 0.
            currentValue = Mathf.Min(startValue, currentValue);

        }

        private void ResetProductionTime()
        {
            SetProductionTime();
            currentValue = startValue;
        }

        private void HandlePauseStateChange(Building.PauseStates pauseState)
        {
            HandleStateChange();
        }

        private void CheckStorageAvailable()
        {
            // Unlike the production process, this re-check runs even while the timer is active.
            _building.SetPausedConditions();
        }


        private void HandleStateChange()
        {
            // The timer runs only with a chosen resource, free storage space and a building that
            // is not paused.
            if (_building.ResourceTemplate != null &&
                !_building.Storage.IsFull &&
                !_building.IsPaused())
                Unpause();
            else
                Pause();
        }
        
        private void HarvestFinished(Process process)
        {
            if (_building.ResourceTemplate == null) return;
            // The duration is refreshed before the yield, so upgrades apply to the next harvest.
            SetProductionTime();
            _building.YieldHarvest();
            ImpactEffectUI.PlayImpactUIEffect(_building);
            // Re-checks pause conditions after storage grows and the map resource shrinks, which
            // can pause the building or switch to a new target.
            _building.SetPausedConditions();
        }

        public override bool IsLooping()
        {
            // The process restarts after every finish, giving one harvest per cycle.
            return true;
        }
    }
}
