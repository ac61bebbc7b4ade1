/*
 * Runs a house building through a repeating cycle of an idle cooldown process and a population
 * need process. Settle starts the cooldown. When the cooldown finishes, PopulationIdleProcess
 * starts the need process and removes itself. The need process picks a random need and shows a pin
 * above the house. Pausing or reactivating the house toggles the pin and both processes. Upgrades
 * replace the house with a larger variant, and Save and Load record and resume whichever process
 * is running by its id.
 */
using Effects;
using System;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Console;
using Alvario.MyPlanetEarth.Interactables.Buildings;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.IngameLevelEditor;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Pins;
using Alvario.MyPlanetEarth.Savegame;
using Alvario.MyPlanetEarth.Upgrades;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interactables
{
    public class House : Building, IMultiPlaceable
    {
        /// <summary>
        /// A requested item and quantity. IsCompletable compares the global storage count with
        /// ItemCount: for example, 5 stored against 3 needed returns true, and 2 stored returns
        /// false.
        /// </summary>
        public class PopulationNeed
        {
            public PopulationNeedsTemplate Template;
            public StorableTemplate itemTemplate;
            public int ItemCount;

            public bool IsCompletable() { return GlobalStorage.Instance.GetItemCountInStorage(itemTemplate) >= ItemCount; }
        }

        [Header("House References")]
        [SerializeField]
        private GameObject modelObj;

        [SerializeField]
        private PopulationNeedPin _pinPrefab;

        /// <summary>
        /// At most one of each process is held. The Start methods return early while a field is
        /// set, and the Stop methods null it so a new one can start.
        /// </summary>
        private PopulationNeedProcess populationNeedProcess;
        private PopulationIdleProcess populationIdleProcess;

        public const string MEDIUM_HOUSE_NAME = "MediumHouse";

        public const string BIG_HOUSE_NAME = "BigHouse";

        /// <summary>
        /// Raised at the end of StartPopulationNeedProcess, after the pin has been created and set
        /// up.
        /// </summary>
        public Action OnCurrentNeedChanged;

        #region Property
        public GameObject ModelObj => modelObj;

        public PopulationNeedProcess PopulationNeedProcess => populationNeedProcess;
        public PopulationIdleProcess PopulationIdleProcess => populationIdleProcess;
        public PopulationNeedPin PopulationNeedPin { get; set; } = null;
        /// <summary>
        /// Casts the base Savedata to HouseSavedata, so reading it throws if the base holds another
        /// Savedata type.
        /// </summary>
        public HouseSavedata Savedata { get => (HouseSavedata)base.Savedata; set => base.Savedata = value; }
        public PopulationNeed CurrentNeed { get; set; }
        #endregion

        #region Interactables
        #region Placeable
        public override void Setup()
        {
            LoadConfig<HousesTemplate>(6);
            base.Setup();
        }
        /// <summary>
        /// Runs the base delete first, then stops both processes and destroys the pin if one
        /// exists. The PopulationNeedPin reference itself is left set.
        /// </summary>
        public override void Delete()
        {
            base.Delete();

            StopPopulationNeedProcess();
            StopPopulationIdleProcess();
            if (PopulationNeedPin != null)
            {
                PopulationNeedPin.Destroy();
            }
        }
        public override void UpdateGameValues()
        {
            base.UpdateGameValues();
            GameManager.Instance.GameValues.Population.ComputeValue();
        }
        /// <summary>
        /// Shows the pin and resumes any running process before population is recomputed for the
        /// new active state.
        /// </summary>
        protected override void ChangedToActive()
        {
            base.ChangedToActive();
            if (PopulationNeedPin != null)
            {
                PopulationNeedPin.Enable();
                PopulationNeedPin.Show();
            }
            if (populationNeedProcess != null)
            {
                populationNeedProcess.Unpause();
            }
            if (populationIdleProcess != null)
            {
                populationIdleProcess.Unpause();
            }
            GameManager.Instance.GameValues.Population.ComputeValue();
        }
        /// <summary>
        /// Hides the pin and pauses the house's processes before the base pause logic runs.
        /// </summary>
        protected override void ChangedToPaused()
        {
            if (PopulationNeedPin != null)
            {
                PopulationNeedPin.Hide();
                PopulationNeedPin.Disable();
            }
            if (populationNeedProcess != null)
            {
                populationNeedProcess.Pause();
            }
            if (populationIdleProcess != null)
            {
                populationIdleProcess.Pause();
            }

            base.ChangedToPaused();
            GameManager.Instance.GameValues.Population.ComputeValue();
        }

        /// <summary>
        /// A newly settled house starts with the idle cooldown, not a need. Upgrades for its
        /// template id are unlocked before the active state is checked.
        /// </summary>
        public override void Settle(BaseCell originCell)
        {
            base.Settle(originCell);
            StartPopulationIdleProcess();

            SetupUpgrades();

            CheckActiveState();
        }

        /// <summary>
        /// Returns null when money is below the build price, so callers must handle null. Spaces
        /// are stripped from the template name: "Big House" becomes "Buildings/BigHouse.prefab".
        /// </summary>
        public AssetLoadOperation<GameObject> LoadNextPlaceable()
        {
            if(Template.BuildPrice > GameManager.Instance.Money)
            {
                return null;
            }
            return ResourceManager.Instance.LoadRessource<GameObject>("Buildings/" + Template.Name.Replace(" ", "") + ".prefab");
        }
        #endregion

        #region House

        /// <summary>
        /// Keeps an existing need and only picks a random one when CurrentNeed is null.
        /// </summary>
        public void CreateCurrentNeed()
        {
            if (CurrentNeed != null) { return; }
            CurrentNeed = GameManager.Instance.PopulationNeeds.GetRandomPopulationNeed();
        }
        
        /// <summary>
        /// Does nothing in the level editor or while a need process already runs. A fresh process
        /// lasts TimeInSeconds × ItemCount, so 10 seconds × 3 items gives 30. Passing saved
        /// processData resumes that data instead.
        /// </summary>
        public void StartPopulationNeedProcess(Processdata processData = null)
        {
            if (IngameLevelEditorManager.Instance.InEditor) { return; }
            if (populationNeedProcess != null) { return; }
            CreateCurrentNeed();

            float processValue = CurrentNeed.Template.TimeInSeconds * CurrentNeed.ItemCount;
            if (processData == null)
            {
                populationNeedProcess = new PopulationNeedProcess(this, processValue);
            }
            else
            {
                populationNeedProcess = new PopulationNeedProcess(this, processData);
            }
            ProcessManager.Instance.StartProcess(populationNeedProcess);

            // Places the pin on the pin canvas at the house's x and z, level with the top of its
            // BoxCollider bounds, so the house needs a BoxCollider.
            PopulationNeedPin = Instantiate(_pinPrefab, PinManager.Instance.PinCanvas).GetComponent<PopulationNeedPin>();
            PopulationNeedPin.transform.position = new Vector3(transform.position.x, GetComponent<BoxCollider>().bounds.max.y, transform.position.z);
            PopulationNeedPin.Setup(this);

            OnCurrentNeedChanged?.Invoke();
        }

        /// <summary>
        /// Removes the process from the ProcessManager and clears the field. CurrentNeed is kept.
        /// </summary>
        public void StopPopulationNeedProcess()
        {
            if(populationNeedProcess == null) { return; }
            ProcessManager.Instance.StopProcess(populationNeedProcess);
            populationNeedProcess = null;
        }

        /// <summary>
        /// A fresh cooldown takes its length from the house template's TimeToConsumeRequest, which
        /// requires Template to be a HousesTemplate.
        /// </summary>
        public void StartPopulationIdleProcess(Processdata processData = null)
        {
            if (populationIdleProcess != null) { return; }
            if (processData == null)
            {
                populationIdleProcess = new PopulationIdleProcess(this, ((HousesTemplate)Template).TimeToConsumeRequest);
            }
            else
            {
                populationIdleProcess = new PopulationIdleProcess(this, processData);
            }
            ProcessManager.Instance.StartProcess(populationIdleProcess);
        }
        public void StopPopulationIdleProcess()
        {
            if (populationIdleProcess == null) { return; }
            ProcessManager.Instance.StopProcess(populationIdleProcess);
            populationIdleProcess = null;
        }

        /// <summary>
        /// Only the MediumHouse and BigHouse upgrades are handled: MediumHouse maps to config 30,
        /// BigHouse to config 31, and any other name returns without change. The swap happens when
        /// the asset load completes. At that point this house is deleted, and the new one copies
        /// the upgrade state, the origin cell and the rotation before all game values are
        /// recomputed. If the loaded prefab has no House component, the old house is already
        /// deleted and the callback is not invoked.
        /// </summary>
        public void HandleUpgrade(UpgradesTemplate upgradesTemplate, Action<Building> callback = null)
        {
            if(upgradesTemplate.Name != MEDIUM_HOUSE_NAME && upgradesTemplate.Name != BIG_HOUSE_NAME)             
            {
                return;
            }
            BuildingsTemplate buildingsTemplate = null;
            if(upgradesTemplate.Name == MEDIUM_HOUSE_NAME)
            {
                buildingsTemplate = HousesTemplate.GetConfig(30);
            }
            else if(upgradesTemplate.Name == BIG_HOUSE_NAME)
            {
                buildingsTemplate = HousesTemplate.GetConfig(31);
            }

            //Instantiate new
            BuildingManager.LoadBuilding(buildingsTemplate).OnDone += x =>
            {
                Delete();
                House nextHouse = BuildingManager.InstantiatePlaceable(x.Asset).GetComponent<House>();
                if (nextHouse == null) { return; }

                nextHouse.CopyUpgradeState(UpgradeState);
                nextHouse.Settle(OriginCell);
                nextHouse.Rotation = Rotation;
                GameManager.Instance.GameValues.ComputeAll();
                callback?.Invoke(nextHouse);
            };
        }

        /// <summary>
        /// Template 30 unlocks upgrade 43, and template 31 unlocks both 44 and 43. Other ids unlock
        /// nothing.
        /// </summary>
        private void SetupUpgrades()
        {
            switch (Template.Id)
            {
                case 30:
                    UpgradeState.UnlockUpgrade(UpgradesTemplate.GetConfig(43));
                    break;
                case 31:
                    UpgradeState.UnlockUpgrade(UpgradesTemplate.GetConfig(44));
                    UpgradeState.UnlockUpgrade(UpgradesTemplate.GetConfig(43));
                    break;
            }
        }

        #endregion
        #endregion

        #region UI
        public override PopupLoadOperation ShowUI()
        {
            return PopupManager.Instance.ShowPopup<HousePopup>(this);
        }
        #endregion

        /// <summary>
        /// A new HouseSavedata replaces the old one before base.Save runs. If there is no need and
        /// no cooldown, both ids are -1. If a cooldown runs while there is no need, or the need's
        /// template id is -1, only the cooldown id is stored. Otherwise only the need process id is
        /// stored, which is -1 when none runs.
        /// </summary>
        public override void Save(Savegame.Savegame savegame)
        {
            Savedata = new HouseSavedata();
            base.Save(savegame);
            
            Savedata.PopulationNeed = CurrentNeed;

            if(CurrentNeed == null && populationIdleProcess == null)
            {
                Savedata.PopulationNeedProcessId = -1;
                Savedata.PopulationNeedCooldownProcessId = -1;
            }
            else if((CurrentNeed == null || CurrentNeed.Template.Id == -1) && populationIdleProcess != null)
            {
                Savedata.PopulationNeedProcessId = -1;
                Savedata.PopulationNeedCooldownProcessId = populationIdleProcess.Id;
            }
            else
            {
                Savedata.PopulationNeedProcessId = populationNeedProcess != null ? populationNeedProcess.Id : -1;
                Savedata.PopulationNeedCooldownProcessId = -1;
            }

            savegame.HouseSaveData.Add(Savedata);
        }
        

        /// <summary>
        /// Savedata is assigned before base.Load, and any cooldown is stopped so the saved state
        /// decides what runs. A new game starts a fresh need. A loaded game resumes the cooldown
        /// when its data is found, otherwise it passes the need data to StartPopulationNeedProcess.
        /// If that data is null too, a fresh need process starts from the restored or a newly
        /// picked need.
        /// </summary>
        public override void Load(Savedata savedata)
        {
            Savedata = (HouseSavedata)savedata;
            base.Load(savedata);

            StopPopulationIdleProcess();
            if (!LevelManager.Instance.NewGame)
            {
                CurrentNeed = Savedata.PopulationNeed;

                Processdata processdata = ProcessManager.Instance.GetLoadedProcessDataById(Savedata.PopulationNeedCooldownProcessId);
                if(processdata == null)
                {
                    processdata = ProcessManager.Instance.GetLoadedProcessDataById(Savedata.PopulationNeedProcessId);
                    StartPopulationNeedProcess(processdata);
                }
                else
                {
                    StartPopulationIdleProcess(processdata);
                }
            }
            else
            {
                StartPopulationNeedProcess();
            }

            CheckActiveState();
        }
    }

    /// <summary>
    /// Cooldown process owned by a house. When it finishes, it hands over to the house's need
    /// process.
    /// </summary>
    public class PopulationIdleProcess : Process
    {
        private readonly House _house;
        public PopulationIdleProcess(House house, float value) : base(value)
        {
            _house = house;
            Setup();
        }
        public PopulationIdleProcess(House house, Processdata processData) : base(processData)
        {
            _house = house;
            Setup();
        }

        private void Setup()
        {
            // With the CONSUMER_REQUESTS debug flag set, both the start and the current value are
            // forced to 2.
            if (DeveloperConsole.Instance.DebugFlags.HasFlag("CONSUMER_REQUESTS"))
            {
                startValue = currentValue = 2;
            }
            OnFinish += CurrentNeedCooldownFinish;
        }

        /// <summary>
        /// Starts the need process first, then stops this cooldown, which also clears the house's
        /// reference to it.
        /// </summary>
        private void CurrentNeedCooldownFinish(Process obj)
        {
            _house.StartPopulationNeedProcess();
            _house.StopPopulationIdleProcess();
        }
    }
}
