/*
 * Shows a culture building's missions and upgrades as three category tabs in a popup derived from
 * BuildingPopupDeprecated: index 0 lists victory missions, index 1 lists character missions, and
 * index 2 shows the building's global upgrades. Setup builds one view per victory mission from
 * MissionManager. Character mission views are added and removed through MissionManager events that
 * are subscribed in OnEnable. LoadContent switches which viewport is visible and re-clicks the
 * view of selectedMission so that its details appear. Awake must cache the manager before OnEnable
 * subscribes to it.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;
using JaldaVex;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class CultureCentrumPopupDeprecated : BuildingPopupDeprecated
    {
        /// <summary>
        /// Setup fills this with the translation for "CultureCentrum".
        /// </summary>
        [SerializeField] private TextMeshProUGUI headerText;
        /// <summary>
        /// Setup gives this popup to the displayer so that mission views can report back to it.
        /// </summary>
        [SerializeField] private MissionDisplayer missionDisplayer;

        /// <summary>
        /// Parent of the instantiated character mission views. LoadContent shows it only for
        /// category 1.
        /// </summary>
        [SerializeField] private GameObject characterMissionViewport;
        /// <summary>
        /// Parent of the instantiated victory mission views. LoadContent shows it only for category
        /// 0.
        /// </summary>
        [SerializeField] private GameObject victoryMissionViewport;
        [Header("Prefabs")]
        [SerializeField] private CharacterMissionView characterMissionView;
        [SerializeField] private VictoryMissionView victoryMissionView;

        /// <summary>
        /// Views created by AddCharacterMissionToView. LoadContent searches them by Mission to
        /// re-select the current mission, and RemoveMissionFromView removes them.
        /// </summary>
        [SerializeField] private List<CharacterMissionView> currentCharacterMissions = new List<CharacterMissionView>();
        /// <summary>
        /// Views created by AddVictoryMissionToView, one per entry in the manager's
        /// VictoryMissionList for each Setup.
        /// </summary>
        [SerializeField] private List<VictoryMissionView> currentVictoryMissions = new List<VictoryMissionView>();

        /// <summary>
        /// Copied from the manager in Setup. It is also set when a newly created character mission
        /// equals the manager's selected mission.
        /// </summary>
        [SerializeField] private Mission selectedMission;

        public TextMeshProUGUI HeaderText { get => headerText; set => headerText = value; }
        public MissionDisplayer MissionDisplayer { get => missionDisplayer; set => missionDisplayer = value; }
        public GameObject CharacterMissionViewport { get => characterMissionViewport; set => characterMissionViewport = value; }
        public List<CharacterMissionView> CurrentCharacterMissions { get => currentCharacterMissions; 
           set => currentCharacterMissions = value; }
        public Mission SelectedMission { get => selectedMission; set => selectedMission = value; }
        private MissionManager missionManager;

        void Awake()
        {
            // Awake runs before OnEnable, so the handlers below subscribe on a cached manager.
            missionManager = MissionManager.Instance;
        }

        void OnEnable()
        {
            // While the popup is enabled, new character missions appear as views, and completed or
            // declined ones are removed.
            missionManager.OnCharacterMissionCreated += AddCharacterMissionToView;
            missionManager.OnCharacterMissionCompleted += RemoveMissionFromView;
            missionManager.OnCharacterMissionDeclined += RemoveMissionFromView;
        }

        void OnDisable()
        {
            missionManager.OnCharacterMissionCreated -= AddCharacterMissionToView;
            // Only the lists are emptied here; the view objects are not destroyed in this method.
            currentCharacterMissions.Clear();
            currentVictoryMissions.Clear();//victory missions should probably also be removed just like character ones
        }

        /// <summary>
        /// Popup to view Building specific informations and upgrades
        /// </summary>
        /// <param name="arguments">Building</param>
        protected override void Setup(params object[] arguments)
        {
            // The base popup setup runs before the culture-specific content is built.
            base.Setup(arguments);

            //Every MissionUnlocker is responsible to hand in itself
            MissionDisplayer.Popup = this;
            headerText.text = TranslationManager.Instance.GetTranslation("CultureCentrum");

            //get info to display the latest selected mission
            selectedMission = missionManager.SelectedMission;

            // A view is instantiated for every victory mission each time Setup runs.
            foreach (VictoryMission mission in missionManager.VictoryMissionList)
            {
                AddVictoryMissionToView(mission);
            }

            if(missionManager.VictoryMissionList.Count > 0)
            {
                // After LoadContent(0), the first victory view's click is invoked last, so its
                // mission is the one displayed.
                LoadContent(0);
                currentVictoryMissions[0].VictoryImage.GetComponent<Button>().onClick.Invoke();
            }
            else
            {
                // With no victory missions, the first category toggle is hidden.
                Categories.transform.GetChild(0).gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Expanded version specificly for the cultival centre. 
        /// Shows also Missions and OnClick-Delegates for them.
        /// </summary>
        /// <param name="categoryIndex">Index of the current Category</param>
        protected override void LoadContent(int categoryIndex)
        {
            // Child order under Categories must match the indices 0, 1 and 2 handled below.
            Categories.transform.GetChild(categoryIndex).GetComponent<Toggle>().isOn = true;

            if (categoryIndex == 0)
            {
                victoryMissionViewport.SetActive(true);
                characterMissionViewport.SetActive(false);
                UpgradesContent.SetActive(false);
                BaseContent.SetActive(true);  //acts as the Missions Content Space

                //selectedMission display
                if (selectedMission is VictoryMission)
                {
                    if(selectedMission != null)
                    {
                        // Invoking the view's own button onClick reuses that view's selection
                        // behaviour.
                        currentVictoryMissions.Find(x => x.Mission == selectedMission).VictoryImage.GetComponent<Button>().onClick.Invoke();
                    }
                    else if(currentVictoryMissions.Any())
                    {
                        currentVictoryMissions[0].VictoryImage.GetComponent<Button>().onClick.Invoke();
                    }
                }
            }
            else if (categoryIndex == 1)
            {
                characterMissionViewport.SetActive(true);
                victoryMissionViewport.SetActive(false);
                BaseContent.SetActive(true);  //acts as the Missions Content Space

                // The upgrade area is optional, so it is hidden only when it is assigned.
                if(UpgradesContent != null)
                {
                    UpgradesContent.transform.parent.gameObject.SetActive(false);
                }

                //selectedMission display
                if (selectedMission != null && currentCharacterMissions.Any(x => x.Mission == selectedMission))
                {
                    currentCharacterMissions.Find(x => x.Mission == selectedMission).CharacterImage.GetComponent<Button>().onClick.Invoke();
                }
                else if(currentCharacterMissions.Any())
                {
                    // If no view matches the selected mission, the first character mission is
                    // shown instead.
                    currentCharacterMissions[0].CharacterImage.GetComponent<Button>().onClick.Invoke();
                }
            }
            else
            {
                //we dont want a local ugrade content
                if (UpgradesContent != null && categoryIndex == 2)
                {
                    //Missions dont contain Upgrades anymore so we just use this as a global building upgrade screen
                    BaseContent.SetActive(false);
                    UpgradesContent.SetActive(true);
                    // Rebuilds the upgrade view each time this tab opens.
                    SetupUpgradeCategory();
                }
                else
                {
                    //No Basecontent needed
                    BaseContent.SetActive(false);
                }
            }
        }

        /// <summary>
        /// If an globalUpgrade is left clicked from the objective popup (or other caller), this attempts to determine Which
        /// tab its from and sets it as the necessary selected upgrade
        /// </summary>
        /// <param name="globalUpgradesTemplate"></param>
        public void FindAndSelectGlobalUpgrade(GlobalUpgradesTemplate globalUpgradesTemplate)
        {
            // The callback runs only after the asynchronous load has created the new UpgradeView,
            // so the highlight lands on the fresh view.
            SetupUpgradeCategory((x) =>
            {
                x.HighlightUpgrade(globalUpgradesTemplate);
            });
            // Index 2 is the upgrade category handled in LoadContent.
            UIUtility.DisplayToggleOn(Categories, 2 , true);
        }

        /// <summary>
        /// Distributes all viable Upgrades to the Upgrade Category
        /// </summary>
        protected override void SetupUpgradeCategory(Action<UpgradeView> callback = null)
        {
            // The resource loads asynchronously. The content is cleared inside the handler, so
            // after each load exactly one UpgradeView is present.
            UpgradeView.LoadResource().OnDone +=
            (x) =>
            {
                //Clear all children from upgradeContent
                UIUtility.ClearContent(UpgradesContent);

                //create new UpgradeElements
                var newView = Instantiate(x.Asset, UpgradesContent.transform).GetComponent<UpgradeView>();
                // The list of upgrades comes from the template of the popup's building.
                var globalUpgradesTemplate = GlobalUpgradesTemplate.GetUnlockableBuildingGlobalUpgrades(building.Template);
                newView.Setup(globalUpgradesTemplate);
                // When the callback is null, nothing beyond creating the view happens.
                callback?.Invoke(newView);
            };
        }

        /// <summary>
        /// Creates a Victomissionview and adds it to the activemissions
        /// </summary>
        /// <param name="mission"></param>
        public void AddVictoryMissionToView(VictoryMission mission)
        {
            // The prefab is cloned under the victory viewport and given this popup and its mission
            // before Setup runs on it.
            var temp2 = Instantiate(victoryMissionView, victoryMissionViewport.transform);
            temp2.Popup = this;
            temp2.Mission = mission;
            temp2.Setup();

            currentVictoryMissions.Add(temp2);
        }

        public void AddCharacterMissionToView(CharacterMission mission)
        {
            var tmpMission = Instantiate(characterMissionView, characterMissionViewport.transform);
            tmpMission.Popup = this;
            tmpMission.Mission = mission;
            tmpMission.Setup();
            //colour stuff
            if(mission == missionManager.SelectedMission)
            {
                tmpMission.Selected = true;
                selectedMission = tmpMission.Mission;
            }

            // Takes the first influencer template whose Name equals mission.Character.
            var infTemplate = Config.Instance.GetConfigs<InfluencerTemplate>(25).Where(x=> x.Name == mission.Character).FirstOrDefault();  

            // The path uses the lower-cased Influencer value; for example, "Ana" gives
            // "FX/ana_influencer_icon.png". The sprite is assigned once loading finishes.
            ResourceManager.Instance.LoadRessource<Sprite>("FX/" + infTemplate.Influencer.ToLower() + "_influencer_icon.png").OnDone+=
            (x) =>
            {
                    // On a failed load, the image keeps its prefab sprite.
                    if (x != null)
                    {
                        tmpMission.CharacterImage.sprite = x.Asset;
                    }
            };

            // The view is listed immediately, before its icon has finished loading.
            currentCharacterMissions.Add(tmpMission);
        }

        public void RemoveMissionFromView(CharacterMission mission)
        {
            CharacterMissionView tmpMission = null;
            // Every view whose Mission matches is destroyed, but tmpMission keeps only the last
            // match, and that one is removed from the list. When nothing matches, tmpMission stays
            // null and Remove finds nothing.
            foreach (var item in currentCharacterMissions)
            {
                if (item.Mission == mission)
                {
                    Destroy(item.gameObject);
                    tmpMission = item;
                }
            }
            currentCharacterMissions.Remove(tmpMission);
        }
    }
}
