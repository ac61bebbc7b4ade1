/*
 * Saved state of a trash building: process id, fill amount, claim history, storage contents, total
 * claimed and recycled amount.
 */
using System.Collections.Generic;

namespace Alvario.MyPlanetEarth.Savegame
{
    public class TrashBuildingSavedata : BuildingSavedata
    {
        public int ProcessId;
        public int CurrentFillAmount;
        public List<int> ClaimHistory = new List<int>();
        public SequentialStorageSavedata StorageSavedata;
        public int TotalClaimed;
        public int RecycledAmount;
    }
}
