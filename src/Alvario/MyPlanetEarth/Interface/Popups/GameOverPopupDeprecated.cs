/*
 * Builds the end-of-game summary popup. Setup caches the game, game-over and translation
 * singletons, wires three buttons (each also plays the click sound), colours and labels the three
 * pillar icons, adds statistic rows, and chooses the title from the game state. Each statistic row
 * is a prefab instance under a container, with a translated label and a value. The highscore row
 * comes from CalculateHighscore, a weighted sum of pillar values, population, buildings, average
 * upgrades, unlocked technologies, built space and play time, minus a penalty for imbalance
 * between the pillars. The buttons end the session and load the menu scene, hide the popup with
 * saving turned off, or open the detailed statistics popup.
 */
using TMPro;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Helper;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class GameOverPopupDeprecated : BasePopup
    {
        #region ========== Serialize Fields ==========

        [Header("Prefabs")]
        [SerializeField] private GameObject statisticsContentPrefab = null;

        [Header("References")]
        [SerializeField] private TextMeshProUGUI title = null;
        [SerializeField] private RectTransform statisticsContentTransform = null;

        [SerializeField] private Button statisticsButton = null;
        [SerializeField] private Button mainMenuButton = null;
        [SerializeField] private Button stayButton = null;
        [SerializeField] private Button detailedStatisticsButton = null;

        [SerializeField] private Image socialIcon = null;
        [SerializeField] private TextMeshProUGUI socialIconPercent = null;
        [SerializeField] private TextMeshProUGUI socialIconTitle = null;

        [SerializeField] private Image ecologyIcon = null;
        [SerializeField] private TextMeshProUGUI ecologyIconPercent = null;
        [SerializeField] private TextMeshProUGUI ecologyIconTitle = null;

        [SerializeField] private Image economyIcon = null;
        [SerializeField] private TextMeshProUGUI economyIconPercent = null;
        [SerializeField] private TextMeshProUGUI economyIconTitle = null;

        [SerializeField] private GameObject dataTransmissionPopup = null;

        #endregion ========== Serialize Fields ==========
        #region ========== Fields ==========

        private GameManager gameManager = null;
        private GameOverManager gameOverManager = null;
        private TranslationManager translationManager = null;

        #endregion ========== Fields ==========
        #region ========== Setup ==========

        /// <summary>
        /// The managers must be cached first, because SetupIconsWithText and SetupStatistics read
        /// gameManager and translationManager.
        /// </summary>
        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);

            gameManager = GameManager.Instance;
            gameOverManager = GameOverManager.Instance;
            translationManager = TranslationManager.Instance;

            mainMenuButton.onClick.AddListener(DeleteSaveAndReturnToMenu);
            mainMenuButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            stayButton.onClick.AddListener(DeleteSaveAndStayInGame);
            stayButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            detailedStatisticsButton.onClick.AddListener(ShowDetailedStatistics);
            detailedStatisticsButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);

            SetupIconsWithText();
            SetupStatistics();

            // Every state other than GameWon gets the "GameOver" title.
            if (gameOverManager.StateOfGame == GameOverManager.GameState.GameWon)
            {
                title.text = translationManager.GetTranslation("Victory") + "!";
            }
            else
            {
                title.text = translationManager.GetTranslation("GameOver") + "!";
            }

            // Setup Button Text
            statisticsButton.GetComponentInChildren<TextMeshProUGUI>().text = translationManager.GetTranslation("ShareStatistic");
            mainMenuButton.GetComponentInChildren<TextMeshProUGUI>().text = translationManager.GetTranslation("MainMenu");
            stayButton.GetComponentInChildren<TextMeshProUGUI>().text = translationManager.GetTranslation("ViewMap");
            detailedStatisticsButton.GetComponentInChildren<TextMeshProUGUI>().text = translationManager.GetTranslation("ShowDetailedStatistics");
        }

        private void SetupIconsWithText()
        {
            // An icon gets the negative colour only when its value is exactly zero; any value
            // above zero, however small, gets the positive colour.
            socialIcon.color = (gameManager.Social == 0f) ? Colors.GetNegativeColor(1f) : Colors.GetPositiveColor(1f);
            ecologyIcon.color = (gameManager.Ecology == 0f) ? Colors.GetNegativeColor(1f) : Colors.GetPositiveColor(1f);
            economyIcon.color = (gameManager.Economy == 0f) ? Colors.GetNegativeColor(1f) : Colors.GetPositiveColor(1f);

            // Shown as a percentage of the maximum with one decimal, so Social 45 with MaxSocial
            // 60 reads "75.0%".
            socialIconPercent.text = ((gameManager.Social / gameManager.MaxSocial) * 100f).ToString("0.0") + "%";
            socialIconTitle.text = translationManager.GetTranslation("Social");

            ecologyIconPercent.text = ((gameManager.Ecology / gameManager.MaxEcology) * 100f).ToString("0.0") + "%";
            ecologyIconTitle.text = translationManager.GetTranslation("Ecology");

            economyIconPercent.text = ((gameManager.Economy / gameManager.MaxEconomy) * 100f).ToString("0.0") + "%";
            economyIconTitle.text = translationManager.GetTranslation("Economy");
        }

        private void SetupStatistics()
        {
            // The highscore is cut to an int before display, so 123.9 is shown as 123; the other
            // rows are shown through float.ToString.
            CreateStatisticsContent("Highscore", (int)CalculateHighscore());
            CreateStatisticsContent("Population", gameManager.GameValues.Population.GetValue());
            CreateStatisticsContent("totalPopulationNeeds", gameManager.PopulationNeeds.SolvedPopulationNeeds.Count);
            CreateStatisticsContent("totalBuildings", BuildingManager.Instance.GetBuildings().Count);
            CreateStatisticsContent("freeSpace", gameManager.GameValues.FreeSpace.GetValue());
        }

        /// <summary>
        /// Each call adds one more row under statisticsContentTransform, so running SetupStatistics
        /// twice would list every statistic twice.
        /// </summary>
        private void CreateStatisticsContent(string title, float value)
        {
            StatisticsContent statisticsContent = Instantiate(statisticsContentPrefab, statisticsContentTransform).GetComponent<StatisticsContent>();
            statisticsContent.Title.text = translationManager.GetTranslation(title);
            statisticsContent.Value.text = value.ToString();
        }

        #endregion ========== Setup ==========

        #region ========== Events ==========

        /// <summary>
        /// The steps run in order: end the game state, clear running processes, hide this popup,
        /// then load the "PlanetMenu" scene.
        /// </summary>
        private void DeleteSaveAndReturnToMenu()
        {
            GameManager.Instance.OnExitGame();
            ProcessManager.Instance.ClearProcesses();

            Hide();

            ResourceManager.Instance.LoadScene("PlanetMenu");
        }

        private void DeleteSaveAndStayInGame()
        {
            // Saving is turned off and only the popup is hidden, so the current scene stays loaded
            // for viewing the map.
            SavegameManager.Instance.AllowSave = false;

            Hide();
        }

        private void ShowDetailedStatistics()
        {
            PopupManager.Instance.ShowPopup<DetailedStatisticsPopup>();
        }

        #endregion ========== Events ==========

        #region ========== Helper ==========

        /// <summary>
        /// The weights are fixed inside the method. For example, ecology 30, social 30 and economy
        /// 60 give positiveValues 120 and an imbalance of 100 * 60 / 120 = 50, so the pillars add
        /// 120 - 4 * 50 = -80 before the other terms are added.
        /// </summary>
        private float CalculateHighscore()
        {
            int multiplierParameter = 1;

            int subtractingParameter = 4;

            int populationParameter = 1;
            int totalBuildingParameter = 1;
            int upgradeCountParameter = 10;
            int unlockedTechParameter = 2;
            int builtSpaceParameter = 5;
            int totalGameTimeParameter = 1;

            float ecology = gameManager.Ecology;
            float social = gameManager.Social;
            float economy = gameManager.Economy;
            float population = gameManager.GameValues.Population.GetValue();
            float totalBuilding = BuildingManager.Instance.GetBuildings().Count;
            float averageUpgradeCount = GetAverageUpgradeCount();
            float unlockedTechCount = gameManager.TechnologyUpgrades.GetUnlockedTechnologyCount();
            // This equals 1 + BuiltSpace / FreeSpace. Built space 20 with free space 10 gives 3,
            // which is worth 3 * 5 = 15 points.
            float builtSpace = ((gameManager.BNEImpacts.BuiltSpace + gameManager.GameValues.FreeSpace.GetValue())) / gameManager.GameValues.FreeSpace.GetValue();
            float totalGameTime = gameManager.TotalGameTime;

            float positiveValues = social + ecology + economy;
            // This is the sum of pairwise differences as a percentage of the pillar total. It is 0
            // when all three pillars are equal and grows as they drift apart.
            float standardDeviationMass = 100f * (Mathf.Abs(ecology - social) + Mathf.Abs(ecology - economy) + Mathf.Abs(social - economy)) / (ecology + social + economy);

            return (multiplierParameter * positiveValues) - (subtractingParameter * standardDeviationMass) +
                (population * populationParameter) +
                (totalBuilding * totalBuildingParameter) +
                (averageUpgradeCount * upgradeCountParameter) +
                (unlockedTechCount * unlockedTechParameter) +
                (builtSpace * builtSpaceParameter) +
                (totalGameTime * totalGameTimeParameter);
        }

        /// <summary>
        /// With no buildings it returns 0. Both operands are int, so the average is rounded down: 7
        /// upgrades over 3 buildings gives 2.
        /// </summary>
        private float GetAverageUpgradeCount()
        {
            int allBuildings = BuildingManager.Instance.GetBuildings().Count;
            int summedUpgradeCount = 0;

            foreach (Building building in BuildingManager.Instance.GetBuildings())
            {
                summedUpgradeCount += building.UpgradeState.GetUpgradeCount();
            }

            return allBuildings > 0 ? summedUpgradeCount / allBuildings : 0;
        }

        #endregion ========== Helper ==========
    }
}
