// Stand-in for UnityEngine.Audio.AudioMixer and AudioMixerGroup: exposed parameters and groups kept as state; an exposed parameter attenuates its group.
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

        // The mixer asset's setting: this exposed parameter is the group's volume in dB.
        public void Expose(string name, AudioMixerGroup group) => group.volumeParameter = name;

        // What the group lets through of a source's volume: its exposed volume in dB as a factor (1 when not set).
        public float Gain(AudioMixerGroup group)
        {
            return group.volumeParameter != null && GetFloat(group.volumeParameter, out float db) ? Mathf.Pow(10f, db / 20f) : 1f;
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            if (!groups.TryGetValue(subPath, out AudioMixerGroup group))
            {
                group = new AudioMixerGroup { name = subPath, audioMixer = this };
                groups[subPath] = group;
            }
            return new[] { group };
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }

        internal string volumeParameter;
    }
}
