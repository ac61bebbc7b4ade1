/*
 * Fills a building popup's list with one row per thing the building produces, picking the row
 * prefab by building type, and refreshes all rows together. A product building gets one generic
 * row per produced item. Other buildings get a single specialised row: atomic power plant, trash
 * burn factory or other energy building, tested in that order. Each row receives this view, so a
 * management section can call UpdateUI back and refresh every row.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.ResourceBuildings;
using UnityEngine;
using UnityEngine.UI;
using ResourceTemplate = Alvario.MyPlanetEarth.Configuration.Templates.ResourceTemplate;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class ProductView : MonoBehaviour
    {
        [SerializeField] private ProductViewEntry _productViewEntryPrefab;
        [SerializeField] private EnergyProductViewEntry _energyProductViewEntryPrefab;
        [SerializeField] private TrashBurnProductViewEntry _trashBurnProductViewEntryPrefab;
        [SerializeField] private NuclearEnergyProductViewEntry _nuclearEnergyProductViewEntryPrefab;
        [SerializeField] private Transform _content;

        private readonly List<ProductViewEntry> _entries = new();

        public void Setup(IProductBuilding building)
        {
            if (building == null)
            {
                return;
            }

            // Adds one row per item returned by GetProducedItems, all sharing the same building.
            building.GetProducedItems().ForEach(item => AddProductViewEntry(item, building));
            UpdateUI();
        }

        public void Setup(Building building)
        {
            if (building == null)
            {
                return;
            }

            // AtomPowerPlant is tested before the general EnergyBuilding branch so it gets the
            // nuclear prefab. A building matching no branch gets no row, though UpdateUI still
            // runs.
            if (building is AtomPowerPlant atomPowerPlant)
            {
                AddProductViewEntry(atomPowerPlant);
            }
            else if (building is TrashBurnFactory trashBurnFactory)
            {
                AddProductViewEntry(trashBurnFactory);
            }
            else if (building is EnergyBuilding energyBuilding)
            {
                AddProductViewEntry(energyBuilding);
            }

            UpdateUI();
        }

        /// <summary>
        /// Each overload spawns its prefab under _content, sets it up with this view and keeps it
        /// in _entries for UpdateUI.
        /// </summary>
        private void AddProductViewEntry(StorableTemplate item, IProductBuilding building)
        {
            ProductViewEntry productViewEntry = Instantiate(_productViewEntryPrefab, _content);
            productViewEntry.Setup(this, item, building);

            _entries.Add(productViewEntry);
        }

        private void AddProductViewEntry(EnergyBuilding building)
        {
            EnergyProductViewEntry productViewEntry = Instantiate(_energyProductViewEntryPrefab, _content);
            productViewEntry.Setup(this, building);

            _entries.Add(productViewEntry);
        }

        private void AddProductViewEntry(TrashBurnFactory trashBurnFactory)
        {
            TrashBurnProductViewEntry productViewEntry = Instantiate(_trashBurnProductViewEntryPrefab, _content);
            productViewEntry.Setup(this, trashBurnFactory);

            _entries.Add(productViewEntry);
        }

        private void AddProductViewEntry(AtomPowerPlant atomPowerPlant)
        {
            NuclearEnergyProductViewEntry productViewEntry = Instantiate(_nuclearEnergyProductViewEntryPrefab, _content);
            productViewEntry.Setup(this, atomPowerPlant);

            _entries.Add(productViewEntry);
        }

        /// <summary>
        /// Runs after each Setup and whenever a management section reports a user action; each row
        /// then decides which of its sections to show.
        /// </summary>
        public void UpdateUI()
        {
            _entries.ForEach(productViewEntry => productViewEntry.UpdateUI());
        }

        /// <summary>
        /// _content must carry a VerticalLayoutGroup for the spacing to be applied.
        /// </summary>
        public void SetSpacing(float value)
        {
            _content.GetComponent<VerticalLayoutGroup>().spacing = value;
        }
    }
}
