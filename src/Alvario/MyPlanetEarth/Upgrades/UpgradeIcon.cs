/*
 * Renders one upgrade as a clickable icon and, when clicked, either opens an unlock popup or
 * navigates to the popup where that upgrade lives and highlights it there. Setup must be called
 * first: it stores the view data and interaction mode, then sets the border by upgrade type, loads
 * the icon, tints it and wires the button. UpdateUI can be called again later to refresh the tint
 * after the unlock or lock state changes. Navigation for technologies and education programs falls
 * back to the shop when the needed social building does not exist yet.
 */
using System.Collections.Generic;
using TMPro;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables.Buildings.SocialBuildings;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Upgrades {
    
    public class UpgradeIcon : MonoBehaviour {
        public enum InteractionType {
            NONE,
            SHOW_POPUP,
            LINK_UPGRADE
        }
        
        public Button Button => _button;

        [SerializeField] private Image _borderIcon;
        [SerializeField] private Image _icon;
        [SerializeField] private Button _button;
        
        [SerializeField] private List<Sprite> _borderSprites;

        private Interface.Popups.Helper.Upgrades.UpgradeViewData _data;
        private InteractionType _type;

        /// <summary>
        /// Returns the asynchronous load operation for the icon prefab rather than an instance.
        /// </summary>
        public static AssetLoadOperation<GameObject> LoadResource() {
            string path = "Interface/Popups/Helper/UpgradeView/UpgradeIcon.prefab";
            return ResourceManager.Instance.LoadRessource<GameObject>(path);
        }

        public void Setup(Interface.Popups.Helper.Upgrades.UpgradeViewData data, InteractionType type = InteractionType.LINK_UPGRADE) {
            // A null data leaves the icon untouched, with no border, tint or click handler.
            if (data == null) return;
            _data = data;
            _type = type;
            
            SetBorder();
            SetIcon();
            UpdateUI();
            SetupButton();
        }

        public void UpdateUI() {
            SetColor();
        }

        private void SetupButton() {
            // In navigation input mode links are turned off, which sends control to the disabling
            // branch at the end.
            if (InputModeManager.IsCurrentInputMode<Input.NavigationInputMode>()) {
                _type = InteractionType.NONE;
            }

            // Listeners are added, not replaced, so each call to Setup adds another click sound
            // and action to the same button.
            if (SoundManager.Instance) {
                _button.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            }

            if (_type == InteractionType.SHOW_POPUP) {
                _button.onClick.AddListener(() => _data.ShowUnlockPopup());
                return;
            }

            if (_type == InteractionType.LINK_UPGRADE) {
                switch (_data.GetUpgradeType()) {
                    case Interface.Popups.Helper.Upgrades.UpgradeType.TECHNOLOGY: 
                        _button.onClick.AddListener(() => LinkTechnologyRequirement());
                        break;
                    case Interface.Popups.Helper.Upgrades.UpgradeType.BUILDING_UPGRADE: 
                        _button.onClick.AddListener(() => LinkBuildingRequirement());
                        break;
                    case Interface.Popups.Helper.Upgrades.UpgradeType.EDUCATION_PROGRAM: 
                        _button.onClick.AddListener(() => LinkEducationProgramRequirement());
                        break;
                    case Interface.Popups.Helper.Upgrades.UpgradeType.GLOBAL_UPGRADE: 
                        _button.onClick.AddListener(() => LinkGlobalUpgradeRequirement());
                        break;
                    // An unrecognized upgrade type returns early, leaving the button enabled with
                    // only the click sound attached.
                    default: return;
                }
                return;
            }
            
            // Reached for NONE; removing all listeners also drops the click sound added above
            // before the button is disabled.
            _button.onClick.RemoveAllListeners();
            _button.enabled = false;
        }

        private void SetBorder() {
            // Border sprite index and scale per type: building upgrade uses 0 at 0.95, technology
            // uses 1 at 0.85, and global upgrade (2) and education program (3) use 0.75;
            // _borderSprites needs at least four entries. Other types keep the prefab's border.
            switch (_data.GetUpgradeType()) {
                case Interface.Popups.Helper.Upgrades.UpgradeType.BUILDING_UPGRADE: 
                    _borderIcon.overrideSprite = _borderSprites[0];
                    _borderIcon.rectTransform.localScale = Vector3.one * 0.95f;
                    break;
                case Interface.Popups.Helper.Upgrades.UpgradeType.TECHNOLOGY: 
                    _borderIcon.overrideSprite = _borderSprites[1];
                    _borderIcon.rectTransform.localScale = Vector3.one * 0.85f;
                    break;
                case Interface.Popups.Helper.Upgrades.UpgradeType.GLOBAL_UPGRADE: 
                    _borderIcon.overrideSprite = _borderSprites[2];
                    _borderIcon.rectTransform.localScale = Vector3.one * 0.75f;
                    break;
                case Interface.Popups.Helper.Upgrades.UpgradeType.EDUCATION_PROGRAM: 
                    _borderIcon.overrideSprite = _borderSprites[3];
                    _borderIcon.rectTransform.localScale = Vector3.one * 0.75f;
                    break;
                default: break;
            }
        }

        private void SetIcon() {
            Interface.IconLoader.LoadTechnologyIcon(_data.Template, _icon);
        }

        private void SetColor() {
            // Locked wins over unlocked: an upgrade reporting both gets gray, one that is only
            // unlocked gets green, and one that is neither stays white. Each image keeps its own
            // current alpha.
            Color color = _data.IsUpgradeUnlocked ? Color.green : Color.white;
            color = _data.IsUpgradeLocked ? new Color(.3f,.3f,.3f,1f) : color;
            _icon.color = new Color(color.r, color.g, color.b, _icon.color.a);
            _borderIcon.color = new Color(color.r, color.g, color.b, _borderIcon.color.a);
        }

        private void LinkTechnologyRequirement() {
            // With a University built, this reuses an already open UniversityPopup, or closes
            // everything and opens one for that building, highlighting once it has loaded; without
            // one, it opens the shop and preselects a building there.
            University university = BuildingManager.Instance.GetSocialBuilding<University>();
            if (university != null) {
                UniversityPopup popup = PopupManager.Instance.GetOpenPopup<UniversityPopup>();
                if (popup != null) {
                    HighlightRequirement(popup);
                    return;
                }
                
                PopupManager.Instance.HideAllPopups();
                PopupManager.Instance.ShowPopup<UniversityPopup>(new object[]{university}).onLoaded += (x) => {
                    HighlightRequirement(x);
                };
                return;
            }
            PopupManager.Instance.HideAllPopups();
            PopupManager.Instance.ShowPopup<ShopPopup>().onLoaded += LinkToUniversityShopItem;
        }

        private void LinkBuildingRequirement() {
            BasePopup popup = PopupManager.Instance.GetOpenPopup<BuildingPopupDeprecated>();
            if (popup == null) {
                popup = PopupManager.Instance.GetOpenPopup<BuildingPopup>();
            }
            
            if (popup != null) {
                // An open BuildingPopup for a different building is replaced by that building's
                // own UI; a deprecated popup or a matching BuildingPopup is highlighted directly.
                // With no building popup open, the click does nothing.
                if (popup is BuildingPopup buildingPopup && !buildingPopup.HasBuilding(_data.GetBuilding())) {
                    PopupManager.Instance.HideAllPopups();
                    _data.GetBuilding().ShowUI().onLoaded += (x) => {
                        HighlightRequirement(x);
                    };
                } else {
                    HighlightRequirement(popup);
                }
            }
        }
        
        private void LinkGlobalUpgradeRequirement() {
            BasePopup popup = PopupManager.Instance.GetOpenPopup<BuildingPopupDeprecated>();
            if (popup == null) {
                popup = PopupManager.Instance.GetOpenPopup<BuildingPopup>();
            }
            // Passes whatever building popup is open, possibly null; the highlight itself only
            // happens when the popup is a TownhallPopup or CultureCentrumPopup.
            HighlightRequirement(popup);
        }
        
        private void LinkEducationProgramRequirement() {
            // Mirrors LinkTechnologyRequirement, using the School building and SchoolPopup.
            School school = BuildingManager.Instance.GetSocialBuilding<School>();
            if (school != null) {
                SchoolPopup popup = PopupManager.Instance.GetOpenPopup<SchoolPopup>();
                if (popup != null) {
                    HighlightRequirement(popup);
                    return;
                }
                
                PopupManager.Instance.HideAllPopups();
                PopupManager.Instance.ShowPopup<SchoolPopup>(new object[]{school}).onLoaded += (x) => {
                    HighlightRequirement(x);
                };
                return;
            }
            PopupManager.Instance.HideAllPopups();
            PopupManager.Instance.ShowPopup<ShopPopup>().onLoaded += LinkToSchoolShopItem;
        }

        private void HighlightRequirement(BasePopup popup) {
            // Hides the popup that contains this icon before highlighting in the target popup. The
            // popup's type is tested first for technologies, then the template's type picks the
            // branch; the education branch casts the popup to SchoolPopup.
            UIUtility.HideParentPopup(this);
            if (popup is UniversityPopup university) {
                university.HighlightTechnology((TechnologiesTemplate)_data.Template);
            } else if (_data.Template is EducationProgramTemplate template) {
                ((SchoolPopup)popup).HighlightEducationProgram(template);
            } else if (_data.Template is UpgradesTemplate upgradesTemplate) {
                if (popup is BuildingPopupDeprecated building) {
                    building.FindAndSelectUpgrade(upgradesTemplate);
                } else if (popup is BuildingPopup buildingPopup) {
                    buildingPopup.HighlightUpgrade(upgradesTemplate);
                }
            } else if (_data.Template is GlobalUpgradesTemplate globalUpgradesTemplate) {
                if (popup is TownhallPopup townhallPopup) {
                    townhallPopup.HighlightGlobalUpgrade(globalUpgradesTemplate);
                } else if (popup is CultureCentrumPopup cultureCentrumPopup) {
                    cultureCentrumPopup.HighlightGlobalUpgrade(globalUpgradesTemplate);
                }
            }
        }

        /// <summary>
        /// Registered as the shop popup's onLoaded handler; selects the social building template
        /// with fixed id 24 in the shop.
        /// </summary>
        private void LinkToUniversityShopItem(BasePopup popup) {
            var uniTemplate = Configuration.Templates.BuildingsTemplate.GetSocialBuildingTemplate(24);
            ((ShopPopup)popup).FindAndSelectBuilding(uniTemplate);
        }
        
        /// <summary>
        /// Same as LinkToUniversityShopItem, but with fixed id 36.
        /// </summary>
        private void LinkToSchoolShopItem(BasePopup popup) {
            var uniTemplate = Configuration.Templates.BuildingsTemplate.GetSocialBuildingTemplate(36);
            ((ShopPopup)popup).FindAndSelectBuilding(uniTemplate);
        }
    }
}
