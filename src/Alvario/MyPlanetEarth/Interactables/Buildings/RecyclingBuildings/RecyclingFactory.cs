/*
 * A recycling factory runs one looping RecyclingFactoryProcess that puts items into a local
 * SequentialStorageBehaviour. It hands those items to GlobalStorage in one of two ways: at once
 * when the AUTO_COLLECT upgrade is unlocked, or when the player clicks an on-map pin or calls
 * ClaimItems. Setup must run before Settle or Load, because both reach Storage. Each claim adds
 * item ids to ClaimHistory and raises TotalClaimed. A save keeps the storage, the running process
 * id, the history entries picked by DataUtility.GetTopElements and the total. Placing, deleting
 * and pause changes recompute the trash recycle rate and energy.
 */
using System.Collections.Generic;
using System.Linq;
using Effects;
using UnityEngine;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Interface;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;
using Alvario.MyPlanetEarth.Upgrades;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings
{
    public class RecyclingFactory : RecyclingBuilding
    {
        /// <summary>
        /// Limits only the ClaimHistory copy written to the savegame; the list held in memory is
        /// not trimmed.
        /// </summary>
        public const int MAX_HISTORY_ENTRIES = 8;

        /// <summary>
        /// The on-map pin for uncollected items, or null when none is shown; at most one exists per
        /// factory.
        /// </summary>
        private Pin _pin = null;

        public SequentialStorageBehaviour Storage { get; private set; }

        public RecyclingFactoryProcess Process { get; private set; }

        /// <summary>
        /// True when at least one TrashDepony exists anywhere; without one the process stays
        /// paused.
        /// </summary>
        public bool HasTrashDeposit => BuildingManager.Instance.GetBuildings<TrashDepony>().Any();

        public int TotalClaimed { get; private set; } = 0;

        public List<int> ClaimHistory { get; private set; } = new List<int>();

        protected override void ChangedToActive()
        {
            base.ChangedToActive();
            ComputeValues();
        }

        protected override void ChangedToPaused()
        {
            base.ChangedToPaused();
            ComputeValues();
        }

        public override void Settle(BaseCell originCell)
        {
            base.Settle(originCell);
            ComputeValues();
            // A new process is created only if none exists; if Load already started one, this call
            // does nothing.
            StartProcess(null);
        }

        public override void Delete()
        {
            base.Delete();
            ComputeValues();
            if (_pin != null)
            {
                Destroy(_pin.gameObject);
            }

            // Unsubscribing stops the storage from calling back into a deleted building;
            // StopProcess then hands the process to ProcessManager and clears the reference.
            Storage.OnItemAdded -= ItemAddedToStorage;
            StopProcess();
        }

        /// <summary>
        /// Computes the Values influenced by this recycling factory.
        /// </summary>
        private void ComputeValues()
        {
            GameManager.Instance.GameValues.TrashRecycleRate.ComputeValue();
            GameManager.Instance.GameValues.Energy.ComputeValue();
        }

        public override void Setup()
        {
            base.Setup();

            Storage = GetComponent<SequentialStorageBehaviour>();
            Storage.OnItemAdded += ItemAddedToStorage;
        }

        /// <summary>
        /// Starts the recycling process.
        /// </summary>
        public void StartProcess(Processdata processData = null)
        {
            // One process per factory: a second call keeps the existing process even if it is
            // given different processData.
            if (Process != null)
            {
                return;
            }

            // Without saved data, the process gets its real duration from the upgraded recycle
            // time in OnStart; with saved data, it is built from that data.
            Process = processData == null ? new RecyclingFactoryProcess(this) : new RecyclingFactoryProcess(this, processData);
            ProcessManager.Instance.StartProcess(Process);
        }

        /// <summary>
        /// Stops and removes the trash recycling process.
        /// </summary>
        public virtual void StopProcess()
        {
            if (Process == null)
            {
                return;
            }

            ProcessManager.Instance.StopProcess(Process);
            Process = null;
        }

        /// <summary>
        /// Reacts to the added item.
        /// </summary>
        /// <param name="template">The item template that was added to the storage.</param>
        /// <param name="amount">The amount of items added.</param>
        private void ItemAddedToStorage(StorableTemplate template, int amount)
        {
            // With AUTO_COLLECT unlocked, every addition goes straight to the global storage and
            // no pin is created.
            if (UpgradeState.IsFeatureUnlocked(UpgradeConfigToken.UpgradeTargetToken.AUTO_COLLECT))
            {
                FadeOutText.Play(this, Storage);

                MoveToGlobalStorage();

                return;
            }

            // Only one pin at a time, and no pin for an empty storage.
            if (_pin != null || Storage.CurrentStorage <= 0)
            {
                return;
            }

            // The prefab loads asynchronously, so the callback checks the same conditions again.
            // Another addition may have created a pin first, or the storage may have been claimed,
            // before this load finishes.
            ResourceManager.Instance.LoadRessource<GameObject>("Interface/Pins/Pin.prefab").OnDone += x =>
            {
                if (_pin != null || Storage.CurrentStorage <= 0)
                {
                    return;
                }

                _pin = Instantiate(x.Asset).GetComponent<Pin>();
                // The pin is placed above the building's origin, at the top of its collider
                // bounds.
                _pin.transform.position = new Vector3(transform.position.x, GetComponent<BoxCollider>().bounds.max.y, transform.position.z);
                // One callback clears _pin so a later addition can create a new pin; the other,
                // OnPinClick, claims the stored items.
                _pin.Setup("Interface/Sprites/Icons/Icn_Ingot.png", () =>
                {
                    _pin = null;
                }, OnPinClick);
            };
        }


        public void ClaimItems()
        {
            // Claims as a pin click would, then removes any remaining pin; _pin is cleared in the
            // pin's completion callback.
            OnPinClick();
            if (_pin != null)
            {
                _pin.DestroyPin(() => { _pin = null; });
            }

            SoundManager.Instance.PlayButtonClick();
        }

        /// <summary>
        /// Reacts to an on-map pin interaction of the player.
        /// </summary>
        private void OnPinClick()
        {
            FadeOutText.Play(this, Storage);
            ItemEffect.PlayToStorage(this, Storage.Slots);

            MoveToGlobalStorage();
        }

        private void MoveToGlobalStorage()
        {
            // History and total must be read before MoveContentToOtherStorage moves the content
            // out; swapping these steps would record nothing.
            Storage.GetItems().ForEach(item => { ClaimHistory.Add(item.Id); });
            TotalClaimed += Storage.CurrentStorage;
            Storage.MoveContentToOtherStorage(GlobalStorage.Instance);
        }

        public override PopupLoadOperation ShowUI()
        {
            return PopupManager.Instance.ShowPopup<RecyclingFactoryPopup>(this);
        }

        public override void Save(Savegame.Savegame savegame)
        {
            // base.Save fills the new record first; storage, process id, history and total are
            // added to it afterwards.
            Savedata = new TrashBuildingSavedata();
            base.Save(savegame);
            Savedata.StorageSavedata = new SequentialStorageSavedata();
            Savedata.StorageSavedata.Save(Storage);
            // -1 marks that no process was running when the game was saved.
            Savedata.ProcessId = Process != null ? Process.Id : -1;
            Savedata.ClaimHistory = DataUtility.GetTopElements(ClaimHistory, MAX_HISTORY_ENTRIES);
            Savedata.TotalClaimed = TotalClaimed;
            savegame.TrashBuildingSavedata.Add(Savedata);
        }

        public override void Load(Savedata savedata)
        {
            base.Load(savedata);
            TrashBuildingSavedata recyclingFactorySavedata = (TrashBuildingSavedata)savedata;
            // A record without storage data leaves storage, history and total untouched and starts
            // no process here.
            if (recyclingFactorySavedata.StorageSavedata == null)
            {
                return;
            }
            Storage.Load(recyclingFactorySavedata.StorageSavedata);
            // The loaded history replaces the current list instead of being merged into it.
            ClaimHistory.Clear();
            recyclingFactorySavedata.ClaimHistory.ForEach(itemId => { ClaimHistory.Add(itemId); });
            TotalClaimed = recyclingFactorySavedata.TotalClaimed;

            // The saved process is looked up by id; if the lookup yields null, StartProcess
            // creates a fresh process.
            Processdata processData = ProcessManager.Instance.GetLoadedProcessDataById(recyclingFactorySavedata.ProcessId);
            StartProcess(processData);
        }
    }
}
