/*
 * Indexes into popup argument arrays; BUILDING and TYPE share the value 0.
 */
namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public enum PopupArguments
    {
        TYPE = 0,
        PARAMETER = 1,
        BUILDING = 0
    }
}
