/*
 * Shows one trade offer for import or export and lets the player buy or sell it. Setup reads the
 * trade and type arguments, gets the matching process from TradingManager, and stops early if
 * either is missing. Otherwise it subscribes to the process tick and finish events and to storage
 * changes, then fills the icon, price button and texts. Hide removes the process subscriptions.
 * Prices are signed: imports show as negative money and exports as positive.
 */
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Effects;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class TradePopup : ConsumePopup
    {
        private Trade _trade;
        private TradeType _type;
        private TradeProcess _process;
        
        protected override void Setup(params object[] arguments)
        {
            _trade = GetArgument<Trade>(arguments, 0);
            _type = GetArgument<TradeType>(arguments, 1);
            _process = TradingManager.Instance.GetProcess(_type);

            // Either early return leaves the popup unfilled and without any event subscriptions.
            if (_trade == null)
            {
                return;
            }
            
            if (_process == null)
            {
                return;
            }
            
            
            _process.OnTick += UpdateTimer;
            _process.OnFinish += OnProcessFinish;
            GlobalStorage.Instance.OnItemAdded += OnStorageChanged;
            GlobalStorage.Instance.OnItemRemoved += OnStorageChanged;

            IconLoader.LoadItemIcon(_trade.item, icon);
            // The impact values come from the trade's template for this type; the third impact
            // value is fixed at 0.
            acceptButton.Setup(GetPrice(),
                new Impact(_trade.importExportTemplate.GetImpactEconomy(_type), _trade.importExportTemplate.GetImpactEcology(_type), 0),
                InfoButton.DisplayStyle.DEFAULT);

            // Shows the current timer at once instead of waiting for the first tick.
            UpdateTimer(_process.CurrentValue);
            UpdateItemText();
            UpdateDemandText();
            UpdateHeaderText();
            SetupButton();
            ButtonUtility.HandleGameOver(acceptButton.Button);
        }

        public override void Hide()
        {
            base.Hide();
            if (_process != null)
            {
                _process.OnTick -= UpdateTimer;
                _process.OnFinish -= OnProcessFinish;
            }
        }

        protected override void SetupButton()
        {
            acceptButton.Text.text = _type == TradeType.EXPORT
                ? TranslationManager.Instance.GetTranslation("Sell")
                : TranslationManager.Instance.GetTranslation("Buy");
            acceptButton.Button.onClick.AddListener(OnAccept);
            UpdateButton();
        }

        private void OnAccept()
        {
            if (!IsCompletable())
            {
                // The error depends on direction: an export lacks stock, and an import lacks
                // money.
                TextEffects.SpawnFadeOutText(
                    acceptButton.Button.GetComponent<RectTransform>(),
                    _type == TradeType.EXPORT ? "NotEnoughResourcesError" : "moneyError");
            }
            else
            {
                TradingManager.Instance.BuyTrade(_trade, _type);
            }

            // Refreshes the shown price whether or not the trade went through.
            acceptButton.MoneyDisplay.UpdateUI(GetPrice());
        }

        private void UpdateHeaderText()
        {
            headerText.text = _type == TradeType.EXPORT
                ? TranslationManager.Instance.GetTranslation("tradePopupExportHeader")
                : TranslationManager.Instance.GetTranslation("tradePopupImportHeader");
        }

        protected override bool IsStockAvailable()
        {
            // Imports need no stock. For exports with 8 items stored and an amount of 10, the
            // result is false.
            if (_type == TradeType.IMPORT) return true;
            return GlobalStorage.Instance.GetItemCountInStorage(_trade.item) >= _trade.itemAmount;
        }

        protected override bool IsCompletable()
        {
            // Example: with 500 money and an import price of 400, the trade can be completed.
            if (_type == TradeType.IMPORT)
            {
                return GameManager.Instance.Money >= _trade.GetPrice(_type);
            }
            return GlobalStorage.Instance.GetItemCountInStorage(_trade.item) >= _trade.itemAmount;
        }

        protected override PopulationNeedsTemplate GetPopulationNeedsTemplate()
        {
            // Looks up population needs by the traded item's Id.
            return PopulationNeedsTemplate.GetConfig(_trade.item.Id);
        }

        protected override StorableTemplate GetStorableTemplate()
        {
            return _trade.item;
        }

        protected override int GetItemCount()
        {
            return _trade.itemAmount;
        }

        private int GetPrice()
        {
            // Example: an import priced 300 returns -300, and an export priced 300 returns 300.
            var direction = _type == TradeType.IMPORT ? -1 : 1;
            return _trade.GetPrice(_type) * direction;
        }
    }
}
