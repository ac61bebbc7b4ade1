/*
 * Runs the in-game HUD. Setup wires the button clicks, the value displayers and the building-count
 * checks to game events, so it must run once after the game, building, popup and game-over
 * managers exist. Game values reach the screen through change events that SetupValueDisplayers
 * subscribes and OnDestroy removes. Several buttons depend on whether a building of a certain type
 * exists: the same scan of BuildingManager.GetBuildings tints the buttons, opens an existing
 * building's UI, or falls back to a buy popup. The remaining methods show, hide, fade or mask the
 * UI as a whole.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.IngameLevelEditor;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.SocialBuildings;
using Alvario.MyPlanetEarth.Interface.Menu.Menus;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Interface.ValueDisplayers;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Interface.GUI
{
    /// <summary>
    /// This class manages the user interface's behaviour.
    /// </summary>
    public class HUD : MonoBehaviour
    {
        /// <summary>
        /// Single live HUD, assigned in Awake and exposed through Instance; a second HUD throws
        /// instead of replacing it.
        /// </summary>
        private static HUD instance = null;

        [Header("References")]
        [SerializeField] private Button settingsButton = null;
        [SerializeField] private Button statisticButton = null;
        [SerializeField] private Button shopButton = null;
        [SerializeField] private Button roadButton = null;

        [SerializeField] private Button globalStorageButton = null;
        [SerializeField] private Button importExportButton = null;
        [SerializeField] private Button technologyButton = null;
        [SerializeField] private Button navigationMenuButton = null;
        [SerializeField] private Button gameOverButton = null;

        [SerializeField] private ValueDisplayer trafficDisplayer = null;
        [SerializeField] private RectTransform energyDisplayLayout = null;
        [SerializeField] private EnergyValueDisplayer neededEnergyDisplayer = null;
        [SerializeField] private EnergyValueDisplayer energyDisplayer = null;
        [SerializeField] private RectTransform populationDisplayLayout = null;
        [SerializeField] private PopulationValueDisplayer populationDisplayer = null;
        [SerializeField] private PopulationValueDisplayer workplaceDisplayer = null;
        [SerializeField] private ValueDisplayer moneyDisplayer = null;
        [SerializeField] private ValueDisplayer freeAreaDisplayer = null;
        [SerializeField] private ValueDisplayer forestDisplayer = null;

        [SerializeField] private RectTransform influencerUIPosition = null;
        [SerializeField] private RectTransform tutorialButtonPosition = null;

        [SerializeField] private NavigationMenu navigationMenu = null;
        [SerializeField] private Transform impactEffectTarget = null;

        [SerializeField] private TaskBar taskBar = null;
        [SerializeField] private DialogueUI dialogueUI = null;
        [SerializeField] private CanvasGroup canvasGroup = null;
        [SerializeField] private BNETicker bneTicker = null;
        public static HUD Instance => instance;
        public ValueDisplayer MoneyDisplayer => moneyDisplayer;
        public Button ShopButton => shopButton;
        public Button GlobalStorageButton => globalStorageButton;
        public Button StatisticButton => statisticButton;
        public Button RoadButton => roadButton;
        public Button ImportExportButton => importExportButton;
        public Button TechnologyButton => technologyButton;
        public Button NavigationMenuButton => navigationMenuButton;
        public RectTransform InfluencerUIPosition => influencerUIPosition;
        /// <summary>
        /// The only displayer with a public setter; code that swaps it must do so before Setup,
        /// since SetupValueDisplayers subscribes the current object and OnDestroy unsubscribes
        /// whatever is assigned at that time.
        /// </summary>
        public EnergyValueDisplayer EnergyDisplayer { get => energyDisplayer; set => energyDisplayer = value; }
        public RectTransform TutorialButtonPosition => tutorialButtonPosition;
        public NavigationMenu NavigationMenu => navigationMenu;
        public Transform ImpactEffectTarget => impactEffectTarget;
        public DialogueUI DialogueUI => dialogueUI;

        // References
        private SoundManager soundManager = null;

        #region Unity
        private void Awake()
        {
            // Fails on the second HUD rather than letting two instances fight over the static
            // reference.
            if (instance != null)
                throw new DuplicateSingletonException();
            instance = this;

            // Cached once here, so SoundManager.Instance has to be set before this Awake runs, or
            // the sound listeners added in Setup would be built from a null manager.
            soundManager = SoundManager.Instance;
        }
        #endregion
        #region Methods
        /// <summary>
        /// Sets up the user interface.
        /// </summary>
        public void Setup()
        {
            //Setup buttons
            shopButton.onClick.AddListener(ShowShopPopup);
            // Each button gets its action listener before its click-sound listener below, and
            // UnityEvent listeners run in the order added, so the action runs first. AddListener
            // does not skip duplicates, so calling Setup a second time doubles every handler.
            settingsButton.onClick.AddListener(() => MenuManager.Instance.ShowMenu<ScenarioSettingsMenu>());
            globalStorageButton.onClick.AddListener(ShowStoragePopup);
            statisticButton.onClick.AddListener(ShowTownHallPopup);
            // Import/export and technology go through ShowPopup, which opens the existing
            // building's UI or offers to buy one.
            importExportButton.onClick.AddListener(() => ShowPopup<TradingHall>());
            technologyButton.onClick.AddListener(() => ShowPopup<University>());
            roadButton.onClick.AddListener(() =>
            {
                // The road template is looked up by name on every click, so a price change in the
                // configs is picked up without restarting.
                BuildingsTemplate road = BuildingsTemplate.GetBuildingsTemplateByName("Road");
                // Example: with Money 40 and a road BuildPrice of 50, the fade-out text
                // "moneyError" appears over the button and no purchase is attempted.
                if (GameManager.Instance.Money < road.BuildPrice)
                {
                    Effects.TextEffects.SpawnFadeOutText(roadButton.GetComponent<RectTransform>(), "moneyError");
                    return;
                }
                BuildingManager.BuyBuilding(road);
            });
            // A null argument is passed to StartNavigationMode; what that means is up to
            // InputModeManager.
            navigationMenuButton.onClick.AddListener(()
                => InputModeManager.Instance.StartNavigationMode(null));
            // The game-over button reopens the popup that ShowGameOverPopup also shows when
            // OnGameOver fires.
            gameOverButton.onClick.AddListener(ShowGameOverPopup);

            //Setup button sound
            settingsButton.onClick.AddListener(soundManager.PlayButtonClick);
            globalStorageButton.onClick.AddListener(soundManager.PlayButtonClick);
            shopButton.onClick.AddListener(soundManager.PlayButtonClick);
            statisticButton.onClick.AddListener(soundManager.PlayButtonClick);
            importExportButton.onClick.AddListener(soundManager.PlayButtonClick);
            technologyButton.onClick.AddListener(soundManager.PlayButtonClick);
            navigationMenuButton.onClick.AddListener(soundManager.PlayButtonClick);
            roadButton.onClick.AddListener(soundManager.PlayButtonClick);

            //Setup diplays
            SetupValueDisplayers();
            // Runs once now for the buildings already present, then again on every register or
            // unregister, so the button tints follow the current set of buildings.
            CheckButtonsOnBuildingRegistered();
            BuildingManager.Instance.OnBuildingRegistered += CheckButtonsOnBuildingRegistered;
            BuildingManager.Instance.OnBuildingUnregistered += CheckButtonsOnBuildingRegistered;

            // The same method serves the event and the button, and it also reveals the button, so
            // after a game over the popup can be reopened.
            GameOverManager.Instance.OnGameOver += ShowGameOverPopup;

            //Setup other in game UI
            taskBar.Setup();
            bneTicker.Setup();
        }
        /// <summary>
        /// Disables all buttons to open building panels.
        /// </summary>
        public void HideButtonBar()
        {
            // Interactability is turned off first, so clicks are blocked during the 0.7 second
            // shrink rather than only after it.
            StatisticButton.interactable = false;
            ShopButton.interactable = false;
            RoadButton.interactable = false;
            GlobalStorageButton.interactable = false;
            ImportExportButton.interactable = false;
            TechnologyButton.interactable = false;
            NavigationMenuButton.interactable = false;
            // Each button shrinks to zero scale over 0.7 seconds with an InExpo ease, which starts
            // slowly and ends fast.
            StatisticButton.transform.DOScale(Vector3.zero, 0.7f).SetEase(Ease.InExpo);
            ShopButton.transform.DOScale(Vector3.zero, 0.7f).SetEase(Ease.InExpo);
            RoadButton.transform.DOScale(Vector3.zero, 0.7f).SetEase(Ease.InExpo);
            GlobalStorageButton.transform.DOScale(Vector3.zero, 0.7f).SetEase(Ease.InExpo);
            ImportExportButton.transform.DOScale(Vector3.zero, 0.7f).SetEase(Ease.InExpo);
            TechnologyButton.transform.DOScale(Vector3.zero, 0.7f).SetEase(Ease.InExpo);
            NavigationMenuButton.transform.DOScale(Vector3.zero, 0.7f).SetEase(Ease.InExpo);
        }
        /// <summary>
        /// Enables all buttons to open building panels.
        /// </summary>
        public void ShowButtonBar()
        {
            // Every button is made clickable again. CheckButtonsOnBuildingRegistered below only
            // re-applies the tint, so this line is what actually enables each button.
            StatisticButton.interactable = true;
            ShopButton.interactable = true;
            RoadButton.interactable = true;
            GlobalStorageButton.interactable = true;
            ImportExportButton.interactable = true;
            TechnologyButton.interactable = true;
            NavigationMenuButton.interactable = true;

            //Set up interactable situation
            CheckButtonsOnBuildingRegistered();

            // InOutBack overshoots slightly past full scale before settling at Vector3.one.
            StatisticButton.transform.DOScale(Vector3.one, 0.7f).SetEase(Ease.InOutBack);
            ShopButton.transform.DOScale(Vector3.one, 0.7f).SetEase(Ease.InOutBack);
            RoadButton.transform.DOScale(Vector3.one, 0.7f).SetEase(Ease.InOutBack);
            GlobalStorageButton.transform.DOScale(Vector3.one, 0.7f).SetEase(Ease.InOutBack);
            ImportExportButton.transform.DOScale(Vector3.one, 0.7f).SetEase(Ease.InOutBack);
            TechnologyButton.transform.DOScale(Vector3.one, 0.7f).SetEase(Ease.InOutBack);
            NavigationMenuButton.transform.DOScale(Vector3.one, 0.7f).SetEase(Ease.InOutBack);
        }
        /// <summary>
        /// Enables the mask to mask the UI.
        /// </summary>
        public void MaskUI()
        {
            // The canvas group ends up non-interactable; the popup manager then applies its own
            // mask.
            canvasGroup.interactable = true;
            canvasGroup.interactable = false;

            PopupManager.Instance.MaskUI();
        }
        /// <summary>
        /// Disables the mask to unmask the UI.
        /// </summary>
        public void UnmaskUI()
        {
            // The canvas group ends up interactable again; UnmaskUI on the popup manager mirrors
            // the call in MaskUI.
            canvasGroup.interactable = false;
            canvasGroup.interactable = true;

            PopupManager.Instance.UnmaskUI();
        }
        /// <summary>
        /// Enables the canvas group alpha to rendern the UI.
        /// </summary>
        public void Show()
        {
            // Only alpha changes, so the hidden HUD set by Hide keeps its interactable state and
            // can still receive input.
            canvasGroup.alpha = 1;
        }
        /// <summary>
        /// Disables the canvas group alpha to unrendern the UI.
        /// </summary>
        public void Hide()
        {
            canvasGroup.alpha = 0;
        }
        /// <summary>
        /// Fades in the UI.
        /// </summary>
        public void FadeIn()
        {
            // The tween starts from the current alpha, so calling FadeIn after Hide goes from 0 to
            // 1 over half a second.
            canvasGroup.DOFade(1, 0.5f);
        }
        /// <summary>
        /// Fads out the UI.
        /// </summary>
        public void FadeOut()
        {
            canvasGroup.DOFade(0, 0.5f);
        }
        /// <summary>
        /// Searches the UI for an highlightable object.
        /// </summary>
        /// <param name="name">The name of the UI object to find.</param>
        /// <returns>The highlightable object.</returns>
        public UIHighlightable FindHighlightable(string name)
        {
            // Searches the HUD's own children first and then the highlightables returned by
            // PopupManager for that name. FirstOrDefault returns the first match by Name, so a HUD
            // child wins over a popup one with the same name, and null is returned when nothing
            // matches. GetComponentsInChildren without arguments skips inactive children.
            return GetComponentsInChildren<UIHighlightable>()
                .Concat(PopupManager.Instance.FindHighlightables(name)).FirstOrDefault(x => x.Name == name);
        }
        private void OnDestroy()
        {
            // Removes handlers from the game-value events, which live on GameManager and can
            // outlast this HUD; each line here matches a subscription in SetupValueDisplayers.
            GameManager.Instance.GameValues.Traffic.OnValueChanged -= trafficDisplayer.StartChanging;
            GameManager.Instance.GameValues.TotalRequiredEnergy.OnValueChanged -= neededEnergyDisplayer.StartChanging;
            GameManager.Instance.GameValues.TotalRequiredEnergy.OnValueChanged -= neededEnergyDisplayer.TriggerColorCheck;
            GameManager.Instance.GameValues.TotalRequiredEnergy.OnValueChanged -= energyDisplayer.TriggerColorCheck;
            GameManager.Instance.GameValues.Energy.OnValueChanged -= energyDisplayer.StartChanging;
            GameManager.Instance.GameValues.Energy.OnValueChanged -= energyDisplayer.TriggerColorCheck;
            GameManager.Instance.GameValues.Energy.OnValueChanged -= neededEnergyDisplayer.TriggerColorCheck;
            GameManager.Instance.GameValues.Population.OnValueChanged -= populationDisplayer.StartChanging;
            GameManager.Instance.GameValues.Workplaces.OnValueChanged -= workplaceDisplayer.StartChanging;
            GameManager.Instance.OnMoneyChanged -= moneyDisplayer.StartChanging;
            GameManager.Instance.GameValues.FreeSpace.OnValueChanged -= freeAreaDisplayer.StartChanging;
            GameManager.Instance.GameValues.Forest.OnValueChanged -= forestDisplayer.StartChanging;
        }
        /// <summary>
        /// Subscribes each displayer to the game value it shows, fixes the order of the display
        /// elements, then pushes the current values once, because the change events only fire on
        /// later changes.
        /// </summary>
        private void SetupValueDisplayers()
        {
            // Add listeners to game variable changes
            GameManager.Instance.GameValues.Traffic.OnValueChanged += trafficDisplayer.StartChanging;
            // Each energy displayer's TriggerColorCheck is subscribed to both TotalRequiredEnergy
            // and Energy, so its colour is rechecked when either side changes. Population and
            // workplaces are wired the same way.
            GameManager.Instance.GameValues.TotalRequiredEnergy.OnValueChanged += neededEnergyDisplayer.StartChanging;
            GameManager.Instance.GameValues.TotalRequiredEnergy.OnValueChanged += neededEnergyDisplayer.TriggerColorCheck;
            GameManager.Instance.GameValues.TotalRequiredEnergy.OnValueChanged += energyDisplayer.TriggerColorCheck;
            GameManager.Instance.GameValues.Energy.OnValueChanged += energyDisplayer.StartChanging;
            GameManager.Instance.GameValues.Energy.OnValueChanged += energyDisplayer.TriggerColorCheck;
            GameManager.Instance.GameValues.Energy.OnValueChanged += neededEnergyDisplayer.TriggerColorCheck;
            GameManager.Instance.GameValues.Population.OnValueChanged += populationDisplayer.StartChanging;
            GameManager.Instance.GameValues.Population.OnValueChanged += populationDisplayer.TriggerColorCheck;
            GameManager.Instance.GameValues.Population.OnValueChanged += workplaceDisplayer.TriggerColorCheck;
            GameManager.Instance.GameValues.Workplaces.OnValueChanged += workplaceDisplayer.StartChanging;
            GameManager.Instance.GameValues.Workplaces.OnValueChanged += workplaceDisplayer.TriggerColorCheck;
            GameManager.Instance.GameValues.Workplaces.OnValueChanged += populationDisplayer.TriggerColorCheck;
            // Money comes from GameManager.OnMoneyChanged rather than from GameValues, unlike the
            // other values.
            GameManager.Instance.OnMoneyChanged += moneyDisplayer.StartChanging;
            GameManager.Instance.GameValues.FreeSpace.OnValueChanged += freeAreaDisplayer.StartChanging;
            GameManager.Instance.GameValues.Forest.OnValueChanged += forestDisplayer.StartChanging;

            // Order ui transforms
            UIUtility.OrderSiblings(
                freeAreaDisplayer.transform,
                forestDisplayer.transform,
                trafficDisplayer.transform,
                energyDisplayLayout,
                populationDisplayLayout,
                moneyDisplayer.transform);

            // Initalize displayers
            freeAreaDisplayer.StartChanging(GameManager.Instance.GameValues.FreeSpace.GetValue());
            forestDisplayer.StartChanging(GameManager.Instance.GameValues.Forest.GetValue());
            trafficDisplayer.StartChanging(GameManager.Instance.GameValues.Traffic.GetValue());
            neededEnergyDisplayer.StartChanging(GameManager.Instance.GameValues.TotalRequiredEnergy.GetValue());
            energyDisplayer.StartChanging(GameManager.Instance.GameValues.Energy.GetValue());
            populationDisplayer.StartChanging(GameManager.Instance.GameValues.Population.GetValue());
            workplaceDisplayer.StartChanging(GameManager.Instance.GameValues.Workplaces.GetValue());
            moneyDisplayer.StartChanging(GameManager.Instance.Money);

            // Initalize display colors
            neededEnergyDisplayer.TriggerColorCheck(0);
            energyDisplayer.TriggerColorCheck(0);
            populationDisplayer.TriggerColorCheck(0);
            workplaceDisplayer.TriggerColorCheck(0);
        }
        /// <summary>
        /// Opens the shop popup.
        /// </summary>
        public void ShowShopPopup()
        {
            // The shop opens only when no popup is active, so clicking the shop button while any
            // popup is open does nothing.
            if (!PopupManager.Instance.ActivePopups.Any())
                PopupManager.Instance.ShowPopup<ShopPopup>();
        }
        private void ShowStoragePopup()
        {
            PopupManager.Instance.ShowPopup<GlobalStoragePopup>();
        }
        /// <summary>
        /// Shows the persistent game-over button and the popup together; it runs both from the
        /// OnGameOver event and from that button.
        /// </summary>
        private void ShowGameOverPopup()
        {
            gameOverButton.gameObject.SetActive(true);
            PopupManager.Instance.ShowPopup<GameOverPopup>();
        }

        /// <summary>
        /// Only waits for the given number of seconds and then ends.
        /// </summary>
        private IEnumerator WaitAndCallDataPopup(float time)
        {
            yield return new WaitForSeconds(time);
        }
        /// <summary>
        /// Opens a buy popup for the given class type.
        /// </summary>
        /// <typeparam name="T">The class type of the building.</typeparam>
        public void ShowPopup<T>()
        {
            // If a building of type T already exists, FindBuildingAndCallUI opens its UI and
            // nothing else happens. Otherwise the social building config whose Name equals the
            // simple type name is looked up, for example TradingHall gives "TradingHall", and a
            // building buy popup is shown for it. FirstOrDefault yields null when no config has
            // that name, and that null is passed on to the popup.
            if (!FindBuildingAndCallUI<T>())
            {
                BuildingsTemplate socialBuildingsTemplate = Config.Instance.GetConfigs<
                    SocialBuildingsTemplate>(11).Where(
                            x => x.Name == (typeof(T).Name)).FirstOrDefault();

                PopupManager.Instance.ShowPopup<Interface.Popups.BuyPopup>(BuyPopupType.BUILDING
                    , socialBuildingsTemplate);
            }
        }
        /// <summary>
        /// Opens the building town hall popup.
        /// </summary>
        public void ShowTownHallPopup()
        {
            // Opens the existing town hall's UI if there is one. Without a town hall, the button
            // buys one only inside the in-game level editor; outside the editor the click has no
            // effect here.
            if (!FindBuildingAndCallUI<Alvario.MyPlanetEarth.Interactables.Buildings.SocialBuildings.Townhall>())
            {
                if (IngameLevelEditorManager.Instance.InEditor)
                {
                    // The town hall template is fetched by the config name "Townhall", unlike
                    // ShowPopup, which derives the name from the type.
                    var townhallTemplate = SocialBuildingsTemplate.GetConfig("Townhall");
                    BuildingManager.BuyBuilding(townhallTemplate);
                }
            }
        }
        /// <summary>
        /// Searches for a building with the given name and opens its ui if found.
        /// </summary>
        /// <typeparam name="T">The type of the building with the relevant ui.</typeparam>
        /// <param name="callUI">Flag if the ui shall be called. If set to false, only checks if building exists.</param>
        /// <returns></returns>
        private bool FindBuildingAndCallUI<T>(bool callUI = true)
        {
            // Returns at the first building that is a T, so with several matching buildings only
            // the first one returned by GetBuildings opens its UI. With callUI false this is a
            // pure existence check; every caller in this file uses the default true.
            foreach (Building building in BuildingManager.Instance.GetBuildings())
            {
                if (building is T)
                {
                    if (callUI)
                    {
                        building.ShowUI();
                    }
                    return true;
                }
            }

            return false;
        }

        #region Button UI
        /// <summary>
        /// Checks if buttons are interactable. (called by events for building registering and unregistering)
        /// </summary>
        public void CheckButtonsOnBuildingRegistered(Building building = null)
        {
            // The Building argument is ignored; it is optional only so the method fits the
            // registration events and can also be called directly without arguments.
            SetupInteractableButton<Townhall>(statisticButton);
            SetupInteractableButton<University>(technologyButton);
            SetupInteractableButton<TradingHall>(importExportButton);
        }
        /// <summary>
        /// Searches for a building in the scene and checks if this button shall be interactable.
        /// </summary>
        /// <typeparam name="T">The building type to search for.</typeparam>
        /// <param name="button">The button that shall be interactable if found.</param>
        public void SetupInteractableButton<T>(Button button)
        {
            // Scans every building with no early exit; found is true if at least one building is a
            // T. With no buildings at all, the button gets the grey tint.
            bool found = false;
            foreach (Building building in BuildingManager.Instance.GetBuildings())
            {
                if (building is T)
                {
                    found = true;
                }
            }
            SetupButtonInteractable(button, found);
        }
        /// <summary>
        /// Toggles the interactable state of a button.
        /// </summary>
        /// <param name="tmpButton">The button transform itself.</param>
        /// <param name="interactable">Interactable state.</param>
        public void SetupButtonInteractable(Button tmpButton, bool interactable)
        {
            // Only the button's Image colour changes, grey when no building is present and a fixed
            // cyan-like colour when one is. Button.interactable itself is left as it is, so
            // HideButtonBar and ShowButtonBar keep sole control over clickability.
            if (!interactable)
            {
                tmpButton.gameObject.GetComponent<Image>().color = Color.grey;
            }
            else
            {
                tmpButton.gameObject.GetComponent<Image>().color = new Color32(0, 237, 255, 255);
            }
        }
        #endregion
        #endregion
    }
}
