// Stand-in for UnityEngine.AudioSource and AudioClip: playback state only (a clip plays for its length in real time), no sound.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private bool playing;
        private float startedAt;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public bool loop { get; set; }

        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool isPlaying => playing && clip != null
            && (loop || (Time.realtimeSinceStartup - startedAt) * Mathf.Abs(pitch) < clip.length);

        public void Play()
        {
            playing = true;
            startedAt = Time.realtimeSinceStartup;
        }

        public void Stop() => playing = false;
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }
}
