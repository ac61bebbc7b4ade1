/*
 * A townhall popup on top of the building popup base that shows different content for each
 * selected category index. Index 0 shows a list of base statistics and live ecology, economy and
 * social sliders, index 2 the building statistics view and index 3 the influencer view, while the
 * upgrade category lists the global upgrades this building can unlock. While tab 0 is shown the
 * popup is subscribed to GameManager value events and ImpactLoopProcess tick events; switching to
 * another tab or calling Hide removes those handlers. Every row list is built from a prefab loaded
 * through LoadResource, so rows are created inside the OnDone callback.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades;
using Alvario.MyPlanetEarth.Interface.Popups.Social.Helper;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Social
{
    public class TownhallPopupDeprecated : BuildingPopupDeprecated
    {
        [Header("TownhallPopup References")]
        [SerializeField] private TextMeshProUGUI headerText;
        [SerializeField] private TextMeshProUGUI text;
        /// <summary>
        /// Shown only while category 2 is selected; LoadContent switches it on or off on every tab
        /// change.
        /// </summary>
        [SerializeField] private GameObject buildingsView;
        /// <summary>
        /// Shown only while category 3 is selected; LoadContent switches it on or off on every tab
        /// change.
        /// </summary>
        [SerializeField] private GameObject influencerView;
        [SerializeField] private GameObject generalView;

        [SerializeField] private TextMeshProUGUI playerIDText;
        [SerializeField] private Button playerIDCopyButton;

        [Header("StatisticView References")]
        [SerializeField] private Slider socialSlider;
        /// <summary>
        /// Each arrow container holds individual arrow children, and the Set…Arrow methods turn on
        /// the first one to three of them, so every container needs at least three children.
        /// </summary>
        [SerializeField] private Transform socialSliderArrowsNegative;
        [SerializeField] private Transform socialSliderArrowsPositive;
        [SerializeField] private TextMeshProUGUI socialSliderText;
        [SerializeField] private Slider ecologySlider;
        [SerializeField] private Transform ecologySliderArrowsNegative;
        [SerializeField] private Transform ecologySliderArrowsPositive;
        [SerializeField] private TextMeshProUGUI ecologySliderText;
        [SerializeField] private Slider economySlider;
        [SerializeField] private Transform economySliderArrowsNegative;
        [SerializeField] private Transform economySliderArrowsPositive;
        [SerializeField] private TextMeshProUGUI economySliderText;
        [SerializeField] private Transform statisticDisplayerParent;

        [Header("BuildingsView References")]
        [SerializeField] private Transform buildingsDisplayerParent;
        [SerializeField] private ToggleGroup buildingCategoryToggleGroup;

        [Header("InfluencerView References")]
        [SerializeField] private ToggleGroup influencerToggleGroup;
        [SerializeField] private Image influencerImage;
        [SerializeField] private TextMeshProUGUI influencerText;
        /// <summary>
        /// Set by InfluencerCategoryChanged and used as the file-name prefix of the influencer
        /// sprite path; an index outside 0 to 4 leaves the previous value in place.
        /// </summary>
        [SerializeField] private string currentInfluencerCategory;

        /// <summary>
        /// Handlers are removed before the base hides the popup, so the sliders and arrows of a
        /// hidden popup stop reacting to game value changes.
        /// </summary>
        public override void Hide()
        {
            UnregisterEvents();
            base.Hide();
        }

        /// <summary>
        /// Removes the six handlers added in SetupBaseContent; removing a delegate that is not
        /// subscribed leaves a C# event unchanged, so this can run whether or not tab 0 was ever
        /// opened.
        /// </summary>
        private void UnregisterEvents()
        {
            GameManager.Instance.ImpactLoopProcess.OnEcologyTickChange -= SetEcologyArrow;
            GameManager.Instance.ImpactLoopProcess.OnEconomyTickChange -= SetEconomyArrow;
            GameManager.Instance.ImpactLoopProcess.OnSocialTickChange -= SetSocialArrow;
            GameManager.Instance.OnEconomyChanged -= SetEconomySliderValue;
            GameManager.Instance.OnEcologyChanged -= SetEcologySliderValue;
            GameManager.Instance.OnSocialChanged -= SetSocialSliderValue;
        }

        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);
            headerText.text = TranslationManager.Instance.GetTranslation("Townhall");
            playerIDCopyButton.GetComponentInChildren<TextMeshProUGUI>().text = TranslationManager.Instance.GetTranslation("Copy");
            // Clearing first keeps repeated Setup calls from stacking click handlers on the same
            // button.
            playerIDCopyButton.onClick.RemoveAllListeners();
            // Listeners run in the order they were added, so the click sound plays before the
            // identifier is copied.
            playerIDCopyButton.onClick.AddListener(() => SoundManager.Instance.PlayButtonClick());
            playerIDCopyButton.onClick.AddListener(() => CopyText(SystemInfo.deviceUniqueIdentifier));
            // The label's current text is used as the format string, with Unity's device
            // identifier written into its placeholder.
            playerIDText.text = string.Format(playerIDText.text, SystemInfo.deviceUniqueIdentifier);
        }

        private void CopyText(string text)
        {
            // Writes the text to the operating system clipboard through Unity's GUIUtility.
            GUIUtility.systemCopyBuffer = text;
        }

        /// <summary>
        /// The highlight is passed as a callback because the UpgradeView only exists once its
        /// prefab has loaded; toggle index 1 is then switched on to show the upgrades category.
        /// </summary>
        public void FindAndSelectGlobalUpgrade(GlobalUpgradesTemplate globalUpgradesTemplate)
        {
            SetupUpgradeCategory(x => { x.HighlightUpgrade(globalUpgradesTemplate); });
            UIUtility.DisplayToggleOn(this.Categories, 1, true);
        }

        protected override void LoadContent(int categoryIndex)
        {
            // The base runs first, then this override adds the townhall-specific views for the
            // chosen index.
            base.LoadContent(categoryIndex);

            if (categoryIndex == 0)
            {
                SetupBaseContent();
            }
            else
            {
                // Any tab other than 0 hides the sliders, so their handlers are removed; for
                // example, index 2 unsubscribes, builds the building list, shows buildingsView and
                // hides influencerView.
                UnregisterEvents();
            }
            
            if (categoryIndex == 2)
            {
                SetupBuildingsView();
            }
            buildingsView.SetActive(categoryIndex == 2);

            if (categoryIndex == 3)
            {
                SetupInfluencerView();
            }
            influencerView.SetActive(categoryIndex == 3);
        }

        /// <summary>
        /// Once the prefab loads, the content is cleared and a single UpgradeView is created and
        /// filled with the global upgrades unlockable from this building's template, and only then
        /// does the optional callback get the finished view.
        /// </summary>
        protected override void SetupUpgradeCategory(Action<UpgradeView> callback = null)
        {
            UpgradeView.LoadResource().OnDone += (prefab) =>
            {
                UIUtility.ClearContent(UpgradesContent);
                var upgradeView = GameObject.Instantiate(prefab.Asset, UpgradesContent.transform).GetComponent<UpgradeView>();
                var templates = GlobalUpgradesTemplate.GetUnlockableBuildingGlobalUpgrades(building.Template);
                upgradeView.Setup(templates);
                callback?.Invoke(upgradeView);
            };
        }

        #region BaseStats

        private void SetupBaseContent()
        {
            // The statistic rows are cleared and rebuilt only after the prefab loads, and each
            // value is read once at that moment, so these rows show a snapshot rather than live
            // values.
            StatisticDisplayer.LoadResource().OnDone += (prefab) =>
            {
                UIUtility.ClearContent(statisticDisplayerParent);
                SetupStatisticDisplayer(prefab.Asset, "population",
                    GameManager.Instance.GameValues.Population.GetValue().ToString());
                SetupStatisticDisplayer(prefab.Asset, "totalWorkplaces",
                    GameManager.Instance.GameValues.Workplaces.GetValue().ToString());
                SetupStatisticDisplayer(prefab.Asset, "totalNeededEnergy",
                    GameManager.Instance.GameValues.TotalRequiredEnergy.GetValue().ToString(), "kW/h");
                SetupStatisticDisplayer(prefab.Asset, "energy",
                    GameManager.Instance.GameValues.Energy.GetValue().ToString(), "kW/h");
                SetupStatisticDisplayer(prefab.Asset, "usedPlace",
                    GameManager.Instance.BNEImpacts.BuiltSpace.ToString());
                SetupStatisticDisplayer(prefab.Asset, "freeSpace",
                    GameManager.Instance.GameValues.FreeSpace.GetValue().ToString());
                SetupStatisticDisplayer(prefab.Asset, "TrashIncreaseRate",
                    GameManager.Instance.GameValues.TrashIncreaseRate.GetValue().ToString("0.00"), "L/s");
                SetupStatisticDisplayer(prefab.Asset, "traffic",
                    GameManager.Instance.GameValues.Traffic.GetValue().ToString("0"));
                SetupStatisticDisplayer(prefab.Asset, "totalPopulationNeeds",
                    GameManager.Instance.PopulationNeeds.TotalPopulationNeeds.ToString());
                SetupStatisticDisplayer(prefab.Asset, "solvedPopulationNeeds",
                    GameManager.Instance.PopulationNeeds.SolvedPopulationNeeds.Count.ToString());
                SetupStatisticDisplayer(prefab.Asset, "declinedPopulationNeeds",
                    GameManager.Instance.PopulationNeeds.DeclinedPopulationNeeds.Count.ToString());
            };

            // Calling with (0, 0) takes the equal branch of each arrow method, which writes "0.00"
            // and hides both arrow containers until the first tick arrives.
            SetEcologyArrow(0, 0);
            SetSocialArrow(0, 0);
            SetEconomyArrow(0, 0);

            // These subscriptions stay active until UnregisterEvents runs from Hide or from a
            // switch to another tab.
            GameManager.Instance.OnEconomyChanged += SetEconomySliderValue;
            GameManager.Instance.OnEcologyChanged += SetEcologySliderValue;
            GameManager.Instance.OnSocialChanged += SetSocialSliderValue;
            
            GameManager.Instance.ImpactLoopProcess.OnEcologyTickChange += SetEcologyArrow;
            GameManager.Instance.ImpactLoopProcess.OnEconomyTickChange += SetEconomyArrow;
            GameManager.Instance.ImpactLoopProcess.OnSocialTickChange += SetSocialArrow;
            
            // Maximums are set before the values because a Unity Slider clamps its value to its
            // range, so a value above an old maximum would be cut off.
            economySlider.maxValue = GameManager.Instance.MaxEconomy;
            ecologySlider.maxValue = GameManager.Instance.MaxEcology;
            socialSlider.maxValue = GameManager.Instance.MaxSocial;
            
            SetEconomySliderValue(GameManager.Instance.Economy);
            SetEcologySliderValue(GameManager.Instance.Ecology);
            SetSocialSliderValue(GameManager.Instance.Social);
        }

        /// <summary>
        /// The row label comes from the translation of nameKey, and the displayed value is the
        /// value, a space and the unit, for example "35.50 L/s"; with the default empty unit the
        /// space is still appended.
        /// </summary>
        private void SetupStatisticDisplayer(GameObject prefab, string nameKey, string value, string unit = "")
        {
            GameObject.Instantiate(prefab, statisticDisplayerParent).GetComponent<StatisticDisplayer>().Setup(
                TranslationManager.Instance.GetTranslation(nameKey), value + " " + unit);
        }

        #endregion

        #region Buildings

        /// <summary>
        /// Destroy runs at the end of the frame, so the children being removed can still be
        /// iterated here.
        /// </summary>
        private void SetupBuildingsView()
        {
            foreach (Transform item in buildingsDisplayerParent)
            {
                GameObject.Destroy(item.gameObject);
            }

            for (var i = 0; i < buildingCategoryToggleGroup.transform.childCount; i++)
            {
                var view = buildingCategoryToggleGroup.transform.GetChild(i).GetComponent<Toggle>();
                // The loop variable of a C# for loop is shared by every closure, so the index is
                // copied to keep each toggle bound to its own category.
                int capturedIndex = i;
                view.onValueChanged.RemoveAllListeners();
                view.onValueChanged.AddListener(x => BuildingCategoryChanged(capturedIndex, x));
                view.onValueChanged.AddListener(x=>
                {
                    if (x)
                    {
                        SoundManager.Instance.PlayUISwitchTabInGame();
                    }
                });
                // Listeners are already attached at this point, so turning a toggle off calls
                // BuildingCategoryChanged with false, which returns without doing anything.
                view.isOn = false;
            }

            // Turning on child 6 fires its listener, so the general statistics are shown by
            // default; the toggle group needs at least seven children.
            buildingCategoryToggleGroup.transform.GetChild(6).GetComponent<Toggle>().isOn = true;
        }

        #endregion

        #region Influencer 

        /// <summary>
        /// Re-binds every influencer toggle to its position in the group and then selects the first
        /// toggle.
        /// </summary>
        private void SetupInfluencerView()
        {
            Toggle toggle = null;
            int tmpCount = 0;
            foreach (Transform child in influencerToggleGroup.transform)
            {
                int tmpCounter = tmpCount;
                toggle = child.GetComponent<Toggle>();
                toggle.onValueChanged.RemoveAllListeners();
                toggle.onValueChanged.AddListener(toggleValue => InfluencerCategoryChanged(tmpCounter, toggleValue));
                toggle.onValueChanged.AddListener(x=>
                {
                    if (x)
                    {
                        SoundManager.Instance.PlayUISwitchTabInGame();
                    }
                });
                if (tmpCount == 0)
                {
                    // A Unity Toggle only invokes onValueChanged when its value actually changes,
                    // so forcing it off and then on makes the first category load even if its
                    // toggle was already on.
                    toggle.isOn = false;
                    toggle.isOn = true;
                }

                tmpCount++;
            }
        }

        private void SetEconomySliderValue(float value)
        {
            economySlider.value = value;
        }

        private void SetEcologySliderValue(float value)
        {
            ecologySlider.value = value;
        }

        private void SetSocialSliderValue(float value)
        {
            socialSlider.value = value;
        }

        /// <summary>
        /// The label shows the change with two decimals, for example "-0.60". All arrows are
        /// hidden, then floor(clamp(change / step, 1, 3)) arrows are turned on, using a step of
        /// -0.25 for drops and 0.2 for rises. A drop of 0.6 gives 2.4, so two arrows; a rise of
        /// 0.05 is clamped up to one arrow; a rise of 1.0 gives 5, clamped to three.
        /// </summary>
        private void SetSocialArrow(float oldValue, float newValue)
        {
            socialSliderText.text = (newValue - oldValue).ToString("0.00");

            foreach (Transform child in socialSliderArrowsNegative.transform)
            {
                child.gameObject.SetActive(false);
            }
            foreach (Transform child in socialSliderArrowsPositive.transform)
            {
                child.gameObject.SetActive(false);
            }

            if (newValue < oldValue)
            {
                socialSliderArrowsNegative.gameObject.SetActive(true);
                for (int i = 0; i < Mathf.FloorToInt(Mathf.Clamp((newValue - oldValue) / -0.25f, 1, 3)); i++)
                {
                    socialSliderArrowsNegative.transform.GetChild(i).gameObject.SetActive(true);
                }
            }
            else if (newValue == oldValue)
            {
                socialSliderArrowsNegative.gameObject.SetActive(false);
                socialSliderArrowsPositive.gameObject.SetActive(false);
            }
            else
            {
                socialSliderArrowsPositive.gameObject.SetActive(true);
                for (int i = 0; i < Mathf.FloorToInt(Mathf.Clamp((newValue - oldValue) / 0.2f, 1, 3)); i++)
                {
                    socialSliderArrowsPositive.transform.GetChild(i).gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Same arrow scheme as the social arrow, with a step of -0.24 for drops and 0.13 for
        /// rises; for example, a rise of 0.3 gives 0.3 / 0.13 ≈ 2.3, so two arrows.
        /// </summary>
        private void SetEconomyArrow(float oldValue, float newValue)
        {
            economySliderText.text = (newValue - oldValue).ToString("0.00");

            foreach (Transform child in economySliderArrowsNegative.transform)
            {
                child.gameObject.SetActive(false);
            }
            foreach (Transform child in economySliderArrowsPositive.transform)
            {
                child.gameObject.SetActive(false);
            }

            if (newValue < oldValue)
            {
                economySliderArrowsNegative.gameObject.SetActive(true);
                for (int i = 0; i < Mathf.FloorToInt(Mathf.Clamp((newValue - oldValue) / -0.24f, 1, 3)); i++)
                {
                    economySliderArrowsNegative.transform.GetChild(i).gameObject.SetActive(true);
                }
            }
            else if (newValue == oldValue)
            {
                economySliderArrowsNegative.gameObject.SetActive(false);
                economySliderArrowsPositive.gameObject.SetActive(false);
            }
            else
            {
                economySliderArrowsPositive.gameObject.SetActive(true);
                for (int i = 0; i < Mathf.FloorToInt(Mathf.Clamp((newValue - oldValue) / 0.13f, 1, 3)); i++)
                {
                    economySliderArrowsPositive.transform.GetChild(i).gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Same arrow scheme, with a step of -0.7 for drops and 0.08 for rises; for example, a drop
        /// of 1.5 gives about 2.14, so two arrows, and a rise of 0.1 gives 1.25, so one.
        /// </summary>
        private void SetEcologyArrow(float oldValue, float newValue)
        {
            ecologySliderText.text = (newValue - oldValue).ToString("0.00");

            foreach (Transform child in ecologySliderArrowsNegative.transform)
            {
                child.gameObject.SetActive(false);
            }
            foreach (Transform child in ecologySliderArrowsPositive.transform)
            {
                child.gameObject.SetActive(false);
            }

            if (newValue < oldValue)
            {
                ecologySliderArrowsNegative.gameObject.SetActive(true);
                for (int i = 0; i < Mathf.FloorToInt(Mathf.Clamp((newValue - oldValue) / -0.7f, 1, 3)); i++)
                {
                    ecologySliderArrowsNegative.transform.GetChild(i).gameObject.SetActive(true);
                }
            }
            else if (newValue == oldValue)
            {
                ecologySliderArrowsNegative.gameObject.SetActive(false);
                ecologySliderArrowsPositive.gameObject.SetActive(false);
            }
            else
            {
                ecologySliderArrowsPositive.gameObject.SetActive(true);
                for (int i = 0; i < Mathf.FloorToInt(Mathf.Clamp((newValue - oldValue) / 0.08f, 1, 3)); i++)
                {
                    ecologySliderArrowsPositive.transform.GetChild(i).gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Toggle-off events are ignored so only the newly selected toggle rebuilds the list. The
        /// toggle's position in the group picks the template list, so child order must match these
        /// cases; index 6 shows general statistics and any other index shows nothing new.
        /// </summary>
        private void BuildingCategoryChanged(int categoryIndex, bool toggleValue)
        {
            if (!toggleValue)
            {
                return;
            }

            switch (categoryIndex)
            {
                case 0:
                    InstanitateBuildingStatistics(EnergyBuildingsTemplate.GetConfigs());
                    break;
                case 1:
                    InstanitateBuildingStatistics(RessourceBuildingTemplate.GetConfigs());
                    break;

                case 2:
                    InstanitateBuildingStatistics(RecyclingBuildingsTemplate.GetConfigs());
                    break;
                case 3:
                    InstanitateBuildingStatistics(ProductionBuildingsTemplate.GetConfigs());
                    break;
                case 4:
                    InstanitateBuildingStatistics(HousesTemplate.GetConfigs());
                    break;
                case 5:
                    InstanitateBuildingStatistics(SocialBuildingsTemplate.GetConfigs());
                    break;
                case 6:
                    InstantiateGeneralStatistics();
                    break;
            }
        }
        
        /// <summary>
        /// Existing rows are removed right away, but new rows are created only after the prefab
        /// loads, and a template gets a row only if BuildingStatisticDisplayer.HasBuildings accepts
        /// it.
        /// </summary>
        private void InstanitateBuildingStatistics<T>(List<T> buildingsTemplates) where T : BuildingsTemplate
        {
            foreach (Transform child in buildingsDisplayerParent)
            {
                GameObject.Destroy(child.gameObject);
            }

            BuildingStatisticDisplayer.LoadResource().OnDone += (prefab) =>
            {
                foreach (T buildingsTemplate in buildingsTemplates)
                {
                    var currentTemplate = (BuildingsTemplate)buildingsTemplate;
                    if (BuildingStatisticDisplayer.HasBuildings(currentTemplate))
                    {
                        GameObject.Instantiate(prefab.Asset, buildingsDisplayerParent).GetComponent<BuildingStatisticDisplayer>().Setup(currentTemplate);
                    }
                }
            };
        }

        private void InstantiateGeneralStatistics()
        {
            //clear
            foreach (Transform child in buildingsDisplayerParent)
            {
                GameObject.Destroy(child.gameObject);
            }

            // Four rows are always added in a fixed order, followed by one row for each impact
            // whose HasImpact is true, checked in the order below.
            GeneralStatisticsDisplayer.LoadResource().OnDone += (prefab) =>
            {
                SetupGeneralStatistics(prefab.Asset, GeneralStatisticsRowType.BUILDING_TOTAL_IMPACT);
                SetupGeneralStatistics(prefab.Asset, GeneralStatisticsRowType.FREE_SPACE);
                SetupGeneralStatistics(prefab.Asset, GeneralStatisticsRowType.USED_SPACE);
                SetupGeneralStatistics(prefab.Asset, GeneralStatisticsRowType.FOREST);
                //instantiate maluses
                if (GameManager.Instance.BNEImpacts.UpgradesImpact.HasImpact())
                {
                    SetupGeneralStatistics(prefab.Asset, GeneralStatisticsRowType.UPGRADES);
                }
                if (GameManager.Instance.BNEImpacts.UnemploymentImpact.HasImpact())
                {
                    SetupGeneralStatistics(prefab.Asset, GeneralStatisticsRowType.UNEMPLOYMENT);
                }
                if (GameManager.Instance.BNEImpacts.PopulationShortageImpact.HasImpact())
                {
                    SetupGeneralStatistics(prefab.Asset, GeneralStatisticsRowType.POPULATION_SHORTAGE);
                }
                if (GameManager.Instance.BNEImpacts.EnergyShortageImpact.HasImpact())
                {
                    SetupGeneralStatistics(prefab.Asset, GeneralStatisticsRowType.ENERGY_SHORTAGE);
                }
                if (GameManager.Instance.BNEImpacts.TrashImpact.HasImpact())
                {
                    SetupGeneralStatistics(prefab.Asset, GeneralStatisticsRowType.TRASH);
                }
                if (GameManager.Instance.BNEImpacts.TrafficImpact.HasImpact())
                {
                    SetupGeneralStatistics(prefab.Asset, GeneralStatisticsRowType.TRAFFIC);
                }
            };
        }
        
        /// <summary>
        /// Creates one general-statistics row of the given type under the shared buildings list
        /// parent.
        /// </summary>
        private void SetupGeneralStatistics(GameObject prefab, GeneralStatisticsRowType rowType)
        {
            GameObject.Instantiate(prefab, buildingsDisplayerParent).GetComponent<GeneralStatisticsDisplayer>().Setup(rowType);
        }

        #endregion

        /// <summary>
        /// Toggle-off events are ignored. Indices 0 to 4 map to a category name that becomes the
        /// sprite file prefix; for example, index 1 loads
        /// "Interface/Popups/Helper/Townhall/Influencers/economy_influencer.png". The image is
        /// replaced only once that load completes.
        /// </summary>
        private void InfluencerCategoryChanged(int categoryIndex, bool toggleValue)
        {
            if (!toggleValue)
            {
                return;
            }
            influencerText.text = CheckForTriggeredInfluencer(categoryIndex);
            switch (categoryIndex)
            {
                case 0:
                    this.currentInfluencerCategory = "ecology";
                    break;
                case 1:
                    this.currentInfluencerCategory = "economy";
                    break;
                case 2:
                    this.currentInfluencerCategory = "social";
                    break;
                case 3:
                    this.currentInfluencerCategory = "minister";
                    break;
                case 4:
                    this.currentInfluencerCategory = "traffic";
                    break;
            }

            ResourceManager.Instance.LoadRessource<Sprite>
                    ($"Interface/Popups/Helper/Townhall/Influencers/{this.currentInfluencerCategory}_influencer.png")
                .OnDone += (sprite) => { influencerImage.sprite = sprite.Asset; };
        }

        /// <summary>
        /// Returns an empty string for every index, so the influencer text is blanked each time a
        /// category is selected.
        /// </summary>
        private string CheckForTriggeredInfluencer(int influencer)
        {
            return "";
        }
    }
}
