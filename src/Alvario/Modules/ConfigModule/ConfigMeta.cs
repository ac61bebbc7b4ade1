/*
 * Plain holder of three string fields: Version, Hash and LastModified.
 */
namespace Alvario.Modules.ConfigModule
{
    public class ConfigMeta
    {
        public string Version;
        public string Hash;
        public string LastModified;
    }
}
