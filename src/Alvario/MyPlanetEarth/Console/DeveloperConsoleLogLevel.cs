/*
 * Categories of developer console log entries: info, user input, error, action.
 */
namespace Alvario.MyPlanetEarth.Console
{
    public enum DeveloperConsoleLogLevel
    {
        INFO,
        USER_INPUT,
        ERROR,
        ACTION
    }
}
