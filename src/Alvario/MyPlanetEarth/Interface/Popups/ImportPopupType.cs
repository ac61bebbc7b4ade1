/*
 * Three modes for the import popup: publish, export or import.
 */
namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public enum ImportPopupType
    {
        PUBLISH,
        EXPORT,
        IMPORT
    }
}
