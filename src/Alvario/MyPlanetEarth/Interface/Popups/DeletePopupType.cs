/*
 * Two values telling a delete popup whether a game or a scenario is meant.
 */
namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public enum DeletePopupType
    {
        GAME,
        SCENARIO
    }
}
