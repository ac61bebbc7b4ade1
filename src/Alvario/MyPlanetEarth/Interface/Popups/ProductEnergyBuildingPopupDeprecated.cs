/*
 * Popup for an energy building whose production process the player can pause and resume. Setup
 * wires the start and stop events both to the building's user-pause methods and to its process's
 * Unpause and Pause. On the first tab the buttons raise those events, and SetButton then swaps
 * which button is visible based on the process state. The same tab shows the building's upgraded
 * energy output.
 */
using System;

using UnityEngine;

using UnityEngine.UI;

using TMPro;

using Alvario.MyPlanetEarth.Interface.Popups.Helper.InfoArea;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    /// <summary>
    /// Represents a ProductEnergyBuilding--Popup.
    /// </summary>
    public class ProductEnergyBuildingPopupDeprecated : BuildingPopupDeprecated
    {

        //Serializables

        [Header("ProductEnergyBuildingPopup References")]
        [SerializeField] private TextMeshProUGUI headerText;
        [SerializeField] private TextMeshProUGUI producedEnergyText;
        [SerializeField] private TextMeshProUGUI runtimeText;
        [SerializeField] private TextMeshProUGUI emissionText;

        [SerializeField] private TextMeshProUGUI amountText;
        [SerializeField] private TextMeshProUGUI timeText;

        [SerializeField] private Button startButton;
        [SerializeField] private Button stopButton;

        public TextMeshProUGUI AmountText { get => amountText; set => amountText = value; }

        public TextMeshProUGUI TimeText { get => timeText; set => timeText = value; }

        //Events

        public event Action OnStartPressed;
        public event Action OnStopPressed;

        //Mono

        #region Methods
        public override void Hide()
        {
            base.Hide();
        }

        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);

            headerText.text = TranslationManager.Instance.GetTranslation(building.Template.Name);

            // The building must be a ProductEnergyBuilding, and its process must exist when Setup
            // runs. Binding Pause or Unpause on a null process throws a NullReferenceException. A
            // start press calls UnpausedByUser first and Unpause second, in the order the handlers
            // were added.
            OnStartPressed += ((ProductEnergyBuilding)building).UnpausedByUser;
            OnStopPressed += ((ProductEnergyBuilding)building).PausedByUser;

            OnStartPressed += ((ProductEnergyBuilding)building).ProductEnergyBuildingProcess.Unpause;
            OnStopPressed += ((ProductEnergyBuilding)building).ProductEnergyBuildingProcess.Pause;
        }

        protected override void LoadContent(int categoryIndex)
        {
            base.LoadContent(categoryIndex);

            if (categoryIndex == 0)
            {
                // Appends a fixed unit, so an output of 120 reads "120kW/h". The emission line is
                // fixed text.
                producedEnergyText.text = ((ProductEnergyBuilding)building).UpgradedProducedEnergy + "kW/h";
                emissionText.text = "30g/Pkm";

                SetButton();

                // HasFlag also matches when other pause flags are set alongside ConditionPaused.
                // The state is read only when the tab loads.
                if (((ProductEnergyBuilding)building).PauseState.HasFlag(Building.PauseStates.ConditionPaused))
                {
                    startButton.interactable = false;
                }
                else
                {
                    startButton.interactable = true;
                }

                // Clearing first keeps a reloaded tab from stacking handlers. Per click, the event
                // fires before SetButton, so the swap reflects the process state the handlers just
                // changed.
                startButton.onClick.RemoveAllListeners();
                startButton.onClick.AddListener(() => { OnStartPressed?.Invoke(); });
                startButton.onClick.AddListener(SetButton);

                if (SoundManager.Instance)
                {
                    startButton.onClick.AddListener(() => { SoundManager.Instance.PlayProductionStartSound(); });
                }


                stopButton.onClick.RemoveAllListeners();
                stopButton.onClick.AddListener(() => { OnStopPressed?.Invoke(); });
                stopButton.onClick.AddListener(SetButton);

                if (SoundManager.Instance)
                {
                    stopButton.onClick.AddListener(() => { SoundManager.Instance.PlayProductionStopSound(); });
                }
            }
        }

        /// <summary>
        /// Exactly one button is visible: stop while a process exists and is running, start when
        /// the process is missing or paused.
        /// </summary>
        private void SetButton()
        {
            Process productionProcess = ((ProductEnergyBuilding)building).ProductEnergyBuildingProcess;

            if (productionProcess != null && productionProcess.Paused == false)
            {
                stopButton.gameObject.SetActive(true);
                startButton.gameObject.SetActive(false);
            }
            else
            {
                stopButton.gameObject.SetActive(false);
                startButton.gameObject.SetActive(true);
            }
        }

        protected override void ShowBaseInfo()
        {
            base.ShowBaseInfo();

            // The base info content must carry a ProductEnergyBuildingBaseInfoArea, otherwise
            // GetComponent returns nothing and this call fails.
            BaseInfoContent.GetComponent<ProductEnergyBuildingBaseInfoArea>().Setup((ProductEnergyBuilding)building);
        }

        /// <summary>
        /// Shows seconds as a TimeSpan, so 3725 reads "01:02:05".
        /// </summary>
        private void RefreshTotalRuntime(int value)
        {
            runtimeText.text = TimeSpan.FromSeconds(value).ToString();
        }
        #endregion
    }
}
