/*
 * A circle menu used while moving a building, with place, rotate and quit buttons that raise the
 * OnTryPlace, OnRotate and OnQuit events. Setup fills the shared Buttons list only when it is
 * empty, runs the base setup, then rewires every button's click listeners. HideRotationButton
 * hides the rotate button, takes it out of the list, reruns the base setup and rewires place and
 * quit to their events only, with no sound listeners. Hide removes all three buttons from the list
 * before the base hide.
 */
using System;
using Alvario.MyPlanetEarth.Manager;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.GUI.CircleMenus
{
    public class BuildingMovementCircleMenu : BaseCircleMenu
    {
        public event Action OnTryPlace;
        public event Action OnRotate;
        public event Action OnQuit;

        [Header("BuildinMovememntCircleMenu References")]
        [SerializeField] private Button placeButton;
        [SerializeField] private Button rotationButton;
        [SerializeField] private Button quitButton;

        public Button PlaceButton => placeButton;
        public Button QuitButton => quitButton;

        public override void Setup(bool addButtons = false)
        {
            // The list is only filled when empty, so repeated Setup calls add no duplicates, and
            // the next Setup after Hide refills it.
            if(Buttons.Count == 0)
            {
                Buttons.Add(PlaceButton);
                Buttons.Add(rotationButton);
                Buttons.Add(quitButton);
            }

            base.Setup();

            rotationButton.gameObject.SetActive(true);
            // Clearing listeners before adding them keeps repeated Setup calls from stacking
            // handlers, so one click raises each event once.
            PlaceButton.onClick.RemoveAllListeners();
            PlaceButton.onClick.AddListener(() =>
            {
                OnTryPlace?.Invoke();
            });
            // Click sounds are attached only when a SoundManager instance exists.
            if (SoundManager.Instance)
            {
                PlaceButton.onClick.AddListener(SoundManager.Instance.PlayUIBuildingPlacement);
            }
            rotationButton.onClick.RemoveAllListeners();
            rotationButton.onClick.AddListener(() =>
            {
                OnRotate?.Invoke();
            });
            if (SoundManager.Instance)
            {
                rotationButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            }
            quitButton.onClick.RemoveAllListeners();
            quitButton.onClick.AddListener(() =>
            {
                OnQuit?.Invoke();
            });
            if (SoundManager.Instance)
            {
                quitButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            }
        }
        public void HideRotationButton()
        {
            rotationButton.gameObject.SetActive(false);
            Buttons.Remove(rotationButton);
            // The base setup runs again on the list without the rotate button.
            base.Setup();
            PlaceButton.onClick.RemoveAllListeners();
            PlaceButton.onClick.AddListener(() =>
            {
                OnTryPlace?.Invoke();
            });
            quitButton.onClick.RemoveAllListeners();
            quitButton.onClick.AddListener(() =>
            {
                OnQuit?.Invoke();
            });
        }
        public override void Hide()
        {
            // Emptying the list here lets the next Setup add the buttons again.
            Buttons.Remove(PlaceButton);
            Buttons.Remove(rotationButton);
            Buttons.Remove(quitButton);
            base.Hide();
        }
    }
}
