/*
 * Shows one recipe ingredient as an icon, a translated name and a "needed / stored" text, with the
 * stored count in red rich-text when it falls short. Setup stores the item and the needed amount
 * and fills the UI once. It then subscribes RefreshAmountText to the global storage's add and
 * remove events so the text follows storage changes. OnDisable and OnDestroy remove those
 * subscriptions.
 */
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Manager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper.ItemDisplayer
{
    public class IngrediantDisplayer : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private Image icon;
        [SerializeField] private TextMeshProUGUI nameText;
        [SerializeField] private TextMeshProUGUI amountText;
        
        private StorableTemplate item;
        int neededAmount;
    
        private void OnDisable()
        {
            GlobalStorage.Instance.OnItemAdded -= RefreshAmountText;
            GlobalStorage.Instance.OnItemRemoved -= RefreshAmountText;
        }
    
        private void OnDestroy()
        {
            GlobalStorage.Instance.OnItemAdded -= RefreshAmountText;
            GlobalStorage.Instance.OnItemRemoved -= RefreshAmountText;
        }
    
        public void Setup(StorableTemplate storableTemplate, int neededAmount)
        {
            item = storableTemplate;
            this.neededAmount = neededAmount;
            
            IconLoader.LoadItemIcon(storableTemplate, icon);
            // The name label is optional on the prefab, so it is only filled when assigned.
            if (nameText != null)
            {
                nameText.text = TranslationManager.Instance.GetTranslation(storableTemplate.Name);
            }
            // The text is drawn once from the current stock before subscribing, because the events
            // only fire on later changes.
            RefreshAmountText(storableTemplate, GlobalStorage.Instance.GetItemCountInStorage(storableTemplate));
            GlobalStorage.Instance.OnItemAdded += RefreshAmountText;
            GlobalStorage.Instance.OnItemRemoved += RefreshAmountText;
        }

        private void RefreshAmountText(StorableTemplate storable, int amount)
        {
            // Storage events fire for every item, so changes to other items are ignored by
            // comparing Ids.
            if (storable.Id != item.Id)
            {
                return;
            }

            string colorText = "";
            string endColorText = "";
            // The count is read from storage again instead of taking the event's amount argument.
            if (GlobalStorage.Instance.GetItemCountInStorage(storable) < neededAmount)
            {
                colorText = "<color=red>";
                endColorText = "</color>";
            }
            
            // Example: needed 5 and 3 stored gives "5 / <color=red>3</color>", while 7 stored
            // gives "5 / 7".
            amountText.text = neededAmount + " / " + colorText + GlobalStorage.Instance.GetItemCountInStorage(storable) + endColorText;
        }
    }
}
