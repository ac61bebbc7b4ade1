/*
 * Lists why loading a config can fail: unreadable or missing file.
 */
namespace Alvario.Modules.ConfigModule
{
    public enum LoadingConfigFailReasons
    {
        CannotReadFile,
        FileNotFound
    }
}
