/*
 * Console command that sets Unity's Time.timeScale, the global game-speed multiplier, from its
 * first argument after rejecting values at or below 0.1. Both success and failure are reported as
 * console lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Console
{
    public class TimeScaleConsoleAction : ConsoleAction
    {
        public const string COMMAND_TOKEN = "timescale";

        public TimeScaleConsoleAction(List<string> arguments) : base(arguments) { }

        /// <summary>
        /// Executes the timescale console action.
        /// </summary>		
        public override void Execute()
        {
            try
            {
                if (_arguments != null && _arguments.Any())
                {
                    // Only the first argument is read; extra arguments are ignored.
                    float timeScale = ConvertArgument<float>(_arguments[0]);
                    // The bound is exclusive: 0.1 itself is rejected, so zero and negative speeds
                    // never reach Time.timeScale.
                    if (timeScale <= 0.1f) throw new DeveloperConsoleException("<value> must be higher than 0,1");

                    Time.timeScale = timeScale;
                    // For input 2 the line reads "Modified timescale to [x2]." and the game runs
                    // at twice normal speed.
                    DeveloperConsole.Instance.WriteLine("Modified timescale to [x" + timeScale + "].", DeveloperConsoleLogLevel.ACTION);
                }
                else
                {
                    WriteRequiresArgumentError("value");
                }
            }
            catch (DeveloperConsoleException e)
            {
                DeveloperConsole.Instance.WriteLine("Unable to execute timescale: " + e.Message, DeveloperConsoleLogLevel.ERROR);
            }
        }

        /// <summary>
        /// Returns command specific help.
        /// </summary>
        public override string GetManual()
        {
            return $"timescale <value>: Sets the game speed to \"x <value>\".\n" +
                    "(<value> must be higher than 0,1)\n" +
                    "Examples:\n" +
                    "* timescale 1 (Normal game speed)\n" +
                    "* timescale 2 (Twice as fast)\n" +
                    "* timescale 8 (Eight times as fast)\n" +
                    "* timescale 0,5 (Half as fast)";
        }
    }
}
