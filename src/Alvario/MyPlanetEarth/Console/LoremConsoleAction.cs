/*
 * Implements "lorem", which writes a fixed block of placeholder text to the console at INFO level.
 * It takes no arguments and ignores any that are given. The parser accepts it, but help's command
 * list does not show it.
 */
using System.Collections.Generic;

namespace Alvario.MyPlanetEarth.Console
{
    public class LoremConsoleAction : ConsoleAction
    {
        public const string COMMAND_TOKEN = "lorem";

        public LoremConsoleAction(List<string> arguments) : base(arguments)
        {
        }

        public override void Execute()
        {
            try
            {
                // The embedded "\n" characters split the text, so the single Write call below
                // produces five lines.
                string content = "Lorem ipsum dolor sit amet, consectetur adipiscing elit, sed do eiusmod tempor incididunt ut\n" +
"labore et dolore magna aliqua. Ut enim ad minim veniam, quis nostrud exercitation ullamco laboris nisi ut\n" +
"aliquip ex ea commodo consequat. Duis aute irure dolor in reprehenderit in voluptate velit esse cillum\n" +
"dolore eu fugiat nulla pariatur. Excepteur sint occaecat cupidatat non proident, sunt in culpa qui\n" +
"officia deserunt mollit anim id est laborum.";
                DeveloperConsole.Instance.Write(content, DeveloperConsoleLogLevel.INFO);
            }
            catch (DeveloperConsoleException e)
            {
                DeveloperConsole.Instance.WriteLine("Unable to execute lorem: " + e.Message, DeveloperConsoleLogLevel.ERROR);
            }
        }

        public override string GetManual()
        {
            return "lorem: Prints lorem ipsum placeholder text.";
        }
    }
}
