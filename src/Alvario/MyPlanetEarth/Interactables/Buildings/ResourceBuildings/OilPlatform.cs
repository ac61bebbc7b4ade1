/*
 * Resource building with a finite oil stock that starts at OIL_CAPACITY and loses one unit per
 * harvest; once empty, the NoOil pause flag is set. It needs no road, cannot be deleted and opens
 * its own popup. Oil is carried in a ProcessBuildingSavedata record on save and restored from it
 * on load.
 */
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.ResourceBuildings
{
    public class OilPlatform : ResourceBuilding
    {
        public int Oil { get; private set; } = OIL_CAPACITY;
        public const int OIL_CAPACITY = 10;


        public override void SetPausedConditions()
        {
            // The check uses <= 0, so the flag also holds if Oil drops below zero.
            if (Oil <= 0)
            {
                PauseCondition |= PauseConditions.NoOil;
            }
            else
            {
                PauseCondition &= ~PauseConditions.NoOil;
            }

            base.SetPausedConditions();
        }

        public override void YieldHarvest()
        {
            if (resourceTemplate == null)
            {
                return;
            }

            // Oil is not clamped, so at Oil 1 this harvest still pays out and leaves 0; the next
            // SetPausedConditions call then sets NoOil.
            Oil--;
            Storage.AddToStorage(resourceTemplate, Configuration.Templates.ResourceTemplate.GetUpgradedOutput(this));
        }

        public override PopupLoadOperation ShowUI()
        {
            return PopupManager.Instance.ShowPopup<OilPlatformPopup>(this);
        }

        protected override bool RequiresRoad() => false;

        public override bool IsDeletable() => false;

        public override void Save(Savegame.Savegame savegame)
        {
            // A record with a non-empty AssetName counts as already prepared by the caller, who
            // stores it; otherwise a fresh record is made, and this method adds it to the savegame
            // and clears it.
            bool hasSeveralProcessBuildings = true;
            if (Savedata == null || Savedata.AssetName == "")
            {
                hasSeveralProcessBuildings = false;
                Savedata = new ProcessBuildingSavedata();
            }

            Savedata.Oil = Oil;
            base.Save(savegame);

            if (!hasSeveralProcessBuildings)
            {
                savegame.ProcessBuildingsSaveData.Add(Savedata);
                Savedata = null;
            }
        }

        public override void Load(Savedata savedata)
        {
            // The cast throws for any other Savedata type; Oil is restored before the base load
            // runs.
            var processedSavedata = (ProcessBuildingSavedata)savedata;
            Oil = processedSavedata.Oil;
            base.Load(processedSavedata);
        }
    }
}
