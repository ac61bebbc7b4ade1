/*
 * Describes one raw resource, read from the ressources config file: its output, timing, TPOnly and
 * Endless flags, and a float Value. Static helpers look a resource up by id and run a resource
 * building's base output through its upgrade state. Another helper drops resources locked in the
 * current scenario, and that unlocked list is then split by TPOnly into import and local sets.
 */
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Interactables.Buildings.ResourceBuildings;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Upgrades;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    [System.Serializable]
    public class ResourceTemplate : StorableTemplate
    {
        public int Time;
        public bool TPOnly;
        public bool Endless;
        public int Output;
        public int TimeIntensive;
        public int TimeExtensive;
        public float Value;

        public static int GetUpgradedOutput(ResourceBuilding building)
        {
            return building.UpgradeState.ApplyUpgrade(UpgradeConfigToken.UpgradeTargetToken.OUTPUT, building.ResourceTemplate.Output);
        }

        public static List<ResourceTemplate> GetConfigs()
        {
            return Config.Instance.GetConfigs<ResourceTemplate>((int)ConfigFilenames.ressources);
        }

        public static ResourceTemplate GetConfig(int id)
        {
            // List.Find returns null if no entry has this id.
            return GetConfigs().Find(x => x.Id == id);
        }
        
        public static List<ResourceTemplate> GetUnlockedResources()
        {
            // The import and local helpers both build on this list, so a locked resource appears
            // in neither.
            return GetConfigs().Where(x => !GameManager.Instance.CurrentScenario.LockedItems.Contains(x.Id)).ToList();
        }
        
        public static List<ResourceTemplate> GetUnlockedImportResources()
        {
            // Each unlocked resource falls into exactly one of these two lists, chosen by its
            // TPOnly flag.
            return GetUnlockedResources().Where(x => x.TPOnly).ToList();
        }
        
        public static List<ResourceTemplate> GetUnlockedLocalResources()
        {
            return GetUnlockedResources().Where(x => !x.TPOnly).ToList();
        }
    }
}
