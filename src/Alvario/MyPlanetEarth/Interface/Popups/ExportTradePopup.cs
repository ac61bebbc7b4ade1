/*
 * Shows one export trade, taken as argument 0, with its item icon, translated name and
 * description, amount and export price. The buy button is wired by stock: it either buys the
 * trade, hides the popup and plays a click, or only shows a "not enough resources" text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Effects;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Popups {
	public class ExportTradePopup : BasePopup {
		[Header("References")]
		[SerializeField] private Image icon;
		[SerializeField] private TextMeshProUGUI headerText;
		[SerializeField] private TextMeshProUGUI descirptionText;
		[SerializeField] private TextMeshProUGUI amountText;
		[SerializeField] private TextMeshProUGUI priceText;
		[SerializeField] private Button buyButton;
		
		protected override void Setup(params object[] arguments) {
			base.Setup(arguments);
			
			// Argument 0 must be the Trade to show; every later line reads from it.
			var exportTrade = GetArgument<Trade>(arguments, 0);
			
			// The icon arrives through the load operation's OnDone callback, so it may appear
			// after the texts are set.
			ResourceManager.Instance.LoadRessource<Sprite>($"Interface/Icons/Items/{exportTrade.item.Name}.png").OnDone += (sprite) => icon.overrideSprite = sprite.Asset;
			headerText.text = TranslationManager.Instance.GetTranslation(exportTrade.item.Name);
			descirptionText.text = TranslationManager.Instance.GetTranslation(exportTrade.item.Name + "_description");
			amountText.text = exportTrade.itemAmount + "x";
			priceText.text = $"{exportTrade.GetPrice(TradeType.EXPORT)}€";
			
			// Stock is checked once, at setup. For example, with 4 items stored and an amount of
			// 5, the button only shows the error text.
			if (GlobalStorage.Instance.GetItemCountInStorage(exportTrade.item) < exportTrade.itemAmount) {
				// Listeners are cleared in both branches so a popup opened again does not keep the
				// previous trade's actions.
				buyButton.onClick.RemoveAllListeners();
				buyButton.onClick.AddListener(() => { TextEffects.SpawnFadeOutText(buyButton.GetComponent<RectTransform>(), "NotEnoughResourcesError"); });
			} else {
				buyButton.onClick.RemoveAllListeners();
				buyButton.onClick.AddListener(() => { TradingManager.Instance.BuyExportTrade(exportTrade); });
				buyButton.onClick.AddListener(Hide);
				buyButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
			}
		}
	}
}
