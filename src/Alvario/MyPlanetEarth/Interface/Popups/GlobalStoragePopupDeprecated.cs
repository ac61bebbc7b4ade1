/*
 * Lists global storage slots as item displayers, filtered by a category toggle and sorted by a
 * sort toggle. Any change of filter or sort runs LoadContent. LoadContent copies the slots from
 * GlobalStorage, filters them, sorts them, destroys the old displayers and loads the item prefab.
 * When the prefab is ready, ItemViewModelLoaded creates one displayer per remaining slot. The two
 * index fields keep the current filter and sort between rebuilds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using JaldaVex;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.ItemDisplayer;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Popups {
	public class GlobalStoragePopupDeprecated : BasePopup {

		[Header("GlobalStoragePopup RuntimeValues")]
		[SerializeField] private List<StorageSlot> storageSlots = new();
		[Header("GlobalStoragePopup References")]
		[SerializeField] private TextMeshProUGUI title;
		[SerializeField] private LayoutGroup content;
		[SerializeField] private ToggleGroup filterToggle;
		[SerializeField] private ToggleGroup sortToggle;
		[SerializeField] private TextMeshProUGUI alphabeticSort;
		[SerializeField] private TextMeshProUGUI numericSort;
		/// <summary>
		/// 0 keeps resources, 1 keeps products, and any other index keeps every slot.
		/// </summary>
		[SerializeField] private int currentFilterCategoryIndex;
		/// <summary>
		/// 0 sorts by translated name; any other index sorts by count.
		/// </summary>
		[SerializeField] private int currentSortCategoryIndex;

		protected override void Setup(params object[] arguments) {
			base.Setup(arguments);

			title.text = TranslationManager.Instance.GetTranslation("Storage");
			storageSlots = GlobalStorage.Instance.Slots;

			// The toggle's child position is its filter index. Old listeners are removed first so
			// running Setup again does not stack handlers.
			for (var i = 0; i < filterToggle.transform.childCount; i++) {
				var t = filterToggle.transform.GetChild(i).GetComponent<Toggle>();
				t.onValueChanged.RemoveAllListeners();
				// Copies i so that each lambda keeps its own index and not the loop's final value.
				var index = i;
				t.onValueChanged.AddListener(x => ChangeFilter(x, index));
				t.onValueChanged.AddListener(x => SoundManager.Instance.PlayUICategorySound(x));
			}

			for (var i = 0; i < sortToggle.transform.childCount; i++) {
				var t = sortToggle.transform.GetChild(i).GetComponent<Toggle>();
				t.onValueChanged.RemoveAllListeners();
				var index = i;
				t.onValueChanged.AddListener(x => ChangeSort(x, index));
				t.onValueChanged.AddListener(x => SoundManager.Instance.PlayUICategorySound(x));
			}

			// Matches the colours to the default alphabetic sort before any sort toggle has
			// changed.
			alphabeticSort.color = new Color(1, 1, 1);
			numericSort.color = new Color(0.058f, 0.275f, 0.282f);
			LoadContent();
		}

		public override void Hide() {
			// Destroys the displayers on close, so the next Setup starts with empty content.
			foreach (Transform child in content.transform) {
				Destroy(child.gameObject);
			}
			base.Hide();
		}

		private void LoadContent() {
			FilterStorage();

			foreach (Transform child in content.transform) {
				Destroy(child.gameObject);
			}

			// The prefab goes to ItemViewModelLoaded as a callback, so the new displayers appear
			// only once it has loaded.
			ResourceManager.Instance.LoadRessource<GameObject>(ItemViewModelLoaded, "Interface/Popups/Helper/ItemDisplayers/StorageItem.prefab");
		}

		private void ItemViewModelLoaded(GameObject itemViewModelPrefab) {
			if (storageSlots == null) {
				return;
			}

			foreach (var storageSlot in storageSlots) {
				Instantiate(itemViewModelPrefab, content.transform).GetComponent<StorageItemDisplayer>().Setup(storageSlot.item, storageSlot.count);
			}
		}

		private void ChangeFilter(bool value, int index) {
			// A toggle group also fires false for the toggle being switched off; only the one
			// turning on rebuilds, and choosing the same index again is ignored.
			if (!value) {
				return;
			}
			if (currentFilterCategoryIndex == index) {
				return;
			}
			currentFilterCategoryIndex = index;
			LoadContent();
		}

		private void FilterStorage() {
			// Works on a copy so that filtering and sorting never reorder GlobalStorage's own slot
			// list.
			var beforeFiltered = new StorageSlot[GlobalStorage.Instance.Slots.Count];
			GlobalStorage.Instance.Slots.CopyTo(beforeFiltered);
			storageSlots = beforeFiltered.ToList();

			switch (currentFilterCategoryIndex) {
				case 0:
					storageSlots = storageSlots.Where(a => a.item is Configuration.Templates.ResourceTemplate).ToList();
					break;
				case 1:
					storageSlots = storageSlots.Where(a => a.item is Configuration.Templates.ProductsTemplate).ToList();
					break;
			}
			SortStorage();
		}

		private void ChangeSort(bool value, int index) {
			if (!value) {
				return;
			}
			if (currentSortCategoryIndex == index) {
				return;
			}

			currentSortCategoryIndex = index;

			if (currentSortCategoryIndex == 0) {
				alphabeticSort.color = new Color(1, 1, 1);
				numericSort.color = new Color(0.058f, 0.275f, 0.282f);
			} else {
				numericSort.color = new Color(1, 1, 1);
				alphabeticSort.color = new Color(0.058f, 0.275f, 0.282f);
			}

			LoadContent();
		}
		
		private void SortStorage() {
			// An empty list is left as it is.
			if (storageSlots == null || !storageSlots.Any()) {
				return;
			}
			if (currentSortCategoryIndex == 0) {
				// Compares the translated names with ordinal string comparison, so the order
				// follows character codes, not a culture's alphabet.
				storageSlots.Sort((a, b) => string.Compare(TranslationManager.Instance.GetTranslation(a.item.Name), TranslationManager.Instance.GetTranslation(b.item.Name), StringComparison.Ordinal));
			} else {
				// The operands are reversed to sort largest first. For example, counts 3, 10, 5
				// become 10, 5, 3.
				storageSlots.Sort((a, b) => b.count.CompareTo(a.count));
			}
		}
	}
}
