/*
 * Lists the inputs a product or fuelled building needs by spawning one IngredientViewEntry per
 * input under this object. It also resizes its own RectTransform vertically to fit the rows.
 * Spawned entries are kept in a list so UnregisterEvents can detach each one from storage events
 * at teardown.
 */
using Alvario.MyPlanetEarth.Configuration.Templates;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class IngredientView : MonoBehaviour
    {
        [SerializeField] private IngredientViewEntry _ingredientViewEntryPrefab;

        private readonly List<IngredientViewEntry> _entries = new();

        public void Setup(ProductsTemplate product)
        {
            if (product == null)
            {
                return;
            }

            // Each ingredient row takes 70 units, plus 20 units of padding; three ingredients give
            // 70*3+20 = 230.
            float height = 70 * product.GetIngredients().Count + 20;
            GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);

            foreach (KeyValuePair<StorableTemplate, int> ingredient in product.GetIngredients())
            {
                AddIngredientViewEntry(ingredient.Key, ingredient.Value);
            }
        }

        public void Setup(ResourceTemplate resource)
        {
            if (resource == null)
            {
                return;
            }

            // A single fuel row uses a fixed height of 90, the same as the empty layout.
            float height = 90;
            GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
            AddIngredientViewEntry(resource, 1);
        }

        /// <summary>
        /// Used for automatic energy buildings: it sizes the panel but adds no rows.
        /// </summary>
        public void Setup()
        {
            float height = 90;
            GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }

        public void UnregisterEvents()
        {
            _entries.ForEach(entry => entry.UnregisterEvents());
        }

        private void AddIngredientViewEntry(StorableTemplate item, int requiredAmount)
        {
            // A null item adds no row, but the height set by the caller still counts it.
            if (item == null)
            {
                return;
            }

            IngredientViewEntry ingredientViewEntry = Instantiate(_ingredientViewEntryPrefab, transform);
            ingredientViewEntry.Setup(item, requiredAmount);

            _entries.Add(ingredientViewEntry);
        }
    }
}
