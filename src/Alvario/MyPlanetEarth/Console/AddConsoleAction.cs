/*
 * Implements the developer console's "add" command, which raises one game statistic or spreads
 * trash by an amount. Execute calls CheckRunningScenario first. It then reads a target and an
 * optional amount from the argument list and either adds the amount to a GameManager value or
 * passes it to a trash distributor. Failures raised as DeveloperConsoleException, including an
 * unknown target, are caught inside Execute and printed as error lines, so the success line is
 * written only after the switch has applied a change.
 */
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Console
{
    public class AddConsoleAction : ConsoleAction
    {
        public const string COMMAND_TOKEN = "add";
        const string ARG_TRASH = "TRASH";
        const string ARG_NUCLEAR_TRASH = "NUCLEAR_TRASH";
        const string ARG_MONEY = "MONEY";
        const string ARG_ECOLOGY = "ECOLOGY";
        const string ARG_ECONOMY = "ECONOMY";
        const string ARG_SOCIAL = "SOCIAL";


        public AddConsoleAction(List<string> arguments) : base(arguments)
        {
        }

        public override void Execute()
        {
            try
            {
                CheckRunningScenario();
                if (_arguments != null && _arguments.Any())
                {
                    string target = ConvertArgument<string>(_arguments[0]);
                    // The amount is optional: "add ECOLOGY" adds 1, while "add ECOLOGY 0.5" adds
                    // 0.5.
                    float value = _arguments.Count > 1 ? ConvertArgument<float>(_arguments[1]) : 1;

                    // Targets are compared exactly and case-sensitively against the ARG_
                    // constants, so "money" falls through to the unknown-target error.
                    switch (target)
                    {
                        case ARG_MONEY:
                            // Money is an integer, so the cast truncates toward zero: an amount of
                            // 2.7 adds 2, and -1.5 subtracts 1.
                            GameManager.Instance.Money += (int)value;
                            break;
                        case ARG_ECOLOGY:
                            GameManager.Instance.Ecology += value;
                            break;
                        case ARG_ECONOMY:
                            GameManager.Instance.Economy += value;
                            break;
                        case ARG_SOCIAL:
                            GameManager.Instance.Social += value;
                            break;

                        case ARG_TRASH:
                            BaseGrid.Instance.WorldTrash.Distribute(value);
                            break;
                        case ARG_NUCLEAR_TRASH:
                            NuclearTrashCycle.Distribute(value);
                            break;
                        default:
                            // This is caught by the handler at the end of Execute, which prints it
                            // as an error and skips the success line.
                            throw new DeveloperConsoleException("Unknown target: " + target);
                    }
                    DeveloperConsole.Instance.WriteLine("Added " + value + " to " + target + " value.", DeveloperConsoleLogLevel.ACTION);

                }
                else
                {
                    WriteRequiresArgumentError("target");
                }
            }
            catch (DeveloperConsoleException e)
            {
                DeveloperConsole.Instance.WriteLine("Unable to execute add: " + e.Message, DeveloperConsoleLogLevel.ERROR);
            }
        }

        public override string GetManual()
        {
            return "add <target> <value>: Add a value to target.\n" +
                   "Available targets:\n" +
                   "* " + ARG_MONEY + "\n" +
                   "* " + ARG_ECOLOGY + "\n" +
                   "* " + ARG_ECONOMY + "\n" +
                   "* " + ARG_SOCIAL + "\n" +
                   "* " + ARG_TRASH + "\n" +
                   "* " + ARG_NUCLEAR_TRASH;
        }
    }
}
