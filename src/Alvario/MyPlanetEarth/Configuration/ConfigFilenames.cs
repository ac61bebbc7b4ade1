/*
 * Pairs lowercase names with config template ids from Config.ConfigID. Casting a member to int
 * yields its id and ToString yields its name. If two members shared an id, ToString on that value
 * could return either name, so each new member needs a distinct id.
 */
namespace Alvario.MyPlanetEarth.Configuration
{
    public enum ConfigFilenames
    {
        ressourcebuildings = Config.ConfigID.RessourceBuildingsTemplate,
        trash = Config.ConfigID.TrashTemplate,
        ressources = Config.ConfigID.RessourcesTemplate,
        products = Config.ConfigID.ProductsTemplate,
        recyclingbuildings = Config.ConfigID.RecyclingBuilddingsTemplate,
        socialbuildings = Config.ConfigID.SocialBuildingsTemplate,
        technology = Config.ConfigID.TechnologiesTemplate,
        upgrades = Config.ConfigID.UpgradesTemplate,
        scenario_winstats = Config.ConfigID.ScenarioWinStatsTemplate,
        sdgs = Config.ConfigID.SDGTemplate,
        scenario_ids = Config.ConfigID.ScenarioIdsTemplate,
        sequences = Config.ConfigID.SequencesTemplate
    }
}
