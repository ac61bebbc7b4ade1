/*
 * Lists server failure causes: no configs, timeout, bad token, bad version, or Various.
 */
namespace Alvario.Modules.ConfigModule
{
    public enum ServerFailReasons
    {
        NoConfigsAvailable,
        ConnectionTimeOut,
        WrongApiToken,
        InvalidVersionNumber,
        Various
    }
}
