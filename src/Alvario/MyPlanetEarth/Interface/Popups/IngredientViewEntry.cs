/*
 * Shows one required input with its icon, translated name, sell price and a have/need count that
 * tracks global storage. Setup stores the item and amount, subscribes OnStorageChange to the
 * storage's item added and removed events, and paints once. UnregisterEvents drops those
 * subscriptions again.
 */
using Alvario.MyPlanetEarth.Configuration.Templates;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class IngredientViewEntry : MonoBehaviour
    {
        [SerializeField] private Image _productIcon;
        [SerializeField] private TMP_Text _productName;
        [SerializeField] private TMP_Text _requiredAmountText;
        [SerializeField] private TMP_Text _amountText;
        [SerializeField] private TMP_Text _valueText;

        private StorableTemplate _item;
        private int _requiredAmount;

        public void Setup(StorableTemplate item, int requiredAmount)
        {
            _item = item;
            _requiredAmount = requiredAmount;

            IconLoader.LoadItemIcon(item, _productIcon);
            _productName.text = TranslationManager.Instance.GetTranslation(item.Name);

            // The price is followed by a TextMeshPro sprite tag that shows sprite index 0 inline.
            _valueText.text = item.GetSellPrice() + " <sprite index=0>";

            GlobalStorage.Instance.OnItemAdded += OnStorageChange;
            GlobalStorage.Instance.OnItemRemoved += OnStorageChange;

            OnStorageChange();
        }

        /// <summary>
        /// The parameters only match the storage event signature; any change to any item rereads
        /// the stored count for _item.
        /// </summary>
        public void OnStorageChange(StorableTemplate template = null, int amount = 0)
        {
            int currentAmount = GlobalStorage.Instance.GetItemCountInStorage(_item);

            _requiredAmountText.text = _requiredAmount + "/";
            _amountText.text = currentAmount.ToString();

            // With 1 required, a count of 0 uses the negative colour, and any count of 1 or more
            // uses the activated colour.
            if (currentAmount < _requiredAmount)
            {
                _amountText.color = Colors.GetNegativeColor();
            }
            else
            {
                _amountText.color = Colors.GetActivatedColor();
            }
        }

        public void UnregisterEvents()
        {
            GlobalStorage.Instance.OnItemAdded -= OnStorageChange;
            GlobalStorage.Instance.OnItemRemoved -= OnStorageChange;
        }
    }
}
