/*
 * Reads sequence records, each holding a sequence string, from the sequences config file, either
 * as a list or by id.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Configuration;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    [System.Serializable]
    public class SequencesTemplate : AbstractTemplate
    {
        public string Sequence;
        
        public static List<SequencesTemplate> GetConfigs()
        {
            return Config.Instance.GetConfigs<SequencesTemplate>(
                (int)ConfigFilenames.sequences);
        }

        public static SequencesTemplate GetConfig(int sequenceId)
        {
            // Returns null when no sequence has this id.
            return GetConfigs().Find(x => x.Id == sequenceId);
        }
    }
}
