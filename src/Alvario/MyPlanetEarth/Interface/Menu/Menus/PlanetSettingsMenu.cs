/*
 * Shows a settings panel while the planet and its atmosphere are hidden, then hands control back
 * to the planet menu. Setup hides the planet and wires both buttons, and Hide reverses both steps.
 */
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Menu.Menus
{
    public class PlanetSettingsMenu : BaseSettingsMenu
    {
        [Header("PlanetSettingsMenu Attributes")]
        [SerializeField]
        private Earth earth;

        [SerializeField]
        private GameObject atmosphere;

        public override void Setup()
        {
            earth.gameObject.SetActive(false);
            atmosphere.SetActive(false);

            // Each button plays the click sound before its own action; listeners run in the order
            // added.
            leftButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            leftButton.onClick.AddListener(OpenPlanetMenu);
            rightButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            rightButton.onClick.AddListener(ExitGame);
            
            base.Setup();
        }

        public override void Hide(bool dontAddToHistory = false)
        {
            earth.gameObject.SetActive(true);
            atmosphere.SetActive(true);

            // Clearing every listener here keeps a later Setup from adding each handler a second
            // time.
            leftButton.onClick.RemoveAllListeners();
            rightButton.onClick.RemoveAllListeners();

            base.Hide(dontAddToHistory);
        }
        
        private void OpenPlanetMenu()
        {
            // Hiding first makes the planet visible again before its menu is shown.
            Hide();
            earth.PlanetMenu.Show();
            earth.PlanetMenu.ShowScenarioButtons();
        }

        private void ExitGame()
        {
            Hide();
            earth.PlanetMenu.Show();
            earth.PlanetMenu.ShowExitDisplayer();
        }
    }
}
