using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades;
using Alvario.MyPlanetEarth.Utility;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class BuildingPopupDeprecated : BasePopup
    {
        [Header("BuildingPopup References")]
        [SerializeField] private ToggleGroup categories;
        [SerializeField] private GameObject baseContent;
        [SerializeField] private GameObject upgradesContent;
        [SerializeField] private Toggle baseInfoToggle;
        [SerializeField] private Toggle detailInfoToggle;
        [SerializeField] private Toggle extraInfoToggle;
        [SerializeField] private GameObject baseInfoContent;
        [SerializeField] private DetailInfoArea detailInfoContent;
        [SerializeField] private ExtraInfoArea extraInfoContent;
        [SerializeField] private BuildingPauseConditionsDisplayer pauseConditionsDisplayer;

        [Header("BuildingPopup Runtimevalues")]
        [SerializeField] private int currentCategory;

        protected Building building;


        /// <summary>
        /// Base Content, where the different Ressources are displayed
        /// </summary>
        public GameObject BaseContent { get => baseContent; }

        /// <summary>
        /// Upgrade Content AND alle other building specified categories
        /// </summary>
        public GameObject UpgradesContent { get => upgradesContent; }

        /// <summary>
        /// The current selected Category
        /// </summary>
        public int CurrentCategory { get => currentCategory; set => currentCategory = value; }

        /// <summary>
        /// The specific content for the base Category
        /// </summary>
        public GameObject BaseInfoContent { get => baseInfoContent; set => baseInfoContent = value; }

        public ToggleGroup Categories { get => categories; }

        public Building Building { get => building; }

        private bool CheckToggleVisible(Toggle toggle, int index)
        {
            if (index == 1)
            {
                bool anyUpgrades = UpgradesTemplate.GetBuildingUpgrades(building.Template).Any();
                toggle.gameObject.SetActive(anyUpgrades);
                return anyUpgrades;
            }
            return true;
        }

        /// <summary>
        /// Called when the Popup is being opened and all values are set.
        /// Needs "Building" as argument
        /// </summary>
        /// <param name="arguments"></param>
        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);
            building = GetArgument<Building>(arguments, 0);

            for (int i = 0; i < categories.transform.childCount; i++)
            {
                Toggle toggle = categories.transform.GetChild(i).GetComponent<Toggle>();
                if (CheckToggleVisible(toggle, i))
                {
                    toggle.onValueChanged.RemoveAllListeners();
                    int index = i;
                    toggle.onValueChanged.AddListener((x) =>
                    {
                        SetupCategory(x, index);
                    });
                }
            }
                
            //base info is optional
            if(baseInfoToggle != null)
            {
                baseInfoToggle.onValueChanged.RemoveAllListeners();
                baseInfoToggle.onValueChanged.AddListener((x) =>
                {
                    ShowBaseInfo();
                });

                ShowBaseInfo();
            }

            //detail info is optional
            if (detailInfoToggle != null)
            {
                detailInfoToggle.onValueChanged.RemoveAllListeners();
                detailInfoToggle.onValueChanged.AddListener((x) =>
                {
                    ShowDetailInfo();
                });
            }

            //extra info is optional
            if (extraInfoToggle != null)
            {
                extraInfoToggle.onValueChanged.RemoveAllListeners();
                extraInfoToggle.onValueChanged.AddListener((x) =>
                {
                    ShowExtraInfo();
                });
            }


            LoadContent(0);
        }

        void SetupCategory(bool value, int index)
        {
            if (value && index != currentCategory)
            {
                currentCategory = index;
                LoadContent(currentCategory);
            }
        }

        /// <summary>
        /// combines a refresh of the base info and the Upgrades
        /// </summary>
        public virtual void Refresh()
        {
            if (baseInfoToggle != null)
            {
                ShowBaseInfo();
            }
            LoadContent(1);
        }

        /// <summary>
        /// Called to show the right GameObject based on the current category and creation of the upgrade list
        /// </summary>
        /// <param name="categoryIndex">Index of the current category</param>
        protected virtual void LoadContent(int categoryIndex)
        {
            
            if(baseContent != null)
            {
                baseContent.SetActive(categoryIndex == 0);
            }
            if (upgradesContent != null)
            {
                upgradesContent.SetActive(categoryIndex == 1);
                //create Upgrade Items
                if (categoryIndex == 1)
                {
                    SetupUpgradeCategory();
                }
            }
           
        }

        /// <summary>
        /// Distributes all viable Upgrades to the UpgradeCategory
        /// </summary>
        protected virtual void SetupUpgradeCategory(Action<UpgradeView> callback = null)
        {
            UpgradeView.LoadResource().OnDone +=
            (x) =>
            {
                //Clear all children from upgradeContent
                UIUtility.ClearContent(upgradesContent);

                //create new UpgradeElements
                var newView = Instantiate(x.Asset, upgradesContent.transform).GetComponent<UpgradeView>();
                newView.Setup(building);
                callback?.Invoke(newView);
            };
        }

        /// <summary>
        /// Enables the basecategory and setups all informations
        /// </summary>
        protected virtual void ShowBaseInfo()
        {
            if(detailInfoContent != null)
            {
                detailInfoContent.gameObject.SetActive(false);
            }

            if (extraInfoContent != null)
            {
                extraInfoContent.gameObject.SetActive(false);
            }

            if(pauseConditionsDisplayer != null)
            {
                pauseConditionsDisplayer.Setup(building.PauseCondition, building);
            }

            BaseInfoContent.SetActive(true);
        }

        /// <summary>
        /// Enables the detailInfo content and setups all informations
        /// </summary>
        protected virtual void ShowDetailInfo()
        {
            if(BaseInfoContent!= null)
            {
                BaseInfoContent.SetActive(false);
            }

    
            if(extraInfoContent != null)
            {
                extraInfoContent.gameObject.SetActive(false);
            }
            

            detailInfoContent.gameObject.SetActive(true);
            detailInfoContent.Setup(building);
        }

        /// <summary>
        /// Enables the extraInfo content and setups all informations
        /// </summary>
        protected virtual void ShowExtraInfo()
        {
            if (BaseInfoContent != null)
            {
                BaseInfoContent.SetActive(false);
            }

            if (detailInfoContent != null)
            {
                detailInfoContent.gameObject.SetActive(false);
            }

            extraInfoContent.gameObject.SetActive(true);
            extraInfoContent.Setup(building);
        }


        /// <summary>
        /// If an upgrade is left clicked from the objective popup (or other caller), this attempts to find the upgrade in its
        /// Local upgrades content and sets it as the selected upgrade, highlighted in the Upgrade tab
        /// </summary>
        /// <param name="template"></param>
        public void FindAndSelectUpgrade(UpgradesTemplate template)
        {
            if (baseContent != null)
            {
                baseContent.SetActive(false);
            }
            if (upgradesContent != null)
            {
                upgradesContent.SetActive(true);
            }
            SetupUpgradeCategory((x) =>
            {
                x.HighlightUpgrade(template);
            });
            UIUtility.DisplayToggleOn(categories, 1, true);
        }
    }
}
