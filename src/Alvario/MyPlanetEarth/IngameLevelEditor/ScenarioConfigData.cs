/*
 * Buffers a scenario's editable settings as strings keyed by ScenarioConfigDataType, so an editor
 * can read and write them generically and label them in German. FromTemplate fills the buffer from
 * a ScenariosTemplate, and ToTemplate writes it back through the typed getters. GetTypes lists
 * which settings are present. Each value is stored as text and parsed on read, so the setter and
 * getter used for one type must agree on its form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Configuration.Templates;

namespace Alvario.MyPlanetEarth.IngameLevelEditor
{
    public class ScenarioConfigData
    {
        /// <summary>
        /// One string per setting; a later SetValue for the same type replaces the earlier one.
        /// </summary>
        private readonly Dictionary<ScenarioConfigDataType, string> _values = new();

        /// <summary>
        /// The SetValue overload is picked by each template property's type. Entries for these
        /// twelve types are created or overwritten, and any other entries are kept.
        /// </summary>
        public void FromTemplate(ScenariosTemplate scenarioTemplate)
        {
            SetValue(ScenarioConfigDataType.SCENARIO_ID, scenarioTemplate.Id);
            SetValue(ScenarioConfigDataType.CATEGORY_ID, scenarioTemplate.CategoryID);
            SetValue(ScenarioConfigDataType.SCENARIO_NAME, scenarioTemplate.ScenarioName);
            SetValue(ScenarioConfigDataType.START_ECOLOGY, scenarioTemplate.StartEcology);
            SetValue(ScenarioConfigDataType.START_ECONOMY, scenarioTemplate.StartEconomy);
            SetValue(ScenarioConfigDataType.START_SOCIAL, scenarioTemplate.StartSocial);
            SetValue(ScenarioConfigDataType.MAX_ECOLOGY, scenarioTemplate.MaxEcology);
            SetValue(ScenarioConfigDataType.MAX_ECONOMY, scenarioTemplate.MaxEconomy);
            SetValue(ScenarioConfigDataType.MAX_SOCIAL, scenarioTemplate.MaxSocial);
            SetValue(ScenarioConfigDataType.START_MONEY, scenarioTemplate.StartMoney);
            SetValue(ScenarioConfigDataType.REFORESTATION_ACTIVE, scenarioTemplate.ReforestationActive);
            SetValue(ScenarioConfigDataType.TRASH_CYCLE_ACTIVE, scenarioTemplate.TrashCycleActive);
        }

        /// <summary>
        /// Besides copying the twelve buffered settings, this sets all seven multipliers to 1 and
        /// Endless to false, so whatever the template held there is lost. Types missing from the
        /// buffer write -1, empty text or false.
        /// </summary>
        public void ToTemplate(ScenariosTemplate scenarioTemplate)
        {
            scenarioTemplate.Id = GetIntegerValue(ScenarioConfigDataType.SCENARIO_ID);
            scenarioTemplate.CategoryID = GetIntegerValue(ScenarioConfigDataType.CATEGORY_ID);
            scenarioTemplate.ScenarioName = GetStringValue(ScenarioConfigDataType.SCENARIO_NAME);
            scenarioTemplate.StartEcology = GetIntegerValue(ScenarioConfigDataType.START_ECOLOGY);
            scenarioTemplate.StartEconomy = GetIntegerValue(ScenarioConfigDataType.START_ECONOMY);
            scenarioTemplate.StartSocial = GetIntegerValue(ScenarioConfigDataType.START_SOCIAL);
            scenarioTemplate.MaxEcology = GetIntegerValue(ScenarioConfigDataType.MAX_ECOLOGY);
            scenarioTemplate.MaxEconomy = GetIntegerValue(ScenarioConfigDataType.MAX_ECONOMY);
            scenarioTemplate.MaxSocial = GetIntegerValue(ScenarioConfigDataType.MAX_SOCIAL);
            scenarioTemplate.StartMoney = GetIntegerValue(ScenarioConfigDataType.START_MONEY);
            scenarioTemplate.ReforestationActive = GetBooleanValue(ScenarioConfigDataType.REFORESTATION_ACTIVE);
            scenarioTemplate.TrashCycleActive = GetBooleanValue(ScenarioConfigDataType.TRASH_CYCLE_ACTIVE);
            scenarioTemplate.MultiplierEcology = 1f;
            scenarioTemplate.MultiplierEconomy = 1f;
            scenarioTemplate.MultiplierEnergyNeed = 1f;
            scenarioTemplate.MultiplierEnergyProduced = 1f;
            scenarioTemplate.MultiplierSocial = 1f;
            scenarioTemplate.MultiplierTraffic = 1f;
            scenarioTemplate.MultiplierTrash = 1f;
            scenarioTemplate.Endless = false;
        }

        public void SetValue(ScenarioConfigDataType type, int value)
        {
            _values[type] = value.ToString();
        }

        public void SetValue(ScenarioConfigDataType type, string value)
        {
            _values[type] = value;
        }

        /// <summary>
        /// bool.ToString gives "True" or "False". Lowering it to "true" or "false" is what lets
        /// GetBooleanValue match its comparison against "true".
        /// </summary>
        public void SetValue(ScenarioConfigDataType type, bool value)
        {
            _values[type] = value.ToString().ToLower();
        }

        /// <summary>
        /// int.Parse throws FormatException when the stored text is not an integer, for example
        /// "abc" put in through the string overload.
        /// </summary>
        public int GetIntegerValue(ScenarioConfigDataType type)
        {
            if (!_values.ContainsKey(type))
            {
                return -1;
            }

            return int.Parse(_values[type]);
        }

        public string GetStringValue(ScenarioConfigDataType type)
        {
            if (!_values.ContainsKey(type))
            {
                return "";
            }

            return _values[type];
        }

        public bool GetBooleanValue(ScenarioConfigDataType type)
        {
            if (!_values.ContainsKey(type))
            {
                return false;
            }

            // Only the exact lowercase "true" reads as true. "True" stored through the string
            // overload reads as false.
            return _values[type] == "true";
        }

        /// <summary>
        /// ToList returns a new list of the types currently set, so changing it does not change the
        /// buffer. Its order is not guaranteed to follow insertion.
        /// </summary>
        public List<ScenarioConfigDataType> GetTypes()
        {
            return _values.Keys.ToList();
        }

        /// <summary>
        /// Maps each known type to its display label; any other value gets an empty string.
        /// </summary>
        public static string GetTypeName(ScenarioConfigDataType type)
        {
            return type switch
            {
                ScenarioConfigDataType.SCENARIO_ID => "Szenario-ID",
                ScenarioConfigDataType.CATEGORY_ID => "Kategorie-ID",
                ScenarioConfigDataType.SCENARIO_NAME => "Szenarioname",
                ScenarioConfigDataType.START_ECOLOGY => "Startwert: Ökologie",
                ScenarioConfigDataType.START_ECONOMY => "Startwert: Ökonomie",
                ScenarioConfigDataType.START_SOCIAL => "Startwert: Sozial",
                ScenarioConfigDataType.MAX_ECOLOGY => "Maximalwert: Ökologie",
                ScenarioConfigDataType.MAX_ECONOMY => "Maximalwert: Ökonomie",
                ScenarioConfigDataType.MAX_SOCIAL => "Maximalwert: Sozial",
                ScenarioConfigDataType.START_MONEY => "Startwert: Geld",
                ScenarioConfigDataType.REFORESTATION_ACTIVE => "Aufforstung",
                ScenarioConfigDataType.TRASH_CYCLE_ACTIVE => "Müllwirtschaft",
                _ => ""
            };
        }
    }
}
