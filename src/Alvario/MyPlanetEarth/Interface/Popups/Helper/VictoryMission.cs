/*
 * A mission used as a scenario win condition, adding config fields and a win-stat template to the
 * base Mission. Its helpers sort the mission by the template's MissionTitle, give the maximum of
 * its progress scale, and choose an icon from its first target name.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Configuration.Templates;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class VictoryMission : Mission
    {
        public List<string> configTarget = new List<string>();
        public string configValue;
        public int configPriority;
        public ScenarioWinStatsTemplate template;

        public bool IsCompleted()
        {
            // Reaching the target exactly counts as completed.
            return CurrentValue >= Value;
        }

        public bool IsSocialMission()
        {
            return template.MissionTitle == "WinStatSocial";
        }

        public bool IsEcologyMission()
        {
            return template.MissionTitle == "WinStatEcology";
        }

        public bool IsEconomyMission()
        {
            return template.MissionTitle == "WinStatEconomy";
        }

        public static int GetMaxValue(VictoryMission mission)
        {
            // These four titles use a fixed maximum of 100; any other mission uses its own Value.
            if (mission.template.MissionTitle == "WinStatPopulationNeeds" ||
                 mission.template.MissionTitle == "WinStatSocial" ||
                 mission.template.MissionTitle == "WinStatEconomy" ||
                 mission.template.MissionTitle == "WinStatEcology")
                return 100;
            // The cast truncates, so a Value of 12.9 gives 12.
            return (int)mission.Value;
        }

        public static void LoadIcon(VictoryMission mission, Image icon)
        {
            // With no target names the icon is left unchanged.
            if (mission.TargetName.Count == 0)
            {
                return;
            }

            // The match ignores case, so "Population" also matches; names that are not listed get
            // the same icon as "populationneed".
            switch (mission.TargetName[0].ToLower())
            {
                case "impactsocial":
                    IconLoader.LoadIcon("IcnHUD_Social", icon);
                    break;

                case "impacteconomy":
                    IconLoader.LoadIcon("IcnEconomy", icon);
                    break;

                case "impactecology":
                    IconLoader.LoadIcon("IcnHUD_Ecology", icon);
                    break;

                case "population":
                    IconLoader.LoadIcon("IcnPopulation", icon);
                    break;

                case "populationneed":
                    IconLoader.LoadIcon("icn_poll", icon);
                    break;

                default:
                    IconLoader.LoadIcon("icn_poll", icon);
                    break;
            }
        }
    }
}
