using TMPro;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Menu.Menus.Helper
{
    public class GraphicsQualityToggle : MonoBehaviour
    {
        [Header("References")] [SerializeField]
        private Toggle toggle;

        [SerializeField] private TextMeshProUGUI text;

        
        /// <summary>
        /// Method which is called after creation of this Object to setup the Object
        /// </summary>
        /// <param name="settingsDisplayer">Defines the belonging settingsDisplayer</param>
        /// <param name="qualityName">Defines the displayed text</param>
        /// <param name="index">Defines the quality index</param>
        /// <param name="qualityIndex">Defines the current selected quality index</param>
        public void Setup(SettingsDisplayer settingsDisplayer, string qualityName, int index, int qualityIndex)
        {
            toggle.isOn = index == qualityIndex;
            toggle.onValueChanged.AddListener(delegate(bool b) { if (b) settingsDisplayer.SetGraphicsQuality(index); });
            toggle.onValueChanged.AddListener(SoundManager.Instance.PlayUICategorySound);
            toggle.group = settingsDisplayer.GraphicsQualityOptions;
            text.text = TranslationManager.Instance.GetTranslation(qualityName);
        }
    }
}
