/*
 * Fills the generated-trash table with one row per building category and a final total row. Each
 * category row sums its own buildings' trash rates and returns its building count. Those counts
 * are added together for the total row. The total row's rate is not summed from the category rows;
 * it comes from the game's global trash increase rate.
 */
using System.Linq;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    using Interactables;
    using Interactables.Buildings.EnergyBuildings;
    using Interactables.Buildings.ProductionBuildings;
    using Interactables.Buildings.ResourceBuildings;
    using Interactables.Buildings.SocialBuildings;
    using Manager;

    public class GeneratedTrashView : MonoBehaviour
    {
        [SerializeField] private GeneratedTrashViewEntry _energyBuildingsEntry;
        [SerializeField] private GeneratedTrashViewEntry _resourceBuildingsEntry;
        [SerializeField] private GeneratedTrashViewEntry _productionBuildingsEntry;
        [SerializeField] private GeneratedTrashViewEntry _housesEntry;
        [SerializeField] private GeneratedTrashViewEntry _socialBuildingsEntry;
        [SerializeField] private GeneratedTrashViewEntry _totalEntry;

        public void Setup()
        {
            var totalBuildingCount = 0;
            // Nuclear plants are filtered out, so they appear neither in the energy row nor in the
            // total building count.
            var energyBuildings = BuildingManager.Instance
                .GetBuildings<EnergyBuilding>()
                .Where(x => x is not AtomPowerPlant)
                .ToList();
            totalBuildingCount += _energyBuildingsEntry.Setup("EnergyBuilding", energyBuildings);
            
            totalBuildingCount += _resourceBuildingsEntry.Setup(
                "ResourceBuildings", 
                BuildingManager.Instance.GetBuildings<ResourceBuilding>());
            
            totalBuildingCount += _productionBuildingsEntry.Setup(
                "ProductionBuilding", 
                BuildingManager.Instance.GetBuildings<ProductionBuilding>());
            
            totalBuildingCount += _housesEntry.Setup(
                "Houses", 
                BuildingManager.Instance.GetBuildings<House>());
            
            totalBuildingCount += _socialBuildingsEntry.Setup(
                "SocialBuilding", 
                BuildingManager.Instance.GetBuildings<SocialBuilding>());

            // Only the summed count is passed in; the total entry reads its trash rate from the
            // game values itself.
            _totalEntry.Setup(totalBuildingCount);
        }
    }
}
