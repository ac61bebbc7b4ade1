/*
 * Runs an energy building that spends one stored resource unit per generation cycle through a
 * looping ProductEnergyBuildingProcess registered with ProcessManager. Settling creates a fresh
 * process, and loading rebuilds it from saved process data. The NoResource pause flag is worked
 * out here from the process state and the global storage count, and the process calls back into
 * that check. Saving writes the resource template id and the process id, using -1 for either one
 * when it is missing, and Load reads those sentinels back.
 */
using UnityEngine;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Effects;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings
{
    public class ProductEnergyBuilding : EnergyBuilding
    {
        private ProductEnergyBuildingProcess _productEnergyBuildingProcess;

        /// <summary>
        /// Null when the building has no template; otherwise the config is looked up from the
        /// template's required item. The pause, save and load logic all branch on this being
        /// non-null.
        /// </summary>
        public ResourceTemplate ResourceTemplate => Template == null ? null : ResourceTemplate.GetConfig(Template.RequiredItem);

        public ProductEnergyBuildingProcess ProductEnergyBuildingProcess => _productEnergyBuildingProcess;

        public int UpgradedProducedEnergy => EnergyBuildingsTemplate.GetUpgradedProducedEnergy(this);

        public override void Settle(Grids.Cells.BaseCell originCell)
        {
            base.Settle(originCell);

            // Passing null makes StartProductionProcess build a fresh process rather than restore
            // one.
            StartProductionProcess(null);
        }


        public override void Delete()
        {
            base.Delete();
            // The process is stopped only after the base deletion has run.
            StopProductionProcess();
        }

        public override void SetPausedConditions()
        {
            if (ResourceTemplate != null)
            {
                // NoResource is set only when a process exists, no cycle is running and storage
                // holds zero units. A running cycle has already taken its unit, so an empty
                // storage does not pause it partway through.
                if (_productEnergyBuildingProcess != null && !_productEnergyBuildingProcess.IsProducing() && !CheckRequiredResources())
                {
                    MissingProduct = ResourceTemplate;
                    PauseCondition |= PauseConditions.NoResource;
                }
                else
                {
                    // In every other case the flag is cleared, including when no process exists
                    // yet.
                    PauseCondition &= ~PauseConditions.NoResource;
                }
            }

            base.SetPausedConditions();
        }

        public bool CheckRequiredResources()
        {
            // The threshold is greater than zero because each cycle removes exactly one unit from
            // storage.
            return GetAvailableResourceCount() > 0;
        }

        public int GetAvailableResourceCount()
        {
            return GlobalStorage.Instance.GetItemCountInStorage(ResourceTemplate);
        }

        public override void PausedByUser()
        {
            // remove No resource pause condition flag
            PauseCondition &= ~PauseConditions.NoResource;
            // check other pause conditions
            SetPausedConditions();
            // The base handling runs only after the pause flags have been recomputed.
            base.PausedByUser();
        }

        public override void UnpausedByUser()
        {
            // check pause conditions
            SetPausedConditions();
            base.UnpausedByUser();
        }

        /// <summary>
        /// Starts the energy generation process.
        /// </summary>
        public void StartProductionProcess(Processdata processData = null)
        {
            // Only one process per building is allowed. A second call is ignored, and any
            // processData passed in is dropped.
            if (_productEnergyBuildingProcess != null)
            {
                return;
            }

            if (processData == null)
            {
                _productEnergyBuildingProcess = new ProductEnergyBuildingProcess(this);
            }
            else
            {
                _productEnergyBuildingProcess = new ProductEnergyBuildingProcess(this, processData);
            }

            // The process must be registered with ProcessManager to run. Its OnStart then
            // subscribes to the storage and pause events.
            ProcessManager.Instance.StartProcess(_productEnergyBuildingProcess);
        }

        /// <summary>
        /// Stops the energy generation process.
        /// </summary>
        public void StopProductionProcess()
        {
            if (_productEnergyBuildingProcess == null)
            {
                return;
            }

            ProcessManager.Instance.StopProcess(_productEnergyBuildingProcess);
        }

        public override PopupLoadOperation ShowUI()
        {
            return PopupManager.Instance.ShowPopup<ProductEnergyBuildingPopup>(this);
        }

        public override void Save(Savegame.Savegame savegame)
        {
            base.Save(savegame);

            if (ResourceTemplate != null)
            {
                // -1 is the sentinel that Load checks to tell that no resource template exists.
                Savedata.ItemTemplateId = ResourceTemplate.Id;
            }
            else
            {
                Savedata.ItemTemplateId = -1;
            }

            if (_productEnergyBuildingProcess != null)
            {
                Savedata.ProcessId = _productEnergyBuildingProcess.Id;
            }
            else
            {
                // -1 tells Load to leave the building without a process.
                Savedata.ProcessId = -1;
            }

            // Load casts this same record back to ProcessBuildingSavedata, so the list and the
            // cast have to agree.
            savegame.ProcessBuildingsSaveData.Add(Savedata);
        }

        public override void Load(Savedata savedata)
        {
            // The cast throws if the save record is of any other Savedata type.
            ProcessBuildingSavedata processBuildingSavedata = (ProcessBuildingSavedata)savedata;
            if (processBuildingSavedata.ItemTemplateId != -1)
            {
                if (processBuildingSavedata.ProcessId != -1)
                {
                    // If no loaded data matches the id and null is returned,
                    // StartProductionProcess falls back to creating a fresh process.
                    Processdata processData = ProcessManager.Instance.GetLoadedProcessDataById(processBuildingSavedata.ProcessId);
                    StartProductionProcess(processData);
                }
                else
                {
                    _productEnergyBuildingProcess = null;
                }
            }

            // The base state is loaded only after the process has been restored.
            base.Load(savedata);
        }
    }
}
