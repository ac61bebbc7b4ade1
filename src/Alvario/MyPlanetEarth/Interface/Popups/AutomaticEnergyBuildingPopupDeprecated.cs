/*
 * Popup for an automatic energy building, built on the generic building popup. Setup lets the base
 * class take the building from the arguments, then wires the start and stop buttons to unpause and
 * pause it. It also sets a translated header and opens the detail info view. After each click,
 * SetButton swaps the buttons so only the action matching the current pause state is visible. The
 * overview category also shows the building's upgraded energy output.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class AutomaticEnergyBuildingPopupDeprecated : BuildingPopupDeprecated
    {
        public event Action OnStartPressed;
        public event Action OnStopPressed;

        [Header("AutomaticEnergyBuildingPopup References")]

        [SerializeField] private TextMeshProUGUI headerText;
        [SerializeField] private TextMeshProUGUI producedEnergyText;
        [SerializeField] private Button startButton;
        [SerializeField] private Button stopButton;

        public Button StartButton { get => startButton; }

        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);

            // The building is cast to AutomaticEnergyBuilding; the start and stop events forward
            // to its unpause and pause methods.
            OnStartPressed += (building as AutomaticEnergyBuilding).UnpausedByUser;
            OnStopPressed += (building as AutomaticEnergyBuilding).PausedByUser;
            headerText.text = TranslationManager.Instance.GetTranslation((building as AutomaticEnergyBuilding).Template.Name);
            SetButton();

            // Old click listeners are cleared first; the event is invoked before SetButton so the
            // buttons reflect the new pause state.
            startButton.onClick.RemoveAllListeners();
            startButton.onClick.AddListener(() => OnStartPressed?.Invoke());
            startButton.onClick.AddListener(SetButton);

            // The click sound is added only when a SoundManager instance exists.
            if (SoundManager.Instance)
            {
                startButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            }

            stopButton.onClick.RemoveAllListeners();
            stopButton.onClick.AddListener(() => OnStopPressed?.Invoke());
            stopButton.onClick.AddListener(SetButton);

            if (SoundManager.Instance)
            {
                stopButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            }

            ShowDetailInfo();
        }

        protected override void LoadContent(int categoryIndex)
        {
            base.LoadContent(categoryIndex);

            var buildingSettings = (building as AutomaticEnergyBuilding);

            //overview category
            if (categoryIndex == 0)
            {
                // Category 0 is the overview; it shows the upgraded output with a "kW/h" suffix.
                producedEnergyText.text = EnergyBuildingsTemplate.GetUpgradedProducedEnergy(buildingSettings).ToString() + "kW/h";
            }
        }

        void SetButton()
        {
            // A PauseState of 0 shows only the stop button; any other value shows only the start
            // button.
            if ((building as AutomaticEnergyBuilding).PauseState == 0)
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
    }
}
