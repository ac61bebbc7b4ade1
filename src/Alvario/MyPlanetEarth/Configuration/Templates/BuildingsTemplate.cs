/*
 * Describes a building's configured stats and turns them into effective values by passing them
 * through upgrades. The static GetUpgraded* methods read the given building's Template and apply
 * that building's UpgradeState. Trash then also goes through the game-wide GameManager
 * GlobalUpgrades, and traffic goes through only those global upgrades. The instance
 * GetGloballyUpgraded* methods apply only the global upgrades to this template's own fields, with
 * no per-building state. The remaining statics look up rows of the BUILDINGS export.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Alvario.MyPlanetEarth.DataExport;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Upgrades;
using Alvario.MyPlanetEarth.Utility;


namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    [Serializable]
    public class BuildingsTemplate : BuyableTemplate
    {
        /// <summary>
        /// Base impact values; the GetUpgradedImpact* methods below apply per-building upgrades to
        /// them before handing them out.
        /// </summary>
        public float ImpactEconomy;
        public float ImpactEcology;
        public float ImpactSocial;
        public float Trash;
        public float Traffic;
        public int RequiredEnergy;
        public int EnergyPriority;
        public int WorkPlaces;
        public bool ShowInStore;
        /// <summary>
        /// The numbered Ressource/Effect fields form three parallel pairs; Ressource1 goes with
        /// Effect1, and so on.
        /// </summary>
        public string Ressource1;
        public string Effect1;
        public string Ressource2;
        public string Effect2;
        public string Ressource3;
        public string Effect3;
        public int SDG1;
        public int SDG2;
        public int SDG3;
        public int Size;

        /// <summary>
        /// Reads the building's Template, not this instance, so it is static and works for any
        /// building; the upgraded value is then passed through DecimalUtility.Truncate.
        /// </summary>
        public static float GetUpgradedImpactSocial(Building building)
        {
            return DecimalUtility.Truncate(building.UpgradeState.ApplyUpgrade(UpgradeConfigToken.UpgradeTargetToken.IMPACT_SOCIAL, building.Template.ImpactSocial));
        }

        public static float GetUpgradedImpactEcology(Building building)
        {
            return DecimalUtility.Truncate(building.UpgradeState.ApplyUpgrade(UpgradeConfigToken.UpgradeTargetToken.IMPACT_ECOLOGY, building.Template.ImpactEcology));
        }

        public static float GetUpgradedImpactEconomy(Building building)
        {
            return DecimalUtility.Truncate(building.UpgradeState.ApplyUpgrade(UpgradeConfigToken.UpgradeTargetToken.IMPACT_ECONOMY, building.Template.ImpactEconomy));
        }

        /// <summary>
        /// Integer stats skip DecimalUtility.Truncate and use the int overload of ApplyUpgrade
        /// directly.
        /// </summary>
        public static int GetUpgradedWorkplaces(Building building)
        {
            return building.UpgradeState.ApplyUpgrade(UpgradeConfigToken.UpgradeTargetToken.WORKPLACES, building.Template.WorkPlaces);
        }

        public static int GetUpgradedRequiredEnergy(Building building)
        {
            return building.UpgradeState.ApplyUpgrade(UpgradeConfigToken.UpgradeTargetToken.REQUIRED_ENERGY, building.Template.RequiredEnergy);
        }

        /// <summary>
        /// Traffic ignores the building's own UpgradeState and uses only global upgrades. The float
        /// is cast to int first, which drops the fraction toward zero, so 2.7 becomes 2 before any
        /// upgrade applies.
        /// </summary>
        public static int GetUpgradedTraffic(Building building)
        {
            return GameManager.Instance.GlobalUpgrades.ApplyUpgrade(UpgradeConfigToken.GlobalUpgradeTargetToken.TRAFFIC, (int)building.Template.Traffic);
        }

        /// <summary>
        /// Same global-only traffic calculation as GetUpgradedTraffic, but on this template's
        /// field, so it needs no placed building.
        /// </summary>
        public int GetGloballyUpgradedTraffic()
        {
            return GameManager.Instance.GlobalUpgrades.ApplyUpgrade(UpgradeConfigToken.GlobalUpgradeTargetToken.TRAFFIC, (int)Traffic);
        }

        /// <summary>
        /// Applies two layers in order: first the building's own TRASH upgrade, then the global
        /// TRASH upgrade on that result. Truncation happens only once, at the end.
        /// </summary>
        public static float GetUpgradedTrash(Building building)
        {      
            var upgrade = building.UpgradeState.ApplyUpgrade(UpgradeConfigToken.UpgradeTargetToken.TRASH, building.Template.Trash);
            return DecimalUtility.Truncate(GameManager.Instance.GlobalUpgrades.ApplyUpgrade(UpgradeConfigToken.GlobalUpgradeTargetToken.TRASH, upgrade));
        }

        /// <summary>
        /// Skips the per-building layer that GetUpgradedTrash applies first, so it can differ from
        /// that method's result for an upgraded building.
        /// </summary>
        public float GetGloballyUpgradedTrash()
        {
            return DecimalUtility.Truncate(GameManager.Instance.GlobalUpgrades.ApplyUpgrade(UpgradeConfigToken.GlobalUpgradeTargetToken.TRASH, Trash));
        }

        /// <summary>
        /// Matches Name exactly and case-sensitively; returns null when no row matches.
        /// </summary>
        public static BuildingsTemplate GetBuildingsTemplateByName(string name)
        {
            return Config.Instance.GetConfigs<SocialBuildingsTemplate>((int)ExportType.BUILDINGS).FirstOrDefault(x => x.Name == name);
        }

        public static List<SocialBuildingsTemplate> GetSocialBuildingTemplates()
        {
            return Config.Instance.GetConfigs<SocialBuildingsTemplate>((int)ExportType.BUILDINGS);
        }

        public static SocialBuildingsTemplate GetSocialBuildingTemplate(int id)
        {
            return GetSocialBuildingTemplates().Find(x => x.Id == id);
        }
    }
}
