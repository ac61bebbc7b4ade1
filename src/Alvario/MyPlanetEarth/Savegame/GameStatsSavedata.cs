using System.Collections.Generic;
using static Alvario.MyPlanetEarth.Interactables.House;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Savegame
{
    /// <summary>
    /// Data about the global game state
    /// </summary>
    public class GameStatsSavedata : Savedata
    {
        /// <summary>
        /// Global money
        /// </summary>
        public int Money;

        /// <summary>
        /// Global economy impact
        /// </summary>
        public float Economy;

        /// <summary>
        /// Global ecology impact
        /// </summary>
        public float Ecology;

        /// <summary>
        /// Global social impact
        /// </summary>
        public float Social;

        //Ecology
        public float DisposedTrash;
        public float FuelTrash;
        public float NuclearTrash;

        //Statistics
        public int ImpactLoopProcessId;
        public int TotalGameTime;
        public List<PopulationNeed> solvedPopulationNeedsList = new List<PopulationNeed>();
        public List<PopulationNeed> declinedPopulationNeedsList = new List<PopulationNeed>();
        public DataRecords DetailedDataRecords;

        /// <summary>
        /// Technologies the player has already researched
        /// </summary>
        public List<int> UnlockedTechnologies = new List<int>();

        /// <summary>
        /// Education Programs the player has already unlocked
        /// </summary>
        public List<int> UnlockedEducationPrograms = new List<int>();
        public List<int> UnlockedGlobalUpgrades = new List<int>();

        /// <summary>
        /// Events the player has already seen
        /// </summary>
        public HashSet<int> FinishedEvents = new HashSet<int>();

        public HashSet<int> FinishedSequences = new HashSet<int>();
    }
}
