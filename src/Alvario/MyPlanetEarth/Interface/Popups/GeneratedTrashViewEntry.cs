/*
 * One row of the generated-trash table. The generic Setup fills a category row from a list of
 * buildings and returns the count for the caller to total. The int overload fills the total row
 * from a given count and the global trash rate.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    using Configuration.Templates;
    using Interactables;
    using Manager;
    using Utility;

    public class GeneratedTrashViewEntry : MonoBehaviour
    {
        [SerializeField] private TMP_Text _buildingTypeText;
        [SerializeField] private TMP_Text _countText;
        [SerializeField] private TMP_Text _trashIncreaseRateText;

        public int Setup<T>(string typeKey, List<T> buildings) where T : Building
        {
            var buildingCount = buildings.Count;
            _buildingTypeText.text = TranslationManager.Instance.GetTranslation(typeKey);
            _countText.text = buildingCount.ToString();

            // Each building adds its trash value including upgrades. An empty list leaves the sum
            // at 0, which shows as "0.00 L/s".
            float trashIncreaseRate = 0f;
            buildings.ForEach(x => trashIncreaseRate += BuildingsTemplate.GetUpgradedTrash(x));
            _trashIncreaseRateText.text = $"{trashIncreaseRate.Truncate():0.00} L/s";
            
            // The count is returned so the caller can add it into the total row.
            return buildingCount;
        }

        public void Setup(int totalBuildingCount)
        {
            var gameValues = GameManager.Instance.GameValues;
            // This rate comes from the global game values and is not computed from the category
            // rows above it.
            _trashIncreaseRateText.text = $"{gameValues.TrashIncreaseRate.GetValue():0.00} L/s";
            _buildingTypeText.text = TranslationManager.Instance.GetTranslation("TotalTrashIncreaseRate");
            _countText.text = totalBuildingCount.ToString();
        }
    }
}
