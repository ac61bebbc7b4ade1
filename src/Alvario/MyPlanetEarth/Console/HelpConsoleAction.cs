/*
 * Implements "help". With no argument it prints a fixed list of command tokens. With a command
 * name, it asks ConsoleActionParser for that command's manual and prints it. The lookup builds a
 * throwaway action for the named command, so an unknown name surfaces as a
 * DeveloperConsoleException from the parser, which is caught here and printed as an error.
 */
using System.Collections.Generic;

namespace Alvario.MyPlanetEarth.Console
{
    public class HelpConsoleAction : ConsoleAction
    {
        public const string COMMAND_TOKEN = "help";

        public HelpConsoleAction(List<string> arguments) : base(arguments)
        {
        }

        public override void Execute()
        {
            try
            {
                string command = "";
                if (_arguments != null && _arguments.Count > 0)
                {
                    // Only the first argument counts, so "help give 5" shows give's manual.
                    command = ConvertArgument<string>(_arguments[0]);
                    WriteManual(command);
                }
                else
                {
                    ListCommands();
                }
            }
            catch (DeveloperConsoleException e)
            {
                DeveloperConsole.Instance.WriteLine("Unable to execute help: " + e.Message, DeveloperConsoleLogLevel.ERROR);
            }
        }

        public override string GetManual()
        {
            return "help: Lists available commands.\n" +
                   "help <command name>: Displays manual for given command.";
        }

        private void WriteManual(string command)
        {
            string content = ConsoleActionParser.GetManual(command);
            // Output is skipped only when the manual text is null or empty. An unknown command
            // throws inside the parser before reaching this check, so that case lands in Execute's
            // catch instead.
            if (!string.IsNullOrEmpty(content))
            {
                DeveloperConsole.Instance.Write(content, DeveloperConsoleLogLevel.INFO);
            }
        }

        private void ListCommands()
        {
            // This list is maintained by hand, separately from the parser's switch. It therefore
            // omits lorem, which the parser accepts, and a new command must be added in both
            // places to be both runnable and listed.
            string availableCommands = "Available commands:\n" +
                                       "* " + HelpConsoleAction.COMMAND_TOKEN + "\n" +
                                       "* " + ClearConsoleAction.COMMAND_TOKEN + "\n" +
                                       "* " + ListConsoleAction.COMMAND_TOKEN + "\n" +
                                       "* " + GiveConsoleAction.COMMAND_TOKEN + "\n" +
                                       "* " + MissionConsoleAction.COMMAND_TOKEN + "\n" +
                                       "* " + DebugModeConsoleAction.COMMAND_TOKEN + "\n" +
                                       "* " + AddConsoleAction.COMMAND_TOKEN + "\n" +
                                       "* " + TimeScaleConsoleAction.COMMAND_TOKEN + "\n" +
                                       "* " + ScriptExecuteConsoleAction.COMMAND_TOKEN + "\n" +
                                       "* " + TargetFPSConsoleAction.COMMAND_TOKEN + "\n" +
                                       "\nType help <commandname> for more information.";
            DeveloperConsole.Instance.Write(availableCommands, DeveloperConsoleLogLevel.INFO);
        }
    }
}
