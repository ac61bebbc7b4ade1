/*
 * Runs a building that turns stored ingredients into a chosen product in repeated timed cycles.
 * ProductionBuilding holds the chosen product template and owns one ProductionBuildingProcess,
 * which is created on Settle or Load and registered with ProcessManager. The process listens to
 * storage and pause-state events. When the building can produce, it consumes ingredients from
 * GlobalStorage and starts a cycle; when the timer finishes, it adds the output to the building's
 * storage. The NoResource pause flag is kept in step with ingredient availability through
 * SetPausedConditions, which both classes call after every state change.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Effects;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;
using Alvario.MyPlanetEarth.Upgrades;


namespace Alvario.MyPlanetEarth.Interactables.Buildings.ProductionBuildings
{
    public class ProductionBuilding : ProcessBuilding, IProductBuilding
    {
        private ProductsTemplate productTemplate;

        private ProductionBuildingProcess productionProcess;

        public ProductionBuildingsTemplate Template
        {
            get { return (ProductionBuildingsTemplate)base.Template; }
        }
        public ProductionBuildingProcess ProductionProcess => productionProcess;
        public ProductsTemplate ProductTemplate => productTemplate;


        #region Interactable

        public override void Setup()
        {
            // Loads this building's ProductionBuildingsTemplate config before base.Setup runs, so
            // the base sees the template.
            this.LoadConfig<ProductionBuildingsTemplate>(3);


            base.Setup();
        }

        public override void Settle(BaseCell originCell)
        {
            base.Settle(originCell);
            // When no process exists yet (one is created by Load), the building is first marked
            // paused by the user, so it waits until a product is chosen.
            if (productionProcess == null)
            {
                PausedByUser();
            }
            StartProductionProcess();
        }

        public override void Delete()
        {
            base.Delete();
            StopProductionProcess();
        }

        public override void SetPausedConditions()
        {
            if (productTemplate != null)
            {
                // NoResource is raised only when a process exists, no cycle is running and an
                // ingredient is short. While a cycle runs its ingredients are already consumed, so
                // a shortage then does not pause it.
                if (productionProcess != null && !productionProcess.IsProducing() && !CheckRequiredIngredients())
                    PauseCondition |= PauseConditions.NoResource;
                else
                    PauseCondition &= ~PauseConditions.NoResource;
            }
            else
                PauseCondition &= ~PauseConditions.NoResource;

            base.SetPausedConditions();
        }

        public override void PausedByUser()
        {
            // NoResource is cleared before the base pause and then recomputed, so a user pause
            // starts from fresh conditions rather than a stale flag.
            PauseCondition &= ~PauseConditions.NoResource;
            base.PausedByUser();
            SetPausedConditions();
        }

        public override void UnpausedByUser()
        {
            base.UnpausedByUser();
            SetPausedConditions();
        }

        private Configuration.Templates.StorableTemplate GetProductOrResource(int id)
        {
            // Looks the id up as a product first and falls back to the resource config, so an id
            // found in both resolves to the product.
            var template = Configuration.Templates.ProductsTemplate.GetConfig(id) as Configuration.Templates.StorableTemplate;
            if (template == null)
            {
                template = Configuration.Templates.ResourceTemplate.GetConfig(id);
            }
            return template;
        }

        public bool CheckRequiredIngredients()
        {
            return CheckRequiredIngredients(productTemplate);
        }

        public bool CheckRequiredIngredients(StorableTemplate template)
        {
            // Resources and an empty selection need no ingredients, so they always count as
            // available.
            if (template == null || !(template is Configuration.Templates.ProductsTemplate))
                return true;

            var ingredients = GetIngredients(template as Configuration.Templates.ProductsTemplate);
            foreach (var ingredient in ingredients)
            {
                // Stops at the first short ingredient and records it in MissingProduct. For
                // example, needing 3 of an item with 2 in storage returns false.
                if (GlobalStorage.Instance.GetItemCountInStorage(ingredient.Key) < ingredient.Value)
                {
                    MissingProduct = ingredient.Key;
                    return false;
                }
            }

            return true;
        }

        public void ConsumeIngredients()
        {
            // Removes the amounts without checking them first; the caller is expected to have
            // passed CheckRequiredIngredients.
            var ingredients = GetIngredients(productTemplate);
            foreach (var ingredient in ingredients)
            {
                GlobalStorage.Instance.RemoveFromStorage(ingredient.Key, ingredient.Value);
            }
        }

        public void RefundIngredients(ProductsTemplate template)
        {
            // Adds back the amounts of the given template. OnProductChanged uses this for a
            // product switched away from mid-cycle, whose ingredients were already consumed.
            var ingredients = GetIngredients(template);
            foreach (var ingredient in ingredients)
            {
                GlobalStorage.Instance.AddToStorage(ingredient.Key, ingredient.Value);
            }
        }

        public virtual Dictionary<Configuration.Templates.StorableTemplate, int> GetIngredients(ProductsTemplate productTemplate)
        {
            var ingredients = new Dictionary<Configuration.Templates.StorableTemplate, int>();
            // Ingredient 1 is always read; ingredients 2 and 3 are only read when their id is
            // non-zero.
            var product1 = GetProductOrResource(productTemplate.Ingrediant1);
            ingredients.Add(product1, productTemplate.IngrediantAmount1);

            if (productTemplate.Ingrediant2 != 0)
            {
                var product2 = GetProductOrResource(productTemplate.Ingrediant2);
                if (ingredients.ContainsKey(product2))
                    ingredients[product2]++;
                else
                    ingredients.Add(product2, productTemplate.IngrediantAmount2);

            }
            if (productTemplate.Ingrediant3 != 0)
            {
                var product3 = GetProductOrResource(productTemplate.Ingrediant3);
                if (ingredients.ContainsKey(product3))
                    ingredients[product3]++;
                else
                    ingredients.Add(product3, productTemplate.IngrediantAmount3);
            }

            return ingredients;
        }


        public virtual void SetItem(StorableTemplate storableTemplate)
        {
            // Choosing the product that is already set only unpauses the building and leaves the
            // running cycle untouched.
            if ((ProductsTemplate)storableTemplate == productTemplate)
            {
                UnpausedByUser();
                return;
            }
            var lastTemplate = productTemplate;
            productTemplate = (ProductsTemplate)storableTemplate;
            // Requires the process to exist, which Settle or Load guarantees. The process receives
            // the previous template so it can refund ingredients for an interrupted cycle.
            productionProcess.OnProductChanged(lastTemplate);
        }

        public void UnsetItem()
        {
            var lastTemplate = productTemplate;
            productTemplate = null;
            productionProcess.OnProductChanged(lastTemplate);
        }

        public void StartProductionProcess(Processdata processData = null)
        {
            // Only one process per building is ever created; later calls do nothing until
            // StopProductionProcess clears it.
            if (productionProcess != null) return;
            // Passing saved process data resumes that state instead of starting a fresh timer.
            productionProcess = processData == null ? new ProductionBuildingProcess(this) : new ProductionBuildingProcess(this, processData);
            ProcessManager.Instance.StartProcess(productionProcess);
        }

        public void StopProductionProcess()
        {
            if (productionProcess != null)
            {
                ProcessManager.Instance.StopProcess(productionProcess);
                productionProcess = null;

            }
        }

        public override PopupLoadOperation ShowUI()
        {
            return PopupManager.Instance.ShowPopup<ProductionBuildingPopup>(this);
        }


        #endregion

        #region Savedata
        public override void Save(Savegame.Savegame savegame)
        {
            bool firstSave = true;
            // A missing Savedata or one with an empty AssetName gets a new record. That record is
            // appended to the savegame below and the field is then cleared.
            if (Savedata == null || Savedata.AssetName == "")
            {
                firstSave = false;
                Savedata = new ProcessBuildingSavedata();
            }
            base.Save(savegame);
            // -1 marks that there is no process and no chosen product.
            Savedata.ProcessId = productionProcess != null ? productionProcess.Id : -1;
            Savedata.ItemTemplateId = productTemplate != null ? productTemplate.Id : -1;


            if (firstSave == false)
            {
                savegame.ProcessBuildingsSaveData.Add(Savedata);
                Savedata = null;
            }
        }

        public override void Load(Savegame.Savedata savedata)
        {
            var castedSavedata = (ProcessBuildingSavedata)savedata;
            // The product is restored before the process is created and started, so the process
            // has the product available when it starts.
            productTemplate = ProductsTemplate.GetConfig(castedSavedata.ItemTemplateId);

            var processData = ProcessManager.Instance.GetLoadedProcessDataById(castedSavedata.ProcessId);
            StartProductionProcess(processData);
            base.Load(savedata);
        }
        #endregion

        #region UserInterface
        public List<StorableTemplate> GetProducedItems()
        {
            // Only unlocked products are offered for selection.
            return Template.GetUnlockedProducedProducts();
        }

        public Process GetProductProcess()
        {
            return productionProcess;
        }

        public StorableTemplate GetCurrentItem()
        {
            return ProductTemplate;
        }

        public bool IsProducing()
        {
            if (productionProcess == null) return false;
            return productionProcess.IsProducing();
        }

        public bool HasStorageSpace()
        {
            return !Storage.IsFull;
        }
        #endregion
    }

    public class ProductionBuildingProcess : Process
    {
        private readonly ProductionBuilding _building;

        /// <summary>
        /// Raised each time a cycle consumes its ingredients and begins.
        /// </summary>
        public event System.Action<Process> OnStartProduction;

        public ProductionBuildingProcess(ProductionBuilding building) : base()
        {
            _building = building;
        }

        public ProductionBuildingProcess(ProductionBuilding building, Processdata processData) : base(processData)
        {
            _building = building;
        }

        #region Process overrides
        public override void OnStart()
        {
            base.OnStart();
            // Subscriptions happen when the process starts. Items added to the building's own
            // storage or to GlobalStorage, and a cleared building storage, all re-check pause
            // conditions while idle.
            OnFinish += ProductionFinished;
            _building.Storage.OnItemAdded += CheckResourceAvailable;
            _building.Storage.OnStorageCleared += CheckStorageAvailable;

            GlobalStorage.Instance.OnItemAdded += CheckResourceAvailable;

            _building.OnPauseStateChanged += HandlePauseStateChange;

            // Sets the duration for the current product before pause conditions are evaluated.
            SetProductionTime();
            _building.SetPausedConditions();
        }

        public override void OnRemove()
        {
            // Detaches from every storage and pause event it subscribed to in OnStart.
            _building.Storage.OnItemAdded -= CheckResourceAvailable;
            GlobalStorage.Instance.OnItemAdded -= CheckResourceAvailable;
            _building.OnPauseStateChanged -= HandlePauseStateChange;
            _building.Storage.OnStorageCleared -= CheckStorageAvailable;
        }

        #endregion

        #region Functional
        public void OnProductChanged(ProductsTemplate previousTemplate)
        {
            // Ingredients are refunded only if a cycle was running; an idle process has consumed
            // nothing.
            if (cycleRunning && previousTemplate != null)
            {
                _building.RefundIngredients(previousTemplate);
            }
            EndProductionCycle();
            if (_building.ProductTemplate != null)
            {
                // A new product restarts the timer at its full duration and unpauses; clearing the
                // product pauses instead.
                ResetProductionTime();
                _building.UnpausedByUser();
            }
            else
                _building.PausedByUser();

        }

        public bool IsProducing()
        {
            return cycleRunning;
        }

        private void HandlePauseStateChange(Building.PauseStates pauseState)
        {
            HandleStateChange();
        }

        private void CheckResourceAvailable(StorableTemplate product, int count)
        {
            if (cycleRunning) return;
            _building.SetPausedConditions();
        }

        private void CheckStorageAvailable()
        {
            if (cycleRunning) return;
            _building.SetPausedConditions();
        }

        private void HandleStateChange()
        {
            // A pause-state change both unpauses the timer and tries to begin a cycle, which is
            // where ingredients get consumed.
            if (IsProductionPossible())
            {
                Unpause();
                StartProductionCycle();
            }

            else
                Pause();
        }

        private bool IsProductionPossible()
        {
            // Production needs a chosen product, free space in the building storage and a building
            // that is not paused.
            return _building.ProductTemplate != null &&
                            !_building.Storage.IsFull &&
                            !_building.IsPaused();
        }


        private void StartProductionCycle()
        {
            // Guards against consuming ingredients twice for one cycle, or before the process has
            // started.
            if (cycleRunning || !started) return;
            cycleRunning = true;
            _building.ConsumeIngredients();
            OnStartProduction?.Invoke(this);

            if (_building.ProblemPin != null)
            {
                _building.ProblemPin.gameObject.SetActive(false);
            }
        }

        private void EndProductionCycle()
        {
            // Clearing the flag lets the next pause-state change start a new cycle. Pause
            // conditions are re-evaluated right away, so a shortage is flagged.
            cycleRunning = false;
            _building.SetPausedConditions();
        }

        private void ProductionFinished(Process process)
        {
            var template = _building.ProductTemplate;
            // as the processs is re-started every time it's looping we need more checks
            if (template == null || !cycleRunning || !started) return;

            // The effect plays, the upgraded output amount is added to the building storage, and
            // then the cycle ends so the next one can begin.
            ImpactEffectUI.PlayImpactUIEffect(_building);

            _building.Storage.AddToStorage(template, ProductsTemplate.GetUpgradedOutput(_building));
            // Re-reads the duration in case an upgrade changed it during the cycle.
            SetProductionTime();
            EndProductionCycle();
        }



        private void SetProductionTime()
        {
            var template = _building.ProductTemplate;
            float time = 0;
            if (template != null)
            {
                // EXTENSIVE is checked before INTENSIVE, so when both are unlocked the extensive
                // time is used.
                if (_building.UpgradeState.IsFeatureUnlocked(UpgradeConfigToken.UpgradeTargetToken.EXTENSIVE))
                    time = template.TimeExtensive;
                else if (_building.UpgradeState.IsFeatureUnlocked(UpgradeConfigToken.UpgradeTargetToken.INTENSIVE))
                    time = template.TimeIntensive;
                else
                    time = template.Time;
            }

            // With no product the duration is 0. The remaining time is clamped so it never exceeds
            // the new duration. For example, 14 remaining against a new duration of 10 becomes 10,
            // while 4 remaining stays 4.
            startValue = time;
            currentValue = Mathf.Min(startValue, currentValue);
        }

        private void ResetProductionTime()
        {
            SetProductionTime();
            // Unlike SetProductionTime, this discards progress and restarts the timer at the full
            // duration.
            currentValue = startValue;
        }
        #endregion

        public override bool IsLooping()
        {
            // The process runs again after each finish, which is why ProductionFinished re-checks
            // its state.
            return true;
        }
    }

}
