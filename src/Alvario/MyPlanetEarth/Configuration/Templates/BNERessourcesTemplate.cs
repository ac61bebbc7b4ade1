/*
 * Holds rows of the BNE_RESSOURCES export, each pairing a Ressource name with a BNE string and an
 * Influencer number, and looks them up as a whole list or by resource name.
 */
using System;
using System.Collections.Generic;
using Alvario.MyPlanetEarth.DataExport;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    [Serializable]
    public class BNERessourcesTemplate : AbstractTemplate
    {
        public string Ressource;
        public string BNE;
        public int Influencer;

        public static List<BNERessourcesTemplate> GetConfigs()
        {
            return Config.Instance.GetConfigs<BNERessourcesTemplate>((int)ExportType.BNE_RESSOURCES);
        }

        public static BNERessourcesTemplate GetConfigByResourceName(string resourceName)
        {
            // Both sides are lowercased, so "Wood" matches "wood"; the first matching row is
            // returned, or null if none matches.
            return GetConfigs().Find(x => x.Ressource.ToLower() == resourceName.ToLower());
        }      
    }
}
