namespace Alvario.MyPlanetEarth.Configuration
{
    public static class ConfigFileType
    {
        public const int CopyRight = Config.ConfigID.CopyRightTemplate;
    }
}
