/*
 * Map resource rows from the MAP_RESSOURCES export, with amount, capacity and a destroy
 * percentage, looked up by resource number.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.DataExport;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    public class MapRessourcesTemplate : AbstractTemplate
    {
        public int Ressource;
        public int Amount;
        public int Capacity;
        public float PercentageOnDestroy;

        public static List<MapRessourcesTemplate> GetConfigs()
        {
            return Config.Instance.GetConfigs<MapRessourcesTemplate>((int)ExportType.MAP_RESSOURCES);           
        }

        public static MapRessourcesTemplate GetConfigByResourceId(int id)
        {
            // Matches on the Ressource field, not on Id; returns null when nothing matches.
            return GetConfigs().Find(x => x.Ressource == id);
        }
    }
}
