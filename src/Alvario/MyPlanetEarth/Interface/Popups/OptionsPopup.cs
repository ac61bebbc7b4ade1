/*
 * Builds an options dialog for quality, resolution, anti-aliasing, vsync, volume and mouse drag
 * speed. Setup reads the current settings from SettingsManager into audioSettings, graphicSettings
 * and inputSettings, fills each control from them, and wires each control to a small setter that
 * edits one field. Edits reach SettingsManager only through ApplyChanges, which hands over the
 * audio, graphic and input settings in that order. The scale-in tween runs on unscaled time, so
 * the dialog animates even while the time scale is zero.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class OptionsPopup : BasePopup
    {
        [Header("OptionsPopup References")]
        [SerializeField] private ToggleGroup qualityToggleGroup = default;
        [SerializeField] private TMP_Dropdown resolutionDropdown = default;
        [SerializeField] private TMP_Dropdown antiAliasingDropdown = default;
        [SerializeField] private Toggle vsyncToggle = default;
        [SerializeField] private Slider totalVolumeSlider = default;
        [SerializeField] private Slider backgroundVolumeSlider = default;
        [SerializeField] private Slider musicVolumeSlider = default;
        [SerializeField] private Slider effectVolumeSlider = default;
        [SerializeField] private Button applyButton = default;
        [SerializeField] private TMP_InputField mouseDragSpeedInputField = default;

        [Header("OptionsPopup Attributes")]
        [SerializeField] private List<string> antiAlisingTypes = new List<string>();

        [Header("AudioAndGraOptionsPopupphicSettingsSubmenu Runtimevalues")]
        [SerializeField] private SettingsManager.AudioSettings audioSettings;
        [SerializeField] private SettingsManager.GraphicSettings graphicSettings;
        [SerializeField] private SettingsManager.InputSettings inputSettings;

        /// <summary>
        /// Holds one screen resolution per width and height, in the same order as the resolution
        /// dropdown options, so a dropdown index selects the matching entry here.
        /// </summary>
        private List<Resolution> filteredResolutions;

        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);

            this.transform.localScale = Vector3.zero;
            // SetUpdate(true) makes the tween ignore Time.timeScale, so the popup grows from zero
            // to full size over half a second even while the game is paused.
            this.transform.DOScale(1, 0.5f).SetUpdate(true);

            graphicSettings = SettingsManager.Instance.GraphicSetting;
            audioSettings = SettingsManager.Instance.AudioSetting;
            inputSettings = SettingsManager.Instance.InputSetting;

            //Filling Quality Settings 
            int counter = 0;

            
            // Each child of the toggle group is matched by position to a quality level name, so
            // the group must hold no more children than QualitySettings.names has entries.
            foreach (Transform child in qualityToggleGroup.transform)
            {
                // The loop counter is copied so that each listener keeps its own index instead of
                // the counter's final value.
                int tmpCounter = counter;
                child.GetComponentInChildren<TextMeshProUGUI>().text = TranslationManager.Instance.GetTranslation(QualitySettings.names[counter]);
                child.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool x) { this.SetQualityLevel(x, tmpCounter); });
                if (graphicSettings.qualityIndex == counter)
                {
                    // The listener is already attached, so if this toggle was off, turning it on
                    // also runs SetQualityLevel with the same saved index.
                    child.GetComponent<Toggle>().isOn = true;
                }
                counter++;
            }

            //Filling Resolution
            //Filter the resolutions based on the refreshrate
            filteredResolutions = new List<Resolution>();
            
            // Keeps the first resolution seen for each width and height and drops repeats that
            // differ only in refresh rate. For example, 1920x1080 at 60 Hz and at 144 Hz leave a
            // single entry.
            foreach (var res in Screen.resolutions)
            {
                if(filteredResolutions.Count(x => x.width == res.width && x.height == res.height) == 0)
                {
                    filteredResolutions.Add(res);
                }
            }
           
            resolutionDropdown.ClearOptions();
            resolutionDropdown.onValueChanged.AddListener(delegate (int x) { this.SetResolution(x); });
            foreach (var res in filteredResolutions)
            {
                resolutionDropdown.options.Add(new TMP_Dropdown.OptionData(string.Format("{0} x {1}", res.width, res.height)));
            }
            // Selects the option whose text matches the current screen size. The listener is
            // already attached, so if this changes the selection, the current size is also written
            // into graphicSettings.
            resolutionDropdown.value = resolutionDropdown.options.IndexOf(resolutionDropdown.options.Find(x => x.text == string.Format("{0} x {1}", Screen.width, Screen.height)));

            //Filling antiAliasing Dropdown
            antiAliasingDropdown.ClearOptions();
            antiAliasingDropdown.onValueChanged.AddListener(delegate (int x) { this.SetAntialiasing(x); });
            foreach (var antiAliasingType in antiAlisingTypes)
            {
                antiAliasingDropdown.options.Add(new TMP_Dropdown.OptionData(antiAliasingType));
            }
            // The saved step selects the option at that position, so it must lie within the range
            // of antiAlisingTypes.
            antiAliasingDropdown.value = graphicSettings.antiAliasingStep;

            //Setting Volume Sliders

            backgroundVolumeSlider.value = audioSettings.BackgroundVolume;
            backgroundVolumeSlider.onValueChanged.AddListener(ChangeBackgroundVolume);
            musicVolumeSlider.value = audioSettings.MusicVolume;
            musicVolumeSlider.onValueChanged.AddListener(ChangeMusicVolume);
            effectVolumeSlider.value = audioSettings.EffectVolume;
            effectVolumeSlider.onValueChanged.AddListener(ChangeEffectVolume);

            //Other Settings
            vsyncToggle.SetIsOnWithoutNotify(graphicSettings.vsync);
            vsyncToggle.onValueChanged.AddListener(this.SetVSync);

            //Input Settings
            mouseDragSpeedInputField.text = inputSettings.mouseDragSpeed.ToString();
            mouseDragSpeedInputField.onValueChanged.AddListener(ChangeMouseDragSpeed);

            // Clearing the listeners first keeps repeated Setup calls from stacking ApplyChanges.
            // The click sound is added only when a SoundManager instance exists.
            applyButton.onClick.RemoveAllListeners();
            applyButton.onClick.AddListener(ApplyChanges);
            
            if(SoundManager.Instance)
            {
                applyButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            }
            
        }

        /// <summary>
        /// Pushes all three settings groups to SettingsManager. Nothing the controls edited is
        /// handed to SettingsManager until this runs.
        /// </summary>
        private void ApplyChanges()
        {
            SettingsManager.Instance.ApplyAudioSettings(audioSettings);
            SettingsManager.Instance.ApplyGraphicSettings(graphicSettings);
            SettingsManager.Instance.ApplyInputSettings(inputSettings);
        }

        private void SetVSync(bool value)
        {
            graphicSettings.vsync = value;
        }

        /// <summary>
        /// Toggles in a group also report being switched off, so only the toggle that is turned on
        /// sets the index.
        /// </summary>
        private void SetQualityLevel(bool value, int index)
        {
            if (value)
            {
                graphicSettings.qualityIndex = index;
            }
        }

        /// <summary>
        /// The index comes from the resolution dropdown and addresses filteredResolutions, whose
        /// order matches the dropdown options.
        /// </summary>
        private void SetResolution(int index)
        {
            graphicSettings.resolutionWidth = this.filteredResolutions[index].width;
            graphicSettings.resolutionHeight = this.filteredResolutions[index].height;
        }

        private void SetAntialiasing(int index)
        {
            graphicSettings.antiAliasingStep = index;
        }

        private void ChangeBackgroundVolume(float value)
        {
            audioSettings.BackgroundVolume = value;
        }

        private void ChangeMusicVolume(float value)
        {
            audioSettings.MusicVolume = value;
        }

        private void ChangeEffectVolume(float value)
        {
            audioSettings.EffectVolume = value;
        }

        private void ChangeMouseDragSpeed(string value)
        {
            // Text that does not parse as a float, such as an empty field or a lone minus sign,
            // leaves the previous speed in place. While a number is being typed, the last valid
            // value is kept.
            if (float.TryParse(value, out float speed))
            {
                inputSettings.mouseDragSpeed = speed;
            }
        }
    }
}
