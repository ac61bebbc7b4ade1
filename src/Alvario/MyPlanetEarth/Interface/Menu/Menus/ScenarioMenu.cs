/*
 * Drives scenario selection in two levels: category toggles built from the CategoryID of each
 * scenario config, then one toggle per scenario of the chosen category. Both prefabs load
 * asynchronously, so each list is only rebuilt inside its OnDone callback. Switching on category
 * index 0 fires CategorySelected, which builds the scenario list and switches on its first entry,
 * which fires ScenarioSelected. ScenarioSelected fills the description, enables continue and
 * delete only when savegames exist, and stores currentSelectedScenario. StartNewScenario and both
 * savegame handlers read that stored scenario.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;
using Alvario.MyPlanetEarth.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Alvario.MyPlanetEarth.Interface.Menu.Menus
{
    public class ScenarioMenu : BaseMenu
    {
        private const int NEW_CATEGORY_ID = 97;
        /// <summary>
        /// Pseudo category that holds all unpublished scenarios; it is offered only in debug builds
        /// and is handled specially in CategorySelected.
        /// </summary>
        private const int UNPUBLISHED_CATEGORY_ID = 99;
        private const int LEGACY_CATEGORY_ID = 98;

        [Header("ScenarioMenu References")] 
        [SerializeField] private Button backButton;
        [SerializeField] private ToggleGroup levelToggleGroup;
        [SerializeField] private Transform scenarioParent;
        [SerializeField] private TextMeshProUGUI descriptionHeader;
        [SerializeField] private TextMeshProUGUI descriptionText;
        [SerializeField] private Button continueButton;
        [SerializeField] private Button deleteButton;
        [SerializeField] private Button newGameButton;
        [SerializeField] private PlanetMenu planetMenu;

        /// <summary>
        /// Null until a scenario toggle has been switched on.
        /// </summary>
        private ScenariosJsonTemplate currentSelectedScenario;

        public override void Setup()
        {
            // Clearing first keeps repeated Setup calls from stacking duplicate handlers.
            backButton.onClick.RemoveAllListeners();
            backButton.onClick.AddListener(OpenPlanetMenu);
            if (SoundManager.Instance)
            {
                backButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            }

            // Old toggles are cleared inside the callback, so the previous list stays visible
            // until the prefab has loaded.
            ResourceManager.Instance.LoadRessource<GameObject>("Interface/Menus/Helper/LevelToggle.prefab")
                .OnDone += (x) =>
                {
                    // clear old buttons
                    UIUtility.ClearContent(levelToggleGroup.transform);


                    //Add scenario categories         
                    foreach (int categoryId in GetCategoryIds())
                    {
                        GameObject levelToggle =
                            Instantiate(x.Asset, levelToggleGroup.transform);
                        // categoryId is a fresh variable on each foreach pass, so each listener
                        // keeps its own id; the label key is the id plus "_Level", e.g. "3_Level".
                        levelToggle.GetComponent<Toggle>().onValueChanged.AddListener((value) => CategorySelected(value, categoryId));
                        levelToggle.GetComponent<Toggle>().group = levelToggleGroup;
                        levelToggle.GetComponentInChildren<TextMeshProUGUI>().text =
                            TranslationManager.Instance.GetTranslation(categoryId + "_Level");

                        if (SoundManager.Instance)
                        {
                            levelToggle.GetComponent<Toggle>().onValueChanged.AddListener((value) => SoundManager.Instance.PlayUICategorySound(value));
                        }
                    }
                    // Index 0 is the lowest id because GetCategoryIds sorts ascending.
                    UIUtility.SetToggleOn(levelToggleGroup, 0, true);
                };
        }

        private void OpenPlanetMenu()
        {
            Hide(false);
            planetMenu.Show();
            planetMenu.ShowScenarioButtons();
        }

        /// <summary>
        /// Collects distinct category ids in ascending order. Example: published configs with
        /// CategoryIDs 3, 1, 3 in a debug build that also has unpublished configs give {1, 3, 99},
        /// returned as [1, 3, 99].
        /// </summary>
        private List<int> GetCategoryIds()
        {
            var categoryIds = new HashSet<int>();
            foreach (ScenariosJsonTemplate scenarioConfig in ScenariosJsonTemplate.GetPublishedScenarioConfigs())
            {
                categoryIds.Add(scenarioConfig.CategoryID);
            }

            // Release builds never show the unpublished category, even when such configs exist.
            if (Debug.isDebugBuild && ScenariosJsonTemplate.GetUnpublishedScenarioConfigs().Any())
            {
                categoryIds.Add(UNPUBLISHED_CATEGORY_ID);
            }

            return categoryIds.OrderBy(x => x).ToList();
        }

        private void CategorySelected(bool active, int categoryId)
        {
            // A ToggleGroup also reports the toggle being switched off, so only the "on" event
            // rebuilds the list.
            if (!active)
            {
                return;
            }

            // The published query runs for every id; for the unpublished pseudo id its result is
            // replaced by all unpublished configs.
            List<ScenariosJsonTemplate> scenarios = ScenariosJsonTemplate.GetPublishedScenarioConfigs(categoryId);
            if (categoryId == UNPUBLISHED_CATEGORY_ID)
            {
                scenarios = ScenariosJsonTemplate.GetUnpublishedScenarioConfigs();
            }

            ResourceManager.Instance.LoadRessource<GameObject>("Interface/Menus/Helper/ScenarioDisplayer.prefab")
                .OnDone += (x) =>
                {
                    //Removed old scenarios
                    UIUtility.ClearContent(scenarioParent);

                    // Add scenarios
                    foreach (ScenariosJsonTemplate scenarioConfig in scenarios)
                    {
                        AddScenarioElement(x.Asset, scenarioConfig);
                    }

                    // Each scenario toggle joined this group in AddScenarioElement, so index 0 is
                    // the first config in list order.
                    UIUtility.SetToggleOn(scenarioParent.GetComponent<ToggleGroup>(), 0, true);
                };
        }

        private void AddScenarioElement(GameObject prefab, ScenariosJsonTemplate config)
        {
            GameObject scenario = Instantiate(prefab, scenarioParent);
            scenario.GetComponentInChildren<TextMeshProUGUI>().text =
                TranslationManager.Instance.GetTranslationOrKey(config.Name);
            scenario.GetComponent<Toggle>().group = scenarioParent.GetComponent<ToggleGroup>();
            scenario.GetComponent<Toggle>().onValueChanged.AddListener((value) => ScenarioSelected(value, config));
        }

        private void ScenarioSelected(bool value, ScenariosJsonTemplate config)
        {
            if (!value)
            {
                return;
            }

            descriptionHeader.text = TranslationManager.Instance.GetTranslation($"{config.Name}_scenario");
            descriptionText.text = TranslationManager.Instance.GetTranslation($"{config.Name}_scenariodescription");

            // Continue and delete are enabled only when at least one savegame has this scenario's
            // Id; their listeners are replaced, not added, so reselecting a scenario does not fire
            // a load twice.
            if (SavegameManager.Instance.SavegameInfos.Find((x) => x.ScenarioId == config.Id) != null)
            {
                continueButton.interactable = true;
                deleteButton.interactable = true;
                deleteButton.GetComponent<Image>().color = new Color32(0, 167, 183, 255);
                continueButton.GetComponent<Image>().color = new Color32(0, 167, 183, 255);

                continueButton.onClick.RemoveAllListeners();
                continueButton.onClick.AddListener(LoadScenarioSavegame);
                if (SoundManager.Instance)
                {
                    continueButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
                }

                deleteButton.onClick.RemoveAllListeners();
                deleteButton.onClick.AddListener(DeleteScenarioSavegame);
                if (SoundManager.Instance)
                {
                    deleteButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
                }
            }
            else
            {
                // Without a savegame both buttons are greyed and made non-interactable; their old
                // listeners stay attached but the buttons cannot be clicked.
                deleteButton.GetComponent<Image>().color = Color.grey;
                continueButton.GetComponent<Image>().color = Color.grey;
                continueButton.interactable = false;
                deleteButton.interactable = false;
            }

            newGameButton.onClick.RemoveAllListeners();
            newGameButton.onClick.AddListener(() => PopupManager.Instance.ShowPopup<NewGamePopup>());
            if (SoundManager.Instance)
            {
                newGameButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            }

            currentSelectedScenario = config;
        }

        /// <summary>
        /// Depends on currentSelectedScenario having been set by ScenarioSelected; the current
        /// savegame is unloaded before the level loads.
        /// </summary>
        public void StartNewScenario()
        {
            SavegameManager.Instance.UnloadSaveGame();
            LevelManager.Instance.LoadLevel(currentSelectedScenario, true);
        }

        private void LoadScenarioSavegame()
        {
            // Savegames of the selected scenario are sorted newest first by DateTime before the
            // load popup gets them; DeleteScenarioSavegame builds the same list for the delete
            // popup.
            List<SavegameInfo> savegames =
                SavegameManager.Instance.SavegameInfos.FindAll((x) => x.ScenarioId == currentSelectedScenario.Id)
                    .OrderByDescending((y) => y.DateTime).ToList();

            PopupManager.Instance.ShowPopup<LoadGamePopup>(savegames, false);
        }

        private void DeleteScenarioSavegame()
        {
            List<SavegameInfo> savegames =
                SavegameManager.Instance.SavegameInfos.FindAll((x) => x.ScenarioId == currentSelectedScenario.Id)
                    .OrderByDescending((y) => y.DateTime).ToList();

            PopupManager.Instance.ShowPopup<DeleteGamePopup>(DeletePopupType.GAME, savegames);
        }
    }
}
