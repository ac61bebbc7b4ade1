/*
 * Shows one item the player can buy: a technology, a building upgrade, an education program or a
 * global upgrade, picked by the first setup argument. It fills in the item's translated title,
 * description and price, and an icon that loads asynchronously. Each variant then puts the popup
 * in one of three states. If the item is owned, the price and button row are hidden. If it can be
 * unlocked and paid for, the buy button charges the price, unlocks it and closes the popup.
 * Otherwise a cant-buy button reports why on click. Building upgrades add a locked state, and
 * their blocked button can jump to where the missing technology is obtained, through the Link
 * helpers and HighlightRequirement.
 */
using System;
using System.Linq;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.SocialBuildings;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Social
{
    /// <summary>
    /// Every field is a serialized scene reference, so each Setup call rewrites these UI elements
    /// for the item being shown rather than keeping data of its own.
    /// </summary>
    public class UnlockPopup : BasePopup
    {
        [Header("UnlockTechnologyPopup References")]
        [SerializeField] TMPro.TextMeshProUGUI title;
        [SerializeField] Image icon;
        [SerializeField] TMPro.TextMeshProUGUI description;
        [SerializeField] TMPro.TextMeshProUGUI priceText;
        /// <summary>
        /// Container for requirement icons; each Setup variant destroys all of its children through
        /// ClearRequirementIcons before filling in the popup.
        /// </summary>
        [SerializeField] HorizontalLayoutGroup requiredTechnologyIconsParent;
        [SerializeField] Button buyButton;
        /// <summary>
        /// Shown in place of buyButton when the item cannot be bought; clicking it only reports the
        /// reason with fade-out text, and for building upgrades it may also link to the needed
        /// technology.
        /// </summary>
        [SerializeField] Button cantBuyButton;
        [SerializeField] TMPro.TextMeshProUGUI buttonText;
        /// <summary>
        /// Holds the price display; hidden once the item is already unlocked, or locked in the
        /// upgrade case.
        /// </summary>
        [SerializeField] GameObject priceParent;
        [SerializeField] Popups.Helper.UpgradeDeactivateButton deactivateButton;

        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);
            
            // Argument 0 selects the variant; the arguments after it must match that variant's
            // expected types and order.
            UnlockPopupType unlockType = GetArgument<UnlockPopupType>(arguments, 0);

            // An UnlockPopupType without a case here leaves the texts and buttons untouched.
            switch (unlockType)
            {
                case UnlockPopupType.TECHNOLOGY:
                    TechnologiesTemplate template = GetArgument<TechnologiesTemplate>(arguments, 1);
                    Setup(template);
                    break;
                case UnlockPopupType.BUILDING_UPGRADE:
                    UpgradesTemplate upgradesTemplate = GetArgument<UpgradesTemplate>(arguments, 1);
                    // Only building upgrades take a third argument, the Building whose own
                    // UpgradeState decides ownership and lockout.
                    Building building = GetArgument<Building>(arguments, 2);
                    Setup(upgradesTemplate, building);
                    break;
                case UnlockPopupType.EDUCATION_PROGRAM:
                    EducationProgramTemplate educationProgram = GetArgument<EducationProgramTemplate>(arguments, 1);
                    Setup(educationProgram);
                    break;
                case UnlockPopupType.GLOBAL_UPGRADE:
                    GlobalUpgradesTemplate globalUpgradeTemplate = GetArgument<GlobalUpgradesTemplate>(arguments, 1);
                    Setup(globalUpgradeTemplate);
                    break;
            }
            
            // Runs after the switch, so it acts on the buy button as the chosen variant left it.
            buyButton.HandleGameOver();
        }

        #region Setup
        
        private void Setup(TechnologiesTemplate technologiesTemplate)
        {
            // Translation keys are the template name plus a suffix; a name of "Solar" would read
            // "Solar_technology" and "Solar_technologydescription".
            title.text = TranslationManager.Instance.GetTranslation(technologiesTemplate.Name + "_technology");
            description.text = TranslationManager.Instance.GetTranslation(technologiesTemplate.Name + "_technologydescription");
            priceText.text = technologiesTemplate.Price.ToString();
            
            deactivateButton.Setup(this, technologiesTemplate);
            
            ClearRequirementIcons();
            // The icon arrives asynchronously; the callback swaps the sprite in whenever loading
            // finishes, possibly after the rest of Setup has run.
            IconLoader.LoadTechnologyIcon(technologiesTemplate).OnDone += x =>
            {
                icon.overrideSprite = x.Asset;
            };
            
            SetupRequirements(technologiesTemplate);

            // An already unlocked technology skips all button wiring; returning early leaves no
            // click listeners added for it.
            if (GameManager.Instance.TechnologyUpgrades.IsTechnologyUnlocked(technologiesTemplate.Id))
            {
                priceParent.SetActive(false);
                // Hides the buy button's grandparent object, which takes the buy button out of
                // view along with it.
                buyButton.transform.parent.parent.gameObject.SetActive(false);
                return;
            }
            
            bool unlockable = GameManager.Instance.TechnologyUpgrades.IsTechnologyUnlockable(technologiesTemplate);

            // Both conditions must hold: with Money 200, price 150 and the technology unlockable,
            // the buy button is shown; with Money 100 the cant-buy branch runs.
            if (unlockable && GameManager.Instance.Money >= technologiesTemplate.Price)
            {
                buyButton.gameObject.SetActive(true);
                cantBuyButton.gameObject.SetActive(false);

                // The lambda captures this template, so the click unlocks exactly the item that
                // was set up.
                buyButton.onClick.AddListener(() => UnlockTechnology(technologiesTemplate));

                if (SoundManager.Instance)
                {
                    buyButton.onClick.AddListener(SoundManager.Instance.PlayUIUnlockTechnology);
                }
            }
            else
            {
                buyButton.gameObject.SetActive(false);
                cantBuyButton.gameObject.SetActive(true);
                
                // Money is checked first, so when the player lacks both money and prerequisites
                // only the money error is shown.
                if (GameManager.Instance.Money < technologiesTemplate.Price)
                {
                    cantBuyButton.onClick.AddListener(() =>
                    {
                        Effects.TextEffects.SpawnFadeOutText(cantBuyButton.GetComponent<RectTransform>(), "moneyError");
                    });
                }
                else if(!unlockable)
                {
                    cantBuyButton.onClick.AddListener(() =>
                    {
                        Effects.TextEffects.SpawnFadeOutText(cantBuyButton.GetComponent<RectTransform>(), "technologyError");
                    });
                }

                if (SoundManager.Instance)
                {
                    cantBuyButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
                }
            }
        }
        
        private void SetupRequirements(TechnologiesTemplate technologiesTemplate)
        {
        }

        /// <summary>
        /// Sends the player to where a required technology is bought. The first University among
        /// the placed buildings is used. If its popup is already open, the technology is
        /// highlighted there. If not, all popups are hidden and the University popup opens, with
        /// the highlight applied on load. With no University placed, the shop opens on the
        /// University item instead.
        /// </summary>
        private void LinkTechnologyRequirement(TechnologiesTemplate template)
        {
            University university = (University) BuildingManager.Instance.GetBuildings().Where(x => x is University)
                .FirstOrDefault();
            if (university != null)
            {
                UniversityPopup openPopup = PopupManager.Instance.GetOpenPopup<UniversityPopup>();
                if (openPopup != null)
                {
                    HighlightRequirement(openPopup, template);
                }
                else
                {
                    PopupManager.Instance.HideAllPopups();
                    // Highlighting waits for onLoaded because the popup's contents do not exist
                    // until it finishes loading.
                    PopupManager.Instance.ShowPopup<UniversityPopup>(university).onLoaded += x =>
                    {
                        HighlightRequirement(x, template);
                    };
                }
            }
            else
            {
                PopupManager.Instance.HideAllPopups();
                PopupManager.Instance.ShowPopup<ShopPopup>().onLoaded += LinkToUniversityShopItem;
            }
        }

        private void LinkBuildingRequirement(UpgradesTemplate template)
        {
            BuildingPopupDeprecated openPopup = PopupManager.Instance.GetOpenPopup<BuildingPopupDeprecated>();
                HighlightRequirement(openPopup, template);
        }

        private void LinkGlobalUpgradeRequirement(GlobalUpgradesTemplate template)
        {
            BuildingPopupDeprecated openPopup = PopupManager.Instance.GetOpenPopup<BuildingPopupDeprecated>();
                HighlightRequirement(openPopup, template);
        }

        private void LinkEducationProgramRequirement(EducationProgramTemplate template)
        {
            // Same pattern as the technology link, but for the first School and its education
            // programs.
            School school = (School) BuildingManager.Instance.GetBuildings().Where(x => x is School)
                .FirstOrDefault();
            if (school != null)
            {
                SchoolPopup openPopup = PopupManager.Instance.GetOpenPopup<SchoolPopup>();
                if (openPopup != null)
                {
                    HighlightRequirement(openPopup, template);
                }
                else
                {
                    PopupManager.Instance.HideAllPopups();
                    PopupManager.Instance.ShowPopup<SchoolPopup>(school).onLoaded += x =>
                    {
                        HighlightRequirement(x, template);
                    };
                }
            }
            else
            {
                // With no School placed, the shop is opened on the School item so the player can
                // build one.
                PopupManager.Instance.ShowPopup<ShopPopup>().onLoaded += LinkToSchoolShopItem;
            }
        }

        /// <summary>
        /// Dispatches on the target popup first and then on the template type. A UniversityPopup
        /// always receives a technology highlight. The other popups are matched by the template:
        /// education programs go to a SchoolPopup, building upgrades to the building popup, and
        /// global upgrades to the Townhall or CultureCentrum popup.
        /// </summary>
        private void HighlightRequirement(BasePopup popup, AbstractTemplate requiredUpgrade)
        {
            if (popup is UniversityPopup university)
            {
                university.HighlightTechnology((TechnologiesTemplate) requiredUpgrade);
            }
            else if (requiredUpgrade is EducationProgramTemplate educationProgram)
            {
                ((SchoolPopup) popup).HighlightEducationProgram(educationProgram);
            }
            else if (requiredUpgrade is UpgradesTemplate upgrade)
            {
                ((BuildingPopupDeprecated) popup).FindAndSelectUpgrade(upgrade);
            }
            else if (requiredUpgrade is GlobalUpgradesTemplate globalUpgrade)
            {
                // A global upgrade whose popup is neither a TownhallPopup nor a
                // CultureCentrumPopup gets no highlight, but this popup still closes below.
                if (popup is TownhallPopup townhallPopup)
                {
                    townhallPopup.HighlightGlobalUpgrade(globalUpgrade);
                }
                else if (popup is CultureCentrumPopup cultureCentrumPopup)
                {
                    cultureCentrumPopup.HighlightGlobalUpgrade(globalUpgrade);
                }
            }

            // Closes this unlock popup after every dispatch, leaving the highlighted target popup
            // in front.
            Hide();
        }

        /// <summary>
        /// Colours a requirement icon green when it is met and red when it is not, and only an
        /// unmet requirement gets a click that runs linkRequirement. All of this happens inside the
        /// icon-load callback, so it applies once the sprite arrives.
        /// </summary>
        private void SetupRequirementIcon(GameObject displayer, AbstractTemplate template,
            bool unlocked, Action linkRequirement)
        {
            IconLoader.LoadTechnologyIcon(template.Name).OnDone += y =>
            {
                displayer.GetComponent<Image>().overrideSprite = y.Asset;
                if (!unlocked)
                {
                    displayer.GetComponent<Image>().color = Color.red;
                    displayer.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        linkRequirement.Invoke();
                    });
                }
                else
                {
                    displayer.GetComponent<Image>().color = Color.green;
                }
            };

        }

        private void ClearRequirementIcons()
        {
            // Destroy takes effect at the end of the frame, so the children are still present
            // while this loop walks the Transform's child list.
            foreach (Transform t in requiredTechnologyIconsParent.transform)
            {
                Destroy(t.gameObject);
            }
        }
        
        private void Setup(UpgradesTemplate upgradesTemplate, Building building)
        {
            title.text = TranslationManager.Instance.GetTranslation(upgradesTemplate.Name + "_upgrade");
            description.text = TranslationManager.Instance.GetTranslation(upgradesTemplate.Name + "_upgradedescription");
            priceText.text = upgradesTemplate.Price.ToString();
            
            ClearRequirementIcons();
            // Unlike the other variants, the building is passed too, since upgrade state belongs
            // to each building.
            deactivateButton.Setup(this, building, upgradesTemplate);
            
            IconLoader.LoadTechnologyIcon(upgradesTemplate).OnDone += x =>
            {
                icon.overrideSprite = x.Asset;
            };

            // Finds the first technology whose UpgradeIDs lists this upgrade; Find yields null
            // when none does, and the later checks treat that as no technology required.
            TechnologiesTemplate neededTechnology =
                TechnologiesTemplate.GetConfigs().Find(x => x.UpgradeIDs != null && x.UpgradeIDs.Contains(upgradesTemplate.Id));
            
            LoadNeededUpgradesAndTechnologyIcons(neededTechnology, upgradesTemplate, building);
            CheckIfPurchasable(neededTechnology, upgradesTemplate, building);
        }

        private void LoadNeededUpgradesAndTechnologyIcons(TechnologiesTemplate neededTechnology, UpgradesTemplate upgradesTemplate, Building building)
        {
        }

        /// <summary>
        /// The checks run in a fixed order: unlocked on this building, then locked, then buyable.
        /// Only when all three fail is the cant-buy button shown.
        /// </summary>
        private void CheckIfPurchasable(TechnologiesTemplate neededTechnology, UpgradesTemplate upgradesTemplate, Building building)
        {
            if (building.UpgradeState.IsUpgradeUnlocked(upgradesTemplate.Id))
            {
                priceParent.SetActive(false);
                buyButton.transform.parent.parent.gameObject.SetActive(false);
            }
            else if (building.UpgradeState.IsUpgradeLocked(upgradesTemplate.Id))
            {
                priceParent.SetActive(false);
                // A locked upgrade keeps the buy button visible but relabelled and
                // non-interactable, rather than switching to the cant-buy button.
                buttonText.text = TranslationManager.Instance.GetTranslation("locked");
                buyButton.interactable = false;
            }
            else if (IsUpgradeUnlockable(neededTechnology, upgradesTemplate, building))
            {
                buyButton.interactable = true;
                buyButton.onClick.AddListener(() => UnlockUpgrade(upgradesTemplate, building));
                if (SoundManager.Instance)
                {
                    buyButton.onClick.AddListener(SoundManager.Instance.PlayUIUnlockTechnology);
                }
            }
            else
            {
                buyButton.gameObject.SetActive(false);
                cantBuyButton.gameObject.SetActive(true);

                // The message is fixed at setup time: with Money 100 and price 150 it is
                // "moneyError", while with enough money the failure must come from prerequisites,
                // giving "technologyError".
                string error = GameManager.Instance.Money < upgradesTemplate.Price ? "moneyError" : "technologyError";
                cantBuyButton.onClick.AddListener(() =>
                {
                    Effects.TextEffects.SpawnFadeOutText(cantBuyButton.GetComponent<RectTransform>(), error);
                });
                // The jump to the required technology is offered only when money is not the
                // problem, since only then is a missing prerequisite the blocker.
                if (GameManager.Instance.Money >= upgradesTemplate.Price)
                {
                    cantBuyButton.onClick.AddListener(() => LinkTechnologyRequirement(neededTechnology));
                }
                
                if (SoundManager.Instance)
                {
                    cantBuyButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
                }
            }
        }

        /// <summary>
        /// Checks the needed technology, then the building's own rules, then money. With no needed
        /// technology, the first check passes; if that technology is locked, the result is false
        /// whatever the money. For example, with the technology unlocked, the building allowing it
        /// and Money 150 against price 150, the result is true, since the comparison is inclusive.
        /// </summary>
        private bool IsUpgradeUnlockable(TechnologiesTemplate neededTechnology, UpgradesTemplate upgradesTemplate, Building building)
        {

            bool unlockable = true;

            if (neededTechnology != null)
            {
                unlockable = GameManager.Instance.TechnologyUpgrades.IsTechnologyUnlocked(neededTechnology.Id);
            }

            if (unlockable)
            {
                unlockable = building.UpgradeState.IsUpgradeUnlockable(upgradesTemplate);
            }

            return unlockable && GameManager.Instance.Money >= upgradesTemplate.Price;
        }
        
        private void Setup(EducationProgramTemplate educationProgram)
        {
            // Education programs read the same "_technology" and "_technologydescription" key
            // suffixes as technologies.
            title.text = TranslationManager.Instance.GetTranslation(educationProgram.Name + "_technology");
            description.text = TranslationManager.Instance.GetTranslation(educationProgram.Name + "_technologydescription");
            priceText.text = educationProgram.Price.ToString();
            ClearRequirementIcons();
            
            deactivateButton.Setup(this, educationProgram);
            
            IconLoader.LoadTechnologyIcon(educationProgram).OnDone += x =>
            {
                icon.overrideSprite = x.Asset;
            };
            
            // Ownership comes from the game-wide education program state rather than from any
            // particular School.
            if (GameManager.Instance.EducationProgramUpgrades.IsEducationProgramUnlocked(educationProgram.Id))
            {
                priceParent.SetActive(false);
                buyButton.transform.parent.parent.gameObject.SetActive(false);
                return;
            }
            
            // Prerequisites are judged by EducationProgramUpgrades; the money and message rules
            // below match the technology variant.
            bool unlockable = GameManager.Instance.EducationProgramUpgrades.IsEducationProgramUnlockable(educationProgram);

            if (unlockable && GameManager.Instance.Money >= educationProgram.Price)
            {
                buyButton.gameObject.SetActive(true);
                cantBuyButton.gameObject.SetActive(false);

                buyButton.onClick.AddListener(() => UnlockEducationProgram(educationProgram));

                if (SoundManager.Instance)
                {
                    buyButton.onClick.AddListener(SoundManager.Instance.PlayUIUnlockTechnology);
                }
            }
            else
            {
                buyButton.gameObject.SetActive(false);
                cantBuyButton.gameObject.SetActive(true);

                if (GameManager.Instance.Money < educationProgram.Price)
                {
                    cantBuyButton.onClick.AddListener(() =>
                    {
                        Effects.TextEffects.SpawnFadeOutText(cantBuyButton.GetComponent<RectTransform>(), "moneyError");
                    });
                }
                else if(!unlockable)
                {
                    cantBuyButton.onClick.AddListener(() =>
                    {
                        Effects.TextEffects.SpawnFadeOutText(cantBuyButton.GetComponent<RectTransform>(), "technologyError");
                    });
                }
                
                if (SoundManager.Instance)
                {
                    cantBuyButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
                }
            }
        }
        
        private void Setup(GlobalUpgradesTemplate globalUpgradeTemplate)
        {
            title.text = TranslationManager.Instance.GetTranslation(globalUpgradeTemplate.Name + "_upgrade");
            description.text = TranslationManager.Instance.GetTranslation(globalUpgradeTemplate.Name + "_upgradedescription");
            priceText.text = globalUpgradeTemplate.Price.ToString();
            ClearRequirementIcons();
            
            deactivateButton.Setup(this, globalUpgradeTemplate);
            
            IconLoader.LoadTechnologyIcon(globalUpgradeTemplate).OnDone += x =>
            {
                icon.overrideSprite = x.Asset;
            };
            
            // Global upgrades are tracked game-wide in GlobalUpgrades, not per building, so no
            // Building argument is needed.
            if (GameManager.Instance.GlobalUpgrades.IsGlobalUpgradeUnlocked(globalUpgradeTemplate.Id))
            {
                priceParent.SetActive(false);
                buyButton.transform.parent.parent.gameObject.SetActive(false);
                return;
            }

            bool unlockable =
                GameManager.Instance.GlobalUpgrades.IsGlobalUpgradeUnlockable(globalUpgradeTemplate);

            if (unlockable && GameManager.Instance.Money >= globalUpgradeTemplate.Price)
            {
                buyButton.gameObject.SetActive(true);
                cantBuyButton.gameObject.SetActive(false);

                buyButton.onClick.AddListener(() => UnlockGlobalUpgrade(globalUpgradeTemplate));

                if (SoundManager.Instance)
                {
                    buyButton.onClick.AddListener(SoundManager.Instance.PlayUIUnlockTechnology);
                }
            }
            else
            {
                buyButton.gameObject.SetActive(false);
                cantBuyButton.gameObject.SetActive(true);
                
                // As in the other variants, a shortfall in money wins over a missing prerequisite
                // when both apply.
                if (GameManager.Instance.Money < globalUpgradeTemplate.Price)
                {
                    cantBuyButton.onClick.AddListener(() =>
                    {
                        Effects.TextEffects.SpawnFadeOutText(cantBuyButton.GetComponent<RectTransform>(), "moneyError");
                    });
                }
                else if(!unlockable)
                {
                    cantBuyButton.onClick.AddListener(() =>
                    {
                        Effects.TextEffects.SpawnFadeOutText(cantBuyButton.GetComponent<RectTransform>(), "technologyError");
                    });
                }
                
                if (SoundManager.Instance)
                {
                    cantBuyButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
                }
            }
        }

        #endregion

        #region Unlocking

        /// <summary>
        /// Money is deducted before the unlock is recorded, and then the popup closes.
        /// Affordability was last compared when the popup was set up.
        /// </summary>
        private void UnlockTechnology(TechnologiesTemplate technologiesTemplate)
        {
            GameManager.Instance.Money -= technologiesTemplate.Price;
            GameManager.Instance.TechnologyUpgrades.UnlockTechnology(technologiesTemplate);
            Hide();
        }
        
        private void UnlockEducationProgram(EducationProgramTemplate educationProgram)
        {
            GameManager.Instance.Money -= educationProgram.Price;
            GameManager.Instance.EducationProgramUpgrades.UnlockEducationProgram(educationProgram);
            Hide();
        }
        
        private void UnlockUpgrade(UpgradesTemplate upgradesTemplate, Building building)
        {
            GameManager.Instance.Money -= upgradesTemplate.Price;
            // The unlock is recorded on this building's UpgradeState, so other buildings of the
            // same kind are not affected.
            building.UpgradeState.UnlockUpgrade(upgradesTemplate);
            Hide();
        }
        
        private void UnlockGlobalUpgrade(GlobalUpgradesTemplate globalUpgradeTemplate)
        {
            GameManager.Instance.Money -= globalUpgradeTemplate.Price;
            GameManager.Instance.GlobalUpgrades.UnlockGlobalUpgrade(globalUpgradeTemplate);
            Hide();
        }

        #endregion

        /// <summary>
        /// Shop link used when no University is placed; the shop item is looked up by the template
        /// name "University".
        /// </summary>
        private void LinkToUniversityShopItem(BasePopup popup)
        {
            ((ShopPopup)popup).FindAndSelectBuilding(BuildingsTemplate.GetBuildingsTemplateByName("University"));
        }
        
        /// <summary>
        /// Counterpart for education programs: selects the "School" building template in the shop.
        /// </summary>
        private void LinkToSchoolShopItem(BasePopup popup)
        {
            ((ShopPopup)popup).FindAndSelectBuilding(BuildingsTemplate.GetBuildingsTemplateByName("School"));
        }
        
    }
}
