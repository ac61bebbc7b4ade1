/*
 * Holds one production recipe, read from the products config file: up to three ingredient IDs with
 * amounts, an output value and timing fields. GetIngredients turns the filled ingredient slots
 * into a map from template to amount. GetUpgradedOutput runs a production building's recipe output
 * through that building's upgrade state. The static lookups read the config list once per call and
 * filter it either by id or by the current scenario's locked items.
 */
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Interactables.Buildings.ProductionBuildings;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Upgrades;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    [System.Serializable]
    public class ProductsTemplate : StorableTemplate
    {
        public int Time;
        public int Ingrediant1;
        public int Ingrediant2;
        public int Ingrediant3;
        public int Output;
        public int IngrediantAmount1;
        public int IngrediantAmount2;
        public int IngrediantAmount3;
        public int TimeIntensive;
        public int TimeExtensive;

        public Dictionary<StorableTemplate, int> GetIngredients()
        {
            Dictionary<StorableTemplate, int> result = new Dictionary<StorableTemplate, int>();
            // An ingredient id of 0 marks an empty slot, which is skipped. Dictionary.Add throws
            // if two slots yield the same key.
            if (Ingrediant1 != 0)
                result.Add(StorableTemplate.GetTemplateById(Ingrediant1), IngrediantAmount1);
            if (Ingrediant2 != 0)
                result.Add(StorableTemplate.GetTemplateById(Ingrediant2), IngrediantAmount2);
            if (Ingrediant3 != 0)
                result.Add(StorableTemplate.GetTemplateById(Ingrediant3), IngrediantAmount3);
            return result;
        }

        public static int GetUpgradedOutput(ProductionBuilding building)
        {
            // Takes the base Output from the building's own ProductTemplate and lets its upgrade
            // state adjust it for OUTPUT upgrades. The result depends only on the building passed
            // in.
            return building.UpgradeState.ApplyUpgrade(UpgradeConfigToken.UpgradeTargetToken.OUTPUT, building.ProductTemplate.Output);
        }

        public static List<ProductsTemplate> GetConfigs()
        {
            return Config.Instance.GetConfigs<ProductsTemplate>((int)ConfigFilenames.products);
        }

        public static ProductsTemplate GetConfig(int id)
        {
            // FirstOrDefault yields null when no config has this id.
            return GetConfigs().FirstOrDefault(x => x.Id == id);
        }
        
        public static List<ProductsTemplate> GetUnlockedProducts()
        {
            // Keeps only products whose Id is absent from the current scenario's LockedItems, so
            // GameManager.Instance and its CurrentScenario must already be set.
            return GetConfigs().Where(x => !GameManager.Instance.CurrentScenario.LockedItems.Contains(x.Id)).ToList();
        }
    }
}
