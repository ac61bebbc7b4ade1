/*
 * Implements the "mission" console command, which routes its first argument to the remove, spawn
 * or interval handlers acting on MissionManager. Execute first calls CheckRunningScenario and then
 * dispatches. Any DeveloperConsoleException thrown inside is caught and written as an error line
 * rather than propagating. Spawn checks that the config ID is one of the three mission template
 * IDs and that the mission ID exists in that template before creating the mission. A first
 * argument that matches none of the three tokens falls through the switch and does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Console
{
    public class MissionConsoleAction : ConsoleAction
    {
        public const string COMMAND_TOKEN = "mission";
        public const string SUB_COMMAND_REMOVE_TOKEN = "remove";
        public const string SUB_COMMAND_SPAWN_TOKEN = "spawn";
        public const string SUB_COMMAND_INTERVAL_TOKEN = "interval";

        public MissionConsoleAction(List<string> arguments) : base(arguments) { }

        public override void Execute()
        {
            try
            {
                // Runs before any argument is read, so if it throws, no subcommand runs.
                CheckRunningScenario();

                if (_arguments != null && _arguments.Any())
                {
                    // Tokens are compared as exact strings, so a subcommand written in different
                    // letter case matches no case and nothing happens.
                    switch (ConvertArgument<string>(_arguments[0]))
                    {
                        case SUB_COMMAND_REMOVE_TOKEN:
                            HandleRemoveCommand();
                            break;
                        case SUB_COMMAND_SPAWN_TOKEN:
                            HandleSpawnCommand();
                            break;
                        case SUB_COMMAND_INTERVAL_TOKEN:
                            HandleIntervalCommand();
                            break;
                    }
                }
                else
                    WriteRequiresArgumentError("subcommand");
            }
            catch (DeveloperConsoleException e)
            {
                DeveloperConsole.Instance.WriteLine("Unable to execute mission: " + e.Message,
                    DeveloperConsoleLogLevel.ERROR);
            }
        }

        public override string GetManual()
        {
            return
                $"{COMMAND_TOKEN} {SUB_COMMAND_REMOVE_TOKEN}: removes all character missions." +
                $"\n{COMMAND_TOKEN} {SUB_COMMAND_SPAWN_TOKEN} <configid:integer> <missionid:integer>: spawns character mission with specified id." +
                $"\n{COMMAND_TOKEN} {SUB_COMMAND_INTERVAL_TOKEN} <interval:integer>: sets mission spawn interval (0 = no spawns).";
        }

        private void HandleRemoveCommand()
        {
            MissionManager.Instance.ClearCharacterMissions();
            DeveloperConsole.Instance.WriteLine("Removed all character missions.", DeveloperConsoleLogLevel.ACTION);
        }

        private void HandleSpawnCommand()
        {
            if (_arguments.Count < 2)
                WriteRequiresArgumentError("configid");

            if (_arguments.Count < 3)
                WriteRequiresArgumentError("missionid");

            // Positions follow the manual: index 0 is the subcommand, 1 the config ID and 2 the
            // mission ID, e.g. "mission spawn <configid> 5".
            int configId = ConvertArgument<int>(_arguments[1]);
            int missionId = ConvertArgument<int>(_arguments[2]);

            // The config ID is validated first, so ValidateMissionId always receives one of the
            // three template IDs its switch handles.
            ValidateConfigId(configId);
            ValidateMissionId(configId, missionId);

            MissionManager.Instance.CreateMission(configId, missionId);
            DeveloperConsole.Instance.WriteLine("Spawned specified mission.", DeveloperConsoleLogLevel.ACTION);
        }

        private void HandleIntervalCommand()
        {
            if (_arguments.Count < 2)
            {
                WriteRequiresArgumentError("interval");
                // Returning here skips conversion, because index 1 does not exist when only the
                // subcommand was given.
                return;
            }

            // Parsed as a float even though the manual says integer. The "0.0##s" format prints 3
            // as "3.0s" and 1.23456 as "1.235s", with the trailing s copied literally.
            float interval = ConvertArgument<float>(_arguments[1]);
            MissionManager.Instance.QuestSpawnInterval = interval;

            DeveloperConsole.Instance.WriteLine("Character mission spawn interval set to " + interval.ToString("0.0##s"),
                DeveloperConsoleLogLevel.ACTION);
        }

        private void ValidateConfigId(int configId)
        {
            // The exception message lists the accepted IDs so the user can retry with one of them.
            if (configId != Config.ConfigID.MissionGeneralTemplate
                && configId != Config.ConfigID.MissionBuildingsTemplate
                && configId != Config.ConfigID.MissionItemsTemplate)
                throw new DeveloperConsoleException("configId is not valid. Valid ID's are: \n(" +
                                                    Config.ConfigID.MissionGeneralTemplate + ", " +
                                                    Config.ConfigID.MissionBuildingsTemplate + ", " +
                                                    Config.ConfigID.MissionItemsTemplate + ")");
        }

        private void ValidateMissionId(int configId, int missionId)
        {
            // The switch has no default case. Its case labels need Config.ConfigID values that are
            // compile-time constants, and because only accepted IDs arrive here, one case always
            // sets isValid.
            bool isValid = true;

            switch (configId)
            {
                case Config.ConfigID.MissionGeneralTemplate:
                    // A template lookup that returns null marks the mission ID as unknown for that
                    // template.
                    isValid = MissionGeneralTemplate.GetConfig(missionId) != null;
                    break;

                case Config.ConfigID.MissionBuildingsTemplate:
                    isValid = MissionBuildingsTemplate.GetConfig(missionId) != null;
                    break;

                case Config.ConfigID.MissionItemsTemplate:
                    isValid = MissionItemsTemplate.GetConfig(missionId) != null;
                    break;
            }

            if (!isValid)
                throw new DeveloperConsoleException("missionId is not valid or not configured as available mission (taskable/craftable).");
        }
    }
}
