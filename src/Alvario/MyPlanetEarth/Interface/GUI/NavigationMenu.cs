/*
 * Slides a bar of quit, place, rotate and delete buttons on screen and wires the last three to the
 * given NavigationInputMode. Hide returns input to the default mode, slides the bar to y -300 and
 * clears the listeners on all four buttons.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Input;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.GUI
{
    public class NavigationMenu : MonoBehaviour
    {
        [Header("References")] 
        [SerializeField] private Button quitButton;
        [SerializeField] private Button placeButton;
        [SerializeField] private Button rotateButton;
        [SerializeField] private Button deleteButton;

        private const int OFFSCREEN_Y_POSITION = -300;

        public Button QuitButton => quitButton;
        public Button PlaceButton => placeButton;
        public Button RotateButton => rotateButton;
        public Button DeleteButton => deleteButton;

        

        /// <summary>
        /// Adds listeners without clearing them, so Hide must run between two Show calls; otherwise
        /// each click would fire twice.
        /// </summary>
        public void Show(NavigationInputMode navigationInputMode)
        {
            GetComponent<RectTransform>().DOAnchorPosY(0, 0.7f).SetEase(Ease.InOutBack);
            quitButton.onClick.AddListener(HandleQuitButton);
            placeButton.onClick.AddListener(navigationInputMode.PlacePlaceable);
            rotateButton.onClick.AddListener(navigationInputMode.RotatePlaceable);
            deleteButton.onClick.AddListener(navigationInputMode.DeletePlaceable);
        }

        /// <summary>
        /// Plays a sound and runs Hide, which also removes this listener.
        /// </summary>
        private void HandleQuitButton()
        {
            SoundManager.Instance.PlayMainButtonEnter();
            Hide();
        }
        
        public void Hide()
        {
            InputModeManager.Instance.StartDefaultMode();
            GetComponent<RectTransform>().DOAnchorPosY(OFFSCREEN_Y_POSITION, 0.7f).SetEase(Ease.InExpo);
            quitButton.onClick.RemoveAllListeners();
            placeButton.onClick.RemoveAllListeners();
            rotateButton.onClick.RemoveAllListeners();
            deleteButton.onClick.RemoveAllListeners();
        }
    }
}
