/*
 * Builds scenario table names and config ids from a scenario id, and uploads a list of configs as
 * a Unity coroutine. PostConfig serializes the list to JSON with Newtonsoft.Json and asks the
 * config module to upload it under the table name. It then yields once per frame until either the
 * upload handler or the download handler fires, and afterwards removes its handler from both
 * events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Alvario.Modules.ConfigModule;
using Alvario.Modules.Core;
using Newtonsoft.Json;

namespace Alvario.MyPlanetEarth.API
{
    public static class ConfigAPI
    {
        private const string ScenarioTablePrefix = "scenario_";
        private const int ScenarioConfigIdOffset = 1000;

        public static string GetScenarioTableName(int scenarioId)
        {
            // Scenario 7 gives the table name "scenario_7".
            return ScenarioTablePrefix + scenarioId;
        }

        public static int GetScenarioConfigId(int scenarioId)
        {
            // Scenario 7 gives config id 1007.
            return ScenarioConfigIdOffset + scenarioId;
        }

        public static IEnumerator PostConfig<T>(List<T> configs, string tableName)
        {
            var configModule = ModuleManager.GetModule<Alvario.Modules.ConfigModule.ConfigModule>();
            bool done = false;
            EventHandler<ConfigServerHandlerArgs> finished = (sender, args) => done = true;
            // The handlers are attached before Upload, so a completion raised during the call
            // itself still sets done.
            configModule.ConfigUploadHandler += finished;
            configModule.ConfigDownloadHandler += finished;
            configModule.Upload(tableName, JsonConvert.SerializeObject(configs));
            while (!done)
            {
                yield return null;
            }

            configModule.ConfigUploadHandler -= finished;
            configModule.ConfigDownloadHandler -= finished;
        }
    }
}
