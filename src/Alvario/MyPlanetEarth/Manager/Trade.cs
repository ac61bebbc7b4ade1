/*
 * Models market offers and how they are chosen and refreshed. A Trade holds one offer's item,
 * amount and base price, and its price rises with each purchase up to a cap. A looping
 * TradeProcess for each trade type asks TradingManager to redraw that type's offers each time it
 * finishes, and also on start when there are no offers. TradingItemPools groups unlocked items
 * into import pools and into export pools banded by export value. In Setup it decides how many
 * items each pool gives per refresh, and it draws that many from each pool when asked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Console;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Manager
{
    [Serializable]
    public class Trade
    {
        public ImportExportTemplate importExportTemplate;
        public StorableTemplate item;
        public int tradeCount;
        public int startPrice;
        public int itemAmount;
        public int boughtCounter = 1;

        /// <summary>
        /// Adds a markup for each earlier purchase to the base price. With amount 10, trade value 5
        /// and percentage 0.1, the step is round(10 × 5 × 0.1) = 5, so after two purchases the
        /// price is startPrice + 10. Rounding happens before the multiplication by tradeCount.
        /// </summary>
        public int GetPrice(TradeType type)
        {
            return startPrice +
                   Mathf.RoundToInt(itemAmount * importExportTemplate.GetTradeValue(type) * importExportTemplate.GetTradePercentage(type)) * tradeCount;
        }

        public void RaiseTradeCounter()
        {
            // Caps tradeCount at 4, so the markup stops growing after the fourth purchase.
            tradeCount = Mathf.Min(tradeCount + 1, 4);
        }
    }

    public class TradeProcess : Process
    {
        readonly TradeType _type;

        /// <summary>
        /// A new process runs for 300, and HandleDebug can shorten that.
        /// </summary>
        public TradeProcess(TradeType type) : base(300)
        {
            _type = type;
            Setup();
        }

        public TradeProcess(TradeType type, Processdata processData) : base(processData)
        {
            _type = type;
            Setup();
        }

        public override void OnStart()
        {
            base.OnStart();
            // Offers are drawn on start only when Trades reports none for this type, so offers
            // restored from a savegame are kept.
            if (!TradingManager.Instance.Trades.Any(_type))
            {
                TradingManager.Instance.UpdateTrades(_type);
            }
        }

        public void HandleDebug()
        {
            if (!Debug.isDebugBuild)
            {
                return;
            }
            // In debug builds the MARKET_HALL flag sets the interval to 10 instead of 300.
            // currentValue is then clamped, so a running countdown is never longer than the new
            // interval. Non-debug builds return early and keep 300.
            startValue = DeveloperConsole.Instance.DebugFlags.HasFlag("MARKET_HALL") ? 10 : 300;
            currentValue = Mathf.Min(startValue, currentValue);
        }

        void Setup()
        {
            // Each finish redraws the offers of this process's type.
            OnFinish += (Process process) =>
            {
                TradingManager.Instance.UpdateTrades(_type);
            };
        }

        public override bool IsLooping() => true;
    }

    public class TradingItemPools
    {
        private enum TradingItemPoolType
        {
            IMPORT_EXCLUSIVE,
            ANY_UNLOCKED
        }

        /// <summary>
        /// Import pools are keyed by kind, and a kind whose item list was empty has no entry.
        /// </summary>
        readonly Dictionary<TradingItemPoolType, Pool<StorableTemplate>> _importPools = new Dictionary<TradingItemPoolType, Pool<StorableTemplate>>();
        /// <summary>
        /// Export pools are in ascending export-value order. A band with no items gets no pool, so
        /// the indexes count only the bands that have one.
        /// </summary>
        readonly List<Pool<StorableTemplate>> _exportPools = new List<Pool<StorableTemplate>>();
        /// <summary>
        /// Draw counts per pool, filled by SetupImportCounts and SetupExportCounts. Each index
        /// matches the pool's position.
        /// </summary>
        readonly int[] _importPoolCount = new int[2];
        readonly int[] _exportPoolCount = new int[4];

        public void Setup()
        {
            AddImportPool(TradingItemPoolType.IMPORT_EXCLUSIVE, ResourceTemplate.GetUnlockedImportResources());
            AddImportPool(TradingItemPoolType.ANY_UNLOCKED, StorableTemplate.GetUnlockedLocalItems());
            // A minimum of -1 means no lower bound and a maximum of -1 means no upper bound,
            // giving up to four bands from cheap to expensive.
            AddExportPool(GetExportItems(-1, 100));
            AddExportPool(GetExportItems(101, 200));
            AddExportPool(GetExportItems(201, 1000));
            AddExportPool(GetExportItems(1000, -1));

            // The counts read pool sizes, so they must be set up after the pools are built.
            SetupImportCounts();
            SetupExportCounts();
        }

        public List<StorableTemplate> GetImportItems()
        {
            // The capacity of 8 matches the most that the import counts allow.
            var result = new List<StorableTemplate>(8);
            AddRange(result, GetNextImportItem(TradingItemPoolType.IMPORT_EXCLUSIVE, _importPoolCount[0]));
            AddRange(result, GetNextImportItem(TradingItemPoolType.ANY_UNLOCKED, _importPoolCount[1]));
            return result;
        }

        public List<StorableTemplate> GetExportItems()
        {
            var result = new List<StorableTemplate>(8);
            AddRange(result, GetNextExportItem(0, _exportPoolCount[0]));
            AddRange(result, GetNextExportItem(1, _exportPoolCount[1]));
            AddRange(result, GetNextExportItem(2, _exportPoolCount[2]));
            AddRange(result, GetNextExportItem(3, _exportPoolCount[3]));
            return result;
        }

        void SetupExportCounts()
        {
            // Deals up to 8 slots one at a time, round-robin over the export pools, and skips
            // pools that are already full. With pool sizes 1, 5, 5, 5 the deal ends at 1, 3, 2, 2.
            // With no export pools the count is 0, so the loop and its modulo by zero never run.
            var count = Mathf.Min(8, GetAvailableExportItemCount());
            // Caps the loop at twice the slot count. With very uneven pools such as 1, 1, 1, 5, it
            // stops after 16 steps with 7 slots dealt.
            var maxIterations = count * 2;
            var index = 0;
            while (count > 0 && maxIterations-- > 0)
            {
                if (_exportPoolCount[index] + 1 <= _exportPools[index].Count)
                {
                    _exportPoolCount[index]++;
                    count--;
                }

                index = (index + 1) % _exportPools.Count;
            }
        }

        void SetupImportCounts()
        {
            var exclusiveCount = _importPools.ContainsKey(TradingItemPoolType.IMPORT_EXCLUSIVE)
                ? _importPools[TradingItemPoolType.IMPORT_EXCLUSIVE].Count
                : 0;
            var unlockedCount = _importPools.ContainsKey(TradingItemPoolType.ANY_UNLOCKED)
                ? _importPools[TradingItemPoolType.ANY_UNLOCKED].Count
                : 0;

            // Takes up to 4 exclusive imports, and the unlocked pool gets the slots they leave
            // free, capped at its size. One exclusive item leaves 3 free, so the unlocked pool
            // gives up to 7, for at most 8 in all.
            _importPoolCount[0] = Mathf.Min(4, exclusiveCount);
            var remain = 4 - _importPoolCount[0];
            _importPoolCount[1] = Mathf.Min(4 + remain, unlockedCount);
        }

        int GetAvailableExportItemCount()
        {
            var result = 0;
            _exportPools.ForEach(x =>
            {
                result += x.Count;
            });
            return result;
        }

        List<StorableTemplate> GetNextImportItem(TradingItemPoolType type, int count)
        {
            if (!_importPools.ContainsKey(type))
            {
                return null;
            }
            return _importPools[type].GetNext(count);
        }

        List<StorableTemplate> GetNextExportItem(int index, int count)
        {
            // An index past the existing pools returns null, and AddRange skips null, so missing
            // bands add nothing.
            if (index >= _exportPools.Count)
            {
                return null;
            }
            return _exportPools[index].GetNext(count);
        }

        List<StorableTemplate> GetExportItems(int minPrice, int maxPrice)
        {
            var result = new List<StorableTemplate>();

            foreach (var item in StorableTemplate.GetUnlockedLocalItems())
            {
                var config = ImportExportTemplate.GetConfig(item.Id);
                // The first two checks handle the open-ended bands, and the last check handles a
                // closed range with inclusive ends.
                if (minPrice < 0 && config.ExportValue <= maxPrice)
                {
                    result.Add(item);
                    continue;
                }
                if (maxPrice < 0 && config.ExportValue >= minPrice)
                {
                    result.Add(item);
                    continue;
                }
                if (config.ExportValue >= minPrice && config.ExportValue <= maxPrice)
                {
                    result.Add(item);
                }
            }

            return result;
        }

        void AddImportPool(TradingItemPoolType type, List<ResourceTemplate> items)
        {
            // Null or empty lists add no pool, so the key stays absent and GetNextImportItem
            // returns null for that kind.
            if (items.IsNullOrEmpty())
            {
                return;
            }
            _importPools[type] = new Pool<StorableTemplate>(items.ToArray());
        }

        void AddImportPool(TradingItemPoolType type, List<StorableTemplate> items)
        {
            if (items.IsNullOrEmpty())
            {
                return;
            }
            _importPools[type] = new Pool<StorableTemplate>(items);
        }

        void AddExportPool(List<StorableTemplate> items)
        {
            if (items.IsNullOrEmpty())
            {
                return;
            }
            _exportPools.Add(new Pool<StorableTemplate>(items));
        }

        void AddRange<T>(List<T> target, List<T> source)
        {
            if (source.IsNullOrEmpty())
            {
                return;
            }
            target.AddRange(source);
        }
    }
}
