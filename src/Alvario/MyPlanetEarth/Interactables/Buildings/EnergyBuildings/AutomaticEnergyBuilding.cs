/*
 * An energy building that opens its own popup and, after the inherited save has run, appends its
 * Savedata record to the savegame's process-building list.
 */
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings
{
    public class AutomaticEnergyBuilding : EnergyBuilding
    {
        public override PopupLoadOperation ShowUI()
        {
            return PopupManager.Instance.ShowPopup<AutomaticEnergyBuildingPopup>(this);
        }

        public override void Save(Savegame.Savegame savegame)
        {
            base.Save(savegame);
            // EnergyBuilding.Save assigned a fresh record before base.Save, so the record appended
            // here is the one just filled.
            savegame.ProcessBuildingsSaveData.Add(Savedata);
        }
    }
}
