/*
 * Places a tree on the base grid every N ticks, where N is the reforestation time from education
 * program upgrades. N is refreshed whenever a program unlocks, and debug builds with the
 * REFORESTATION flag use 2 instead.
 */
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Console;
using Alvario.MyPlanetEarth.Grids;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Manager
{
    public class Reforestation
    {
        private int _reforestationTime = -1;
        private int _ticks;

        public void Setup()
        {
            GameManager.Instance.EducationProgramUpgrades.OnEducationProgramUnlocked += OnEducationProgramUnlocked;
            _reforestationTime = GameManager.Instance.EducationProgramUpgrades.GetReforestationTime();
        }

        private void OnEducationProgramUnlocked(EducationProgramTemplate template)
        {
            _reforestationTime = GameManager.Instance.EducationProgramUpgrades.GetReforestationTime();
        }

        public void OnTick()
        {
            if (GetReforestationTime() <= 0)
            {
                return;
            }

            // A time of zero or less disables placement. The counter increments before the
            // comparison, so a time of 3 places trees on the 3rd, 6th and 9th ticks. The counter
            // is not reset when the time changes, so a shorter time can fire on the very next
            // tick.
            if (++_ticks >= GetReforestationTime())
            {
                BaseGrid.Instance.GridResources.PlaceTree();
                _ticks = 0;
            }
        }

        private int GetReforestationTime()
        {
            if (Debug.isDebugBuild && DeveloperConsole.Instance.DebugFlags.HasFlag("REFORESTATION"))
            {
                return 2;
            }
            return _reforestationTime;
        }
    }
}
