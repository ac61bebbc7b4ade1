/*
 * Mission subtype that carries an influencer id, plus a watcher that holds a triggered flag and a
 * list of such missions.
 */
using System.Collections.Generic;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class InfluencerMission : Mission
    {
        private int influencerID;

        public int InfluencerID { get => influencerID; set => influencerID = value; }
    }

    public class InfluencerWatcher
    {
        public bool triggered;
        public List<InfluencerMission> influencerMissions = new List<InfluencerMission>();
    }
}
