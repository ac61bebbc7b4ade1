/*
 * Redistributes all trash on each call. Distribute copies the stored fuel and disposed amounts
 * into a TrashDistributionCache and pulls anything over capacity back out. It then releases
 * everything stored, plus the current world trash, into the amount and empties the containers. The
 * combined amount is refilled in order into burn factories, disposal sites, existing world trash
 * containers and finally new containers, each step taking what fits and passing on the rest. At
 * the end the cache is written back and the dependent game values are recomputed; Setup must come
 * first and Apply last, because the steps in between work only on the cache.
 */
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Manager
{
    public class TrashCycle
    {
        private readonly GridWorldTrash _gridWorldTrash;
        private readonly TrashDistributionCache _cache;

        public TrashCycle(GridWorldTrash gridWorldTrash)
        {
            _gridWorldTrash = gridWorldTrash;
            _cache = new TrashDistributionCache();
        }

        public void Distribute(float trash)
        {
            _cache.Setup();

            // For example, 5 incoming with 3 fuel, 4 disposed and 2 world trash stored becomes 14
            // to place. A negative remainder from an earlier step stops the later steps.
            trash = HandleOvercap(trash);
            trash = HandleUndercap(trash);

            if (trash.HasPositiveSignificance())
            {
                trash = AddToBurnFactories(trash);
            }

            if (trash.HasPositiveSignificance())
            {
                trash = AddToDisposalSites(trash);
            }

            if (trash.HasPositiveSignificance())
            {
                trash = AddToContainer(trash);
            }

            if (trash.HasPositiveSignificance())
            {
                GenerateContainer(trash);
            }

            _gridWorldTrash.ClearContainer();
            _cache.Apply();
            ComputeValues();
        }

        private float HandleUndercap(float trash)
        {
            var gameValues = GameManager.Instance.GameValues;
            float trashBuffer = _cache.fuelTrash + _cache.disposedTrash + gameValues.WorldTrash.GetValue();
            _cache.fuelTrash = _cache.disposedTrash = 0;
            _gridWorldTrash.EmptyContainer();

            return trash + trashBuffer;
        }

        private float HandleOvercap(float trash)
        {
            var gameValues = GameManager.Instance.GameValues;
            // Each residual is the overflow above capacity, floored at 0. For example, fuel 12
            // with capacity 10 leaves 10 stored and returns 2 extra.
            float residualFuelTrash = Mathf.Max(_cache.fuelTrash - gameValues.FuelTrashCapacity.GetValue(), 0);
            float residualDisposedTrash = Mathf.Max(_cache.disposedTrash - gameValues.DisposedTrashCapacity.GetValue(), 0);

            if (residualFuelTrash.HasPositiveSignificance())
            {
                _cache.fuelTrash = Mathf.Max(_cache.fuelTrash - residualFuelTrash, 0);
            }

            if (residualDisposedTrash.HasPositiveSignificance())
            {
                _cache.disposedTrash = Mathf.Max(_cache.disposedTrash - residualDisposedTrash, 0);
            }

            return trash + residualFuelTrash + residualDisposedTrash;
        }

        private float AddToBurnFactories(float trash)
        {
            // This step is skipped unless DisposedTrashCapacity is positively significant, as
            // IsBurningEnabled checks.
            if (!TrashCycle.IsBurningEnabled())
            {
                return trash;
            }

            var gameValues = GameManager.Instance.GameValues;

            float newBuffer = (_cache.fuelTrash + trash);
            float capacity = gameValues.FuelTrashCapacity.GetValue();
            _cache.fuelTrash = Mathf.Clamp(newBuffer, 0, capacity);

            // The remainder is negative when everything fit. For example, 6 into capacity 10
            // returns -4, which ends the chain, while 14 returns 4.
            return newBuffer - capacity;
        }

        private float AddToDisposalSites(float trash)
        {
            var gameValues = GameManager.Instance.GameValues;

            float newBuffer = _cache.disposedTrash + trash;
            float capacity = gameValues.DisposedTrashCapacity.GetValue();
            _cache.disposedTrash = Mathf.Clamp(newBuffer, 0, capacity);

            return newBuffer - capacity;
        }

        private float AddToContainer(float trash)
        {
            foreach (var container in _gridWorldTrash.ContainerList)
            {
                // The value AddLoad returns becomes the remainder carried to the next container.
                trash = container.AddLoad(trash);
            }

            return trash;
        }

        private void GenerateContainer(float trash)
        {
            // Rounds up to cover a partial container, so 250 with capacity 100 plans 3. Placement
            // stops early when the remainder is no longer significant or PlaceContainer fails.
            // Each container placed is passed the whole remaining amount.
            int containerCount = Mathf.CeilToInt(trash / WorldTrashContainer.Capacity);

            for (int i = 0; i < containerCount; i++)
            {
                if (!trash.HasPositiveSignificance())
                {
                    return;
                }

                if (!BaseGrid.Instance.WorldTrash.PlaceContainer(trash))
                {
                    return;
                }

                trash -= WorldTrashContainer.Capacity;
            }
        }

        private void ComputeValues()
        {
            GameManager.Instance.GameValues.WorldTrash.ComputeValue();
            GameManager.Instance.GameValues.Energy.ComputeValue();
            GameManager.Instance.GameValues.TrashRecycleRate.ComputeValue();
        }

        public static bool IsBurningEnabled()
        {
            var gameValues = GameManager.Instance.GameValues;

            return gameValues.DisposedTrashCapacity.GetValue().HasPositiveSignificance();
        }
    }
}
