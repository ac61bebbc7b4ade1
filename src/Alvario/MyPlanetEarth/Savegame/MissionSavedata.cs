using System.Collections.Generic;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;

namespace Alvario.MyPlanetEarth.Savegame
{
    /// <summary>
    /// Data about the current or finished missions. The Main missions are contained in the influencers itself
    /// </summary>
    public class MissionSavedata : Savedata
    {
        public List<CharacterMission> characterMissionList = new List<CharacterMission>();
        public List<VictoryMission> victoryMissionList = new List<VictoryMission>();
    }
}
