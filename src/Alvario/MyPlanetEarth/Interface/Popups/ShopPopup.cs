/*
 * Shows buyable buildings in category tabs. Setup wires each toggle under itemCategories, treating
 * child index i as category i (0–5). It hides tabs with nothing to buy and opens the remembered
 * category. Opening a category loads the ShopItem prefab, and DisplayCategoryContent then rebuilds
 * the list, marks locked items, moves them to the end, selects one item and raises
 * OnCategoryLoaded. Hide stores the selected template, so the next build reselects it. The static
 * HighlightShopItem reopens the shop on a given building: FindAndSelectBuilding picks its tab and
 * adds one-shot OnCategoryLoaded handlers that glow the item and the buy button.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TMPro;

using JaldaVex;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Enums;
using Alvario.MyPlanetEarth.Interactables.Buildings;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.IngameLevelEditor;
using Alvario.MyPlanetEarth.Manager;

using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class ShopPopup : BasePopup
    {


        [Header("ShopPopup References")]
        [SerializeField] private TextMeshProUGUI titleText = null;
        [SerializeField] private LayoutGroup content = null;
        [SerializeField] private ToggleGroup itemCategories = null;
        [SerializeField] private ShopInfoView _shopInfoView = null;

        /// <summary>
        /// The item whose template is shown in _shopInfoView; ShopItemSelected sets it.
        /// </summary>
        private ShopItem currentSelectedShopItem;
        /// <summary>
        /// Index of the open tab, 0 to 5, matching the child order of itemCategories and the switch
        /// cases below. It is not reset, so the shop reopens on the same tab.
        /// </summary>
        private int currentCategory;

        /// <summary>
        /// Template that DisplayCategoryContent preselects when it finds a matching item; Hide and
        /// FindAndSelectBuilding set it.
        /// </summary>
        private BuyableTemplate lastSelectedShopItemTemplate;

        public event Action<ShopItem> OnSelectedShopItemChanged;

        public override void Hide()
        {
            // Unity's bool conversion also treats a destroyed item as false here.
            if (currentSelectedShopItem)
            {
                lastSelectedShopItemTemplate = currentSelectedShopItem.Template;
            }
            base.Hide();
        }

        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);
            titleText.text = "Shop";
            for (int i = 0; i < itemCategories.transform.childCount; i++)
            {
                Toggle toggle = itemCategories.transform.GetChild(i).GetComponent<Toggle>();
                // Hidden tabs skip the wiring below, including the check against currentCategory,
                // so a remembered category with nothing to buy is not loaded.
                if (!HasBuyableBuildings(i))
                {
                    toggle.gameObject.SetActive(false);
                    continue;
                }
                // A for loop has one shared variable i, so each lambda needs its own copy to keep
                // its index.
                int capturedIndex = i;
                // Clears listeners added on an earlier Setup so repeated opens do not stack calls.
                toggle.onValueChanged.RemoveAllListeners();
                // SetupCategory ignores the value, so a toggle turning off also sets
                // currentCategory to its index and starts a load.
                toggle.onValueChanged.AddListener(x => SetupCategory(toggle, x, capturedIndex));
                toggle.onValueChanged.AddListener(x =>
                {
                    if (x)
                    {
                        SoundManager.Instance.PlayUISwitchTabInGame();
                    }
                });
                if (i == currentCategory)
                {
                    toggle.isOn = true;
                    // Setting isOn fires onValueChanged only if the value actually changes, so the
                    // category is also loaded directly in case the toggle was already on.
                    SetupCategory(null, true, currentCategory);
                }
            }
        }
        /// <summary>
        /// Raised at the end of each DisplayCategoryContent; the highlight handlers remove
        /// themselves on their first call.
        /// </summary>
        public event Action OnCategoryLoaded;
        private void LoadContent()
        {
            ResourceManager.Instance.LoadRessource<GameObject>(DisplayCategoryContent, "Interface/Popups/Helper/ItemDisplayers/ShopItem.prefab");
        }

        /// <summary>
        /// Any index outside 0–5 returns false, so extra toggles beyond six are hidden.
        /// </summary>
        private bool HasBuyableBuildings(int category)
        {
            switch (category)
            {
                case 0: return EnergyBuildingsTemplate.GetBuyableBuildings().Any();
                case 1: return RessourceBuildingTemplate.GetBuyableBuildings().Any();
                case 2: return ProductionBuildingsTemplate.GetBuyableBuildings().Any();
                case 3: return HousesTemplate.GetBuyableBuildings().Any();
                case 4: return RecyclingBuildingsTemplate.GetBuyableBuildings().Any();
                case 5: return SocialBuildingsTemplate.GetBuyableBuildings().Any();
            }
            return false;
        }

        /// <summary>
        /// Copies the derived templates into a base-type list; an unknown category gives an empty
        /// list.
        /// </summary>
        private List<BuildingsTemplate> GetBuyableBuildings()
        {
            List<BuildingsTemplate> templates = new List<BuildingsTemplate>();
            switch (currentCategory)
            {
                case 0: EnergyBuildingsTemplate.GetBuyableBuildings().ForEach(x => templates.Add(x)); break;
                case 1: RessourceBuildingTemplate.GetBuyableBuildings().ForEach(x => templates.Add(x)); break;
                case 2: ProductionBuildingsTemplate.GetBuyableBuildings().ForEach(x => templates.Add(x)); break;
                case 3: HousesTemplate.GetBuyableBuildings().ForEach(x => templates.Add(x)); break;
                case 4: RecyclingBuildingsTemplate.GetBuyableBuildings().ForEach(x => templates.Add(x)); break;
                case 5: SocialBuildingsTemplate.GetBuyableBuildings().ForEach(x => templates.Add(x)); break;
            }
            return templates;
        }

        private List<ShopItem> shopItems = new();
        private void DisplayCategoryContent(GameObject shopItemPrefab)
        {
            foreach (Transform item in content.transform)
            {
                Destroy(item.gameObject);
            }

            List<BuildingsTemplate> templates = GetBuyableBuildings();

            List<TechnologiesTemplate> technologies = Config.Instance.GetConfigs<TechnologiesTemplate>((int)ESubconfigID.Technologies);

            ShopItem firstUnlockedShopItem = null;
            // A new list replaces the old one, so the coroutine waiting on shopItems sees only
            // items of this build.
            shopItems = new();
            foreach (var template in templates)
            {
                ShopItem newShopItem = Instantiate(shopItemPrefab).GetComponent<ShopItem>();
                newShopItem.transform.SetParent(content.transform);
                newShopItem.transform.localScale = Vector3.one;

                newShopItem.Setup(template, this);
                shopItems.Add(newShopItem);
                newShopItem.OnSelected += ShopItemSelected;

                // Mark locked items
                {
                    // Takes the first technology whose BuildingIDs contains this building's Id;
                    // technologies with null BuildingIDs are skipped.
                    TechnologiesTemplate foundTechTemplate = technologies.Find((x) => x.BuildingIDs != null && x.BuildingIDs.Contains(template.Id));
                    if (foundTechTemplate != null)
                    {
                        // An item tied to a technology is locked only by that technology, not by
                        // price, and is never locked while the in-game level editor is active.
                        if (!(IngameLevelEditorManager.Instance != null && IngameLevelEditorManager.Instance.InEditor)
                            && !GameManager.Instance.TechnologyUpgrades.IsTechnologyUnlocked(foundTechTemplate.Id))
                        {
                            // Required tech is not unlocked yet
                            newShopItem.MarkLocked();
                        }
                    }
                    else if (newShopItem.Template.BuildPrice > GameManager.Instance.Money)
                    {
                        // No tech required, but too expensive
                        newShopItem.MarkLocked();
                    }
                }

                // Despite its name, this holds the first item created, whether locked or not,
                // unless a later item matches the remembered template.
                if (firstUnlockedShopItem == null)
                {
                    firstUnlockedShopItem = newShopItem;
                }
                // Templates are compared by reference. For example, if the remembered template is
                // the third one, the third item wins over the first.
                if (lastSelectedShopItemTemplate != null && newShopItem.Template == lastSelectedShopItemTemplate)
                {
                    firstUnlockedShopItem = newShopItem;
                }
            }
            // Put locked at the end
            foreach (ShopItem shopItem in shopItems)
            {
                if (shopItem.Locked)
                {
                    shopItem.transform.SetAsLastSibling();
                }
            }
            // With no templates this passes null, and ShopItemSelected returns without changing
            // the selection.
            ShopItemSelected(firstUnlockedShopItem);
            // Rebuilds the layout now so item positions reflect the new children and order within
            // this frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(content.GetComponent<RectTransform>());
            OnCategoryLoaded?.Invoke();
        }

        private void SetupCategory(Toggle toggle, bool value, int index)
        {
            currentCategory = index;
            LoadContent();
        }

        /// <summary>
        /// A null item is ignored, so the previous selection and info view stay in place.
        /// </summary>
        private void ShopItemSelected(ShopItem shopItem)
        {
            if (shopItem == null)
            {
                return;
            }
            currentSelectedShopItem = shopItem;
            _shopInfoView.Setup(shopItem.Template);
            OnSelectedShopItemChanged?.Invoke(shopItem);
        }

        #region HighlitingMethods

        /// <summary>
        /// Closes all popups, opens a new shop, and once it has loaded calls FindAndSelectBuilding;
        /// a null template does nothing.
        /// </summary>
        public static void HighlightShopItem(BuildingsTemplate template)
        {
            if (template == null)
            {
                return;
            }
            PopupManager.Instance.HideAllPopups();
            var callback = PopupManager.Instance.ShowPopup<ShopPopup>(new object[] { });
            callback.onLoaded += (popup) => ((ShopPopup)popup).FindAndSelectBuilding(template);
        }

        private BuildingsTemplate buildingToHighlight;

        /// <summary>
        /// The tab is the first category whose config list contains the building; if none does, tab
        /// stays 0. Storing the template in lastSelectedShopItemTemplate makes
        /// DisplayCategoryContent preselect it.
        /// </summary>
        public void FindAndSelectBuilding(BuildingsTemplate building)
        {
            int tab = 0;

            buildingToHighlight = building;
            lastSelectedShopItemTemplate = building;

            if (EnergyBuildingsTemplate.GetConfigs().Contains(building))
            {
                tab = 0;
            }
            else if (RessourceBuildingTemplate.GetConfigs().Contains(building))
            {
                tab = 1;
            }
            else if (ProductionBuildingsTemplate.GetConfigs().Contains(building))
            {
                tab = 2;
            }
            else if (HousesTemplate.GetConfigs().Contains(building))
            {
                tab = 3;
            }
            else if (RecyclingBuildingsTemplate.GetConfigs().Contains(building))
            {
                tab = 4;
            }
            else if (SocialBuildingsTemplate.GetConfigs().Contains(building))
            {
                tab = 5;
            }
            SetupCategory(null, false, tab);
            // Both handlers run on the next OnCategoryLoaded and then unsubscribe themselves.
            OnCategoryLoaded += SetupHighlighterShopItem;
            OnCategoryLoaded += SetupHighlighterBuyButton;
        }
        private void SetupHighlighterShopItem()
        {
            OnCategoryLoaded -= SetupHighlighterShopItem;
            StartCoroutine(HighlightShopItem());
        }
        private System.Collections.IEnumerator HighlightShopItem()
        {
            // Waits until the list holds items, then matches by Id rather than by reference.
            yield return new WaitUntil(() => shopItems.Count > 0);
            ShopItem shopItem = shopItems.Find(x => x.Template.Id == buildingToHighlight.Id);
            if (shopItem != null)
            {
                ShopItemSelected(shopItem);
                HighlightingManager.Instance.SpawnHighlighterOneshot(
                                        HighlightingManager.Instance.GlowHighlightingPrefab,
                                        shopItem.transform,
                                        HighlightAnimationTypes.Square,
                                        shopItem.DefaultBackground);
            }
        }

        /// <summary>
        /// Glows the buy button of the info view once, on the first category load after
        /// FindAndSelectBuilding.
        /// </summary>
        private void SetupHighlighterBuyButton()
        {
            OnCategoryLoaded -= SetupHighlighterBuyButton;
            Button button = _shopInfoView.BuyButton;
            HighlightingManager.Instance.SpawnHighlighterOneshot(
                                        HighlightingManager.Instance.GlowHighlightingPrefab,
                                        button.transform,
                                        HighlightAnimationTypes.Button,
                                        button);
        }
        #endregion
    }
}
