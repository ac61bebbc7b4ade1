/*
 * Shows one market hall trade as a row and opens the trade popup for it when clicked. Export rows
 * show the translated name, the current price and the stored versus required amount. They refresh
 * on storage changes and on any bought export trade. Every other trade type is treated as import:
 * the row shows a fixed "Nx" amount and refreshes the price on any bought import trade. OnDestroy
 * removes all four handlers whatever the type, which does no harm for events the row never joined.
 */
using TMPro;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class MarketHallTradeDisplayer : MonoBehaviour
    {
        [Header("References")]
        [SerializeField]
        private Image icon;
        [SerializeField]
        private TextMeshProUGUI nameText;
        [SerializeField]
        private TextMeshProUGUI priceText;
        [SerializeField]
        private Button button;
        [SerializeField]
        private TextMeshProUGUI amountText;
        [SerializeField]
        private UIHighlightable highlightable;
        
        private Trade _trade;

        private TradeType _tradeType;

        public static AssetLoadOperation<GameObject> LoadResource() {
            return ResourceManager.Instance.LoadRessource<GameObject>("Interface/Popups/Helper/TradeDisplayer.prefab");
        }

        private void OnDestroy()
        {
            GlobalStorage.Instance.OnItemAdded -= RefreshItemCount;
            GlobalStorage.Instance.OnItemRemoved -= RefreshItemCount;
            TradingManager.Instance.OnImportTradeBought -= RefreshPrice;
            TradingManager.Instance.OnExportTradeBought -= RefreshPrice;
        }

        public void Setup(Trade trade, TradeType type, int index)
        {
            _tradeType = type;
            _trade = trade;
            // Gives each row a distinct highlight name; index 3 yields "markethall_trade_item_3".
            highlightable.Name = "markethall_trade_item_" + index;

            if (_tradeType == TradeType.EXPORT)
            {
                SetupExport();
            }
            else
            {
                SetupImport();
            }
        }

        private void SetupExport()
        {
            IconLoader.LoadItemIcon(_trade.item, icon);
            nameText.text = TranslationManager.Instance.GetTranslation(_trade.item.Name);
            
            GlobalStorage.Instance.OnItemAdded += RefreshItemCount;
            GlobalStorage.Instance.OnItemRemoved += RefreshItemCount;
            TradingManager.Instance.OnExportTradeBought += RefreshPrice;
            
            RefreshPrice();
            // The id matches the row's own item, so the amount text is filled at once; the count
            // argument defaults to 0 and is not used.
            RefreshItemCount(_trade.item);
            button.onClick.AddListener(ShowTradePopup);
            if (SoundManager.Instance)
            {
                button.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            }
        }
        
        private void SetupImport()
        {
            IconLoader.LoadItemIcon(_trade.item, icon);
            nameText.text = TranslationManager.Instance.GetTranslation(_trade.item.Name);
            amountText.text = _trade.itemAmount + "x";
            TradingManager.Instance.OnImportTradeBought += RefreshPrice;
            RefreshPrice();
            button.onClick.AddListener(ShowTradePopup);
            if (SoundManager.Instance)
            {
                button.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            }
        }

        /// <summary>
        /// For example, a trade of 10 with 4 stored shows "10 / 4" with the 4 in red, while 10 or
        /// more stored stays uncolored.
        /// </summary>
        private void RefreshItemCount(StorableTemplate storableTemplate, int count = 0)
        {
            if (storableTemplate.Id == _trade.item.Id)
            {
                int itemCount = GlobalStorage.Instance.GetItemCountInStorage(_trade.item);
                string text = itemCount.ToString();
                if (itemCount < _trade.itemAmount)
                {
                    text = RichTextUtility.SetColor(text, Color.red);
                }
                amountText.text = _trade.itemAmount + " / " + text;
            }
        }

        /// <summary>
        /// The trade argument is ignored, so any bought trade of the subscribed kind makes this row
        /// re-read its own price for its type.
        /// </summary>
        private void RefreshPrice(Trade trade = null)
        {
            // The sprite tag draws the first sprite of TextMeshPro's sprite asset after the price.
            priceText.text = _trade.GetPrice(_tradeType) + " <sprite index=0>";
        }

        private void ShowTradePopup()
        {
            PopupManager.Instance.ShowPopup<TradePopup>(_trade, _tradeType);
        }   
    }
}
