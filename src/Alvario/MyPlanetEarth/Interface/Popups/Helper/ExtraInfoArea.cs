/*
 * Writes a building's upgraded energy demand, workplaces, traffic and trash figures into four
 * labels. BuildingsTemplate computes each value for that building.
 */
using JaldaVex;
using Alvario.MyPlanetEarth.Interactables;
using TMPro;
using Alvario.MyPlanetEarth.Configuration.Templates;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class ExtraInfoArea : MonoBehaviour
    {
        #region Inspector Fields
        [Header("DetailInfoArea References")]
        [SerializeField]
        private TextMeshProUGUI energyValueText;
        [SerializeField]
        private TextMeshProUGUI workplacesValueText;
        [SerializeField]
        private TextMeshProUGUI trafficValueText;
        [SerializeField]
        private TextMeshProUGUI trashValueText;
        #endregion

        #region Methods
        public void Setup(Building building)
        {
            // Energy and trash get a unit suffix appended with no space. Workplaces and traffic
            // are plain numbers.
            energyValueText.text = BuildingsTemplate.GetUpgradedRequiredEnergy(building).ToString() + "kW/h";
            workplacesValueText.text = BuildingsTemplate.GetUpgradedWorkplaces(building).ToString();
            trafficValueText.text = BuildingsTemplate.GetUpgradedTraffic(building).ToString();
            // Trash always shows three decimals, so 0.5 appears as "0.500L/s".
            trashValueText.text = BuildingsTemplate.GetUpgradedTrash(building).ToString("0.000") + "L/s";
        }
        #endregion
    }
}
