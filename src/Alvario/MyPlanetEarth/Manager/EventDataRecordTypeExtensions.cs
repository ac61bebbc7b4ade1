/*
 * Maps each kind of event record to the icon and localized label used to display it, and reports
 * whether the event came from a player decision. The eight environment-change kinds reuse the icon
 * and translation of their matching EnvironmentImpactType, so their display follows that type. The
 * remaining kinds load icon names and translation keys directly through IconLoader and
 * TranslationManager.Instance. The three methods are independent and keep no state. The four kinds
 * that IsUserAction accepts are exactly the request and trade outcomes that have their own
 * translation keys.
 */
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Parser;
using Alvario.MyPlanetEarth.Interface;

namespace Alvario.MyPlanetEarth.Manager
{
    public static class EventDataRecordTypeExtensions
    {
        /// <summary>
        /// Sets the icon on the given Image for the record type. A type not listed in the switch
        /// reaches the end without any call, so the Image keeps whatever sprite it already had.
        /// </summary>
        public static void LoadIcon(this EventDataRecordType type, Image _icon)
        {
            switch (type)
            {
                case EventDataRecordType.UNUSED_SPACE_CHANGE:
                    {
                        // Delegates to the EnvironmentImpactType extension instead of naming an
                        // icon here. The other seven change kinds follow the same pattern, so a
                        // new environment kind needs a case in both this method and
                        // GetTranslation.
                        EnvironmentImpactType.UNUSED_SPACE.LoadIcon(_icon);
                        return;
                    }
                case EventDataRecordType.USED_SPACE_CHANGE:
                    {
                        EnvironmentImpactType.USED_SPACE.LoadIcon(_icon);
                        return;
                    }
                case EventDataRecordType.FOREST_CHANGE:
                    {
                        EnvironmentImpactType.FOREST.LoadIcon(_icon);
                        return;
                    }
                case EventDataRecordType.UNEMPLOYMENT_CHANGE:
                    {
                        EnvironmentImpactType.UNEMPLOYMENT.LoadIcon(_icon);
                        return;
                    }
                case EventDataRecordType.POPULATION_SHORTAGE_CHANGE:
                    {
                        EnvironmentImpactType.POPULATION_SHORTAGE.LoadIcon(_icon);
                        return;
                    }
                case EventDataRecordType.ENERGY_SHORTAGE_CHANGE:
                    {
                        EnvironmentImpactType.ENERGY_SHORTAGE.LoadIcon(_icon);
                        return;
                    }
                case EventDataRecordType.TRASH_CHANGE:
                    {
                        EnvironmentImpactType.TRASH.LoadIcon(_icon);
                        return;
                    }
                case EventDataRecordType.TRAFFIC_CHANGE:
                    {
                        EnvironmentImpactType.TRAFFIC.LoadIcon(_icon);
                        return;
                    }
                case EventDataRecordType.TOTAL_BUILDINGS_CHANGE:
                    {
                        // Building totals have no EnvironmentImpactType counterpart, so the icon
                        // is loaded by name.
                        IconLoader.LoadIcon("Icn_info_buildings", _icon);
                        return;
                    }
                // Accepted and denied consumer requests share one icon. Only GetTranslation gives
                // them different labels, so the text is what tells the two apart.
                case EventDataRecordType.CONSUMER_REQUEST_ACCEPTED:
                case EventDataRecordType.CONSUMER_REQUEST_DENIED:
                    {
                        IconLoader.LoadIcon("icn_poll", _icon);
                        return;
                    }
                case EventDataRecordType.EXPORT_TRADE_ACCEPTED:
                    {
                        IconLoader.LoadIcon("Icn_Export", _icon);
                        return;
                    }
                case EventDataRecordType.IMPORT_TRADE_ACCEPTED:
                    {
                        IconLoader.LoadIcon("Icn_Import", _icon);
                        return;
                    }
            }
        }

        /// <summary>
        /// Returns the localized label for the record type, built the same way as LoadIcon:
        /// environment kinds delegate and the rest use fixed keys.
        /// </summary>
        public static string GetTranslation(this EventDataRecordType type)
        {
            switch (type)
            {
                case EventDataRecordType.UNUSED_SPACE_CHANGE:
                    {
                        return EnvironmentImpactType.UNUSED_SPACE.GetTranslation();
                    }
                case EventDataRecordType.USED_SPACE_CHANGE:
                    {
                        return EnvironmentImpactType.USED_SPACE.GetTranslation();
                    }
                case EventDataRecordType.FOREST_CHANGE:
                    {
                        return EnvironmentImpactType.FOREST.GetTranslation();
                    }
                case EventDataRecordType.UNEMPLOYMENT_CHANGE:
                    {
                        return EnvironmentImpactType.UNEMPLOYMENT.GetTranslation();
                    }
                case EventDataRecordType.POPULATION_SHORTAGE_CHANGE:
                    {
                        return EnvironmentImpactType.POPULATION_SHORTAGE.GetTranslation();
                    }
                case EventDataRecordType.ENERGY_SHORTAGE_CHANGE:
                    {
                        return EnvironmentImpactType.ENERGY_SHORTAGE.GetTranslation();
                    }
                case EventDataRecordType.TRASH_CHANGE:
                    {
                        return EnvironmentImpactType.TRASH.GetTranslation();
                    }
                case EventDataRecordType.TRAFFIC_CHANGE:
                    {
                        return EnvironmentImpactType.TRAFFIC.GetTranslation();
                    }
                // For example, CONSUMER_REQUEST_DENIED resolves the key DeclinePopulationNeed,
                // while CONSUMER_REQUEST_ACCEPTED resolves SolvePopulationNeed.
                case EventDataRecordType.TOTAL_BUILDINGS_CHANGE:
                    {
                        return TranslationManager.Instance.GetTranslation("BuildingImpacts");
                    }
                case EventDataRecordType.CONSUMER_REQUEST_ACCEPTED:
                    {
                        return TranslationManager.Instance.GetTranslation("SolvePopulationNeed");
                    }
                case EventDataRecordType.CONSUMER_REQUEST_DENIED:
                    {
                        return TranslationManager.Instance.GetTranslation("DeclinePopulationNeed");
                    }
                case EventDataRecordType.EXPORT_TRADE_ACCEPTED:
                    {
                        return TranslationManager.Instance.GetTranslation("BuyExportTrade");
                    }
                case EventDataRecordType.IMPORT_TRADE_ACCEPTED:
                    {
                        return TranslationManager.Instance.GetTranslation("BuyImportTrade");
                    }
            }
            // Reached for any value the switch does not handle, including integers cast to the
            // enum outside its declared members. Callers get an empty string rather than null.
            return string.Empty;
        }

        /// <summary>
        /// Returns true only for the four request and trade outcomes. All environment changes,
        /// TOTAL_BUILDINGS_CHANGE and any unlisted value return false; for example, IsUserAction on
        /// FOREST_CHANGE falls out of the switch and returns false.
        /// </summary>
        public static bool IsUserAction(this EventDataRecordType type)
        {
            switch (type)
            {
                // These four cases fall through to one shared return, so adding another
                // player-driven kind means adding its label here as well.
                case EventDataRecordType.CONSUMER_REQUEST_ACCEPTED:
                case EventDataRecordType.CONSUMER_REQUEST_DENIED:
                case EventDataRecordType.EXPORT_TRADE_ACCEPTED:
                case EventDataRecordType.IMPORT_TRADE_ACCEPTED:
                    return true;
            }
            return false;
        }
    }
}
