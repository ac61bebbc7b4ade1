/*
 * Shows a purchase confirmation for a building, a plantfarm field or a forest patch, and triggers
 * the matching buy action. Setup resolves a template and a buy action from the popup type and the
 * parameter argument. It then uses the template for the icon, the description and the price check.
 * The accept button raises OnAccept, which holds the buy action, and then closes all popups; the
 * decline button only hides this popup.
 */
using System;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.ResourceBuildings;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class BuyPopup : BasePopup
    {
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

        /// <summary>
        /// Raised by the accept button; Setup subscribes the buy action for the chosen popup type.
        /// </summary>
        public event Action OnAccept;

        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);
            // Stays null for an unhandled popup type, which stops Setup before anything is
            // displayed.
            BuildingsTemplate template = null;
            var popupType = GetArgument<BuyPopupType>(arguments, (int)PopupArguments.TYPE);
            switch (popupType)
            {
                case BuyPopupType.BUILDING:
                    // The template is captured by the delegate below, so the building that is
                    // bought is the one that is shown.
                    template = GetArgument<BuildingsTemplate>(arguments, (int)PopupArguments.PARAMETER);
                    OnAccept += delegate
                    {
                        BuildingManager.BuyBuilding(template);
                    };
                    break;
                case BuyPopupType.FIELD:
                    Plantfarm plantFarm = GetArgument<Plantfarm>(arguments, (int)PopupArguments.PARAMETER);
                    // A field is priced and displayed through the plantfarm's field template, and
                    // the purchase goes through the plantfarm itself.
                    template = plantFarm.FieldTemplate;
                    OnAccept += plantFarm.BuyField;
                    break;
                case BuyPopupType.FOREST_PATCH:
                    // Forest patches use the static template and buy method, so no parameter
                    // argument is read.
                    template = ForestPatch.Template;
                    OnAccept += delegate
                    {
                        ForestPatch.BuyForestPatch();
                    };
                    break;
            }
            if (template == null)
            {
                return;
            }

            IconLoader.LoadBuildingIcon(template, icon);
            SetupHeaderText(popupType);
            // The translated format takes the translated building name as {0} and the build price
            // as {1}.
            description.text = string.Format(TranslationManager.Instance.GetTranslation("buyBuilding"), TranslationManager.Instance.GetTranslation(template.Name), template.BuildPrice);
            // Listeners are removed first, so a popup that is shown again does not keep the
            // previous purchase handler on the button.
            acceptButton.onClick.RemoveAllListeners();
            // Money exactly equal to the build price is enough. Only less money disables the
            // button, and then no purchase listener is added.
            if (GameManager.Instance.Money < template.BuildPrice)
            {
                ButtonUtility.DisableButton(acceptButton, "moneyError");
            }
            else
            {
                // Listener order sets the click sequence: the purchase runs first, then all popups
                // close, then the click sound plays.
                acceptButton.onClick.AddListener(delegate
                {
                    OnAccept?.Invoke();
                });
                acceptButton.onClick.AddListener(PopupManager.Instance.HideAllPopups);
                acceptButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            }

            // Decline is rebuilt the same way and only hides this popup, without touching
            // OnAccept.
            declineButton.onClick.RemoveAllListeners();
            declineButton.onClick.AddListener(Hide);
            declineButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);

            ButtonUtility.HandleGameOver(acceptButton);
        }

        /// <summary>
        /// Sets the header key for the three buy types; any other value leaves the header text
        /// unchanged.
        /// </summary>
        private void SetupHeaderText(BuyPopupType popupType)
        {
            switch (popupType)
            {
                case BuyPopupType.BUILDING:
                    headerText.text = TranslationManager.Instance.GetTranslation("buyBuildingHeader");
                    break;
                case BuyPopupType.FIELD:
                    headerText.text = TranslationManager.Instance.GetTranslation("buyBuildingFieldHeader");
                    break;
                case BuyPopupType.FOREST_PATCH:
                    headerText.text = TranslationManager.Instance.GetTranslation("buyBuildingForestHeader");
                    break;
            }
        }
    }
}
