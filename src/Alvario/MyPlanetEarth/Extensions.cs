/*
 * Extension methods that map each BNEType and EnvironmentImpactType value to its icon, translated
 * label, current value, and colour or impact. Live figures come from the GameManager singleton and
 * text from the TranslationManager singleton, both read on every call. Each method is a switch
 * over the enum. Values outside the listed cases fall back to leaving the Image unchanged, an
 * empty string, 0, white or a new Impact. GetPercentage and GetFormatValue are built on the
 * GetValue and GetMaxValue lookups.
 */
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Interface;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth
{
    /// <summary>
    /// ECOLOGY, SOCIAL and ECONOMY each have a matching icon name, translation key, current value,
    /// maximum and colour.
    /// </summary>
    public static class BNETypeExtensions
    {
        /// <summary>
        /// Loads the icon by resource name into the given Image; any other value leaves the Image
        /// untouched.
        /// </summary>
        public static void LoadIcon (this BNEType type, Image icon)
        {
            switch (type)
            {
                case BNEType.ECOLOGY:
                    IconLoader.LoadIcon("IcnEcology", icon);
                    break;
                case BNEType.SOCIAL:
                    IconLoader.LoadIcon("IcnSocial", icon);
                    break;
                case BNEType.ECONOMY:
                    IconLoader.LoadIcon("IcnEconomy", icon);
                    break;
            }
        }

        /// <summary>
        /// Looks up a translation by a fixed key; unlisted values return an empty string without
        /// calling the manager.
        /// </summary>
        public static string GetTranslation (this BNEType type)
        {
            switch (type)
            {
                case BNEType.ECOLOGY:
                    return TranslationManager.Instance.GetTranslation("Ecology");
                case BNEType.SOCIAL:
                    return TranslationManager.Instance.GetTranslation("Social");
                case BNEType.ECONOMY:
                    return TranslationManager.Instance.GetTranslation("Economy");
            }

            return string.Empty;
        }

        /// <summary>
        /// Reads the current score from GameManager on each call, so the result follows game state
        /// as it changes.
        /// </summary>
        public static float GetValue (this BNEType type)
        {
            switch (type)
            {
                case BNEType.ECOLOGY:
                    return GameManager.Instance.Ecology;
                case BNEType.SOCIAL:
                    return GameManager.Instance.Social;
                case BNEType.ECONOMY:
                    return GameManager.Instance.Economy;
            }

            return 0f;
        }

        /// <summary>
        /// The maximum counterpart of GetValue; unlisted values give 0, which GetPercentage then
        /// passes to HasSignificance.
        /// </summary>
        public static float GetMaxValue (this BNEType type)
        {
            switch (type)
            {
                case BNEType.ECOLOGY:
                    return GameManager.Instance.MaxEcology;
                case BNEType.SOCIAL:
                    return GameManager.Instance.MaxSocial;
                case BNEType.ECONOMY:
                    return GameManager.Instance.MaxEconomy;
            }

            return 0f;
        }

        public static float GetPercentage (this BNEType type)
        {
            float max = GetMaxValue(type);
            // Gives the ratio of current value to maximum; for example, value 30 with maximum 120
            // gives 0.25. The result is not clamped, so a value above the maximum gives more than
            // 1. When HasSignificance rejects the maximum, 0 is returned instead of dividing.
            return Utility.DecimalUtility.HasSignificance(max) ? GetValue(type) / max : 0f;
        }

        /// <summary>
        /// Takes each colour from the Colors helper; unlisted values get white.
        /// </summary>
        public static Color GetColor(this BNEType type)
        {
            switch (type)
            {
                case BNEType.ECOLOGY:
                    return Colors.GetEcologyColor();
                case BNEType.SOCIAL:
                    return Colors.GetSocialColor();
                case BNEType.ECONOMY:
                    return Colors.GetEconomyColor();
            }

            return Color.white;
        }
    }

    /// <summary>
    /// Covers eight impact kinds, reading numbers and Impact entries from
    /// GameManager.Instance.BNEImpacts each time.
    /// </summary>
    public static class EnvironmentImpactTypeExtensions 
    {
        public static void LoadIcon (this EnvironmentImpactType type, Image _icon)
        {
            switch (type)
            {
                // UNUSED_SPACE and USED_SPACE share one icon, as do UNEMPLOYMENT and
                // POPULATION_SHORTAGE; the default case leaves the Image unchanged.
                case EnvironmentImpactType.UNUSED_SPACE:
                    IconLoader.LoadIcon("Icn_Freespace", _icon);
                    break;
                case EnvironmentImpactType.USED_SPACE:
                    IconLoader.LoadIcon("Icn_Freespace", _icon);
                    break;
                case EnvironmentImpactType.FOREST:
                    IconLoader.LoadIcon("Icn_Forest", _icon);
                    break;
                case EnvironmentImpactType.UNEMPLOYMENT:
                    IconLoader.LoadIcon("PauseConditions/NoPopulation", _icon);
                    break;
                case EnvironmentImpactType.POPULATION_SHORTAGE:
                    IconLoader.LoadIcon("PauseConditions/NoPopulation", _icon);
                    break;
                case EnvironmentImpactType.ENERGY_SHORTAGE:
                    IconLoader.LoadIcon("IcnPower", _icon);
                    break;
                case EnvironmentImpactType.TRASH:
                    IconLoader.LoadIcon("Icn_Trash", _icon);
                    break;
                case EnvironmentImpactType.TRAFFIC:
                    IconLoader.LoadIcon("Icn_Traffic", _icon);
                    break;
                default:
                    break;
            }
        }

        public static string GetTranslation(this EnvironmentImpactType type)
        {
            switch (type)
            {
                case EnvironmentImpactType.UNUSED_SPACE:
                    return TranslationManager.Instance.GetTranslation("freeSpace");
                case EnvironmentImpactType.USED_SPACE:
                    return TranslationManager.Instance.GetTranslation("usedSpace");
                case EnvironmentImpactType.FOREST:
                    return TranslationManager.Instance.GetTranslation("Forest");
                case EnvironmentImpactType.UNEMPLOYMENT:
                    // Not every key follows the enum name: UNEMPLOYMENT uses the population
                    // start-values key, and ENERGY_SHORTAGE uses the energy one.
                    return TranslationManager.Instance.GetTranslation("StartValuesPopulation");
                case EnvironmentImpactType.POPULATION_SHORTAGE:
                    return TranslationManager.Instance.GetTranslation("PopulationShortage");
                case EnvironmentImpactType.ENERGY_SHORTAGE:
                    return TranslationManager.Instance.GetTranslation("StartValuesEnergy");
                case EnvironmentImpactType.TRASH:
                    return TranslationManager.Instance.GetTranslation("Trash");
                case EnvironmentImpactType.TRAFFIC:
                    return TranslationManager.Instance.GetTranslation("Traffic");
                default:
                    return string.Empty;
            }
        }

        public static Impact GetImpact(this EnvironmentImpactType type)
        {
            // Reads BNEImpacts once and then picks the field; unlisted values get a newly
            // constructed Impact.
            BNEImpacts impacts = GameManager.Instance.BNEImpacts;
            switch (type)
            {
                case EnvironmentImpactType.UNUSED_SPACE:
                    return impacts.UnusedSpaceImpact;
                case EnvironmentImpactType.USED_SPACE:
                    return impacts.BuiltSpaceImpact;
                case EnvironmentImpactType.FOREST:
                    return impacts.ForestImpact;
                case EnvironmentImpactType.UNEMPLOYMENT:
                    return impacts.UnemploymentImpact;
                case EnvironmentImpactType.POPULATION_SHORTAGE:
                    return impacts.PopulationShortageImpact;
                case EnvironmentImpactType.ENERGY_SHORTAGE:
                    return impacts.EnergyShortageImpact;
                case EnvironmentImpactType.TRASH:
                    return impacts.TrashImpact;
                case EnvironmentImpactType.TRAFFIC:
                    return impacts.TrafficImpact;
                default:
                    return new Impact();
            }
        }

        public static float GetValue(this EnvironmentImpactType type)
        {
            // Returns the raw quantity behind each impact. Several field names differ from the
            // enum names: USED_SPACE reads BuiltSpace, ENERGY_SHORTAGE reads
            // UndersuppliedBuildings, and TRASH reads UnmanagedTrash.
            BNEImpacts impacts = GameManager.Instance.BNEImpacts;
            switch (type)
            {
                case EnvironmentImpactType.UNUSED_SPACE:
                    return impacts.UnusedSpace;
                case EnvironmentImpactType.USED_SPACE:
                    return impacts.BuiltSpace;
                case EnvironmentImpactType.FOREST:
                    return impacts.ForestSpace;
                case EnvironmentImpactType.UNEMPLOYMENT:
                    return impacts.Unemployment;
                case EnvironmentImpactType.POPULATION_SHORTAGE:
                    return impacts.MissingPopulation;
                case EnvironmentImpactType.ENERGY_SHORTAGE:
                    return impacts.UndersuppliedBuildings;
                case EnvironmentImpactType.TRASH:
                    return impacts.UnmanagedTrash;
                case EnvironmentImpactType.TRAFFIC:
                    return impacts.Traffic;
                default:
                    return 0f;
            }
        }

        public static string GetFormatValue(this EnvironmentImpactType type)
        {
            // TRASH shows two decimals and an L suffix, so 3.456 becomes "3.46L". All other kinds
            // round to a whole number, so 12.6 becomes "13". Both formats use the current
            // culture's decimal separator.
            return type == EnvironmentImpactType.TRASH ? GetValue(type).ToString("0.00") + "L" : GetValue(type).ToString("0");
        }
    }
}
