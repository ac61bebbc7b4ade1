/*
 * The common base for recycling buildings. It exposes the template and save record as their
 * recycling types and loads a RecyclingBuildingsTemplate config before the base setup.
 */
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Savegame;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings
{
    public class RecyclingBuilding : Building
    {
        /// <summary>
        /// Read-only here, unlike EnergyBuilding; the cast throws if the loaded template has
        /// another type.
        /// </summary>
        public new RecyclingBuildingsTemplate Template
        {
            get => (RecyclingBuildingsTemplate)base.Template;
        }

        public new TrashBuildingSavedata Savedata
        {
            get => (TrashBuildingSavedata)base.Savedata;
            set => base.Savedata = value;
        }


        public override void Setup()
        {
            LoadConfig<RecyclingBuildingsTemplate>(10);
            base.Setup();
        }
    }
}
