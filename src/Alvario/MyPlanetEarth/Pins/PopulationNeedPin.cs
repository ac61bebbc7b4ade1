/*
 * Shows a house's current population need as a pin: an item icon, a fill bar that drains and
 * changes colour with the need process's ticks, and two image sets swapped by whether global
 * storage holds enough of the needed item. Setup binds the pin to a house and subscribes to the
 * process tick and to storage add and remove events. Destroy and OnDestroy undo those
 * subscriptions. Both buttons open the same consume popup for the house.
 */
using System.Collections.Generic;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.SoundEnums;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Pins
{
    public class PopulationNeedPin : BasePin
    {
        [Header("PopulationNeedPin Attributes")]

        [SerializeField]
        private Color startColor = new Color();

        [SerializeField]
        private Color endColor = new Color();

        [SerializeField]
        private List<GameObject> solvableImages = new List<GameObject>();
        
        [SerializeField]
        private List<GameObject> notSolvableImages = new List<GameObject>();


        [Header("PopulationNeedPin References")]
        
        [SerializeField]
        private Image fillImage;
        
        [SerializeField]
        private Button solvableButton;
        
        [SerializeField]
        private Button notSolvableButton;
        
        [SerializeField]
        private Image icon;

        private House _house;
        /// <summary>
        /// Stays null until Setup assigns a house, so the tick unsubscribes in OnDestroy and
        /// Destroy skip pins that were never set up.
        /// </summary>
        private PopulationNeedProcess Process => _house != null ? _house.PopulationNeedProcess : null;
        /// <summary>
        /// Read from the house on each access, so the pin always reflects the house's current need
        /// rather than a stored copy.
        /// </summary>
        public House.PopulationNeed PopulationNeed => _house.CurrentNeed;
        public Button SolvableButton { get => solvableButton; set => solvableButton = value; }
        public Button NotSolvableButton { get => notSolvableButton; set => notSolvableButton = value; }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if(Process != null) Process.OnTick -= UpdateTimer;
            // Removing a handler that was never added does nothing on a C# event, so these lines
            // also run for pins Setup never reached.
            GlobalStorage.Instance.OnItemAdded -= CheckIfSolveable;
            GlobalStorage.Instance.OnItemRemoved -= CheckIfSolveable;
        }

        public void Setup(House house)
        {
            if (house == null) return;

            _house = house;

            IconLoader.LoadItemIcon(PopulationNeed.itemTemplate, icon);
            
            // A pin created after the game has left the ongoing state starts non-interactive.
            if (GameOverManager.Instance.StateOfGame != GameOverManager.GameState.OnGoing) DisablePinInteractivity();
            

            fillImage.fillAmount = 0;

            Process.OnTick += UpdateTimer;

            SolvableButton.onClick.RemoveAllListeners();
            SolvableButton.onClick.AddListener(OpenPopup);
            
            NotSolvableButton.onClick.RemoveAllListeners();
            NotSolvableButton.onClick.AddListener(OpenPopup);

            // Sets the images once at setup. The arguments only match the storage event signature,
            // because CheckIfSolveable ignores them and rereads the need.
            CheckIfSolveable(PopulationNeed.itemTemplate, PopulationNeed.ItemCount);

            // Removing before adding keeps a single subscription if Setup runs again on the same
            // pin.
            GlobalStorage.Instance.OnItemAdded -= CheckIfSolveable;
            GlobalStorage.Instance.OnItemAdded += CheckIfSolveable;

            GlobalStorage.Instance.OnItemRemoved -= CheckIfSolveable;
            GlobalStorage.Instance.OnItemRemoved += CheckIfSolveable;
        }

        public override void Destroy()
        {
            // Buttons stop taking clicks before the base teardown runs.
            SolvableButton.interactable = false;
            NotSolvableButton.interactable = false;
            
            if(Process != null)Process.OnTick -= UpdateTimer;
            
            base.Destroy();
        }

        private void CheckIfSolveable(StorableTemplate storableTemplate, int count)
        {
            // Somehow PopulationNeed is null sometimes.
            if(PopulationNeed == null) return;
            
            // Every storage change triggers a full recount. For example, a need of 3 items with 2
            // in storage shows the not-solvable images, and 3 or more shows the solvable ones.
            if (GlobalStorage.Instance.GetItemCountInStorage(PopulationNeed.itemTemplate) < PopulationNeed.ItemCount)
            {
                solvableImages.ForEach(x => x.SetActive(false));
                notSolvableImages.ForEach(x => x.SetActive(true));
                return;
            }

            solvableImages.ForEach(x => x.SetActive(true));
            notSolvableImages.ForEach(x => x.SetActive(false));

        }

        private void OpenPopup()
        {
            PopupManager.Instance.ShowPopup<ConsumePopup>(_house);
            SoundManager.Instance.PlaySound(SoundNames.BuildingOpen, SoundBus.UI, PitchStates.Cents, VolumeVariation.Light, 0.65f);

        }

        private void UpdateTimer(float value)
        {
            if (Process == null) return;
            
            // t is the elapsed share of the timer and the fill is the remaining share. For
            // example, StartValue 10 and value 4 give a fill of 0.4 and t of 0.6, so the colour
            // sits 60% of the way from startColor to endColor.
            float t = (Process.StartValue - value) / Process.StartValue;

            fillImage.fillAmount = value / Process.StartValue;
            fillImage.color = Color.Lerp(startColor, endColor, t);
        }
    }
}
