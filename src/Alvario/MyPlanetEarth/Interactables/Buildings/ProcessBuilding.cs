/*
 * Keeps a building's produced items in a local limited storage and passes them on to the global
 * storage. When items arrive, either auto-collect moves them at once, or a clickable pin is
 * spawned above the building and clicking it moves the content. Setup must run before items
 * arrive, because it subscribes the handler to the storage event; Delete unsubscribes it and
 * destroys any pin. Save and Load carry the storage slots through a savegame, and user pausing
 * shows or hides a sleeping effect.
 */
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;
using Alvario.MyPlanetEarth.Upgrades;
using JaldaVex;
using UnityEngine;
using Effects;

namespace Alvario.MyPlanetEarth.Interactables.Buildings
{
    [RequireComponent(typeof(LimitedStorageBehaviour))]
    public class ProcessBuilding : Building
    {
        [Header("ProcessBuilding Runtimevalues")]
        [SerializeField]
        private Pin pin;
        [SerializeField]
        private LimitedStorageBehaviour storage;

        [SerializeField]
        private GameObject sleepingEffect;

        public LimitedStorageBehaviour Storage
        {
            get
            {
                return storage;
            }
        }

        public new ProcessBuildingSavedata Savedata { get { return (ProcessBuildingSavedata)base.Savedata; } set { base.Savedata = value; } }

        public override void Setup()
        {
            base.Setup();

            storage = GetComponent<LimitedStorageBehaviour>();
            // Without this subscription, added items trigger neither auto-collect nor a pin.
            storage.OnItemAdded += ItemAddedToStorage;
        }

        public override void Delete()
        {
            base.Delete();

            storage.OnItemAdded -= ItemAddedToStorage;
            if(pin != null)
            {
                Destroy(pin.gameObject);
            }
        }

        public override void PausedByUser()
        {
            base.PausedByUser();
            DisplaySleepingEffect();
        }

        public override void UnpausedByUser()
        {
            base.UnpausedByUser();
            RemoveSleepingEffect();
        }

        private void ItemAddedToStorage(StorableTemplate template, int amount)
        {
            // Once auto-collect is unlocked, every addition empties the local storage straight
            // away, so no pin is needed.
            if (UpgradeState.IsFeatureUnlocked(UpgradeConfigToken.UpgradeTargetToken.AUTO_COLLECT))
            {
                FadeOutText.Play(this, storage);
                storage.MoveContentToOtherStorage(GlobalStorage.Instance);
                return;
            }
            else if (pin != null)
            {
                // An existing pin already stands for the stored items, so no second pin is
                // created.
                return;
            }

            // The prefab loads asynchronously, and pin is assigned only inside OnDone.
            ResourceManager.Instance.LoadRessource<GameObject>("Interface/Pins/Pin.prefab").OnDone += (asset) =>
            {
                pin = Instantiate(asset.Asset).GetComponent<Pin>();

                // The pin sits at the building's x and z, level with the top of its collider.
                pin.transform.position = new Vector3(transform.position.x, GetComponent<BoxCollider>().bounds.max.y, transform.position.z);
                // The pin calls PinDestroyCallback when it goes away, which lets a later addition
                // spawn a new pin.
                pin.Setup("Interface/Sprites/Icons/Icn_Ingot.png", PinDestroyCallback, PinClickCallback);
            };
        }

        protected virtual void PinClickCallback()
        {
            FadeOutText.Play(this, storage);
            // The effect reads the current slots, so it must run before the move clears them.
            ItemEffect.PlayToStorage(this, storage.Slots);
            storage.MoveContentToOtherStorage(GlobalStorage.Instance);
        }

        protected virtual void PinDestroyCallback()
        {
            pin = null;
        }

        protected void DisplaySleepingEffect()
        {
            // This null check keeps repeated pauses from stacking several effects.
            if (sleepingEffect == null)
            {
                sleepingEffect = Instantiate(BuildingManager.Instance.SleepingEffectPrefab, transform);
                // The effect is offset 2 units in x and z from the collider centre and sits 3
                // units below its top. For example, a centre x of 1 gives a local x of 3.
                sleepingEffect.transform.localPosition = new Vector3(gameObject.GetComponent<BoxCollider>().center.x + 2f, GetComponent<BoxCollider>().bounds.max.y - 3f, gameObject.GetComponent<BoxCollider>().center.z + 2f);
            }
        }

        protected void RemoveSleepingEffect()
        {
            if (sleepingEffect != null)
            {
                Destroy(sleepingEffect);
                sleepingEffect = null;
            }
        }

        public override void Save(Savegame.Savegame savegame)
        {
            if(Savedata == null)
            {
                // A building saved for the first time gets its savedata object here, so the lines
                // below have something to write into.
                Savedata = new ProcessBuildingSavedata();
            }
            base.Save(savegame);
            // A fresh object is made on each save, so earlier saved contents are replaced, not
            // merged.
            Savedata.LocalStorageSavedata = new StorageSavedata();
            Savedata.LocalStorageSavedata.AddDataFromSlots(storage.Slots);
        }

        public override void Load(Savedata savedata)
        {
            base.Load(savedata);

            // An InvalidCastException is thrown if savedata is not a ProcessBuildingSavedata.
            ProcessBuildingSavedata data = (ProcessBuildingSavedata)savedata;
            if(data.LocalStorageSavedata != null)
            {
                foreach(var item in data.LocalStorageSavedata.Items)
                {
                    StorableTemplate template = ProductsTemplate.GetConfig(item.Key);
                    if(template == null)
                    {
                        // Ids are matched against products first, then resources. If neither
                        // matches, AddToStorage receives null and ignores the entry.
                        template = ResourceTemplate.GetConfig(item.Key);
                    }
                    // Restoring goes through AddToStorage, so OnItemAdded fires and may
                    // auto-collect the items or spawn a pin for them.
                    storage.AddToStorage(template, item.Value);
                }
            }
        }
    }
}
