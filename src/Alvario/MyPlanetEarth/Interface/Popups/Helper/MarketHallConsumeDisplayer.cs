/*
 * Shows a house's current need in the market hall: the item icon, required versus stored amount,
 * the translated name and a minutes:seconds countdown from the house's need process. Setup
 * subscribes to the process's tick, finish and stop events and to storage add and remove events.
 * Finishing or stopping destroys the row, and OnDestroy removes those handlers before raising
 * OnDestroyed. Clicking opens the consume popup for the house.
 */
using System;
using TMPro;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class MarketHallConsumeDisplayer : MonoBehaviour
    {
        [Header("MarketHallConsumeDisplayer References")]
        [SerializeField]
        private Image icon;
        [SerializeField]
        private TextMeshProUGUI amountText;
        [SerializeField]
        private TextMeshProUGUI productText;
        [SerializeField]
        private TextMeshProUGUI timeText;
        [SerializeField]
        private Button button;

        private House house;

        private PopulationNeedProcess Process
        {
            // Uses Unity's object truthiness, so a destroyed house yields null just like a missing
            // one.
            get { return house ? house.PopulationNeedProcess : null; }
        }

        public bool Completable
        {
            get
            {
                // For example, a need of 5 items with 5 stored is completable, but 4 stored is
                // not.
                if (house == null || house.CurrentNeed == null)
                {
                    return false;
                }
                return GlobalStorage.Instance.GetItemCountInStorage(house.CurrentNeed.itemTemplate) >= house.CurrentNeed.ItemCount;
            }
        }

        public event Action<MarketHallConsumeDisplayer> OnDestroyed;
        
        public static AssetLoadOperation<GameObject> LoadResource() {
            return ResourceManager.Instance.LoadRessource<GameObject>("Interface/Popups/Helper/MarketHallPopulationNeedDisplayer.prefab");
        }
        
        private void OnDestroy() 
        {
            // If the house is already gone, the process handlers cannot be reached through it and
            // their removal is skipped.
            if (Process != null)
            {
                Process.OnTick -= SetTimerText;
                Process.OnFinish -= SelfDestroy;
                Process.OnStop -= SelfDestroy;
            }

            GlobalStorage.Instance.OnItemAdded -= RefreshItemCount;
            GlobalStorage.Instance.OnItemRemoved -= RefreshItemCount;
            OnDestroyed?.Invoke(this);
        }

        /// <summary>
        /// Requires a house with a current need and a non-null process. Calling Setup twice
        /// subscribes every handler and click listener again.
        /// </summary>
        public void Setup(House house)
        {
            this.house = house;
            
            IconLoader.LoadItemIcon(house.CurrentNeed.itemTemplate, icon);
            SetAmountText();
            productText.text = TranslationManager.Instance.GetTranslation(house.CurrentNeed.itemTemplate.Name);
            // Shows the timer at once rather than waiting for the first tick.
            SetTimerText(Process.CurrentValue);
            Process.OnTick += SetTimerText;
            Process.OnFinish += SelfDestroy;
            Process.OnStop += SelfDestroy;
            GlobalStorage.Instance.OnItemAdded += RefreshItemCount;
            GlobalStorage.Instance.OnItemRemoved += RefreshItemCount;

            button.onClick.AddListener(ShowConsumePopup);
            if (SoundManager.Instance)
            {
                button.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
            }
        }

        private void RefreshItemCount(StorableTemplate storableTemplate, int count)
        {
            // The count argument is ignored; only a change to the needed item's id triggers a
            // fresh storage query.
            if (storableTemplate.Id == house.CurrentNeed.itemTemplate.Id)
            {
                SetAmountText();
            }
        }

        private void SetAmountText()
        {
            string redMarkOpen = "";
            string redMarkClose = "";

            if (!Completable)
            {
                redMarkOpen = "<color=red>";
                redMarkClose = "</color>";
            }
            
            // For example, a need of 5 with 3 stored gives "5 / <color=red>3</color>". The stored
            // count is colored only when the need is not completable.
            amountText.text = house.CurrentNeed.ItemCount + " / " + redMarkOpen + GlobalStorage.Instance.GetItemCountInStorage(house.CurrentNeed.itemTemplate) + redMarkClose;
        }
        
        private void SetTimerText(float value)
        {
            // Hours are dropped and fractions of a second are cut off: 3725.4 seconds is 1:02:05
            // and shows "02:05".
            TimeSpan timeSpan = TimeSpan.FromSeconds(value);
            timeText.text = timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");
        }

        private void SelfDestroy(Process process)
        {
            // Unity destroys the object after the current update loop, and OnDestroy then unhooks
            // this row.
            Destroy(gameObject);
        }

        private void ShowConsumePopup()
        {
            PopupManager.Instance.ShowPopup<ConsumePopup>(house);
        }
    }
}
