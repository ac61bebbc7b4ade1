/*
 * Holds the saved export and import trade lists, with one process id for each direction.
 */
using Alvario.MyPlanetEarth.Manager;
using System.Collections.Generic;

namespace Alvario.MyPlanetEarth.Savegame
{
    public class TradingSavedata : Savedata
    {
        public List<Trade> ExportTrades;
        public List<Trade> ImportTrades;
        public int ExportProcessId;
        public int ImportProcessId;
    }
}
