/*
 * Names the two kinds of download: a config file or version metadata.
 */
namespace Alvario.Modules.ConfigModule
{
    public enum DownloadType
    {
        ConfigFile,
        VersionMeta
    }
}
