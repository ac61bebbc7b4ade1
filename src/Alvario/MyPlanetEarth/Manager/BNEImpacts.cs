/*
 * Groups the game's per-factor Impact values for land use, labour, energy, trash, traffic and
 * upgrades, next to raw integer and float measures of those factors. DataRecorder reads nine of
 * these impacts to log change events; UpgradesImpact is left out of that snapshot but is included
 * in GetImpacts. Each property reads and writes its backing field directly, so whatever is
 * assigned last is what GetImpacts and DataRecorder see.
 */
using System.Collections.Generic;

namespace Alvario.MyPlanetEarth.Manager
{
    public class BNEImpacts
    {
        private Impact unusedSpaceImpact;
        private Impact forestImpact;
        private Impact builtSpaceImpact;
        private Impact totalBuildingImpact;

        private Impact unemploymentImpact;
        private Impact populationShortageImpact;
        private Impact energyShortageImpact;

        private Impact trashImpact;
        private Impact trafficImpact;
        private Impact upgradesImpact;

        public Impact UnusedSpaceImpact { get => unusedSpaceImpact; set => unusedSpaceImpact = value; }

        public Impact ForestImpact { get => forestImpact; set => forestImpact = value; }

        public Impact BuiltSpaceImpact { get => builtSpaceImpact; set => builtSpaceImpact = value; }

        public Impact TotalBuildingImpact { get => totalBuildingImpact; set => totalBuildingImpact = value; }


        public Impact UnemploymentImpact { get => unemploymentImpact; set => unemploymentImpact = value; }

        public Impact PopulationShortageImpact { get => populationShortageImpact; set => populationShortageImpact = value; }

        public Impact EnergyShortageImpact { get => energyShortageImpact; set => energyShortageImpact = value; }


        public Impact TrashImpact { get => trashImpact; set => trashImpact = value; }

        public Impact TrafficImpact { get => trafficImpact; set => trafficImpact = value; }

        public Impact UpgradesImpact { get => upgradesImpact; set => upgradesImpact = value; }

        /// <summary>
        /// Plain measured quantities stored next to the impacts; nothing in this class derives one
        /// from the other, so callers must keep them consistent.
        /// </summary>
        public int UnusedSpace { get; set; }

        public int BuiltSpace { get; set; }

        public int ForestSpace { get; set; }

        public int Unemployment { get; set; }

        public int MissingPopulation { get; set; }

        public float UnmanagedTrash { get; set; }

        public int UndersuppliedBuildings { get; set; }

        public int Traffic { get; set; }

        /// <summary>
        /// Builds a new list on every call with all ten impacts in a fixed order (unused space
        /// first, upgrades last), so callers can index by position; fields never assigned appear
        /// with their default value.
        /// </summary>
        public List<Impact> GetImpacts()
        {
            List<Impact> impacts = new();
            impacts.Add(unusedSpaceImpact);
            impacts.Add(forestImpact);
            impacts.Add(builtSpaceImpact);
            impacts.Add(totalBuildingImpact);
            impacts.Add(unemploymentImpact);
            impacts.Add(populationShortageImpact);
            impacts.Add(energyShortageImpact);
            impacts.Add(trashImpact);
            impacts.Add(trafficImpact);
            impacts.Add(upgradesImpact);
            return impacts;
        }
    }
}
