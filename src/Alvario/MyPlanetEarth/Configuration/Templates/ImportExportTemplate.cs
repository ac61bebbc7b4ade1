/*
 * Trade settings from the IMPORT_EXPORT export, with separate import and export values for amount
 * range, trade value, percentage and impacts. Each getter takes a TradeType and picks the matching
 * import or export field. Any other TradeType value falls through to 0. GetImpact combines the
 * three impact getters into one Impact.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.DataExport;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    public class ImportExportTemplate : AbstractTemplate
    {
        public int ImportMin;
        public int ImportMax;
        public int ExportMin;
        public int ExportMax;
        public int ImportValue;
        public int ExportValue;
        public int ImportImpactSocial;
        public int ImportImpactEconomy;
        public int ImportImpactEcology;
        public int ExportImpactSocial;
        public int ExportImpactEconomy;
        public int ExportImpactEcology;
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public int[] ExcludedInScenario = new int[0];
        public float ImportIncrease;
        public float ExportReduce;

        public static List<ImportExportTemplate> GetConfigs()
        {
            return Config.Instance.GetConfigs<ImportExportTemplate>((int) ExportType.IMPORT_EXPORT);
        }

        public static ImportExportTemplate GetConfig(int id)
        {
            return GetConfigs().Find(x => x.Id == id);
        }

        public int GetRandomItemAmount(TradeType type)
        {
            switch (type)
            {
                case TradeType.IMPORT:
                    // Unity's integer Random.Range excludes its upper bound, so the +1 makes
                    // ImportMax reachable: ImportMin 2 and ImportMax 5 yield 2 to 5 inclusive.
                    return Random.Range(ImportMin, ImportMax + 1);
                case TradeType.EXPORT:
                    return Random.Range(ExportMin, ExportMax + 1);
            }

            // Reached only for a TradeType that is neither IMPORT nor EXPORT.
            return 0;
        }

        public int GetTradeValue(TradeType type)
        {
            switch (type)
            {
                case TradeType.IMPORT:
                    return ImportValue;
                case TradeType.EXPORT:
                    return ExportValue;
            }

            return 0;
        }

        public float GetTradePercentage(TradeType type)
        {
            switch (type)
            {
                case TradeType.IMPORT:
                    return ImportIncrease;
                case TradeType.EXPORT:
                    // Export returns the reduction negated, so ExportReduce 0.1 gives -0.1, while
                    // import returns ImportIncrease unchanged.
                    return -ExportReduce;
            }

            return 0;
        }

        /// <summary>
        /// The impact fields are ints; they pass through DecimalUtility.Truncate and come back as
        /// float.
        /// </summary>
        public float GetImpactEcology(TradeType type)
        {
            switch (type)
            {
                case TradeType.IMPORT:
                    return DecimalUtility.Truncate(ImportImpactEcology);
                case TradeType.EXPORT:
                    return DecimalUtility.Truncate(ExportImpactEcology);
            }

            return 0;
        }

        public float GetImpactEconomy(TradeType type)
        {
            switch (type)
            {
                case TradeType.IMPORT:
                    return DecimalUtility.Truncate(ImportImpactEconomy);
                case TradeType.EXPORT:
                    return DecimalUtility.Truncate(ExportImpactEconomy);
            }

            return 0;
        }

        public float GetImpactSocial(TradeType type)
        {
            switch (type)
            {
                case TradeType.IMPORT:
                    return DecimalUtility.Truncate(ImportImpactSocial);
                case TradeType.EXPORT:
                    return DecimalUtility.Truncate(ExportImpactSocial);
            }

            return 0;
        }

        /// <summary>
        /// Passes economy, ecology and social in that order to the Impact constructor.
        /// </summary>
        public Impact GetImpact(TradeType type)
        {
            return new Impact(GetImpactEconomy(type), GetImpactEcology(type), GetImpactSocial(type));
        }
    }
}
