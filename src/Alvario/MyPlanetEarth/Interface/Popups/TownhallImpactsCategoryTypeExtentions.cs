/*
 * Extension methods that map an impact category to its icon, to its list of placed buildings, and
 * to whether it has anything to show. GetBuildings asks BuildingManager for the buildings of the
 * category's type and widens the list to Building. HasEntries builds on GetBuildings, except that
 * ENVIRONMENT always counts as having entries.
 */
using Lean.Localization;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Manager;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public static class TownhallImpactsCategoryTypeExtentions
    {
        public static void LoadIcon(this TownhallImpactsCategoryType type, Image icon) 
        {
            // A type without a case here leaves the image unchanged.
            switch (type)
            {
                case TownhallImpactsCategoryType.ENERGY: IconLoader.LoadIcon("IcnEnergy", icon); break;
                case TownhallImpactsCategoryType.RESOURCE: IconLoader.LoadIcon("Icn_Rawmaterial", icon); break;

                case TownhallImpactsCategoryType.RECYCLING: IconLoader.LoadIcon("IcnRecycle", icon); break;

                case TownhallImpactsCategoryType.PRODUCTION: IconLoader.LoadIcon("IcnConstruction", icon); break;
                case TownhallImpactsCategoryType.HOUSE: IconLoader.LoadIcon("IcnShop_Social", icon); break;
                case TownhallImpactsCategoryType.SOCIAL: IconLoader.LoadIcon("icn_social_buildings", icon); break;
                case TownhallImpactsCategoryType.ENVIRONMENT: IconLoader.LoadIcon("icn_info", icon); break;
            }
        }

        /// <summary>
        /// Each building category returns a new List&lt;Building&gt; built by ConvertAll. Any other
        /// type, ENVIRONMENT included, returns null.
        /// </summary>
        public static List<Building> GetBuildings(this TownhallImpactsCategoryType type)
        {
            var buildingManager = BuildingManager.Instance;

            switch (type)
            {
                case TownhallImpactsCategoryType.ENERGY:
                {
                    return buildingManager.GetBuildings<Interactables.Buildings.EnergyBuildings.EnergyBuilding>()
                        .ConvertAll<Building>(x => x);
                }

                case TownhallImpactsCategoryType.RESOURCE:
                {
                    return buildingManager.GetBuildings<Interactables.Buildings.ResourceBuildings.ResourceBuilding>()
                        .ConvertAll<Building>(x => x);
                }

                case TownhallImpactsCategoryType.PRODUCTION:
                {
                    return buildingManager.GetBuildings<Interactables.Buildings.ProductionBuildings.ProductionBuilding>()
                        .ConvertAll<Building>(x => x);
                }

                case TownhallImpactsCategoryType.HOUSE:
                {
                    return buildingManager.GetBuildings<House>()
                        .ConvertAll<Building>(x => x);
                }
                
                case TownhallImpactsCategoryType.RECYCLING:
                {
                    return buildingManager.GetBuildings<Interactables.Buildings.RecyclingBuildings.RecyclingBuilding>()
                        .ConvertAll<Building>(x => x);
                }
                
                case TownhallImpactsCategoryType.SOCIAL:
                {
                    return buildingManager.GetBuildings<Interactables.Buildings.SocialBuildings.SocialBuilding>()
                        .ConvertAll<Building>(x => x);
                }
                
                default:
                {
                    return null;
                }
            }
        }

        public static bool HasEntries(this TownhallImpactsCategoryType type)
        {
            // This check must come first, because GetBuildings returns null for ENVIRONMENT and
            // calling Any on null would throw.
            if (type == TownhallImpactsCategoryType.ENVIRONMENT)
            {
                return true;
            }
            
            // True when at least one building of the category is placed.
            return type.GetBuildings().Any();
        }
    }
}
