/*
 * Shows a generic yes/no popup whose texts and confirm action come from a ConfirmationPopupData
 * argument. Confirming runs the action, plays the click sound and hides the popup; cancelling goes
 * through OnClose.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class ConfirmationPopup : BasePopup
    {
        [SerializeField]
        private TMPro.TMP_Text _headerText;
        [SerializeField]
        private TMPro.TMP_Text _descriptionText;
        [SerializeField]
        private Button _confirmButton;
        [SerializeField]
        private Button _cancelButton;

        private ConfirmationPopupData _data;

        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);
            _data = GetArgument<ConfirmationPopupData>(arguments, (int)PopupArguments.TYPE);
            _headerText.text = _data.HeaderText;
            _descriptionText.text = _data.DescriptionText;
            _confirmButton.onClick.AddListener(() => { HandleConfirmButton(); });
            _cancelButton.onClick.AddListener(() => { OnClose(); });
        }

        private void HandleConfirmButton()
        {
            // OnConfirm may be null, as in a default struct; then confirming only plays the sound
            // and hides the popup.
            _data.OnConfirm?.Invoke();
            SoundManager.Instance.PlayButtonClick();
            Hide();
        }
    }

    /// <summary>
    /// Value type passed as a popup argument at the TYPE index; all three members default to null.
    /// </summary>
    public struct ConfirmationPopupData
    {
        public string HeaderText { get; set; }
        public string DescriptionText { get; set; }
        public Action OnConfirm { get; set; }
    }
}
