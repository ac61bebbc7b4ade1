/*
 * Drives a main menu screen whose Setup wires each button to a menu switch, a level load, savegame
 * removal or quitting, hides the in-game editor button and shows the application version. Setup is
 * meant to be callable more than once: listeners are cleared before being re-added and the
 * config-loaded event is unsubscribed before subscribing, so handlers never stack. Level loads go
 * through LevelManager with a scenario config looked up by Id, and DisableAllButtons locks the
 * menu afterwards.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;
using TMPro;
using System.Linq;
using Alvario.MyPlanetEarth.IngameLevelEditor;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering.Universal;
using Alvario.MyPlanetEarth.Interface.Menu.Menus.Helper;

namespace Alvario.MyPlanetEarth.Interface.Menu.Menus
{
    [Obsolete("MainMenu is replaced by PlanetMenu")]
    public class MainMenu : BaseMenu
    {

        [Header("MainMenu References")]
        [SerializeField]
        private TextMeshProUGUI versionText;
        [SerializeField]
        private Button tutorialButton;
        [SerializeField]
        private Button playButton;
        [SerializeField]
        private Button statisticButton;
        [SerializeField]
        private Button optionsButton;
        [SerializeField]
        private Button quitButton;
        [SerializeField]
        private Button ingameEditorButton;

        /// <summary>
        /// Each button's listeners are cleared before being added, so a second Setup does not
        /// double every click. The click sound is attached only if a SoundManager exists at this
        /// moment, so a manager created later leaves these buttons silent until Setup runs again.
        /// </summary>
        public override void Setup()
        {
            SavegameManager.Instance.Setup();
            // The LoadingFinished flag is cleared each time the menu is set up.
            LevelManager.Instance.LoadingFinished = false;

            playButton.onClick.RemoveAllListeners();
            playButton.onClick.AddListener(() => MenuManager.Instance.ShowMenu<ScenarioMenu>());
            if (SoundManager.Instance)
            {
                playButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            }

            tutorialButton.onClick.RemoveAllListeners();
            tutorialButton.onClick.AddListener(() => LoadTutorial());
            if (SoundManager.Instance)
            {
                tutorialButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            }


            statisticButton.onClick.RemoveAllListeners();
            statisticButton.onClick.AddListener(() => SavegameManager.Instance.RemoveAllSavegames());
            if (SoundManager.Instance)
            {
                statisticButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            }

            optionsButton.onClick.RemoveAllListeners();
            optionsButton.onClick.AddListener(() => MenuManager.Instance.ShowMenu<SettingsMenu>());
            if (SoundManager.Instance)
            {
                optionsButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            }

            quitButton.onClick.RemoveAllListeners();
            quitButton.onClick.AddListener(() => Application.Quit());
            if (SoundManager.Instance)
            {
                quitButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            }

            // The editor button is hidden unconditionally, so its listeners are never wired here.
            ingameEditorButton.gameObject.SetActive(false);

            // Removing before adding keeps exactly one OnConfigsLoaded subscription across
            // repeated Setup calls.
            Config.Instance.OnConfigsLoaded -= OnConfigsLoaded;
            Config.Instance.OnConfigsLoaded += OnConfigsLoaded;

            versionText.text = Application.version;
        }

        /// <summary>
        /// Runs whenever Config raises OnConfigsLoaded and hands off to MenuManager to load its
        /// menus.
        /// </summary>
        private void OnConfigsLoaded()
        {
            MenuManager.Instance.LoadMenues();
        }

        private void OpenSavegameSelection()
        {
            var savegames = SavegameManager.Instance.SavegameInfos.Where(x => x.ScenarioId == 0).ToList();
            PopupManager.Instance.ShowPopup<LoadGamePopup>(savegames, true);
        }

        public void StartLoading(bool newGame = false)
        {
            // List.Find returns null when no scenario has Id 0, and that null is passed straight
            // to LoadLevel.
            var scenarioConfig = ScenariosJsonTemplate.GetConfigs().Find(x => x.Id == 0);
            LevelManager.Instance.LoadLevel(scenarioConfig, newGame);
        }

        public void LoadTutorial()
        {
            // Picks the scenario with Id 6 and always loads it as a new game (true), unlike
            // StartLoading, which lets the caller choose.
            var scenarioConfig = ScenariosJsonTemplate.GetConfigs().Find(x => x.Id == 6);
            LevelManager.Instance.LoadLevel(scenarioConfig, true);
        }

        /// <summary>
        /// The quit button is not included, so it stays clickable after this call.
        /// </summary>
        public void DisableAllButtons()
        {
            tutorialButton.interactable = false;
            playButton.interactable = false;
            statisticButton.interactable = false;
            optionsButton.interactable = false;
            ingameEditorButton.interactable = false;
        }
    }
}
