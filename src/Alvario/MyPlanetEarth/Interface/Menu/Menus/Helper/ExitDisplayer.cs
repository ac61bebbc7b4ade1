/*
 * Shows a two-button prompt on top of the planet menu: continuing asks the PlanetMenu passed to
 * Setup to hide this prompt, while exiting plays a close sound and quits the application.
 */
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Menu.Menus.Helper
{
    public class ExitDisplayer : UIAnimationObject
    {
        [Header("References")] [SerializeField]
        private Button continueButton;

        [SerializeField] private Button exitButton;

        private PlanetMenu _planetMenu;

        public void Setup(PlanetMenu planetMenu)
        {
            _planetMenu = planetMenu;
            // Listeners are cleared before adding so that calling Setup again does not register
            // each handler twice, which would fire the sound and the hide call once per
            // registration.
            continueButton.onClick.RemoveAllListeners();
            continueButton.onClick.AddListener(HandleContinueButton);

            exitButton.onClick.RemoveAllListeners();
            exitButton.onClick.AddListener(HandleExitButton);
        }
 
        /// <summary>
        /// Method control the behaviour of the continueButton
        /// </summary>
        private void HandleContinueButton()
        {
            _planetMenu.HideExitDisplayer();
            SoundManager.Instance.PlayButtonClick();
        }

        /// <summary>
        /// Method control the behaviour of the exitButton
        /// </summary>
        private void HandleExitButton()
        {
            SoundManager.Instance.PlayUICloseButton();
            Application.Quit();
        }
    }
}
