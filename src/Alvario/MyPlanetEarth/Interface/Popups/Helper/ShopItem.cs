/*
 * Shows one building entry in the shop list. Setup fills it from a building template and
 * subscribes to the shop popup's selection-changed event. A click raises OnSelected, and the
 * popup's broadcast of the chosen item turns this item's highlight on or off. Locking is applied
 * separately through MarkLocked, and nothing here removes it.
 */
using System;
using TMPro;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class ShopItem : MonoBehaviour
    {
        [Header("ShopItem References")]
        [SerializeField]
        private Image icon = null;

        [SerializeField]
        private TextMeshProUGUI nameText = null;

        [SerializeField]
        private TextMeshProUGUI priceText = null;

        [SerializeField]
        private Image glowImage = null;

        [SerializeField]
        private Button defaultBackground = null;

        [SerializeField]
        private Image selectedBackground = null;

        [SerializeField]
        private GameObject lockedOverlay = null;

        [SerializeField]
        private UIHighlightable highlightable = null;

        [Header("ShopItem Runtimevalues")]
        [SerializeField]
        private BuildingsTemplate template = null;

        [SerializeField]
        private ShopPopup shopPopup = null;

        [SerializeField]
        private bool locked = false;

        [SerializeField]
        private bool selected = false;

        public BuildingsTemplate Template => template;

        public bool Locked => locked;

        /// <summary>
        /// The setter only changes the flag; CheckIfSelected is the only code that updates the
        /// selected background.
        /// </summary>
        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        public event Action<ShopItem> OnSelected;

        public Button DefaultBackground => defaultBackground;

        private void OnDestroy()
        {
            // Setup may never have run, so there may be no popup to unsubscribe from.
            if (shopPopup != null)
                shopPopup.OnSelectedShopItemChanged -= CheckIfSelected;
        }

        /// <summary>
        /// The price color is computed only here, so later changes to the player's money do not
        /// recolor an item that already exists.
        /// </summary>
        public void Setup(BuildingsTemplate buildingsTemplate, ShopPopup shopPopup)
        {
            template = buildingsTemplate;
            this.shopPopup = shopPopup;

            this.shopPopup.OnSelectedShopItemChanged += CheckIfSelected;

            IconLoader.LoadBuildingIcon(buildingsTemplate, icon);

            nameText.text = TranslationManager.Instance.GetTranslation(buildingsTemplate.Name);

            // The TextMeshPro sprite tag draws sprite 0 of the text's sprite asset after the
            // number, for example "250 <sprite index=0>".
            priceText.text = buildingsTemplate.BuildPrice + " <sprite index=0>";
            priceText.color = GetPriceTextColor(buildingsTemplate);

            DefaultBackground.onClick.AddListener(OnSelect);

            // Gives the highlight target a name per building, such as "shop_item_12" for id 12.
            highlightable.Name = "shop_item_" + buildingsTemplate.Id;
        }

        public void MarkLocked()
        {
            lockedOverlay.SetActive(true);
            locked = true;
        }

        private Color GetPriceTextColor(BuildingsTemplate buildingsTemplate)
        {
            // The test is strictly greater, so a price equal to the current money still gets the
            // activated color.
            if (buildingsTemplate.BuildPrice > GameManager.Instance.Money)
                return Colors.GetNegativeColor();

            return Colors.GetActivatedColor();
        }

        private void CheckIfSelected(ShopItem selectedItem)
        {
            // Every item receives each broadcast, so the item passed in turns on and all other
            // items turn off.
            if (selectedItem == this)
            {
                selectedBackground.gameObject.SetActive(true);
                selected = true;
            }
            else
            {
                selectedBackground.gameObject.SetActive(false);
                selected = false;
            }
        }

        private void OnSelect()
        {
            OnSelected?.Invoke(this);
            SoundManager.Instance.PlayButtonClick();
        }
    }
}
