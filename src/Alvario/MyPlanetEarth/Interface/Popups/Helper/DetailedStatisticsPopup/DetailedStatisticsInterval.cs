/*
 * Shows how much the ecology, social and economy values changed across one statistics interval,
 * and lets each of the three figures be shown or hidden on its own. Setup writes the texts once,
 * and the Toggle methods only flip visibility without touching the text.
 */
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Utility;
using TMPro;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper.DetailedStatisticsPopup
{
    public class DetailedStatisticsInterval : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private TextMeshProUGUI ecologyText;
        [SerializeField] private TextMeshProUGUI socialText;
        [SerializeField] private TextMeshProUGUI economyText;

        public void Setup(StatisticsInterval start, StatisticsInterval end)
        {
            // Each figure is end minus start, so a rise from 12 to 15 shows the formatted 3, and a
            // fall shows a negative value.
            ecologyText.text = DecimalUtility.Format(end.Ecology - start.Ecology);
            socialText.text = DecimalUtility.Format(end.Social - start.Social);
            economyText.text = DecimalUtility.Format(end.Economy - start.Economy);
        }

        public void ToggleEcology()
        {
            Toggle(ecologyText);
        }

        public void ToggleSocial()
        {
            Toggle(socialText);
        }

        public void ToggleEconomy()
        {
            Toggle(economyText);
        }

        private void Toggle(TextMeshProUGUI text)
        {
            text.gameObject.SetActive(!text.gameObject.activeSelf);
        }
    }
}
