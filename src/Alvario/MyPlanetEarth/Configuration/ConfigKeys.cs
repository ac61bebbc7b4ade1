namespace Alvario.MyPlanetEarth.Configuration
{
    /// <summary>
    /// Exposes the technologies template id as a named constant.
    /// </summary>
    public static class ConfigKeys
    {
        public const int Technology = Config.ConfigID.TechnologiesTemplate;
    }
}
