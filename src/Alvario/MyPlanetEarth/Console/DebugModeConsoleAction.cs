/*
 * Implements the "debug <mode>" command, which toggles a named flag in the console's DebugFlags
 * after checking that a scenario is running and the mode name is valid. After toggling,
 * HandleToggle runs any side effect the mode needs at switch time; only MARKET_HALL has one. The
 * reported on/off state is read back from the flag rather than assumed, and thrown helper errors
 * are caught and printed as one ERROR line.
 */
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Console
{
    public class DebugModeConsoleAction : ConsoleAction
    {
        public const string COMMAND_TOKEN = "debug";

        public DebugModeConsoleAction(List<string> arguments) : base(arguments)
        {
        }

        public override void Execute()
        {
            try
            {
                // This runs before the argument check, so with no scenario running the
                // missing-argument error is never shown.
                CheckRunningScenario();
                if (_arguments != null && _arguments.Any())
                {
                    // Converting a string to string cannot fail, so this just reads the first
                    // token; any further tokens are ignored.
                    string mode = ConvertArgument<string>(_arguments[0]);
                    if (!DeveloperConsole.Instance.DebugFlags.ValidateMode(mode))
                    {
                        DeveloperConsole.Instance.WriteLine("Unknown mode: " + mode + ". Type \"help debug\" for more information.", DeveloperConsoleLogLevel.ERROR);
                        // The message is written directly here rather than thrown, so it skips the
                        // "Unable to execute debug" prefix.
                        return;
                    }
                    
                    DeveloperConsole.Instance.DebugFlags.ToggleFlag(mode);
                    // HandleToggle runs after the flag has changed, so anything it triggers that
                    // reads DebugFlags sees the new state.
                    HandleToggle(mode);

                    // Example: running "debug GODMODE" while it is off prints "Enabled debug mode:
                    // GODMODE", and running it again prints the Disabled line.
                    if (DeveloperConsole.Instance.DebugFlags.HasFlag(mode))
                    {
                        DeveloperConsole.Instance.WriteLine("Enabled debug mode: " + mode, DeveloperConsoleLogLevel.ACTION);
                    }
                    else
                    {
                        DeveloperConsole.Instance.WriteLine("Disabled debug mode: " + mode, DeveloperConsoleLogLevel.ACTION);
                    }
                }
                else
                {
                    WriteRequiresArgumentError("mode");
                }
            }
            catch (DeveloperConsoleException e)
            {
                DeveloperConsole.Instance.WriteLine("Unable to execute debug: " + e.Message, DeveloperConsoleLogLevel.ERROR);
            }
        }

        public override string GetManual()
        {
            return "debug <mode>: Toggle debugging for a specific usecase.\n" +
                   "Available modes:\n" +
                   "* CONSUMER_REQUESTS\n" +
                   "\t- Consumer requests will spawn after 2 seconds instead of the defined amount of time.\n" +
                   "* GODMODE\n" +
                   "\t- Locks BNE-Values.\n" +
                   "* RESOURCE_BUILDINGS\n" +
                   "\t- All Resource Buildings will produce an item after 2 seconds. (Requires production restart)\n" +
                   "* REFORESTATION\n" +
                   "\t- Reforestation will occur every 2 seconds. (Requires no education program)\n" +
                   "* MARKET_HALL\n" +
                   "\t- Import and Export Trades will change every 10 seconds.";
        }

        private void HandleToggle(string mode)
        {
            // Mode names are compared exactly. Valid modes other than MARKET_HALL have no
            // immediate side effect here.
            switch (mode)
            {
                case "MARKET_HALL":
                    HandleMarketHallToggle();
                    break;
            }
        }

        private void HandleMarketHallToggle()
        {
            // Either process may be null. The null-conditional calls below skip a missing one and
            // still handle the other.
            TradeProcess importProcess = TradingManager.Instance.ImportTradeProcess;
            TradeProcess exportProcess = TradingManager.Instance.ExportTradeProcess;

            //Execute only if available.
            importProcess?.HandleDebug();
            exportProcess?.HandleDebug();
        }
    }
}
