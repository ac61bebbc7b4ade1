/*
 * Two-option switch built from a left and a right Toggle. Setup stores one callback per side,
 * rewires both toggles and selects a default side. Turning a side on runs its callback and plays
 * the tab-switch sound, and any value change recolours both graphics from their isOn state. Call
 * Setup before the toggles are used, since the handlers read the stored callbacks.
 */
using System;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class FlipToggle : MonoBehaviour
    {
        #region Inspector Fields
        [SerializeField]
        private Toggle _leftButton;
        [SerializeField]
        private Toggle _rightButton;
        [SerializeField]
        private Image _leftButtonGraphic;
        [SerializeField]
        private Image _rightButtonGraphic;
        [SerializeField]
        private Color _activeColor;
        [SerializeField]
        private Color _inactiveColor;
        #endregion

        #region Runtime Fields'
        private Action _leftToggleAction;
        private Action _rightToggleAction;
        #endregion

        #region Methods
        public void Setup(Action leftToggleAction, Action rightToggleAction, FlipToggleButtonType defaultToggle = FlipToggleButtonType.LEFT)
        {
            _leftToggleAction = leftToggleAction;
            _rightToggleAction = rightToggleAction;

            // Removing all listeners first keeps repeated Setup calls from stacking handlers.
            _leftButton.onValueChanged.RemoveAllListeners();
            _rightButton.onValueChanged.RemoveAllListeners();

            _leftButton.onValueChanged.AddListener(OnLeftToggleChanged);
            _rightButton.onValueChanged.AddListener(OnRightToggleChanged);

            ToggleDefault(defaultToggle);
        }

        public void ToggleLeft()
        {
            // Setting isOn raises onValueChanged only if the value actually changes, so calling
            // this on a side that is already on does nothing further.
            _leftButton.isOn = true;
        }

        public void ToggleRight()
        {
            _rightButton.isOn = true;
        }

        private void ToggleDefault(FlipToggleButtonType defaultToggle)
        {
            switch (defaultToggle)
            {
                case FlipToggleButtonType.LEFT:
                    ToggleDefault(_leftButton, _leftToggleAction);
                    break;
                case FlipToggleButtonType.RIGHT:
                    ToggleDefault(_rightButton, _rightToggleAction);
                    break;
            }
            // Colours are refreshed even for an enum value with no case, where no toggle is
            // switched.
            UpdateButtonColors();
        }

        private void ToggleDefault(Toggle toggle, Action toggleAction)
        {
            // The default is applied without notifying listeners, so no sound plays. The callback
            // is invoked directly instead.
            toggle.SetIsOnWithoutNotify(true);
            toggleAction?.Invoke();
        }

        private void OnLeftToggleChanged(bool value)
        {
            // Turning a side off only recolours. The action and the sound run only when a side is
            // switched on.
            if (value)
            {
                _leftToggleAction?.Invoke();
                PlayToggleSound();
            }
            UpdateButtonColors();
        }

        private void OnRightToggleChanged(bool value)
        {
            if (value)
            {
                _rightToggleAction?.Invoke();
                PlayToggleSound();
            }
            UpdateButtonColors();
        }

        private void UpdateButtonColors()
        {
            UpdateButtonColor(_leftButton, _leftButtonGraphic);
            UpdateButtonColor(_rightButton, _rightButtonGraphic);
        }

        private void UpdateButtonColor(Toggle toggle, Image graphic)
        {
            graphic.color = toggle.isOn ? _activeColor : _inactiveColor;
        }

        private void PlayToggleSound()
        {
            SoundManager.Instance.PlayUISwitchTabInGame();
        }
        #endregion
    }
}
