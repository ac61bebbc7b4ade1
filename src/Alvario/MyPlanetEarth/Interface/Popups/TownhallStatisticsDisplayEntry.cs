/*
 * Renders one row of the town hall statistics: an icon and a formatted label for the statistic
 * chosen by the serialized _type. Setup loads the icon and then builds the text from current
 * values in GameManager, the grid and the translation manager, so the row reflects the state at
 * the moment Setup is called. Value pairs are shown as a bold "a/b" followed by a translated
 * label. Population and energy are also coloured by comparing their two values. The trash row
 * greys out both icon and label when the current scenario has the trash cycle off.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class TownhallStatisticsDisplayEntry : MonoBehaviour
    {
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private TMP_Text _label;
        /// <summary>
        /// Chosen per instance in the inspector. It decides both the icon and the text, and a value
        /// not listed in the switches leaves both untouched.
        /// </summary>
        [SerializeField]
        private TownhallStatisticsType _type;

        public void Setup()
        {
            LoadIcon();
            SetText();
        }

        private void LoadIcon()
        {
            switch (_type)
            {
                case TownhallStatisticsType.POPULATION:
                    IconLoader.LoadIcon("IcnPopulation", _icon);
                    break;
                case TownhallStatisticsType.ENERGY:
                    IconLoader.LoadIcon("IcnPower", _icon);
                    break;
                case TownhallStatisticsType.SPACE:
                    IconLoader.LoadIcon("Icn_Freespace", _icon);
                    break;
                case TownhallStatisticsType.FOREST:
                    IconLoader.LoadIcon("Icn_Forest", _icon);
                    break;
                case TownhallStatisticsType.TRAFFIC:
                    IconLoader.LoadIcon("Icn_Traffic", _icon);
                    break;
                case TownhallStatisticsType.TRASH:
                    IconLoader.LoadIcon("Icn_Recylingfacility", _icon);
                    if (!GameManager.Instance.CurrentScenario.TrashCycleActive)
                    {
                        // Greyed out when the scenario has no trash cycle, matching the label that
                        // SetText colours the same way.
                        _icon.color = Colors.GetDeactivatedColor();
                    }
                    break;
                case TownhallStatisticsType.CONSUMER_REQUESTS:
                    IconLoader.LoadIcon("icn_poll", _icon);
                    // Shifts the poll icon 8 units to the right of its current position.
                    _icon.rectTransform.position += Vector3.right * 8f;
                    break;
            }
        }

        private void SetText()
        {
            var gameValues = GameManager.Instance.GameValues;
            switch (_type)
            {
                case TownhallStatisticsType.POPULATION:
                    // Population is compared with workplaces: 120/100 shows yellow, 80/100 red and
                    // 100/100 green.
                    _label.text = GetPopulationText(gameValues.Population.GetValue(), gameValues.Workplaces.GetValue(), "TownhallDetailsPopulation");
                    break;
                case TownhallStatisticsType.ENERGY:
                    // Available energy over total required energy; only a shortfall turns the text
                    // red.
                    _label.text = GetEnergyText(gameValues.Energy.GetValue(), gameValues.TotalRequiredEnergy.GetValue(), "TownhallDetailsEnergy");
                    break;
                case TownhallStatisticsType.SPACE:
                    // Shows occupied grid cells over the free space value.
                    _label.text = GetText(BaseGrid.Instance.OccupiedCellCount, gameValues.FreeSpace.GetValue(), "TownhallDetailsSpace");
                    break;
                case TownhallStatisticsType.FOREST:
                    _label.text =  GetText(gameValues.FreeSpace.GetValue(), gameValues.Forest.GetValue(), "TownhallDetailsForest");
                    break;
                case TownhallStatisticsType.TRAFFIC:
                    _label.text = GetText(gameValues.Traffic.GetValue(), "Traffic");
                    break;
                case TownhallStatisticsType.TRASH:
                    _label.text = GetTrashText();
                    if (!GameManager.Instance.CurrentScenario.TrashCycleActive)
                    {
                        _label.color = Colors.GetDeactivatedColor();
                    }
                    break;
                case TownhallStatisticsType.CONSUMER_REQUESTS:
                    _label.text = GetConsumerRequestText();
                    break;
            }
        }

        /// <summary>
        /// With the trash cycle on, returns the world trash plus the effective rate per second; a
        /// rate of 2.5 gives " (+2.5 L/s)". A rate of 0 gets no sign, and a negative rate shows its
        /// own minus sign. With the cycle off, returns only the translated deactivated notice.
        /// </summary>
        private string GetTrashText()
        {
            if (GameManager.Instance.CurrentScenario.TrashCycleActive)
            {
                var gameValues = GameManager.Instance.GameValues;
                string symbol = gameValues.EffectiveTrashRate > 0 ? "+" : string.Empty;
                string value = GetText(gameValues.WorldTrash.GetValue(), "trashUnit");
                value += " (" + symbol + gameValues.EffectiveTrashRate.ToString() + " L/s)";
                return value;
            }
            return TranslationManager.Instance.GetTranslation("trash_cycle_deactivated");
        }

        private string GetPopulationText(int valueA, int valueB, string key)
        {
            Color color = GetValueColor(valueA, valueB);
            return GetColorText(color, valueA, valueB, key);
        }

        private string GetEnergyText(int valueA, int valueB, string key)
        {
            Color color = GetEnergyValueColor(valueA, valueB);
            return GetColorText(color, valueA, valueB, key, " kW/s");
        }

        /// <summary>
        /// Builds "a/b" plus an optional unit, applies colour and then bold, and appends a space
        /// and the translated key. For energy, 80 and 100 give "80/100 kW/s" in red, with the unit
        /// inside the coloured part.
        /// </summary>
        private string GetColorText(Color color, int valueA, int valueB, string key, string unit = "")
        {
            return (valueA.ToString() + "/" + valueB.ToString() + unit)
                .SetColor(color).SetBold() + " " + TranslationManager.Instance.GetTranslation(key);
        }

        private string GetText(int valueA, int valueB, string key)
        {
            return (valueA.ToString() + "/" + valueB.ToString())
                 .SetBold() + " " + TranslationManager.Instance.GetTranslation(key);
        }

        private string GetText(int value, string key)
        {
            return value.ToString().SetBold() + " " + TranslationManager.Instance.GetTranslation(key);
        }

        /// <summary>
        /// Float values are shown with two decimals, so 3.456 becomes "3.46".
        /// </summary>
        private string GetText(float value, string key)
        {
            return value.ToString("0.00").SetBold() + " " + TranslationManager.Instance.GetTranslation(key);
        }

        /// <summary>
        /// Fills the translated template with the number of solved needs and the total needs, each
        /// already bold.
        /// </summary>
        private string GetConsumerRequestText()
        {
            var populationNeedsInstance = GameManager.Instance.PopulationNeeds;

            string solvedNeeds = populationNeedsInstance.SolvedPopulationNeeds.Count.ToString().SetBold();
            string totalNeeds = populationNeedsInstance.TotalPopulationNeeds.ToString().SetBold();

            return TranslationManager.Instance.GetTranslation("TownhallDetailsConsumerRequests", new string[2] { solvedNeeds, totalNeeds });
        }

        /// <summary>
        /// Red when a is below b, yellow when a is above b, and green only when they are equal.
        /// </summary>
        private Color GetValueColor(int a, int b)
        {
            if (a < b)
            {
                return Color.red;
            }

            if (a > b)
            {
                return Color.yellow;
            }

            return Color.green;
        }

        /// <summary>
        /// Unlike GetValueColor, a surplus is not flagged: any a at or above b is green, and only a
        /// value below b is red.
        /// </summary>
        private Color GetEnergyValueColor(int a, int b)
        {
            if (a < b)
            {
                return Color.red;
            }

            return Color.green;
        }
    }
}
