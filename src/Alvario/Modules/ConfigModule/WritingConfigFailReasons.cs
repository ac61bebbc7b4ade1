/*
 * Lists why writing a config can fail: bad id, directory, or file errors.
 */
namespace Alvario.Modules.ConfigModule
{
    public enum WritingConfigFailReasons
    {
        ConfigIdInvalid,
        CannotCreateDirectory,
        CannotCreateAndWriteToFile
    }
}
