/*
 * Shows details for one selected shop item: description or unlock info, stats, or a diagram tab,
 * along with the price, icon and buy state. Setup rewires the category toggles to
 * ShowOtherInfoTab, chooses between the buy and can't-buy buttons based on lock state and
 * GameManager.Instance.Money, and loads the icon asynchronously. The index of the last shown tab
 * is kept in currentIndex, so the same tab opens again when another item is set up. A null item
 * clears the panel instead.
 */
using DG.Tweening;
using TMPro;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Effects;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class ShopInfoArea : MonoBehaviour
    {
        [Header("References")]
        [SerializeField]
        private ToggleGroup infoCategories;
        [SerializeField]
        private Image icon;
        [SerializeField]
        private TextMeshProUGUI priceText;
        [SerializeField]
        private Button buyButton;
        [SerializeField]
        private Button cantBuyButton;
        [SerializeField]
        private DescriptionArea descriptionArea;
        [SerializeField]
        private ShopUnlockInfoArea shopUnlockInfoArea;
        [SerializeField]
        private StatsInfoArea statsInfoArea;
        [SerializeField]
        private DiagramDisplayerArea diagramDisplayerArea;
        [Header("Runtimevalues")]
        [SerializeField]
        private ShopItem currentItem;
        /// <summary>
        /// Tab index restored on each Setup. It is updated whenever a tab is shown.
        /// </summary>
        [SerializeField]
        private int currentIndex;


        public Button CantBuyButton => cantBuyButton;
        public Button BuyButton => buyButton;

        public void Setup(ShopItem shopItem)
        {
            if (shopItem == null)
            {
                Clear();
                return;
            }

            for (int i = 0; i < infoCategories.transform.childCount; i++)
            {
                // The loop variable is copied so that each toggle's closure captures its own index
                // rather than the value the loop ends with.
                int tmpi = i;
                Toggle toggle = infoCategories.transform.GetChild(i).GetComponent<Toggle>();
                toggle.onValueChanged.RemoveAllListeners();
                toggle.onValueChanged.AddListener((x) => ShowOtherInfoTab(toggle, tmpi, x));
                if (SoundManager.Instance)
                {
                    // The category sound is attached only when a SoundManager instance exists.
                    toggle.onValueChanged.AddListener((x) => SoundManager.Instance.PlayUICategorySound(x));
                }
            }

            descriptionArea.Setup(shopItem.Template);

            priceText.text = shopItem.Template.BuildPrice.ToString();

            // Locked or unaffordable items show the can't-buy button with a shake and a declined
            // sound. The "moneyError" fade-out text is added only when the price is higher than
            // the money held.
            if (shopItem.Locked || shopItem.Template.BuildPrice > GameManager.Instance.Money)
            {
                BuyButton.gameObject.SetActive(false);
                CantBuyButton.gameObject.SetActive(true);
                CantBuyButton.onClick.RemoveAllListeners();
                CantBuyButton.onClick.AddListener(CantBuyEffect);
                if (shopItem.Template.BuildPrice > GameManager.Instance.Money)
                {
                    CantBuyButton.onClick.AddListener(() => TextEffects.SpawnFadeOutText(CantBuyButton.GetComponent<RectTransform>(), "moneyError"));
                }
            }
            else
            {
                BuyButton.gameObject.SetActive(true);
                CantBuyButton.gameObject.SetActive(false);
            }

            // Spaces are removed from the template name to form the icon key; for example, "Solar
            // Farm" becomes "SolarFarm". The sprite appears once loading finishes.
            IconLoader.LoadBuildingIcon(shopItem.Template.Name.Replace(" ", "")).OnDone += (sprite) =>
            {
                icon.overrideSprite = sprite.Asset;
            };
            // currentItem must be set before the tab is shown, because ShowOtherInfoTab reads it.
            currentItem = shopItem;
            infoCategories.transform.GetChild(currentIndex).GetComponent<Toggle>().isOn = true;
            // Setting isOn fires onValueChanged only when the value changes. This explicit call
            // makes sure the tab is refreshed for the new item even when its toggle was already
            // on.
            ShowOtherInfoTab(infoCategories.transform.GetChild(currentIndex).GetComponent<Toggle>(), currentIndex, true);
        }

        public void Clear()
        {
            icon.sprite = null;
            priceText.text = "";
            BuyButton.gameObject.SetActive(false);
            descriptionArea.Clear();
        }

        /// <summary>
        /// Toggle-off events are ignored, so only the newly selected toggle shows its area. All
        /// four areas are hidden first, then the area for the index is shown. Index 0 shows the
        /// description or the unlock info depending on whether the item is locked. An index above 2
        /// leaves everything hidden but is still stored.
        /// </summary>
        private void ShowOtherInfoTab(Toggle toggle, int index, bool value)
        {
            if (!value)
                return;

            descriptionArea.gameObject.SetActive(false);
            shopUnlockInfoArea.gameObject.SetActive(false);
            statsInfoArea.gameObject.SetActive(false);
            diagramDisplayerArea.gameObject.SetActive(false);

            switch (index)
            {
                case 0:
                    if (!currentItem.Locked)
                    {
                        descriptionArea.gameObject.SetActive(true);
                        descriptionArea.Setup(currentItem.Template);
                    }
                    else
                    {
                        shopUnlockInfoArea.gameObject.SetActive(true);
                        shopUnlockInfoArea.Setup(currentItem.Template);
                    }
                    break;
                case 1:
                    statsInfoArea.gameObject.SetActive(true);
                    statsInfoArea.Setup(currentItem.Template);
                    break;
                case 2:
                    diagramDisplayerArea.gameObject.SetActive(true);
                    diagramDisplayerArea.Setup(currentItem.Template);
                    break;
                default:
                    break;
            }
            currentIndex = index;
        }

        private void CantBuyEffect()
        {
            // Shakes the button for 1 second with strength 4, vibrato 10 and randomness 90,
            // without snapping, fading out over the duration.
            CantBuyButton.transform.DOShakePosition(1.0f, 4f, 10, 90.0f, false, true);
            SoundManager.Instance.PlayNeedsDeclinedSound();
        }
    }
}
