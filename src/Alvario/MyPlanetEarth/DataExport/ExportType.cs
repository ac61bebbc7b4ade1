/*
 * Names exportable data sets, each backed by a config template id, so casting a member to int
 * gives the id of the table it exports. BUILDINGS uses the social buildings template id, which
 * ConfigFilenames.socialbuildings also uses. If two members were ever given the same id, ToString
 * on that value could return either name, so new members need distinct ids.
 */
using Alvario.MyPlanetEarth.Configuration;

namespace Alvario.MyPlanetEarth.DataExport
{
    public enum ExportType
    {
        BUILDING_PRODUCTION = Config.ConfigID.ProductionBuildingsTemplate,
        BUILDING_ENERGY = Config.ConfigID.EnergyBuildingsTemplate,
        BUILDING_HOUSES = Config.ConfigID.HousesTemplate,
        MAP_RESSOURCES = Config.ConfigID.MapRessourcesTemplate,
        BUILDINGS = Config.ConfigID.SocialBuildingsTemplate,
        POPULATION_NEED = Config.ConfigID.PopulationNeedsTemplate,
        ENVIRONMENT_IMPACT = Config.ConfigID.EnvironmentImpactsTemplate,
        LEVEL_EXPORT = Config.ConfigID.LevelTemplate,
        IMPORT_EXPORT = Config.ConfigID.ImportExportTemplate,
        MISSION_BUILDINGS = Config.ConfigID.MissionBuildingsTemplate,
        MISSION_ITEMS = Config.ConfigID.MissionItemsTemplate,
        MISSION_GENERAL = Config.ConfigID.MissionGeneralTemplate,
        INFLUENCER = Config.ConfigID.InfluencerTemplate,
        EDUCATION_PROGRAMS = Config.ConfigID.EducationProgramTemplate,
        BNE_RESSOURCES = Config.ConfigID.BNERessourcesTemplate,
        GLOBAL_UPGRADES = Config.ConfigID.GlobalUpgradesTemplate,
        GAME_EVENTS = Config.ConfigID.GameEventsTemplate
    }
}
