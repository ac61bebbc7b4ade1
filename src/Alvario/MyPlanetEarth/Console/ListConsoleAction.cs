/*
 * Implements the "list" console command, which prints configuration metadata through reflection.
 * With no arguments it prints every public field of ConfigID with its constant value. With a sheet
 * id it fetches that sheet from the ConfigModule and prints each item's Id and Name; when the
 * optional second argument is true, it also prints every public field of each item.
 * GetConfigSheetName maps the id back to a ConfigID field name for the heading. A missing or empty
 * sheet is thrown as DeveloperConsoleException and caught in Execute, so only the error line is
 * printed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Alvario.Modules.ConfigModule;
using Alvario.Modules.Core;
using static Alvario.MyPlanetEarth.Configuration.Config;

namespace Alvario.MyPlanetEarth.Console
{
    public class ListConsoleAction : ConsoleAction
    {
        public const string COMMAND_TOKEN = "list";

        public ListConsoleAction(List<string> arguments) : base(arguments)
        {
        }

        public override void Execute()
        {
            try
            {
                if (_arguments != null && _arguments.Any())
                {
                    int sheetId = ConvertArgument<int>(_arguments[0]);
                    // Verbose defaults to false, so "list 3" shows only ids and names, while "list
                    // 3 true" also dumps each item's fields.
                    bool verbose = _arguments.Count > 1 ? ConvertArgument<bool>(_arguments[1]) : false;
                    ListConfig(sheetId, verbose);
                }
                else
                {
                    ListConfigIds();
                }
            }
            catch (DeveloperConsoleException e)
            {
                DeveloperConsole.Instance.WriteLine("Unable to execute list: " + e.Message, DeveloperConsoleLogLevel.ERROR);
            }
        }

        public override string GetManual()
        {
            return "list <configid>: List all config entries";
        }

        private void ListConfigIds()
        {
            string list = "";
            FieldInfo[] fieldInfo = typeof(ConfigID).GetFields();
            foreach (FieldInfo info in fieldInfo)
            {
                list += "* " + info.Name + " = " + info.GetRawConstantValue() + "\n";
            }
            DeveloperConsole.Instance.Write(list, DeveloperConsoleLogLevel.INFO);
        }

        private string GetConfigSheetName(int id)
        {
            FieldInfo[] fieldInfo = typeof(ConfigID).GetFields();
            foreach (FieldInfo info in fieldInfo)
            {
                // This linear scan returns the first ConfigID field whose constant equals id. If
                // none match, the placeholder text appears in the heading instead of the lookup
                // failing.
                if ((int)info.GetRawConstantValue() == id)
                {
                    return info.Name;
                }
            }

            return "<name not found>";
        }

        private void ListConfig(int id, bool verbose = false)
        {
            if (!ModuleManager.GetModule<ConfigModule>().GetSheets().TryGetValue(id, out ConfigSheet sheet))
            {
                throw new DeveloperConsoleException("Config sheet with id " + id + " could not be found.");
            }

            List<ConfigItem> list = sheet.GetItems().ToList();
            if (list == null || !list.Any())
            {
                throw new DeveloperConsoleException("Config sheet with id " + id + " contains no entries.");
            }

            string output = "Listing Config: " + GetConfigSheetName(id) + " (ID: " + sheet.Id + ")\n";
            foreach (ConfigItem item in list)
            {
                // The item's runtime type is used, so fields declared on subclasses of ConfigItem
                // are included in verbose output.
                FieldInfo[] fieldInfo = item.GetType().GetFields();

                output += "* ID = " + item.Id + ", Name = " + item.Name + "\n";
                if (verbose)
                {
                    foreach (FieldInfo info in fieldInfo)
                    {
                        output += "\t* " + info.Name + " = " + info.GetValue(item) + "\n";
                    }
                }
            }
            // The whole listing is built into one string and written in a single call.
            DeveloperConsole.Instance.Write(output, DeveloperConsoleLogLevel.INFO);
        }
    }
}
