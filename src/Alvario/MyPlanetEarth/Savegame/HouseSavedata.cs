/*
 * Adds a house's population need and two process ids to the building savedata; Savegame writes
 * these to JSON and loads houses after all other building categories.
 */
using static Alvario.MyPlanetEarth.Interactables.House;

namespace Alvario.MyPlanetEarth.Savegame
{
    /// <summary>
    /// Data for houses
    /// </summary>
    public class HouseSavedata : BuildingSavedata
    {
        public PopulationNeed PopulationNeed;
        public int PopulationNeedProcessId;
        public int PopulationNeedCooldownProcessId;
    }
}
