/*
 * Loads game scenes and runs the transition into play. LoadLevel and LoadIngameLevelEditorLevel
 * first load the loading-screen prefab, then set the current scenario and start an asynchronous
 * scene load whose progress is forwarded through OnLoadingProgressChanged. When the scene is in,
 * FinishedLoading loads the current savegame's data if one exists and then calls StartGame.
 * StartGame plays a fade and radial-open sequence and, at its end, sets LoadingFinished and raises
 * OnFinishedLoading, the point other managers wait on. BackToPlanetMenu saves and tears down the
 * game state before loading the menu scene.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.IngameLevelEditor;
using Alvario.MyPlanetEarth.Input;
using Alvario.MyPlanetEarth.Interface;
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.Savegame;
using Alvario.MyPlanetEarth.SoundEnums;
using UnityEngine;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace Alvario.MyPlanetEarth.Manager
{
    public class LevelManager : MonoBehaviour
    {
        [SerializeField]
        private List<ScenarioMappingData> scenarioMappingDatas = new List<ScenarioMappingData>();
        public List<ScenarioMappingData> ScenarioMappingDatas => scenarioMappingDatas;

        private static LevelManager instance;
        public static LevelManager Instance => instance;

        private bool newGame;
        public bool NewGame => newGame;
        private ScenariosTemplate scenariosTemplate;
        public ScenariosTemplate ScenariosTemplate => scenariosTemplate;

        public event System.Action<float> OnLoadingProgressChanged;
        public event System.Action<ScenariosTemplate, bool> OnFinishedLoading;

        private bool loadingFinished;

        public bool LoadingFinished { get => loadingFinished; set => loadingFinished = value; }

        private LoadingScreen _loadingScreen;

        /// <summary>
        /// The first instance reads the ScenarioMapping text asset from Resources into
        /// scenarioMappingDatas, replacing any inspector list, and survives scene changes through
        /// DontDestroyOnLoad; a second instance throws.
        /// </summary>
        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                scenarioMappingDatas = JsonConvert.DeserializeObject<List<ScenarioMappingData>>((Resources.Load("ScenarioMapping") as TextAsset).text);
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                throw new DuplicateSingletonException();
            }
        }

        /// <summary>
        /// Editor levels carry no scenario template, so scenariosTemplate is cleared and
        /// OnFinishedLoading later reports null; the current savegame is not touched here.
        /// </summary>
        public void LoadIngameLevelEditorLevel(string sceneName)
        {
            IngameLevelEditorManager.Instance.InEditor = true;
            scenariosTemplate = null;

            // The rest runs in the OnDone callback, once the loading-screen prefab is available.
            LoadingScreen.LoadResource().OnDone += (prefab) =>
            {
                _loadingScreen = Instantiate(prefab.Asset).GetComponentInChildren<LoadingScreen>();
                _loadingScreen.Setup();

                Application.backgroundLoadingPriority = ThreadPriority.High;

                GameManager.Instance.InitializeCurrentScenario();

                ResourceManager.Instance.LoadScene(sceneName, LoadingProgress, FinishedLoading, LoadSceneMode.Single, true, 1);
            };
        }

        /// <summary>
        /// Both branches deserialize the scenario and make it current; only a new game also
        /// replaces CurrentSavegame with the one embedded in the scenario JSON, which
        /// FinishedLoading then loads, and otherwise CurrentSavegame is left as it is. The scene
        /// name is LevelID as a string, e.g. 3 loads scene "3".
        /// </summary>
        public void LoadLevel(ScenariosJsonTemplate scenarioJson, bool newGame)
        {
            this.newGame = newGame;
            IngameLevelEditorManager.Instance.InEditor = false;

            LoadingScreen.LoadResource().OnDone += (prefab) =>
            {
                Application.backgroundLoadingPriority = ThreadPriority.High;

                if (!newGame)
                {
                    ScenariosTemplate result = JsonConvert.DeserializeObject<ScenariosTemplate>(scenarioJson.ScenarioJsonFile);
                    GameManager.Instance.CurrentScenario = result;
                    scenariosTemplate = result;
                }
                else
                {
                    ScenariosTemplate result = JsonConvert.DeserializeObject<ScenariosTemplate>(scenarioJson.ScenarioJsonFile);
                    GameManager.Instance.CurrentScenario = result;
                    SavegameManager.Instance.CurrentSavegame = result.Savegame;
                    scenariosTemplate = result;
                }

                _loadingScreen = Instantiate(prefab.Asset).GetComponentInChildren<LoadingScreen>();
                _loadingScreen.Setup();

                GameManager.Instance.InitializeCurrentScenario();

                ResourceManager.Instance.LoadScene(scenarioJson.LevelID.ToString(), LoadingProgress, FinishedLoading, LoadSceneMode.Single, true, 1);
            };
        }

        /// <summary>
        /// Inside the closing-radial callback it saves first, then clears processes and disables
        /// saving before the menu scene loads; the radial opens again only once that scene is in.
        /// </summary>
        public void BackToPlanetMenu()
        {
            SoundManager.Instance.FadeOutAmbient();
            SoundManager.Instance.PlaySceneTransition();
            SoundManager.Instance.PlayButtonClick();
            ScreenEffectsCanvas.Instance.CloseRadial(1f, () =>
            {
                SavegameManager.Instance.Save(true);
                GameManager.Instance.OnExitGame();

                ProcessManager.Instance.ClearProcesses();
                SavegameManager.Instance.AllowSave = false;

                ResourceManager.Instance.LoadScene("PlanetMenu", null, (SceneInstance x) =>
                {
                    ScreenEffectsCanvas.Instance.OpenRadial(1f, null);
                    SoundManager.Instance.ChangeMusic(SoundNames.MenuBackground);
                }, LoadSceneMode.Single, true, 100);
            });
        }

        private void LoadingProgress(float obj)
        {
            OnLoadingProgressChanged?.Invoke(obj);
        }

        /// <summary>
        /// Background loading priority goes back to normal. With a savegame, StartGame waits for
        /// its OnLoadingFinished; the handler is removed again in StartGame's final callback, so a
        /// later load does not call it twice.
        /// </summary>
        private void FinishedLoading(SceneInstance obj)
        {
            Application.backgroundLoadingPriority = ThreadPriority.Normal;

            if(SavegameManager.Instance.CurrentSavegame != null)
            {
                SavegameManager.Instance.CurrentSavegame.OnLoadingFinished += StartGame;
                SavegameManager.Instance.CurrentSavegame.LoadData();
            }
            else
            {
                StartGame();
            }
        }

        /// <summary>
        /// The default input mode is started but paused while the camera transition and radial open
        /// play. Afterwards input is unpaused, the game, HUD and autosave start, and
        /// OnFinishedLoading is raised. Setting loadingFinished last releases InfluencerManager's
        /// WaitUntil in Start.
        /// </summary>
        private void StartGame()
        {
            WaypointManager.Instance.OnLoad();
            HUD.Instance.Hide();
            PinManager.Instance.HideAllPins();
            if (_loadingScreen != null)
                _loadingScreen.ZoomIn();
            ScreenEffectsCanvas.Instance.FadeToWhite(2f, () =>
            {
                if (_loadingScreen != null)
                    _loadingScreen.Hide();
                BaseGrid.Instance.GridDecoration.UpdateGrassShapes();
                SoundManager.Instance.ChangeMusic(SoundNames.GameBackground);
                SoundManager.Instance.PlaySceneTransition();
                SoundManager.Instance.PlayAmbientGame();

                InputModeManager.Instance.StartDefaultMode();
                InputModeManager.Instance.PauseCurrentMode();
                DefaultInputMode.PlayCameraTransition();

                ScreenEffectsCanvas.Instance.OpenRadial(1f, () =>
                {
                    if (SavegameManager.Instance.CurrentSavegame != null)
                    {
                        SavegameManager.Instance.CurrentSavegame.OnLoadingFinished -= StartGame;
                    }
                    
                    InputModeManager.Instance.UnpauseCurrentMode();
                    GameManager.Instance.OnStartGame();
                    
                    HUD.Instance.Setup();
                    
                    SavegameManager.Instance.StartAutoSave();
                    OnFinishedLoading?.Invoke(scenariosTemplate, newGame);

                    loadingFinished = true;
                    HUD.Instance.FadeIn();
                    PinManager.Instance.ShowAllPins();
                });
            });

        }
    }
}
