/*
 * Ends a run when social, ecology or economy drops to zero or below, or when every victory mission
 * is complete. Start subscribes CheckLoseCondition to the three GameManager change events and
 * CheckWinCondition to the mission event. Either check records the cause in gameOverCondition and
 * calls GameOver. GameOver removes those subscriptions, freezes play and the HUD, snapshots the
 * data recorder, sets the final state, raises OnGameOver and turns off saving. IsGameOver and
 * IsGameLost read that final state, and one instance is exposed through Instance.
 */
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.IngameLevelEditor;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Manager
{
    public class GameOverManager : MonoBehaviour
    {
        public event Action OnGameOver;

        public enum GameOverConditions
        {
            NoSocial,
            NoEconomy,
            NoEcology,
            Won
        }

        public enum GameState
        {
            OnGoing = 0,
            GameLost = 1 << 0,
            GameWon = 1 << 1
        }

        [SerializeField]
        private GameState stateOfGame;

        public GameState StateOfGame { get => stateOfGame; }


        [SerializeField]
        private GameOverConditions gameOverCondition;

        public GameOverConditions GameOverCondition { get => gameOverCondition; }

        private GameManager gameManager;

        private static GameOverManager instance;
        public static GameOverManager Instance { get { return instance; } }

        public bool IsGameOver()
        {
            return StateOfGame != GameState.OnGoing;
        }

        public bool IsGameLost()
        {
            return StateOfGame == GameState.GameLost;
        }

        /// <summary>
        /// A second instance throws instead of replacing the first, so the scene must hold exactly
        /// one.
        /// </summary>
        private void Awake()
        {
            if(instance == null)
            {
                instance = this;
            }
            else
            {
                throw new DuplicateSingletonException();
            }
        }

        private void Start()
        {
            // Destroy takes effect at the end of the frame, so in the editor the subscriptions
            // below still happen, and OnDestroy then removes them through StopListeners.
            if(IngameLevelEditorManager.Instance.InEditor)
            {
                Destroy(this);
            }

            gameManager = GameManager.Instance;
            gameManager.OnSocialChanged += CheckLoseCondition;
            gameManager.OnEcologyChanged += CheckLoseCondition;
            gameManager.OnEconomyChanged += CheckLoseCondition;

            MissionManager.Instance.OnVictoryMissionCompleted += CheckWinCondition;

            stateOfGame = GameState.OnGoing;
        }

        private void OnDestroy()
        {
            StopListeners();
        }

        /// <summary>
        /// A finished run also turns saving off on quit, in line with what GameOver does.
        /// </summary>
        private void OnApplicationQuit()
        {
            if (stateOfGame != GameState.OnGoing)
            {
                SavegameManager.Instance.AllowSave = false;
            }
        }

        private void StopListeners()
        {
            gameManager.OnSocialChanged -= CheckLoseCondition;
            gameManager.OnEcologyChanged -= CheckLoseCondition;
            gameManager.OnEconomyChanged -= CheckLoseCondition;

            MissionManager.Instance.OnVictoryMissionCompleted -= CheckWinCondition;
        }

        /// <summary>
        /// The passed value is ignored: all three stats are read fresh and checked in a fixed
        /// order, so with Social 0 and Economy -5 the recorded cause is NoSocial.
        /// </summary>
        private void CheckLoseCondition(float value)
        {
            if (gameManager.Social <= 0)
            {
                gameOverCondition = GameOverConditions.NoSocial;
                GameOver(false);
            }
            else if (gameManager.Ecology <= 0)
            {
                gameOverCondition = GameOverConditions.NoEcology;
                GameOver(false);
            }
            else if (gameManager.Economy <= 0)
            {
                gameOverCondition = GameOverConditions.NoEconomy;
                GameOver(false);
            }
        }

        /// <summary>
        /// The completed mission passed in is not used; the run is won only when every entry in
        /// VictoryMissionList reports Completed, and an empty list counts as won.
        /// </summary>
        private void CheckWinCondition(VictoryMission mission)
        {
            foreach (VictoryMission victoryMission in MissionManager.Instance.VictoryMissionList)
            {
                if (!victoryMission.Completed)
                {
                    return;
                }
            }

            gameOverCondition = GameOverConditions.Won;
            GameOver(true);
        }

        private void GameOver(bool win)
        {
            if (stateOfGame.HasFlag(GameState.OnGoing))
            {
                StopListeners();
                PopupManager.Instance.HideAllPopups();
                ProcessManager.Instance.Pause();
                PinManager.Instance.DisableAllPins();
                // Snapshots are taken before the state changes and before OnGameOver fires, so
                // listeners see the final records and a state of GameWon or GameLost.
                GameManager.Instance.DataRecorder.SnapshotRecord();
                GameManager.Instance.DataRecorder.SnapshotEnvironmentRecords();
                stateOfGame = win ? GameState.GameWon : GameState.GameLost;
                HUD.Instance.SetupButtonInteractable(HUD.Instance.RoadButton, false);
                HUD.Instance.SetupButtonInteractable(HUD.Instance.ShopButton, false);
                OnGameOver?.Invoke();
                SavegameManager.Instance.AllowSave = false;
            }
        }
    }
}
