using System.Collections.Generic;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;

namespace Alvario.MyPlanetEarth.Savegame
{
    /// <summary>
    /// Savedata for observers. Used for determining an influencer change.
    /// </summary>
    public class InfluencerWatcherSavedata : Savedata
    {
        public List<InfluencerWatcher> activeInfluencerWatcher = new List<InfluencerWatcher>();
    }
}
