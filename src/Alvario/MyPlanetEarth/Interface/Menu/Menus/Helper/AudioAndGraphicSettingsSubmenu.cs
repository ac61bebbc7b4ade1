using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Menu.Menus.Helper
{
    public class AudioAndGraphicSettingsSubmenu : MonoBehaviour

    {
        [Header("AudioAndGraphicSettingsSubmenu References")] [SerializeField]
        private ToggleGroup qualityToggleGroup;

        [SerializeField] private TMPro.TMP_Dropdown resolutionDropdown;
        [SerializeField] private TMPro.TMP_Dropdown antiAliasingDropdown;
        [SerializeField] private Slider totalVolumeSlider;
        [SerializeField] private Slider backgroundVolumeSlider;
        [SerializeField] private Slider musicVolumeSlider;
        [SerializeField] private Slider effectVolumeSlider;
        [SerializeField] private Button applyButton;
        [SerializeField] private Toggle dataTransferToggle;
        [SerializeField] private TMPro.TMP_InputField mouseDragSpeed;

        [Header("AudioAndGraphicSettingsSubmenu Runtimevalues")] 
        [SerializeField] private SettingsManager.AudioSettings audioSettings;

        [SerializeField] private SettingsManager.GraphicSettings graphicSettings;
        [SerializeField] private SettingsManager.InputSettings inputSettings;
        [Header("AudioAndGraphicSettingsSubmenu Attributes")] [SerializeField]
        private List<string> antiAlisingTypes = new List<string>();

        private List<Resolution> filteredResolutions;

        
        /// <summary>
        /// Method which is called after creation of this Object to setup the Object
        /// </summary>
        /// <param name="settingsMenu">Defines the parent Object</param>
        /// <param name="audioSettings">Represents the saved audioSettings</param>
        /// <param name="graphicSettings">Represents the saved graphicSettings</param>
        /// <param name="inputSettings">Represnts the saved inputSettings</param>
        public void Setup(SettingsMenu settingsMenu, SettingsManager.AudioSettings audioSettings,
            SettingsManager.GraphicSettings graphicSettings, SettingsManager.InputSettings inputSettings)
        {
            this.graphicSettings = graphicSettings;
            this.audioSettings = audioSettings;
            this.inputSettings = inputSettings;
            int counter = 0;
            foreach (Transform child in qualityToggleGroup.transform)
            {
                var tmpCounter = counter;
                child.GetComponentInChildren<TMPro.TextMeshProUGUI>().text =
                    TranslationManager.Instance.GetTranslation(QualitySettings.names[counter]);
                child.GetComponent<Toggle>().onValueChanged
                    .AddListener(delegate(bool x) { SetQualityLevel(x, tmpCounter); });
                if (graphicSettings.qualityIndex == counter)
                    child.GetComponent<Toggle>().isOn = true;

                counter++;
            }

            filteredResolutions = new List<Resolution>();

            foreach (Resolution res in Screen.resolutions)
            {
                if (filteredResolutions.Count(x => x.width == res.width && x.height == res.height) == 0)
                    filteredResolutions.Add(res);
            }

            resolutionDropdown.ClearOptions();
            resolutionDropdown.onValueChanged.AddListener(SetResolution);
            foreach (Resolution resolution in filteredResolutions)
            {
                resolutionDropdown.options.Add(new TMPro.TMP_Dropdown.OptionData(string.Format("{0} x {1}",
                    resolution.width, resolution.height)));
            }

            resolutionDropdown.value = resolutionDropdown.options.IndexOf(
                resolutionDropdown.options.Find(x => x.text == string.Format("{0} x {1}", Screen.width, Screen.height)));

            antiAliasingDropdown.ClearOptions();
            antiAliasingDropdown.onValueChanged.AddListener(SetAntialiasing);
            foreach (string qualityType in antiAlisingTypes)
            {
                antiAliasingDropdown.options.Add(new TMPro.TMP_Dropdown.OptionData(qualityType));
            }

            antiAliasingDropdown.value = graphicSettings.antiAliasingStep;

            backgroundVolumeSlider.value = audioSettings.BackgroundVolume;
            backgroundVolumeSlider.onValueChanged.AddListener(ChangeBackgroundVolume);
            musicVolumeSlider.value = audioSettings.MusicVolume;
            musicVolumeSlider.onValueChanged.AddListener(ChangeMusicVolume);
            effectVolumeSlider.value = audioSettings.EffectVolume;
            effectVolumeSlider.onValueChanged.AddListener(ChangeEffectVolume);

            mouseDragSpeed.text = inputSettings.mouseDragSpeed.ToString();
            mouseDragSpeed.onValueChanged.AddListener(ChangeMouseDragSpeed);

            applyButton.onClick.RemoveAllListeners();
            applyButton.onClick.AddListener(ApplyChanges);
            if (SoundManager.Instance)
                applyButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            QualitySettings.vSyncCount = 1;
        }

        /// <summary>
        /// Method to apply the new settinsg and saving it
        /// </summary>
        private void ApplyChanges()
        {
            SettingsManager.Instance.ApplyAudioSettings(audioSettings);
            SettingsManager.Instance.ApplyGraphicSettings(graphicSettings);
            SettingsManager.Instance.ApplyInputSettings(inputSettings);
        }

        /// <summary>
        /// Method callback which is called by OnValueChanged of the qualityToggle
        /// </summary>
        /// <param name="value">Defines whether the toggle is active or not</param>
        /// <param name="index">Defines the quality index</param>
        private void SetQualityLevel(bool value, int index)
        {
            if (!value)
                return;
            graphicSettings.qualityIndex = index;
        }
 
        /// <summary>
        /// Method callback which is called by OnValueChanged of the resolutionToggle
        /// </summary>
        /// <param name="index">Defines the current resolution type</param>
        private void SetResolution(int index)
        {
            graphicSettings.resolutionWidth = filteredResolutions[index].width;
            graphicSettings.resolutionHeight = filteredResolutions[index].height;
        }
        
        /// <summary>
        /// Method callback which is called by OnValueChanged of the antiAliasingToggle
        /// </summary>
        /// <param name="index">Defines the current antiAliasing type</param>
        private void SetAntialiasing(int index)
        {
            graphicSettings.antiAliasingStep = index;
        }
        
        /// <summary>
        /// Method callback which is called by OnValueChanged of the backgroundSlider
        /// </summary>
        /// <param name="value">Defines the current backgroundVolume</param>
        private void ChangeBackgroundVolume(float value)
        {
            audioSettings.BackgroundVolume = value;
        }
        
        /// <summary>
        /// Method callback which is called by OnValueChanged of the musicSlider
        /// </summary>
        /// <param name="value">Defines the current musicVolume</param>
        private void ChangeMusicVolume(float value)
        {
            audioSettings.MusicVolume = value;
        }
        
        /// <summary>
        /// Method callback which is called by OnValueChanged of the soundSlider
        /// </summary>
        /// <param name="value">Defines the current soundVolume</param>
        private void ChangeEffectVolume(float value)
        {
            audioSettings.EffectVolume = value;
        }
        
        /// <summary>
        /// Method callback which is called by OnValueChanged of the dragSpeedInputField
        /// </summary>
        /// <param name="value">Defines the dragSpeed value</param>
        private void ChangeMouseDragSpeed(string value)
        {
            if (float.TryParse(value, out float speed))
                inputSettings.mouseDragSpeed = speed;
        }
    }
}
