/*
 * Holds a serializable production-building configuration: the ids of the products it makes and a
 * capacity. Instance methods filter those ids against the current scenario's locked items. Static
 * helpers load every production-building config and pick either the store-visible, unlocked,
 * enabled ones or the first one that makes a given product.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Alvario.MyPlanetEarth.DataExport;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    [Serializable]
    public class ProductionBuildingsTemplate : BuildingsTemplate
    {
        public int[] ProducedProducts;
        public int MaxCapacity;
        public List<int> GetUnlockedProducedProductIds()
        {
            // Returns null, not an empty list, when no products are set, so callers must check for
            // null.
            if (ProducedProducts == null) return null;
            return ProducedProducts.Where(x => !GameManager.Instance.CurrentScenario.LockedItems.Contains(x)).ToList();
        }

        public List<StorableTemplate> GetUnlockedProducedProducts()
        {
            if (ProducedProducts == null) return null;

            var products = new List<StorableTemplate>();
            // This relies on the null check above, because the id method returns null in that same
            // case.
            GetUnlockedProducedProductIds().ForEach(id => products.Add(ProductsTemplate.GetConfig(id)));
            return products;
        }

        public bool IsProducing(ProductsTemplate template)
        {
            return ProducedProducts != null && ProducedProducts.Contains(template.Id);
        }

        public static List<ProductionBuildingsTemplate> GetConfigs()
        {
            return Config.Instance.GetConfigs<ProductionBuildingsTemplate>((int)ExportType.BUILDING_PRODUCTION);
        }

        public static List<ProductionBuildingsTemplate> GetBuyableBuildings()
        {
            return GetConfigs().Where(x => x.ShowInStore && !GameManager.Instance.CurrentScenario.LockedBuildings.Contains(x.Id) && EnabledFeatures.IsBuildingEnabled(x)).ToList();
        }

        public static ProductionBuildingsTemplate GetProducingBuilding(ProductsTemplate template)
        {
            // Gives null when no building makes the product; if several do, the first in config
            // order wins.
            return GetConfigs().Find(x => x.IsProducing(template));
        }

        public ProductionBuildingsTemplate()
        {
        }
    }
}
