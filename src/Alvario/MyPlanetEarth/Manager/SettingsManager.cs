/*
 * A lazily created plain C# singleton loads each settings group from PlayerPrefs as JSON and falls
 * back to defaults when no key is stored. It applies the graphic settings as soon as it is
 * created. Each Apply method replaces the held group and writes it back straight away. Audio and
 * graphic changes also raise an event for listeners, while input changes raise none. Graphic
 * settings store anti-aliasing as a power-of-two exponent rather than a sample count.
 */
using System;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Manager
{
    // Holds the audio, graphic and input settings, applies them and keeps them in the PlayerPrefs between runs.
    public class SettingsManager
    {
        [Serializable]
        public class AudioSettings
        {
            public float MusicVolume = 1f;
            public float EffectVolume = 1f;
            public float BackgroundVolume = 1f;

            public static AudioSettings GetDefault()
            {
                return new AudioSettings();
            }
        }

        [Serializable]
        public class GraphicSettings
        {
            public int qualityIndex;
            public int resolutionWidth;
            public int resolutionHeight;
            public int antiAliasingStep;
            public bool vsync;
        }

        [Serializable]
        public class InputSettings
        {
            public float mouseDragSpeed = 3f;

            public static InputSettings GetDefault()
            {
                return new InputSettings();
            }
        }

        private const string AudioSettingsKey = "AudioSettings";
        private const string GraphicSettingsKey = "GraphicSettings";
        private const string InputSettingsKey = "InputSettings";

        private static SettingsManager instance;
        public static SettingsManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SettingsManager();
                }
                return instance;
            }
        }

        public AudioSettings AudioSetting { get; private set; }
        public GraphicSettings GraphicSetting { get; private set; }
        public InputSettings InputSetting { get; private set; }

        public event Action<AudioSettings> OnAudioSettingsChanged;
        public event Action<GraphicSettings> OnGraphicSettingsChanged;

        private SettingsManager()
        {
            AudioSetting = Read(AudioSettingsKey, AudioSettings.GetDefault());
            InputSetting = Read(InputSettingsKey, InputSettings.GetDefault());
            // The fallback describes what Unity uses now, so a first run changes nothing: for
            // example, 8 anti-aliasing samples become step round(log2 8) = 3, and 0 samples become
            // step 0.
            GraphicSetting = Read(GraphicSettingsKey, new GraphicSettings
            {
                qualityIndex = QualitySettings.GetQualityLevel(),
                resolutionWidth = Screen.width,
                resolutionHeight = Screen.height,
                antiAliasingStep = QualitySettings.antiAliasing > 0 ? Mathf.RoundToInt(Mathf.Log(QualitySettings.antiAliasing, 2f)) : 0,
                vsync = QualitySettings.vSyncCount > 0
            });

            // Because this runs in the constructor, stored graphic settings take effect the first
            // time Instance is read.
            SetGraphics(GraphicSetting);
        }

        public void ApplyAudioSettings(AudioSettings audioSettings)
        {
            AudioSetting = audioSettings;
            Write(AudioSettingsKey, audioSettings);
            OnAudioSettingsChanged?.Invoke(audioSettings);
        }

        public void ApplyGraphicSettings(GraphicSettings graphicSettings)
        {
            GraphicSetting = graphicSettings;
            Write(GraphicSettingsKey, graphicSettings);
            SetGraphics(graphicSettings);
            OnGraphicSettingsChanged?.Invoke(graphicSettings);
        }

        public void ApplyInputSettings(InputSettings inputSettings)
        {
            InputSetting = inputSettings;
            Write(InputSettingsKey, inputSettings);
        }

        private static void SetGraphics(GraphicSettings graphicSettings)
        {
            QualitySettings.SetQualityLevel(graphicSettings.qualityIndex);
            // Turns the stored exponent back into a sample count: step 2 gives 1 << 2 = 4 samples,
            // and step 0 turns anti-aliasing off.
            QualitySettings.antiAliasing = graphicSettings.antiAliasingStep > 0 ? 1 << graphicSettings.antiAliasingStep : 0;
            QualitySettings.vSyncCount = graphicSettings.vsync ? 1 : 0;

            // A zero or negative width or height leaves the resolution untouched and keeps the
            // current fullscreen state either way.
            if (graphicSettings.resolutionWidth > 0 && graphicSettings.resolutionHeight > 0)
            {
                Screen.SetResolution(graphicSettings.resolutionWidth, graphicSettings.resolutionHeight, Screen.fullScreen);
            }
        }

        private static T Read<T>(string key, T defaultSettings)
        {
            // A stored key always wins over the given default.
            return PlayerPrefs.HasKey(key) ? JsonUtility.FromJson<T>(PlayerPrefs.GetString(key)) : defaultSettings;
        }

        private static void Write(string key, object settings)
        {
            PlayerPrefs.SetString(key, JsonUtility.ToJson(settings));
            // Saving at once puts the change on disk without waiting for a normal quit.
            PlayerPrefs.Save();
        }
    }
}
