/*
 * Implements the "clear" console command. Executing it empties the developer console log and then
 * writes one INFO line confirming the clear, so a successful run never leaves the log fully blank.
 */
using System.Collections.Generic;

namespace Alvario.MyPlanetEarth.Console
{
    public class ClearConsoleAction : ConsoleAction
    {
        public const string COMMAND_TOKEN = "clear";

        public ClearConsoleAction(List<string> arguments) : base(arguments)
        {
        }

        public override void Execute()
        {
            try
            {
                DeveloperConsole.Instance.ClearLog();
                // This is written after ClearLog on purpose, so the confirmation is the first line
                // of the new log instead of being wiped with the rest.
                DeveloperConsole.Instance.WriteLine("Log cleared by user.", DeveloperConsoleLogLevel.INFO);
            }
            catch (DeveloperConsoleException e)
            {
                DeveloperConsole.Instance.WriteLine("Unable to execute clear: " + e.Message, DeveloperConsoleLogLevel.ERROR);
            }
        }

        public override string GetManual()
        {
            return "clear: Clears the current log output.";
        }
    }
}
