/*
 * Writes a building's workplaces, trash, traffic and energy as colored rich-text lines, one line
 * per stat, each starting with a plus sign.
 */
using TMPro;
using Alvario.MyPlanetEarth.Configuration.Templates;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class StatsInfoArea : MonoBehaviour
    {
        [Header("References")]
        [SerializeField]
        private TextMeshProUGUI statsText = null;

        public virtual void Setup(BuildingsTemplate buildingsTemplate)
        {
            // Cleared first because each stat is appended; a trash value of 0.5 becomes "+0.500L/s
            // Trash" with the translated name.
            statsText.text = "";
            statsText.text += SetupText(buildingsTemplate.WorkPlaces.ToString(), TranslationManager.Instance.GetTranslation("Workplaces"));
            statsText.text += SetupText(buildingsTemplate.Trash.ToString("0.000") + "L/s", TranslationManager.Instance.GetTranslation("Trash"), true);
            // The cast drops the fraction, so a traffic of 2.7 shows as 2.
            statsText.text += SetupText(((int)buildingsTemplate.Traffic).ToString(), TranslationManager.Instance.GetTranslation("Traffic"), true);
            statsText.text += SetupText(buildingsTemplate.RequiredEnergy + "kW/h", TranslationManager.Instance.GetTranslation("Energy"), true);
        }

        private string SetupText(string value, string name, bool negative = false)
        {
            string text = "";

            // Workplaces pass no flag and get the second color; the other three stats get the
            // first.
            if(negative)
            {
                text = $"<color=#C31918>+{value} {name}</color><br>";
            }
            else
            {
                text = $"<color=#00D9E1>+{value} {name}</color><br>";
            }

            return text;
        }
    }
}
