/*
 * Shared mission fields: a money reward range, a multiplier, influencer numbers and an action
 * string.
 */
namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    public class MissionTemplate : AbstractTemplate
    {
        public int RewardMoneyMin;
        public int RewardMoneyMax;
        public float Multiplier;
        public int[] Influencer;
        public string Action;
    }
}
