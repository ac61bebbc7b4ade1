/*
 * Serializable definition of one scenario. It holds start and maximum values for ecology, economy
 * and social, plus start money, multipliers, lists of locked ids, an embedded savegame and grid
 * settings. It does not derive from AbstractTemplate, so it declares its own Id. Field
 * initializers give the defaults for any value left unset.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Savegame;
using Alvario.MyPlanetEarth.Grids;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    [System.Serializable]
    public class ScenariosTemplate
    {
        public int Id;
        public int LevelId;
        public string ScenarioName = "ScenarioName";
        /// <summary>
        /// Defaults to 1, the same category ScenarioWinStatsTemplate falls back to.
        /// </summary>
        public int CategoryID = 1;
        public int StartEcology = 100;
        public int MaxEcology = 1000;
        public int StartEconomy = 100;
        public int MaxEconomy = 1000;
        public int StartSocial = 100;
        public int MaxSocial = 1000;
        public int StartMoney = 1000;
        public bool Endless;
        /// <summary>
        /// Multipliers default to 1, which leaves the scaled values unchanged.
        /// </summary>
        public float MultiplierEcology = 1;
        public float MultiplierEconomy = 1;
        public float MultiplierSocial = 1;
        public float MultiplierEnergyNeed = 1;
        public float MultiplierEnergyProduced = 1;
        public float MultiplierTrash = 1;
        public float MultiplierTraffic = 1;
        /// <summary>
        /// The locked id lists start empty rather than null, so by default nothing is locked.
        /// </summary>
        public List<int> LockedBuildings = new List<int>();
        public List<int> LockedTechnologies = new List<int>();
        public List<int> LockedUpgrades = new List<int>();
        public List<int> LockedGlobalUpgrades = new List<int>();
        public List<int> LockedEducationPrograms = new List<int>();
        public List<int> LockedItems = new List<int>();
        public bool ReforestationActive;
        public bool TrashCycleActive;
        public Savegame.Savegame Savegame;
        public GridSettings GridSettings;

    }
}
