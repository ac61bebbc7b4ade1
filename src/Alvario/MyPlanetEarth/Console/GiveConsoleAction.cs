/*
 * Implements "give <itemid> <amount>", which adds items to global storage while a scenario runs.
 * The amount defaults to 1 when omitted. Item id 0 is a special case that adds that amount of
 * every storable template. Unknown ids and non-numeric arguments are reported as console errors
 * without changing storage.
 */
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Configuration.Templates;

namespace Alvario.MyPlanetEarth.Console
{
    public class GiveConsoleAction : ConsoleAction
    {
        public const string COMMAND_TOKEN = "give";

        public GiveConsoleAction(List<string> arguments) : base(arguments)
        {
        }

        public override void Execute()
        {
            try
            {
                CheckRunningScenario();
                if (_arguments != null && _arguments.Any())
                {
                    // A non-integer token such as "wood" throws here, and the user sees "Invalid
                    // Type, System.Int32 expected".
                    int itemId = ConvertArgument<int>(_arguments[0]);
                    // Example: "give 12" adds 1 and "give 12 5" adds 5. Tokens after the amount
                    // are ignored, and the amount is passed on unchanged whatever its sign.
                    int amount = _arguments.Count > 1 ? ConvertArgument<int>(_arguments[1]) : 1;

                    // This is checked before the template lookup, so id 0 never reaches
                    // GetTemplateById.
                    if (itemId == 0)
                    {
                        GiveAll(amount);
                        return;
                    }

                    StorableTemplate template = StorableTemplate.GetTemplateById(itemId);
                    if (template == null)
                    {
                        DeveloperConsole.Instance.WriteLine("The item with id " + itemId + " could not be found", DeveloperConsoleLogLevel.ERROR);
                        return;
                    }

                    GlobalStorage.Instance.AddToStorage(template, amount);
                    DeveloperConsole.Instance.WriteLine("Added " + amount + " " + template.Name + "(s) to storage.", DeveloperConsoleLogLevel.ACTION);
                }
                else
                {
                    WriteRequiresArgumentError("itemid");
                }
            }
            catch (DeveloperConsoleException e)
            {
                DeveloperConsole.Instance.WriteLine("Unable to execute give: " + e.Message, DeveloperConsoleLogLevel.ERROR);
            }
        }

        public override string GetManual()
        {
            return "give <itemid> <amount>: Add items to your inventory.";
        }

        private void GiveAll(int count)
        {
            // The same amount is used for every template: "give 0 3" adds 3 of each.
            foreach (StorableTemplate template in StorableTemplate.GetTemplates())
            {
                GlobalStorage.Instance.AddToStorage(template, count);
            }

            DeveloperConsole.Instance.WriteLine("Added " + count + " of each item to storage.", DeveloperConsoleLogLevel.ACTION);
        }
    }
}
