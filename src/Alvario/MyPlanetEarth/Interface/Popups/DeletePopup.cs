/*
 * A confirmation dialog for deleting savegames or scenarios. Argument 0 selects the type, and
 * argument 1 is the DeleteGamePopup whose matching delete method is attached to OnAccept. The type
 * also selects the header and description texts. Accept raises OnAccept, hides the popup and plays
 * the click sound, while decline only hides and plays the click sound.
 */
using System;
using TMPro;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class DeletePopup : BasePopup
    {
        [Header("DeletePopup References")]
        [SerializeField]
        private Button acceptButton;

        [SerializeField]
        private Button declineButton;

        [SerializeField]
        private Image icon;

        [SerializeField]
        private TextMeshProUGUI headerText;

        [SerializeField]
        private TextMeshProUGUI description;

        /// <summary>Is raised when accept button is clicked</summary>
        public event Action OnAccept;

        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);
            // The accept label set here is replaced by the "Delete" translation after the switch.
            acceptButton.GetComponentInChildren<TextMeshProUGUI>().text  = TranslationManager.Instance.GetTranslation("Remove");
            declineButton.GetComponentInChildren<TextMeshProUGUI>().text = TranslationManager.Instance.GetTranslation("Cancel");
            var type = GetArgument<DeletePopupType>(arguments, 0);

            switch (type)
            {
	            case DeletePopupType.GAME:
		            var popup = GetArgument<DeleteGamePopup>(arguments, 1);
                    OnAccept += popup.DeleteSavegames;
                    headerText.text = TranslationManager.Instance.GetTranslation("DeleteGamePopupHeader");
                    description.text = TranslationManager.Instance.GetTranslation("DeleteGamePopupText");
                    break;
	            case DeletePopupType.SCENARIO:
		            popup = GetArgument<DeleteGamePopup>(arguments, 1);
		            OnAccept += popup.DeleteScenarios;
		            // Scenario texts are fixed literals here, not translation keys.
		            headerText.text = "Szenarien löschen";
		            description.text = "Willst du die ausgewählten Szenarien wirklich unwiderruflich löschen?";
		            break;
            }
            
            acceptButton.GetComponentInChildren<TextMeshProUGUI>().text = TranslationManager.Instance.GetTranslation("Delete");
            // The lambda reads OnAccept when clicked, so it includes every subscriber added by
            // then, and they run before Hide.
            acceptButton.onClick.AddListener(() => OnAccept?.Invoke());
            acceptButton.onClick.AddListener(Hide);
            acceptButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);

            declineButton.onClick.AddListener(Hide);
            declineButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);

        }

    }
}
