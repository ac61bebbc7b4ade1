/*
 * Console command that joins its arguments into one script string, parses it with ScriptParser and
 * writes the executed token's result to the console. Console and parser errors are reported as red
 * lines instead of escaping the method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Parser;

namespace Alvario.MyPlanetEarth.Console
{
    public class ScriptExecuteConsoleAction : ConsoleAction
    {
        public const string COMMAND_TOKEN = "execute";

        public ScriptExecuteConsoleAction(List<string> arguments) : base(arguments) { }

        public override void Execute()
        {
            try
            {
                // Any DeveloperConsoleException raised here skips parsing and lands in the first
                // catch below.
                CheckRunningScenario();

                if (_arguments != null && _arguments.Any())
                {
                    string script = "";
                    // Arguments "1", "+", "2" become "1 + 2 ", each followed by a space, including
                    // the last.
                    _arguments.ForEach(x => script += ConvertArgument<string>(x) + " ");

                    ScriptToken parsedToken = ScriptParser.Parse(script);
                    if (parsedToken == null)
                        throw new DeveloperConsoleException("unknown error");

                    DeveloperConsole.Instance.WriteLine(parsedToken.Execute().ToString());
                }
                else
                    WriteRequiresArgumentError("script");
            }
            catch (DeveloperConsoleException e)
            {
                // The prefix follows the "Unable to execute <command>:" pattern of the other
                // actions, so this command's name appears twice.
                DeveloperConsole.Instance.WriteLine("Unable to execute execute: " + e.Message, DeveloperConsoleLogLevel.ERROR);
            }
            catch (ParserException e)
            {
                // Parser errors are written without the prefix, as their message alone.
                DeveloperConsole.Instance.WriteLine(e.Message, DeveloperConsoleLogLevel.ERROR);
            }
        }

        public override string GetManual()
        {
            return $"execute <script>: Executes the given script and outputs the result.";
        }
    }
}
