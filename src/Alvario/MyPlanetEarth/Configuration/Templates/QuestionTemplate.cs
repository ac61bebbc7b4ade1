/*
 * Serializable config record pairing a string key with a group id.
 */
using Alvario.MyPlanetEarth.Configuration;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    [System.Serializable]
    public class QuestionTemplate : AbstractTemplate
    {
        public string Key;
        public int GroupId;
    }
}
