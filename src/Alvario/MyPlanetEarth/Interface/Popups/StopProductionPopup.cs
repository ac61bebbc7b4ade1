/*
 * Asks the player to confirm stopping a production building's current product and, if they accept,
 * passes the decision to the product info area that opened the popup. Setup reads that area from
 * argument 0 and follows it to the building's product template. It then fills in the warning text
 * and the icon and rewires both buttons.
 */
using System;

using TMPro;

using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables.Buildings.ProductionBuildings;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;

using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class StopProductionPopup : BasePopup
    {
        [Header("StopProductionPopup References")]
        [SerializeField] private Button acceptButton;
        [SerializeField] private Button declineButton;
        [SerializeField] private TextMeshProUGUI description;
        [SerializeField] private Image icon;
        public event Action OnAccept;
        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);

            ProductInfoArea productInfo = GetArgument<ProductInfoArea>(arguments, 0);
            // The cast assumes the popup's building is a ProductionBuilding; any other building
            // type throws InvalidCastException here.
            var productTemplate = ((ProductionBuilding)productInfo.ItemDisplayer.Popup.Building).ProductTemplate;

            OnAccept += productInfo.FireOnStopProductionEvent;
            description.text = $"Willst du die Produktion von {TranslationManager.Instance.GetTranslation(productTemplate.Name)} wirklich unterbrechen, verwendete Materialien werden nicht zurückerstattet?";

            // The icon loads asynchronously, so the sprite is assigned in the OnDone callback
            // whenever loading finishes.
            JaldaVex.ResourceManager.Instance.LoadRessource<Sprite>("Interface/Icons/Items/" + productTemplate.Name + ".png").OnDone += (x) => icon.overrideSprite = x.Asset;

            // Clearing first stops handlers added by an earlier Setup call from firing again;
            // OnAccept is invoked before Hide.
            acceptButton.onClick.RemoveAllListeners();
            acceptButton.onClick.AddListener(() => OnAccept?.Invoke());
            acceptButton.onClick.AddListener(() => Hide());
            if(Manager.SoundManager.Instance)
                acceptButton.onClick.AddListener(() => Manager.SoundManager.Instance.PlayButtonClick());
            declineButton.onClick.RemoveAllListeners();
            declineButton.onClick.AddListener(() => Hide());
            if (Manager.SoundManager.Instance)
                declineButton.onClick.AddListener(() => Manager.SoundManager.Instance.PlayButtonClick());
        }
    }
}
