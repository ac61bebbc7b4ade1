/*
 * A recycling building that keeps a fill amount and a settable process reference. It writes the
 * fill amount into its trash-building save record and reads it back on load.
 */
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;
using UnityEngine;
using UnityEngine.Serialization;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings
{
    public class TrashReductionRecyclingBuildingDeprecated : RecyclingBuilding
    {
        [Header("TrashReductionRecyclingBuilding Runtimevalues")] [SerializeField]
        private int currentStorage = 0;

        public int CurrentStorage => currentStorage;

        private Process trashReductionProcess;

        public Process TrashreductionProcess
        {
            get => trashReductionProcess;
            set => trashReductionProcess = value;
        }

        public override void Save(Savegame.Savegame savegame)
        {
            Savedata = new TrashBuildingSavedata();
            base.Save(savegame);
            // The fill amount is written after base.Save, so the base save cannot overwrite it.
            Savedata.CurrentFillAmount = CurrentStorage;
            savegame.TrashBuildingSavedata.Add(Savedata);
        }

        public override void Load(Savedata savedata)
        {
            base.Load(savedata);
            // Savedata is set only while the fill amount is read and is reset to null right after.
            Savedata = (TrashBuildingSavedata)savedata;
            currentStorage = Savedata.CurrentFillAmount;
            Savedata = null;
        }
    }
}
