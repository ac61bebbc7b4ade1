/*
 * Shows one import trade, with its item icon, translated name and description, amount and import
 * price, and wires the buy button by affordability. If GameManager money is below the price,
 * pressing buy only spawns a fading moneyError text; otherwise it buys through TradingManager,
 * hides the popup and plays the click sound, in that order.
 */
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Effects;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class ImportTradePopup : BasePopup
    {
        #region References

        [Header("References")]
        [SerializeField] private Image icon = null;
        [SerializeField] private TMPro.TextMeshProUGUI headerText = null;
        [SerializeField] private TMPro.TextMeshProUGUI descirptionText = null;
        [SerializeField] private TMPro.TextMeshProUGUI amountText = null;
        [SerializeField] private TMPro.TextMeshProUGUI priceText = null;
        [SerializeField] private Button buyButton = null;

        #endregion

        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);
            var importTrade = GetArgument<Trade>(arguments,0);
            
            IconLoader.LoadItemIcon(importTrade.item,icon);
            headerText.text = TranslationManager.Instance.GetTranslation(importTrade.item.Name);
            descirptionText.text = TranslationManager.Instance.GetTranslation(importTrade.item.Name + "_description");
            amountText.text = importTrade.itemAmount.ToString() + "x";
            priceText.text = importTrade.GetPrice(TradeType.IMPORT).ToString() + "€";

            // The test is strict: with a price of 100, money of 99 shows the error while exactly
            // 100 allows the buy.
            if (GameManager.Instance.Money < importTrade.GetPrice(TradeType.IMPORT)) {
                // Clearing first drops the handlers bound for a trade shown earlier in this popup.
                buyButton.onClick.RemoveAllListeners();
                buyButton.onClick.AddListener(() => TextEffects.SpawnFadeOutText(buyButton.GetComponent<RectTransform>(),"moneyError"));
            } else {
                buyButton.onClick.RemoveAllListeners();
                buyButton.onClick.AddListener(() => TradingManager.Instance.BuyImportTrade(importTrade));
                buyButton.onClick.AddListener(Hide);
                buyButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            }
        }
    }
}
