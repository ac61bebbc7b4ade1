/*
 * Base for placed buildings: it loads its config template by id, tracks why it is paused and shows
 * a problem pin for that, and saves and restores its placement. Pausing has two layers.
 * PauseCondition collects causes such as missing road, energy or population, and PauseState
 * combines a user pause with a condition pause derived from those causes. Each PauseState
 * assignment runs HandleActiveState, which switches the animation only when the building goes from
 * running to paused or back, and then raises OnPauseStateChanged. Settle registers with
 * BuildingManager, places the building, recomputes its conditions and recounts game values.
 */
using Effects;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Interactables.Buildings;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Pins;
using Alvario.MyPlanetEarth.Savegame;
using Alvario.MyPlanetEarth.SoundEnums;
using Alvario.MyPlanetEarth.Upgrades;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interactables
{
    public abstract class Building : Placeable, ISaveable
    {
        /// <summary>
        /// Bit flags, so several causes can hold at once: NoRoad | NoEnergy is 3.
        /// </summary>
        [Flags]
        public enum PauseConditions
        {
            NoEnergy = 1,
            NoRoad = 2,
            NoResource = 4,
            NoPopulation = 8,
            NoWorkspaces = 16, //Technically no people, but to have the same icon for all types of issues, pull customers to be workspaces
            NoProduct = 32,
            NoTrashSpace = 64,
            NoAtomicTrashSpace = 128,
            NoField = 256,
            NoForest = 512,
            NoOil = 1024
        }

        /// <summary>
        /// The two bits are independent, and the building runs only when both are clear (value 0).
        /// </summary>
        [Flags]
        public enum PauseStates
        {
            UserPaused = 1,
            ConditionPaused = 2
        }
        /// <summary>
        /// Selects this building's entry in its template table; LoadConfig matches it against each
        /// entry's Id.
        /// </summary>
        [Header("Building Attributes")]

        [SerializeField]
        private int configId;

        /// <summary>
        /// Optional; LoadConfig and the pause code only toggle it when it is set.
        /// </summary>
        [Header("Building References")]
        [SerializeField]
        protected GameObject animationParent;

        private PauseStates pauseState;

        private PauseConditions pauseCondition;

        /// <summary>
        /// Set by LoadConfig from Clone() of the entry whose Id matches configId.
        /// </summary>
        private BuildingsTemplate template;

        private ProblemPin problemPin;

        private BuildingSavedata savedata = null;

        [SuppressMessage(category: "CodeQuality", checkId: "IDE0052", Justification = "Used for Pause Pin.")]
        private StorableTemplate missingProduct;


        /// <summary>
        /// Kept in a field so the delegate can remove itself from OnConfigsLoaded after its single
        /// run.
        /// </summary>
        private Action LoadConfigDelayed;

        private List<BaseCell> neighbourCells = new List<BaseCell>();

        public BuildingsTemplate Template
        {
            get => template;
            set => template = value;
        }
        public List<BaseCell> NeighbourCells
        {
            get => neighbourCells;
            protected set => neighbourCells = value;
        }
        public event Action<PauseStates> OnPauseStateChanged;
        public BuildingSavedata Savedata { get => savedata;
            protected set { savedata = value; }
        }
        /// <summary>
        /// Every assignment, even of the same value, raises OnPauseStateChanged; HandleActiveState
        /// filters out the cases that are not transitions.
        /// </summary>
        public PauseStates PauseState
        {
            get => pauseState;
            private set
            {
                var oldPauseState = pauseState;
                pauseState = value;

                HandleActiveState(pauseState, oldPauseState);

                OnPauseStateChanged?.Invoke(value);
            }
        }
        public ProblemPin ProblemPin => problemPin;
        protected StorableTemplate MissingProduct { get => missingProduct; set => missingProduct = value; }
        public PauseConditions PauseCondition { get => pauseCondition; protected set => pauseCondition = value; }
        public int ConfigId => configId;

        public UpgradeState UpgradeState { get; private set; }

        public virtual PopupLoadOperation ShowUI()
        {
            return null;
        }
        /// <summary>
        /// Starts condition-paused with the animation hidden, until SetPausedConditions clears the
        /// conditions. The field is written directly, so no event fires here.
        /// </summary>
        public override void Setup()
        {
            base.Setup();
            UpgradeState = new UpgradeState(this);
            pauseState = PauseStates.ConditionPaused;
            if (animationParent != null)
            {
                animationParent.SetActive(false);
            }
        }
        public bool IsPaused()
        {
            // True for a user pause, a condition pause, or both.
            return PauseState != 0;
        }

        public bool IsUserPaused()
        {
            return (PauseState & PauseStates.UserPaused) != 0;
        }
        public bool IsConditionPaused()
        {
            return (PauseState & PauseStates.ConditionPaused) != 0;
        }

        /// <summary>
        /// True if any of the given bits is set, so a combined argument matches when at least one
        /// of its causes holds.
        /// </summary>
        public bool IsConditionPaused(PauseConditions condition)
        {
            return (pauseCondition & condition) != 0;
        }

        /// <summary>
        /// With configs already loaded, the template is set at once; otherwise the lookup waits for
        /// OnConfigsLoaded. Find gives null when no entry's Id equals ConfigId.
        /// </summary>
        protected void LoadConfig<T>(int configTypeId) where T : BuildingsTemplate
        {
            if (Config.Instance.IsLoaded)
            {
                Template = (T)Config.Instance.GetConfigs<T>(configTypeId).Find(x => x.Id == ConfigId).Clone();
            }
            else
            {
                LoadConfigDelayed = delegate
                {
                    Config.Instance.OnConfigsLoaded -= LoadConfigDelayed;
                    Template = (T)Config.Instance.GetConfigs<T>(configTypeId).Find(x => x.Id == ConfigId).Clone();
                };
                Config.Instance.OnConfigsLoaded += LoadConfigDelayed;
            }
        }
        public override void Interact()
        {
            if (!IsInteractable()) { return; } //Safety Check
            if (!BuildingManager.Instance.IsBuildingInteractable(this)) { return; } //Safety Check

            base.Interact();
            ShowUI();
            SoundManager.Instance.PlayUISwitchTabInGame();
        }
        /// <summary>
        /// Recomputes only the road, energy and population bits and keeps any other bits that
        /// subclasses set. It then refreshes the pin and the condition pause.
        /// </summary>
        public virtual void SetPausedConditions()
        {
            if (RequiresRoad())
            {
                // NoRoad is set for each non-road neighbour met before the first road and cleared
                // on a road. It therefore ends clear if any cardinal neighbour is a road and set
                // otherwise. With no neighbour cells at all, the bit keeps its previous value.
                foreach (var c in GridUtility.GetNeighbourCells(this, NeighbourSearchType.CARDINAL))
                {
                    if (c.Placeable != null && c.Placeable.GetComponent<Road>() != null)
                    {
                        pauseCondition &= ~PauseConditions.NoRoad;
                        break;
                    }
                    else
                    {
                        pauseCondition |= PauseConditions.NoRoad;
                    }
                }
            }

            // BuildingManager's lists decide energy and population shortages; here their
            // membership is only copied into the flags.
            if (BuildingManager.Instance.EnergyBasedPausedBuildings.Contains(this))
            {
                pauseCondition |= PauseConditions.NoEnergy;
            }
            else
            {
                pauseCondition &= ~PauseConditions.NoEnergy;
            }

            if (BuildingManager.Instance.WorkplaceBasedPausedBuildings.Contains(this))
            {
                pauseCondition |= PauseConditions.NoPopulation;
            }
            else
            {
                pauseCondition &= ~PauseConditions.NoPopulation;
            }

            HandleProblemPin();
            CheckPauseState();
        }
        protected virtual bool RequiresRoad()
        {
            return true;
        }

        /// <summary>
        /// Creates the pin when a cause first appears, refreshes it while causes remain, and
        /// destroys it once all causes are clear.
        /// </summary>
        private void HandleProblemPin()
        {
            if (pauseCondition != 0)
            {
                if (problemPin == null)
                {
                    // The pin sits above the top of the building's BoxCollider, which must be
                    // present.
                    problemPin = Instantiate(BuildingManager.Instance.ProblemPinPrefab, PinManager.Instance.PinCanvas).GetComponent<ProblemPin>();
                    problemPin.transform.position = new Vector3(transform.position.x, GetComponent<BoxCollider>().bounds.max.y, transform.position.z);
                    SetupProblemPin(problemPin);
                }
                else if(problemPin != null)
                {
                    SetupProblemPin(problemPin);
                }
            }
            else if (problemPin != null)
            {
                problemPin.Destroy();
            }
        }

        protected virtual void CheckPauseState()
        {
            // Only the ConditionPaused bit follows the causes; a user pause is left as it is.
            if (PauseCondition != 0)
            {
                PauseState |= PauseStates.ConditionPaused;
            }
            else
            {
                PauseState &= ~PauseStates.ConditionPaused;
            }
        }

        public virtual void UnpausedByUser()
        {
            // Clears only the user bit, so the building stays paused while any condition holds.
            PauseState &= ~PauseStates.UserPaused;
        }

        public virtual void PausedByUser()
        {
            PauseState |= PauseStates.UserPaused;
        }

        public void CheckActiveState()
        {
            // Applies the current state to the animation every time, unlike HandleActiveState,
            // which acts only on transitions.
            if (PauseState == 0)
            {
                ChangedToActive();
            }
            else
            {
                ChangedToPaused();
            }
        }

        protected virtual void HandleActiveState(PauseStates newPauseState, PauseStates oldPauseState)
        {
            // Acts only when exactly one side is 0. UserPaused to UserPaused|ConditionPaused
            // changes nothing here, while ConditionPaused to 0 calls ChangedToActive.
            if(newPauseState == oldPauseState || (newPauseState != 0 && oldPauseState != 0))
            {
                return;
            }

            if (newPauseState == 0)
            {
                ChangedToActive();
            }
            else
            {
                ChangedToPaused();
            }
        }

        protected virtual void ChangedToActive()
        {
            // Subclasses can override these; the base versions only toggle animationParent.
            if (animationParent != null)
            {
                animationParent.SetActive(true);
            }
        }
        protected virtual void ChangedToPaused()
        {
            if (animationParent != null)
            {
                animationParent.SetActive(false);
            }
        }
        public override void Settle(BaseCell originCell)
        {
            // New, shop-bought and loaded buildings all settle through here; SettleFromShop and
            // Load both end with this call.
            BuildingManager.Instance.RegisterBuilding(this);
            base.Settle(originCell);
            SetPausedConditions();
            // Counted again: the values leave out buildings without a road, and the road conditions of this building
            // and its neighbours were only set while base.Settle computed them.
            UpdateGameValues();
        }

        public void SettleFromShop(BaseCell originCell)
        {
            // Charges Template.BuildPrice, so the template must be loaded. It then plays the spend
            // sound, the Place animation when there is an Animator, and the dust effect before
            // settling.
            GameManager.Instance.Money -= Template.BuildPrice;
            SoundManager.Instance.PlaySound(SoundNames.SpendCurrency, SoundBus.UI, PitchStates.Cents, VolumeVariation.None, 0.45f);
            if (Animator != null)
            {
                Animator.Play("Place");
            }
            BuildingEffects.SpawnPlaceDust(this);

            Settle(originCell);
        }
        public override void UpdateGameValues()
        {
            base.UpdateGameValues();
            GameManager.Instance.GameValues.Traffic.ComputeValue();
            GameManager.Instance.GameValues.TotalRequiredEnergy.ComputeValue();
            GameManager.Instance.GameValues.Workplaces.ComputeValue();
            GameManager.Instance.GameValues.TrashIncreaseRate.ComputeValue();
        }

        public void CopyUpgradeState(UpgradeState other)
        {
            UpgradeState.CopyFrom(other);
        }
        public override void OnDestroy()
        {
            // Removes Save from the save event and destroys the pin's object together with the
            // building.
            SavegameManager.Instance.OnSave -= Save;
            if (problemPin != null)
            {
                Destroy(problemPin.gameObject);
            }
            base.OnDestroy();
        }
        public override void Delete()
        {
            BuildingManager.Instance.UnregisterBuilding(this);
            PausedByUser(); //So the pausedByUser gets saved
            base.Delete();
        }

        /// <summary>
        /// The pin shows one cause at a time, in a fixed order: road, energy, population,
        /// workspaces, product, resource, forest, oil, trash space, atomic trash space, field.
        /// NoEnergy | NoResource shows NoEnergy. With no flag set, the pin is destroyed.
        /// </summary>
        protected void SetupProblemPin(ProblemPin problemPin)
        {
            string problemKey = "";
            // This local hides the field of the same name; the tests read the PauseCondition
            // property.
            PauseConditions pauseCondition = PauseConditions.NoRoad;
            if (PauseCondition.HasFlag(PauseConditions.NoRoad))
            {
                problemKey = "NoRoad";
                pauseCondition = PauseConditions.NoRoad;
            }
            else if (PauseCondition.HasFlag(PauseConditions.NoEnergy))
            {
                problemKey = "NoEnergy";
                pauseCondition = PauseConditions.NoEnergy;
            }
            else if (PauseCondition.HasFlag(PauseConditions.NoPopulation))
            {
                problemKey = "NoPopulation";
                pauseCondition = PauseConditions.NoPopulation;
            }
            else if (PauseCondition.HasFlag(PauseConditions.NoWorkspaces))
            {
                problemKey = "NoWorkspaces";
                pauseCondition = PauseConditions.NoWorkspaces;
            }
            else if (PauseCondition.HasFlag(PauseConditions.NoProduct))
            {
                problemKey = "NoProduct";
                pauseCondition = PauseConditions.NoProduct;
            }
            else if (PauseCondition.HasFlag(PauseConditions.NoResource))
            {
                problemKey = "NoResource";
                pauseCondition = PauseConditions.NoResource;
            }
            else if (PauseCondition.HasFlag(PauseConditions.NoForest))
            {
                problemKey = "NoForest";
                pauseCondition = PauseConditions.NoForest;
            }
            else if (PauseCondition.HasFlag(PauseConditions.NoOil))
            {
                problemKey = "NoOil";
                pauseCondition = PauseConditions.NoOil;
            }
            else if (PauseCondition.HasFlag(PauseConditions.NoTrashSpace))
            {
                problemKey = "NoTrashSpace";
                pauseCondition = PauseConditions.NoTrashSpace;
            }
            else if (PauseCondition.HasFlag(PauseConditions.NoAtomicTrashSpace))
            {
                problemKey = "NoAtomicTrashSpace";
                pauseCondition = PauseConditions.NoAtomicTrashSpace;
            }
            else if (PauseCondition.HasFlag(PauseConditions.NoField))
            {
                problemKey = "NoField";
                pauseCondition = PauseConditions.NoField;
            }

            if (problemKey != "")
            {
                problemPin.Setup(problemKey, this, pauseCondition);
                // The missing product name is added only when the chosen cause is NoResource and a
                // subclass has set MissingProduct.
                if (pauseCondition == PauseConditions.NoResource && missingProduct != null)
                {
                    problemPin.SetProduct(missingProduct.Name);
                }
            }
            else
            {
                problemPin.Destroy();
            }
        }
        public void PlayPlacementSound()
        {
            SoundManager.Instance.PlaySound(SoundNames.PlaceBuilding, SoundBus.SFX, PitchStates.None, VolumeVariation.None, 0.75f);
        }

        public ProductionIntensity GetProductionIntensity()
        {
            // INTENSIVE wins when both upgrades are unlocked.
            if (UpgradeState.IsFeatureUnlocked(UpgradeConfigToken.UpgradeTargetToken.INTENSIVE))
            {
                return ProductionIntensity.INTENSIVE;
            }
            else if (UpgradeState.IsFeatureUnlocked(UpgradeConfigToken.UpgradeTargetToken.EXTENSIVE))
            {
                return ProductionIntensity.EXTENSIVE;
            }

            return ProductionIntensity.NONE;
        }
        public virtual void Save(Savegame.Savegame savegame)
        {
            // Requires savedata to be assigned through Savedata and the building to be settled,
            // because it reads OriginCell.
            savedata.AssetName = Template.Name;
            savedata.Position = gameObject.transform.position;
            savedata.Rotation = gameObject.transform.rotation.eulerAngles;
            savedata.originCellIndex = new Vector2Int(OriginCell.GridPosition.x, OriginCell.GridPosition.y);
            savedata.UserPaused = IsUserPaused();

            UpgradeState.Save(savedata);
        }
        public virtual void Load(Savedata savedata)
        {
            BuildingSavedata buildingSavedata = (BuildingSavedata)savedata;
            BaseCell c = BaseGrid.Instance.GetCell(buildingSavedata.originCellIndex);
            // A building whose saved cell is already taken destroys itself instead of loading.
            if (!c.IsCellFree())
            {
                Destroy(gameObject);
                return;
            }
            // Rotation and upgrades are restored before Settle, and the user pause after it.
            HandleRotationBackwardsCompatibility(buildingSavedata.Rotation.y);
            UpgradeState.Load(buildingSavedata);
            Settle(c);
            if (buildingSavedata.UserPaused)
            {
                PausedByUser();
            }
            else
            {
                UnpausedByUser();
            }
        }

        /// <summary>
        /// Maps a saved y angle to one of four rotations in 90-degree buckets that start one degree
        /// early. For a positive angle, up to 89 gives SOUTH, 89 to 179 WEST, 179 to 269 NORTH, and
        /// 269 or more EAST, so 180 gives NORTH and 89.5 gives WEST.
        /// </summary>
        private void HandleRotationBackwardsCompatibility(float angle)
        {
            float a = angle % 360;
            if (a >= 0)
            {
                if (a >= 269)
                {
                    Rotation = PlaceableRotation.EAST;
                }
                else if (a >= 179)
                {
                    Rotation = PlaceableRotation.NORTH;
                }
                else if (a >= 89)
                {
                    Rotation = PlaceableRotation.WEST;
                }
                else
                {
                    Rotation = PlaceableRotation.SOUTH;
                }
            }
            else
            {
                // C# % keeps the sign, so negative angles reach this branch and map differently:
                // -90 gives WEST, -180 SOUTH, -270 EAST and -10 NORTH.
                a = Mathf.Abs(a);
                if (a >= 269)
                {
                    Rotation = PlaceableRotation.EAST;
                }
                else if (a >= 179)
                {
                    Rotation = PlaceableRotation.SOUTH;
                }
                else if (a >= 89)
                {
                    Rotation = PlaceableRotation.WEST;
                }
                else
                {
                    Rotation = PlaceableRotation.NORTH;
                }
            }
        }
    }
}
