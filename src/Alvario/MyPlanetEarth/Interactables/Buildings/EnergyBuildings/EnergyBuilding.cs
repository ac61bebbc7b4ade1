/*
 * The shared base for energy buildings. It gives typed access to the template and save record and
 * recomputes the global Energy value on every switch between active and paused. It shows a
 * sleeping effect while the player has paused the building. Each save starts from a new
 * ProcessBuildingSavedata, which subclasses then add to the savegame.
 */
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings
{
    public abstract class EnergyBuilding : Building
    {
        [Header("EnergyBuilding Runtimevalues")] [SerializeField]
        protected GameObject sleepingEffect;

        /// <summary>
        /// The cast throws if the loaded template is not an EnergyBuildingsTemplate; a null
        /// template passes through as null.
        /// </summary>
        public new EnergyBuildingsTemplate Template
        {
            get => (EnergyBuildingsTemplate)base.Template;
            set => base.Template = value;
        }

        public new ProcessBuildingSavedata Savedata
        {
            get => (ProcessBuildingSavedata)base.Savedata;
            set => base.Savedata = value;
        }

        public override void Setup()
        {
            LoadConfig<EnergyBuildingsTemplate>(5);
            base.Setup();
        }

        protected override void ChangedToActive()
        {
            // Every pause-state change recomputes Energy, and subclasses such as AtomPowerPlant
            // recompute further values on top of this.
            GameManager.Instance.GameValues.Energy.ComputeValue();
            base.ChangedToActive();
        }

        protected override void ChangedToPaused()
        {
            GameManager.Instance.GameValues.Energy.ComputeValue();
            base.ChangedToPaused();
        }

        public override void UnpausedByUser()
        {
            base.UnpausedByUser();
            // Both null checks keep pause and unpause repeatable: a second pause spawns no second
            // effect, and unpausing without an effect does nothing.
            if (sleepingEffect != null)
            {
                Destroy(sleepingEffect);
                sleepingEffect = null;
            }
        }

        public override void PausedByUser()
        {
            base.PausedByUser();
            if (sleepingEffect == null)
            {
                sleepingEffect = Instantiate(BuildingManager.Instance.SleepingEffectPrefab, transform);
                // x and z sit two units past the collider center and y three units below the top
                // of the collider bounds, all on the new child's local position.
                sleepingEffect.transform.localPosition = new Vector3(gameObject.GetComponent<BoxCollider>().center.x + 2f,
                    gameObject.GetComponent<BoxCollider>().bounds.max.y - 3f,
                    gameObject.GetComponent<BoxCollider>().center.z + 2f);
            }
        }

        public override void Save(Savegame.Savegame savegame)
        {
            // A new record is assigned before base.Save on every save, so no data from an earlier
            // save is carried over.
            Savedata = new ProcessBuildingSavedata();
            base.Save(savegame);
        }

        public override void Load(Savedata savedata)
        {
            base.Load(savedata);
        }
    }
}
