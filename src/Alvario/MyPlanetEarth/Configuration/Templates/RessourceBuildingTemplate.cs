/*
 * Describes a resource building, read from the ressourcebuildings config file: the resource IDs it
 * can produce, plus a MaxCapacity. Instance methods check that ID array against the current
 * scenario's locked items and resolve the IDs that remain to ResourceTemplate entries. Static
 * helpers find a building by id, list the buildings that can be bought, or find the building that
 * produces a given resource.
 */
using System.Collections.Generic;
using System.Linq;

using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Upgrades;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    [System.Serializable]
    public class RessourceBuildingTemplate : BuildingsTemplate
    {
        /// <summary>
        /// IDs of ResourceTemplate entries. The field may be null, and both unlocked getters then
        /// return null.
        /// </summary>
        public int[] Ressource;

        public int MaxCapacity;

        /// <summary>
        /// Gibt eine Liste der Ressourcen-IDs zurück, die im aktuellen Szenario nicht gesperrt sind.
        /// </summary>
        public List<int> GetUnlockedResourceIds()
        {
            if (Ressource == null)
            {
                // Returns null, not an empty list, when Ressource is unset, so callers must check
                // for null.
                return null;
            }
            
            return Ressource.Where(x => !GameManager.Instance.CurrentScenario.LockedItems.Contains(x)).ToList();
        }

        /// <summary>
        /// Gibt eine Liste der Ressource-Templates zurück, die im aktuellen Szenario nicht gesperrt sind.
        /// </summary>
        public List<StorableTemplate> GetUnlockedResources()
        {
            if (Ressource == null)
            {
                return null;
            }
            
            List<StorableTemplate> templates = new List<StorableTemplate>();
            // Each ID goes through ResourceTemplate.GetConfig, which returns null for an unknown
            // ID, so such IDs add null entries to the list.
            GetUnlockedResourceIds().ForEach(id => templates.Add(ResourceTemplate.GetConfig(id)));
            return templates;
        }
        
        public bool IsProducing(ResourceTemplate template)
        {
            // Matches on the raw ID array and ignores locks, so a locked resource still counts as
            // produced.
            return Ressource.Contains(template.Id);
        }

        public static List<RessourceBuildingTemplate> GetConfigs()
        {
            return Config.Instance.GetConfigs<RessourceBuildingTemplate>((int)ConfigFilenames.ressourcebuildings);
        }

        public static RessourceBuildingTemplate GetConfig(int id)
        {
            return GetConfigs().Find(x => x.Id == id);
        }
        
        public static List<RessourceBuildingTemplate> GetBuyableBuildings()
        {
            // A building counts as buyable only if all three hold: ShowInStore is set, its Id is
            // not in the scenario's LockedBuildings, and EnabledFeatures.IsBuildingEnabled accepts
            // it.
            return GetConfigs().Where(x => x.ShowInStore && !GameManager.Instance.CurrentScenario.LockedBuildings.Contains(x.Id) && 
                                           EnabledFeatures.IsBuildingEnabled(x)).ToList();
        }

        public static RessourceBuildingTemplate GetProducingBuilding(ResourceTemplate template)
        {
            // Returns the first building in config order that lists this resource, or null if none
            // does. When several buildings list it, the later ones are never returned.
            return GetConfigs().Find(x => x.IsProducing(template));
        }
    }
}
