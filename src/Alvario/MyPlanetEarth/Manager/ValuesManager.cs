/*
 * Computes game-wide values from the current buildings and grid: the trash capacity of running
 * landfills and burn plants, produced energy, wood-resource cells and free cells. It also keeps
 * disposed trash within its capacity. Each derived value rebuilds its result from scratch in
 * Compute, and paused buildings add nothing. The disposed-trash setter reads the disposed-trash
 * capacity value at the moment of each write.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.ProductionBuildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings;
using Alvario.MyPlanetEarth.Environment.World;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Manager
{
    /// <summary>
    /// Sums the upgraded max capacity of unpaused TrashDepony recycling buildings, so two running
    /// depots of 100 and 50 plus a paused one of 80 give 150.
    /// </summary>
    public class DisposedTrashCapacityValue : DerivedValue<float>
    {
        protected override float Compute()
        {
            var sumCapacity = 0f;
            var recyclingBuildings = BuildingManager.Instance.GetRecyclingBuildings();
            // With no recycling buildings this returns 0, the same result the loop would give.
            if (!recyclingBuildings.Any()) return sumCapacity;
            foreach (var recyclingBuilding in recyclingBuildings)
            {
                if (!recyclingBuilding.IsPaused() && recyclingBuilding is TrashDepony)
                {
                    sumCapacity += RecyclingBuildingsTemplate.GetUpgradedMaxCapacity(recyclingBuilding);
                }
            }
            return sumCapacity;
        }
    }

    public class DisposedTrashValue : GameValue<float> 
    {
        public override float Value
        {
            set
            {
                // Holds the stored amount between 0 and the current disposed capacity: with
                // capacity 150, setting 200 stores 150 and setting -5 stores 0; with no depots,
                // capacity 0 forces the value to 0.
                base.Value = Mathf.Clamp(value, 0,
                    GameManager.Instance.GameValues.DisposedTrashCapacity.GetValue());
            }
        }
    }

    public class EnergyValue : DerivedValue<int>   
    {
        /// <summary>
        /// Adds the produced energy of unpaused energy buildings to the recycled energy of unpaused
        /// burn factories; burn factories only count when some depot still has road access.
        /// </summary>
        protected override int Compute()
        {
            var sum = 0;
            foreach(EnergyBuilding building in BuildingManager.Instance.GetEnergyBuildings())
            {
                if (!building.IsPaused())
                {
                    sum += EnergyBuildingsTemplate.GetUpgradedProducedEnergy(building);
                }
            }

            foreach (TrashBurnFactory trashBurnFactory in BuildingManager.Instance.GetBuildings<TrashBurnFactory>())
            {
                // HasValidDisposalSite gives the same answer for every factory in the loop, so
                // either all unpaused factories count or none do.
                if (!trashBurnFactory.IsPaused() && HasValidDisposalSite())
                {
                    sum += RecyclingBuildingsTemplate.GetUpgradedRecycledEnergy(trashBurnFactory);
                }
            }

            return sum;
        }

        private bool HasValidDisposalSite()
        {
            foreach (TrashDepony trashDepony in BuildingManager.Instance.GetBuildings<TrashDepony>())
            {
                // A depot counts as long as it is not paused for missing road access, even if it
                // is paused for another reason.
                if (!trashDepony.IsConditionPaused(Building.PauseConditions.NoRoad))
                {
                    return true;
                }
            }

            return false;
        }
    }

    public class ForestValue : DerivedValue<int>
    {
        /// <summary>
        /// Counts grid cells whose placeable carries a wood map resource, and returns 0 when no
        /// grid exists.
        /// </summary>
        protected override int Compute()
        {
            var sum = 0;

            if (BaseGrid.Instance == null)
            {
                return sum;
            }

            foreach (var cell in BaseGrid.Instance.Cells.Values)
            {
                if (cell.Placeable == null)
                {
                    continue;
                }
                
                var mapResource = cell.Placeable.GetComponent<MapResource>();
                if (mapResource != null && mapResource.MapResourceType == MapResourceType.WOOD)
                {
                    sum++;
                }
            }

            return sum;
        }
    }
        
    public class FreeSpaceValue : DerivedValue<int>
    {
        protected override int Compute()
        {
            var sum = 0;

            if (BaseGrid.Instance == null)
            {
                return sum;
            }

            foreach (var cell in BaseGrid.Instance.Cells.Values)
            {
                var mapResource = cell.Placeable != null ? cell.Placeable.GetComponent<MapResource>() : null;
                // A cell counts as free space when it is empty or holds any map resource, so
                // resource tiles count as space that can be built on.
                if (mapResource != null || cell.IsCellFree())
                {
                    sum++;
                }
            }

            return sum;
        }
    }

    public class FuelTrashCapacityValue : DerivedValue<float>
    {
        /// <summary>
        /// Same as the disposed capacity, but it sums only unpaused TrashBurnFactory buildings.
        /// </summary>
        protected override float Compute()
        {
            var sumCapacity = 0.0f;
            var recyclingBuildings = BuildingManager.Instance.GetRecyclingBuildings();
            if (!recyclingBuildings.Any()) return sumCapacity;
            foreach (var recyclingBuilding in recyclingBuildings)
            {
                if (!recyclingBuilding.IsPaused() && recyclingBuilding is TrashBurnFactory)
                {
                    sumCapacity += RecyclingBuildingsTemplate.GetUpgradedMaxCapacity(recyclingBuilding);
                }
            }
            return sumCapacity;
        }
    }
}
