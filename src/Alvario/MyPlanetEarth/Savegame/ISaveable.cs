/*
 * Contract for objects that write into a Savegame and read back from Savedata.
 */
namespace Alvario.MyPlanetEarth.Savegame
{
    public interface ISaveable
    {
        void Save(Savegame savegame);
        void Load(Savedata savedata);
    }
}
