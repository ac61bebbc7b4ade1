/*
 * Turns a raw console input line into a ConsoleAction. The first whitespace-separated token
 * selects the command through a switch over each action's COMMAND_TOKEN, and the remaining tokens
 * become its argument list. GetManual reuses the same switch without arguments to fetch help text.
 * Null is returned only for null or empty input; an unknown command throws
 * DeveloperConsoleException instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvario.MyPlanetEarth.Console
{
    public class ConsoleActionParser
    {
        public static ConsoleAction ParseAction(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return null;
            }

            // Split() with no separators splits on any whitespace, and Trim ensures tokens[0] is
            // the command. Repeated spaces still yield empty tokens: "give  5" gives ["give", "",
            // "5"]. Whitespace-only input such as "   " trims to "" and produces a single empty
            // token, which falls through to the unknown-command throw.
            string[] tokens = input.Trim().Split();
            string command = tokens[0];
            List<string> arguments = tokens.Skip(1).ToList();

            return CreateAction(command, arguments);
        }

        public static string GetManual(string command)
        {
            // Arguments stay null here, because only GetManual is called on the result and never
            // Execute.
            ConsoleAction action = CreateAction(command);
            // For an unknown command, CreateAction throws before this line, so that exception
            // reaches the caller.
            return action?.GetManual();
        }

        /// <summary>
        /// A new command must be added here to be runnable, and separately to
        /// HelpConsoleAction.ListCommands to be listed. For example, lorem is parsed here but not
        /// listed there.
        /// </summary>
        private static ConsoleAction CreateAction(string command, List<string> arguments = null)
        {
            /// Add actions  to use these commands.
            switch (command)
            {
                case HelpConsoleAction.COMMAND_TOKEN:
                    return new HelpConsoleAction(arguments);
                case ClearConsoleAction.COMMAND_TOKEN:
                    return new ClearConsoleAction(arguments);
                case LoremConsoleAction.COMMAND_TOKEN:
                    return new LoremConsoleAction(arguments);
                case GiveConsoleAction.COMMAND_TOKEN:
                    return new GiveConsoleAction(arguments);
                case ListConsoleAction.COMMAND_TOKEN:
                    return new ListConsoleAction(arguments);
                case MissionConsoleAction.COMMAND_TOKEN:
                    return new MissionConsoleAction(arguments);
                case DebugModeConsoleAction.COMMAND_TOKEN:
                    return new DebugModeConsoleAction(arguments);
                case AddConsoleAction.COMMAND_TOKEN:
                    return new AddConsoleAction(arguments);
                case TimeScaleConsoleAction.COMMAND_TOKEN:
                    return new TimeScaleConsoleAction(arguments);
                case ScriptExecuteConsoleAction.COMMAND_TOKEN:
                    return new ScriptExecuteConsoleAction(arguments);
                case TargetFPSConsoleAction.COMMAND_TOKEN:
                    return new TargetFPSConsoleAction(arguments);
            }

            // Matching above is exact and case-sensitive, so input like "Help" ends up at this
            // throw.
            throw new DeveloperConsoleException("Unknown command: " + command);
        }
    }
}
