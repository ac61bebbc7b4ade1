/*
 * Lists education programs from the EDUCATION_PROGRAMS export and narrows them in two steps.
 * Unlockable programs are those the current scenario does not lock and EnabledFeatures allows.
 * Consumer programs are the unlockable ones whose Id is in a fixed list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.DataExport;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    public class EducationProgramTemplate : AbstractTemplate
    {
        /// <summary>
        /// Fixed Ids that GetUnlockedConsumerEducationPrograms treats as consumer programs.
        /// </summary>
        private static readonly List<int> _consumerEducationPrograms = new List<int> { 1, 2, 3, 13, 14, 15 };

        public int TechStep;
        /// <summary>
        /// Array fields start empty rather than null.
        /// </summary>
        public int[] RequiredTechnology = new int[0];
        public string[] Field;
        public int DisplayInt;
        public string Target;
        public string Action;
        public float Value;
        public int Price;
        public int[] Scenarios = new int[0];

        public static List<EducationProgramTemplate> GetConfigs()
        {
            return Config.Instance.GetConfigs<EducationProgramTemplate>((int)ExportType.EDUCATION_PROGRAMS);
        }

        public static EducationProgramTemplate GetConfig(int id)
        {
            return GetConfigs().Find(x => x.Id == id);
        }

        public static List<EducationProgramTemplate> GetUnlockableEducationPrograms()
        {
            // A program must pass both checks: it must be absent from
            // CurrentScenario.LockedEducationPrograms and enabled by
            // EnabledFeatures.IsEducationProgramEnabled.
            return GetConfigs().Where(x => !GameManager.Instance.CurrentScenario.LockedEducationPrograms.Contains(x.Id) && EnabledFeatures.IsEducationProgramEnabled(x)).ToList();
        }

        public static List<EducationProgramTemplate> GetUnlockedConsumerEducationPrograms()
        {
            // Starts from the unlockable list, so a listed Id that the scenario locks or a feature
            // disables is still left out.
            return GetUnlockableEducationPrograms().Where(x => _consumerEducationPrograms.Contains(x.Id)).ToList();
        }
    }
}
