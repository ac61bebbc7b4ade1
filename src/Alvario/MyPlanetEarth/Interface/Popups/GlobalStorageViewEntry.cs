/*
 * One row of the global storage list. It shows an item's icon, stock count, name, sell price,
 * producing buildings, consumer and export request totals, and demand. The row's texts are filled
 * once, in Setup. ItemName and ItemCount query translation and storage each time they are read, so
 * the list's sorting sees current values. Setup must set the item before either property is read.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    using Configuration.Templates;
    using Interactables;
    using Manager;

    public class GlobalStorageViewEntry : MonoBehaviour
    {
        [SerializeField] private Image _itemIcon;
        [SerializeField] private TMP_Text _itemCountText;
        [SerializeField] private TMP_Text _itemNameText;
        [SerializeField] private TMP_Text _itemValueText;
        [SerializeField] private GlobalStorageBuildingDisplay _buildingDisplay;
        [SerializeField] private TMP_Text _consumerRequestCountText;
        [SerializeField] private TMP_Text _exportRequestCountText;
        [SerializeField] private TMP_Text _itemDemandText;

        private StorableTemplate _item;
        public string ItemName => TranslationManager.Instance.GetTranslation(_item.Name);
        public int ItemCount => GlobalStorage.Instance.GetItemCountInStorage(_item);

        public void Setup(StorableTemplate item)
        {
            _item = item;
            IconLoader.LoadItemIcon(item, _itemIcon);
            SetValueText(_itemCountText, ItemCount);
            _itemNameText.text = ItemName;
            // The TextMeshPro sprite tag draws the first sprite of the text's sprite asset after
            // the price.
            _itemValueText.text = item.GetSellPrice().ToString() + " <sprite index=0>";
            _buildingDisplay.Setup(item);
            UpdateConsumerRequestCount();
            UpdateExportRequestCount();
            _itemDemandText.text = GameManager.Instance.PopulationNeeds.GetItemDemand(item).GetTranslation();
        }

        /// <summary>
        /// Zero is drawn in the deactivated colour and any other value in the activated colour.
        /// </summary>
        private void SetValueText(TMP_Text label, int value)
        {
            label.text = value.ToString();
            label.color = value != 0 ? Colors.GetActivatedColor() : Colors.GetDeactivatedColor();
        }

        private void UpdateConsumerRequestCount()
        {
            var count = 0;
            // Adds up the requested item counts across the current population needs for this item;
            // with no needs the total stays 0.
            PopulationNeeds.GetCurrentPopulationNeeds(_item).ForEach(x => count += x.ItemCount);
            SetValueText(_consumerRequestCountText, count);
        }

        private void UpdateExportRequestCount()
        {
            var count = 0;
            // Adds up the item amounts of all export trades for this item.
            TradingManager.Instance.GetTradesByItem(TradeType.EXPORT, _item).ForEach(x => count += x.itemAmount);
            SetValueText(_exportRequestCountText, count);
        }
    }
}
