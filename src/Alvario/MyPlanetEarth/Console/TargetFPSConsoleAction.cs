/*
 * Console command that sets Unity's target frame rate from its first argument and switches
 * vertical sync to match. Zero is rejected, while negative values hand frame pacing back to vsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Console
{
    public class TargetFPSConsoleAction : ConsoleAction
    {
        public const string COMMAND_TOKEN = "targetfps";

        public TargetFPSConsoleAction(List<string> arguments) : base(arguments) { }

        /// <summary>
        /// Executes the target fps console action.
        /// </summary>		
        public override void Execute()
        {
            try
            {
                if (_arguments != null && _arguments.Any())
                {
                    // Only the first argument is read and extra ones are ignored; exceptions other
                    // than DeveloperConsoleException are not caught by this method.
                    int targetFps = ConvertArgument<int>(_arguments[0]);
                    if (targetFps == 0) throw new DeveloperConsoleException("<value> can't be 0");

                    Application.targetFrameRate = targetFps;
                    // Vsync is turned off for positive targets so the frame rate setting takes
                    // effect: 30 gives targetFrameRate 30 with vSyncCount 0, while -1 gives
                    // targetFrameRate -1 with vSyncCount 1.
                    QualitySettings.vSyncCount = (targetFps <= 0) ? 1 : 0;

                    DeveloperConsole.Instance.WriteLine("Set target fps to [" + targetFps + "]. Use -1 to restore defaults.", DeveloperConsoleLogLevel.ACTION);
                }
                else
                {
                    WriteRequiresArgumentError("value");
                }
            }
            catch (DeveloperConsoleException e)
            {
                DeveloperConsole.Instance.WriteLine("Unable to execute targetfps: " + e.Message, DeveloperConsoleLogLevel.ERROR);
            }
        }

        /// <summary>
        /// Returns command specific help.
        /// </summary>
        public override string GetManual()
        {
            return $"targetfps <value>: Sets the target fps to \"<value>\".\n" +
                    "Examples:\n" +
                    "* targetfps -1 (Default fps with vsync)\n" +
                    "* targetfps 30 (30 FPS)\n" +
                    "* targetfps 60 (60 FPS)\n" +
                    "* targetfps 22 (22 FPS)";
        }
    }
}
