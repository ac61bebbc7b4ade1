/*
 * Turns the current buildings and world trash containers into city-wide statistics, and keeps
 * three stored trash amounts that go into save data. GameValues owns one instance of each derived
 * value, and ComputeAll refreshes them all. Most of the Compute overrides here walk
 * BuildingManager's buildings and add up template figures, skipping buildings that have no road or
 * are paused. The stored disposed, fuel and nuclear trash amounts are plain GameValue<float>
 * fields that Reset, Save and Load work on directly. TotalTrash and EffectiveTrashRate combine
 * these values each time they are read.
 */
using System.Linq;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings;
using Alvario.MyPlanetEarth.Savegame;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Manager
{
    public class GameValues
    {
        private readonly WorkplacesValue _workplaces = new WorkplacesValue();
        public WorkplacesValue Workplaces => _workplaces;

        private readonly TotalRequiredEnergyValue _totalRequiredEnergy = new TotalRequiredEnergyValue();
        public TotalRequiredEnergyValue TotalRequiredEnergy => _totalRequiredEnergy;

        private readonly PopulationValue _populationValue = new PopulationValue();
        public PopulationValue Population => _populationValue;

        private readonly DisposedTrashCapacityValue _disposedTrashCapacityValue = new DisposedTrashCapacityValue();
        public DisposedTrashCapacityValue DisposedTrashCapacity => _disposedTrashCapacityValue;

        private readonly FuelTrashCapacityValue _fuelTrashCapacityValue = new FuelTrashCapacityValue();
        public FuelTrashCapacityValue FuelTrashCapacity => _fuelTrashCapacityValue;
        
        private readonly NuclearTrashCapacityValue _nuclearTrashCapacityValue = new NuclearTrashCapacityValue();
        public NuclearTrashCapacityValue NuclearTrashCapacity => _nuclearTrashCapacityValue;

        private readonly EnergyValue _energyValue = new EnergyValue();
        public EnergyValue Energy => _energyValue;
        
        private readonly TrafficValue _trafficValue = new TrafficValue();
        public TrafficValue Traffic => _trafficValue;

        private readonly FreeSpaceValue _freeSpaceValue = new FreeSpaceValue();
        public FreeSpaceValue FreeSpace => _freeSpaceValue;

        private readonly ForestValue _forestValue = new ForestValue();
        public ForestValue Forest => _forestValue;

        private readonly TrashIncreaseRateValue _trashIncreaseRateValue = new TrashIncreaseRateValue();
        public TrashIncreaseRateValue TrashIncreaseRate => _trashIncreaseRateValue;
        
        private readonly NuclearTrashIncreaseRateValue _nuclearTrashIncreaseRateValue = new NuclearTrashIncreaseRateValue();
        public NuclearTrashIncreaseRateValue NuclearTrashIncreaseRate => _nuclearTrashIncreaseRateValue;

        private readonly TrashRecycleRateValue _trashRecycleRateValue = new TrashRecycleRateValue();
        public TrashRecycleRateValue TrashRecycleRate => _trashRecycleRateValue;

        private readonly WorldTrashValue _worldTrashValue = new WorldTrashValue();
        public WorldTrashValue WorldTrash => _worldTrashValue;

        /// <summary>
        /// Unlike the derived values above, these three amounts are not computed from buildings;
        /// they keep whatever was assigned to them and are the only state this class saves.
        /// </summary>
        private readonly GameValue<float> _disposedTrash = new GameValue<float>();
        public GameValue<float> DisposedTrash => _disposedTrash;

        private readonly GameValue<float> _fuelTrash = new GameValue<float>();
        public GameValue<float> FuelTrash => _fuelTrash;
        
        private readonly GameValue<float> _nuclearTrash = new GameValue<float>();
        public GameValue<float> NuclearTrash => _nuclearTrash;

        /// <summary>
        /// Nuclear trash is not part of this total; for example, world trash 10.5, disposed 3 and
        /// fuel 2 give 15.5.
        /// </summary>
        public float TotalTrash => _worldTrashValue.GetValue() + _disposedTrash.Value + _fuelTrash.Value;
        /// <summary>
        /// The whole recycle rate, recycling factories included, is subtracted only while burning
        /// is enabled; with increase 5 and recycle 3 this gives 2, or 5 when burning is off, and it
        /// goes negative when recycling exceeds the increase.
        /// </summary>
        public float EffectiveTrashRate => _trashIncreaseRateValue.GetValue() - (TrashCycle.IsBurningEnabled() ? _trashRecycleRateValue.GetValue() : 0);

        /// <summary>
        /// Recomputes all fourteen derived fields of this class; NuclearTrashIncreaseRate is
        /// refreshed after TrashRecycleRate even though it is declared before it.
        /// </summary>
        public void ComputeAll()
        {
            _workplaces.ComputeValue();
            _totalRequiredEnergy.ComputeValue();
            _populationValue.ComputeValue();
            _disposedTrashCapacityValue.ComputeValue();
            _fuelTrashCapacityValue.ComputeValue();
            _nuclearTrashCapacityValue.ComputeValue();
            _energyValue.ComputeValue();
            _trafficValue.ComputeValue();
            _freeSpaceValue.ComputeValue();
            _forestValue.ComputeValue();
            _trashIncreaseRateValue.ComputeValue();
            _trashRecycleRateValue.ComputeValue();
            _nuclearTrashIncreaseRateValue.ComputeValue();
            _worldTrashValue.ComputeValue();
        }

        /// <summary>
        /// Clears only the stored amounts; derived values keep their last result until the next
        /// ComputeAll.
        /// </summary>
        public void Reset()
        {
            _disposedTrash.Value = 0;
            _fuelTrash.Value = 0;
            _nuclearTrash.Value = 0;
        }

        /// <summary>
        /// Derived values are not written, because they can be rebuilt from the buildings after
        /// loading.
        /// </summary>
        public void Save(GameStatsSavedata savedata)
        {
            savedata.DisposedTrash = _disposedTrash.Value;
            savedata.FuelTrash = _fuelTrash.Value;
            savedata.NuclearTrash = _nuclearTrash.Value;
        }

        public void Load(GameStatsSavedata savedata)
        {
            _disposedTrash.Value = savedata.DisposedTrash;
            _fuelTrash.Value = savedata.FuelTrash;
            _nuclearTrash.Value = savedata.NuclearTrash;
        }
    }

    /// <summary>
    /// Adds the upgraded max capacity of every AtomicTrashDepony that is not paused for lack of a
    /// road; a depony paused for any other reason still counts. The local named fuelTrashCapacity
    /// holds the nuclear total.
    /// </summary>
    public class NuclearTrashCapacityValue : DerivedValue<float>
    {
        protected override float Compute()
        {
            float fuelTrashCapacity = 0;
            var buildings = BuildingManager.Instance.GetBuildings<AtomicTrashDepony>();
            // With no deponies this returns 0, the same result the empty loop would give.
            if (!buildings.Any())  return fuelTrashCapacity;

            foreach (var building in buildings)
            {
                if (building.IsConditionPaused(Interactables.Building.PauseConditions.NoRoad)) continue;
                fuelTrashCapacity += RecyclingBuildingsTemplate.GetUpgradedMaxCapacity(building);
            }
            return fuelTrashCapacity;
        }
    }
    
    /// <summary>
    /// Counts only atom power plants, skipping any plant paused for any reason;
    /// TrashIncreaseRateValue leaves these plants out, so the two rates never count the same
    /// building.
    /// </summary>
    public class NuclearTrashIncreaseRateValue : DerivedValue<float>
    {
        protected override float Compute()
        {
            float trashRate = 0;
            var buildings = BuildingManager.Instance.GetBuildings<Interactables.Buildings.EnergyBuildings.AtomPowerPlant>();
            if (!buildings.Any()) return trashRate;

            foreach (var building in buildings)
            {
                if (building.IsPaused()) continue;
                trashRate += BuildingsTemplate.GetUpgradedTrash(building);
            }

            return trashRate.Truncate();
        }
    }
    
    /// <summary>
    /// Sums MaxPopulation over houses reachable by road; a house whose Template is not a
    /// HousesTemplate makes the cast throw.
    /// </summary>
    public class PopulationValue : DerivedValue<int>
    {
        protected override int Compute()
        {
            int population = 0;
            var houses = BuildingManager.Instance.GetHouses();
            if (!houses.Any()) return population;

            foreach (var house in houses)
            {
                if (house.IsConditionPaused(Interactables.Building.PauseConditions.NoRoad)) continue;
                // Population is each house's full capacity, not a count of actual residents.
                population += ((HousesTemplate)house.Template).MaxPopulation;
            }

            return population;
        }
    }

    /// <summary>
    /// Every building with a road adds its upgraded energy need, including buildings paused for
    /// reasons other than NoRoad.
    /// </summary>
    public class TotalRequiredEnergyValue : DerivedValue<int>
    {
        protected override int Compute()
        {
            int totalRequiredEnergy = 0;
            var buildings = BuildingManager.Instance.GetBuildings();
            if (!buildings.Any()) return totalRequiredEnergy;

            foreach (var building in buildings)
            {
                if (building.IsConditionPaused(Interactables.Building.PauseConditions.NoRoad)) continue;
                totalRequiredEnergy += BuildingsTemplate.GetUpgradedRequiredEnergy(building);
            }

            return totalRequiredEnergy;
        }

    }

    /// <summary>
    /// Counts traffic the same way as required energy: only the NoRoad pause removes a building's
    /// contribution.
    /// </summary>
    public class TrafficValue: DerivedValue<int>
    {
        protected override int Compute()
        {
            int traffic = 0;
            var buildings = BuildingManager.Instance.GetBuildings();
            if (!buildings.Any()) return traffic;

            foreach (var building in buildings)
            {
                if (building.IsConditionPaused(Interactables.Building.PauseConditions.NoRoad)) continue;
                traffic += BuildingsTemplate.GetUpgradedTraffic(building);
            }

            return traffic;
        }
    }

    /// <summary>
    /// Computes the value of trash increase rate of all buildings except atom power plants
    /// </summary>
    public class TrashIncreaseRateValue : DerivedValue<float>
    {
        /// <summary>
        /// No pause or road check here, so paused and unconnected buildings still add their
        /// upgraded trash.
        /// </summary>
        protected override float Compute()
        {
            float trashRate = 0;
            var buildings = BuildingManager.Instance.GetBuildings();
            if (!buildings.Any()) return trashRate;

            foreach (var building in buildings)
            {
                if (building is Interactables.Buildings.EnergyBuildings.AtomPowerPlant) continue;

                trashRate += BuildingsTemplate.GetUpgradedTrash(building);
            }

            // Only the final sum is truncated, not each building's share.
            return trashRate.Truncate();
        }
    }

    /// <summary>
    /// Besides the combined rate, keeps each factory type's share from the last Compute so the two
    /// can be read separately.
    /// </summary>
    public class TrashRecycleRateValue : DerivedValue<float>
    {
        public float TrashBurnFactoryRate { get; private set; }
        public float RecyclingFactoryRate { get; private set; }

        protected override float Compute()
        {
            // These properties change as a side effect of Compute and stay stale until
            // ComputeValue runs again.
            TrashBurnFactoryRate = HandleRecyclingBuilding<TrashBurnFactory>();
            RecyclingFactoryRate = HandleRecyclingBuilding<RecyclingFactory>();

            // The parts are kept untruncated, so their sum can differ slightly from the returned
            // value.
            return (TrashBurnFactoryRate + RecyclingFactoryRate).Truncate();
        }

        /// <summary>
        /// Sums the upgraded recycling rate of the buildings of type T, skipping any that are
        /// paused for any reason.
        /// </summary>
        private float HandleRecyclingBuilding<T>() where T : RecyclingBuilding
        {
            float trashRecycleRate = 0;
            
            var buildings = BuildingManager.Instance.GetBuildings<T>();
            if (!buildings.Any()) return trashRecycleRate;

            foreach (var building in buildings)
            {
                if (building.IsPaused()) continue;
                trashRecycleRate += RecyclingBuildingsTemplate.GetUpgradedRecyclingRate(building);
            }

            return trashRecycleRate;
        }
    }

    /// <summary>
    /// Sums the Load of every container in the world trash grid, whether or not any building
    /// exists.
    /// </summary>
    public class WorldTrashValue : DerivedValue<float>
    {
        protected override float Compute()
        {
            float result = 0;

            // The lambda adds each container's load to the captured local.
            Grids.BaseGrid.Instance.WorldTrash.ContainerList.ForEach(x => result += x.Load);
            return result.Truncate();
        }
    }

    /// <summary>
    /// Town halls and houses provide no workplaces, and buildings without a road are left out as
    /// well.
    /// </summary>
    public class WorkplacesValue : DerivedValue<int>
    {
        protected override int Compute()
        {
            int workplaces = 0;
            var buildings = BuildingManager.Instance.GetBuildings();
            if (!buildings.Any()) return workplaces;

            foreach (var building in buildings)
            {
                if (building is Interactables.Buildings.SocialBuildings.Townhall) continue;
                if (building is House) continue;
                if (building.IsConditionPaused(Interactables.Building.PauseConditions.NoRoad)) continue;

                workplaces += BuildingsTemplate.GetUpgradedWorkplaces(building);
            }

            return workplaces;
        }
    }
}
