using TMPro;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Menu.Menus.Helper
{
    public class ResolutionToggle : MonoBehaviour
    {
        [Header("References")] [SerializeField]
        private Toggle toggle;

        [SerializeField] private TextMeshProUGUI text;

        
        /// <summary>
        /// Method which is called after creation of this Object to setup the Object
        /// </summary>
        /// <param name="settingsDisplayer">Defines the belonging settingsDisplayer</param>
        /// <param name="width">Defines the displayed resolutionWidth</param>
        /// <param name="height">Defines the displayed resolutionHeight</param>
        /// <param name="isOn">Defines the new mode value</param>
        public void Setup(SettingsDisplayer settingsDisplayer, int width, int height, bool isOn)
        {
            toggle.isOn = isOn;
            toggle.onValueChanged.AddListener(delegate(bool b) { if (b) settingsDisplayer.SetResolution(width, height); });
            toggle.onValueChanged.AddListener(SoundManager.Instance.PlayUICategorySound);
            toggle.group = settingsDisplayer.ResolutionOptions;
            text.text = width.ToString() + " x " + height.ToString();
        }
    }
}
