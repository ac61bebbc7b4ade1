// Stand-in for UnityEngine.Audio.AudioMixer and AudioMixerGroup: exposed parameters and groups kept as state.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        private readonly Dictionary<string, AudioMixerGroup> groups = new Dictionary<string, AudioMixerGroup>();

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            if (!groups.TryGetValue(subPath, out AudioMixerGroup group))
            {
                group = new AudioMixerGroup { name = subPath };
                groups[subPath] = group;
            }
            return new[] { group };
        }
    }

    public class AudioMixerGroup : Object
    {
    }
}
