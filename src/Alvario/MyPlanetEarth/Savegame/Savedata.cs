namespace Alvario.MyPlanetEarth.Savegame
{
    /// <summary>
    /// Base class for Data, that can be saved in a save file
    /// </summary>
    public class Savedata
    {
        public Savedata()
        {
        }
    }
}
