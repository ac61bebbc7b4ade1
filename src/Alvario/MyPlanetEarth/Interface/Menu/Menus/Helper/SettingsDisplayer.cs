/*
 * Builds and wires the settings screen. Setup fills each control from the settings held by
 * SettingsManager.Instance, or from PlayerPrefs for data transfer, then attaches listeners that
 * write a changed value back and apply it through the manager right away. The graphics quality and
 * resolution lists are rebuilt from prefabs, and each toggle is handed this displayer along with
 * its option. The reset button restores the default audio and input settings, then re-runs their
 * setups so the sliders show the new values.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Menu.Menus.Helper
{
    public class SettingsDisplayer : MonoBehaviour
    {
        [Header("Prefabs")]
        [SerializeField]
        private GraphicsQualityToggle graphicsQualityTogglePrefab;

        [SerializeField]
        private ResolutionToggle resolutionTogglePrefab;

        [Header("References")]
        [SerializeField]
        private Toggle allowDataTransferToggle;

        [SerializeField]
        private Toggle dontAllowDataTransferToggle;

        [SerializeField]
        private ToggleGroup graphicsQualityOptions;

        [SerializeField]
        private Slider mouseDragSpeedSlider;

        [SerializeField]
        private ToggleGroup resolutionOptions;

        [SerializeField]
        private Slider musicVolumeSlider;

        [SerializeField]
        private Slider effectVolumeSlider;

        [SerializeField]
        private Slider backgroundVolumeSlider;

        [SerializeField]
        private Button resetButton;

        public ToggleGroup GraphicsQualityOptions => graphicsQualityOptions;

        public ToggleGroup ResolutionOptions => resolutionOptions;

        /// <summary>
        /// Each access re-reads SettingsManager.Instance. The setters below assign fields through
        /// these properties, which compiles only if the settings types are classes, so every change
        /// mutates the object the manager holds.
        /// </summary>
        public SettingsManager.AudioSettings AudioSettings => SettingsManager.Instance.AudioSetting;

        public SettingsManager.GraphicSettings GraphicsSettings =>
            SettingsManager.Instance.GraphicSetting;

        public SettingsManager.InputSettings InputSettings => SettingsManager.Instance.InputSetting;

        /// <summary>
        /// This must run once the SettingsManager and SoundManager instances exist, because every
        /// step reads them or binds to them.
        /// </summary>
        public void Setup()
        {
            SetupDataTransferOptions();
            SetupGraphicsQualityOptions();
            SetupMouseDragSpeedSlider();
            SetupResolutionOptions();
            SetupVolumeSliders();
            resetButton.onClick.AddListener(ResetSettings);
        }

        private void SetupDataTransferOptions()
        {
            // A missing key reads as 0. Convert.ToBoolean maps 0 to false and any other number to
            // true, so the allow toggle starts off unless a nonzero value was saved.
            var isDataTransferAllowed = PlayerPrefs.GetInt("AllowDataTransmission");
            allowDataTransferToggle.isOn = Convert.ToBoolean(isDataTransferAllowed);
            allowDataTransferToggle.onValueChanged.RemoveAllListeners();
            allowDataTransferToggle.onValueChanged.AddListener(b =>
            {
                PlayerPrefs.SetInt("AllowDataTransmission", b ? 1 : 0);
            });
            allowDataTransferToggle.onValueChanged.AddListener(
                SoundManager.Instance.PlayUICategorySound
            );
            // The opposite toggle only plays a sound, so the preference is written only by the
            // allow toggle's listener.
            dontAllowDataTransferToggle.onValueChanged.RemoveAllListeners();
            dontAllowDataTransferToggle.onValueChanged.AddListener(
                SoundManager.Instance.PlayUICategorySound
            );
        }

        private void SetupGraphicsQualityOptions()
        {
            // Destroy is deferred to the end of the frame, so the old toggles stay children until
            // then while the new ones are added after them.
            foreach (Transform tr in graphicsQualityOptions.transform)
            {
                Destroy(tr.gameObject);
            }

            // The index follows the order of QualitySettings.names, which is the order of Unity's
            // quality levels, so names Low, Medium and High get 0, 1 and 2. The stored
            // qualityIndex is passed to every toggle.
            var index = 0;
            foreach (var qualityName in QualitySettings.names)
            {
                var graphicsQualityToggle = Instantiate(
                    graphicsQualityTogglePrefab,
                    graphicsQualityOptions.transform
                );
                graphicsQualityToggle.Setup(
                    this,
                    qualityName,
                    index,
                    GraphicsSettings.qualityIndex
                );
                index++;
            }
        }

        public void SetGraphicsQuality(int qualityIndex)
        {
            // This mutates the shared graphics settings object, then applies the whole object, so
            // the stored resolution is applied again along with the new quality.
            GraphicsSettings.qualityIndex = qualityIndex;
            SettingsManager.Instance.ApplyGraphicSettings(GraphicsSettings);
        }

        private void SetupMouseDragSpeedSlider()
        {
            // Slider clamps its value into 1 to 6, so a stored speed of 8 shows as 6. The range
            // has to be set before the value for this to hold.
            mouseDragSpeedSlider.minValue = 1;
            mouseDragSpeedSlider.maxValue = 6;
            mouseDragSpeedSlider.value = InputSettings.mouseDragSpeed;
            // Clearing first stops a re-run, such as from ResetSettings, from attaching
            // SetMouseDragSpeed twice. On a re-run, the value assignment above still reaches the
            // earlier listener.
            mouseDragSpeedSlider.onValueChanged.RemoveAllListeners();
            mouseDragSpeedSlider.onValueChanged.AddListener(SetMouseDragSpeed);
        }

        private void SetMouseDragSpeed(float value)
        {
            InputSettings.mouseDragSpeed = value;
            SettingsManager.Instance.ApplyInputSettings(InputSettings);
        }

        public void SetupResolutionOptions()
        {
            foreach (Transform tr in resolutionOptions.transform)
            {
                Destroy(tr.gameObject);
            }

            var resolutions = ResolutionFilter.GetResolutions();

            foreach (var resolution in resolutions)
            {
                // Both dimensions must match. A stored 1920x1080 marks only the 1920x1080 entry,
                // not 1920x1200, and if the stored size is not in the filtered list, no toggle is
                // marked.
                var isSelected =
                    resolution.width == GraphicsSettings.resolutionWidth
                    && resolution.height == GraphicsSettings.resolutionHeight;
                var resolutionToggle = Instantiate(
                    resolutionTogglePrefab,
                    resolutionOptions.transform
                );
                resolutionToggle.Setup(this, resolution.width, resolution.height, isSelected);
            }
        }

        public void SetResolution(int width, int height)
        {
            GraphicsSettings.resolutionWidth = width;
            GraphicsSettings.resolutionHeight = height;
            SettingsManager.Instance.ApplyGraphicSettings(GraphicsSettings);
        }

        private void SetupVolumeSliders()
        {
            // No ranges are set here, so these values fall within whatever ranges the sliders
            // carry.
            musicVolumeSlider.value = AudioSettings.MusicVolume;
            musicVolumeSlider.onValueChanged.RemoveAllListeners();
            musicVolumeSlider.onValueChanged.AddListener(SetMusicVolume);
            effectVolumeSlider.value = AudioSettings.EffectVolume;
            effectVolumeSlider.onValueChanged.RemoveAllListeners();
            effectVolumeSlider.onValueChanged.AddListener(SetEffectVolume);
            backgroundVolumeSlider.value = AudioSettings.BackgroundVolume;
            backgroundVolumeSlider.onValueChanged.RemoveAllListeners();
            backgroundVolumeSlider.onValueChanged.AddListener(SetBackgroundVolume);
        }

        private void SetMusicVolume(float value)
        {
            AudioSettings.MusicVolume = value;
            SettingsManager.Instance.ApplyAudioSettings(AudioSettings);
        }

        private void SetEffectVolume(float value)
        {
            AudioSettings.EffectVolume = value;
            SettingsManager.Instance.ApplyAudioSettings(AudioSettings);
        }

        private void SetBackgroundVolume(float value)
        {
            AudioSettings.BackgroundVolume = value;
            SettingsManager.Instance.ApplyAudioSettings(AudioSettings);
        }

        private void ResetSettings()
        {
            // Only audio and input go back to their defaults; graphics and data transfer choices
            // are left as they are.
            SettingsManager.Instance.ApplyAudioSettings(
                SettingsManager.AudioSettings.GetDefault()
            );
            SettingsManager.Instance.ApplyInputSettings(
                SettingsManager.InputSettings.GetDefault()
            );
            // Re-running these setups shows the applied defaults on the sliders and rebinds their
            // listeners.
            SetupMouseDragSpeedSlider();
            SetupVolumeSliders();
        }
    }
}
