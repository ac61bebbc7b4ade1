/*
 * Rows from the GAME_EVENTS export, each with a Condition and Action string, filterable by the
 * scenarios they belong to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.DataExport;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    [Serializable]
    public class GameEventsTemplate : AbstractTemplate
    {
        public string Condition;
        public string Action;
        public int[] Scenarios;

        public static List<GameEventsTemplate> GetConfigs()
        {
            return Config.Instance.GetConfigs<GameEventsTemplate>((int)ExportType.GAME_EVENTS);
        }

        public static List<GameEventsTemplate> GetConfigsByScenario(int scenarioId)
        {
            // A null Scenarios array means the event applies in every scenario. An empty array
            // matches none, because Contains is false.
            return GetConfigs().Where(x => x.Scenarios == null || x.Scenarios.Contains(scenarioId)).ToList();
        }
    }
}
