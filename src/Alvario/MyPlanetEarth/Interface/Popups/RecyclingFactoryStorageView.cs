/*
 * Shows a recycling factory's storage slots, claim button, auto-collect timer, full-storage border
 * and total-claimed text. Setup creates one entry per MaxStorage slot, and each entry reads the
 * factory back through this view. Setup then hooks five storage and process events, and every one
 * of them ends in the parameterless UpdateUI, which refreshes all entries and the surrounding
 * controls. Dispose undoes the same five subscriptions.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings;
using Alvario.MyPlanetEarth.Upgrades;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class RecyclingFactoryStorageView : MonoBehaviour
    {
        [SerializeField] private RecyclingFactoryStorageViewEntry _entryPrefab;
        [SerializeField] private Transform _content;
        [SerializeField] private Button _claimButton;
        [SerializeField] private RecyclingFactoryAutoCollectTimer _autoCollectTimerDisplay;
        [SerializeField] private TMPro.TMP_Text _totalClaimedText;
        [SerializeField] private Image _border;

        private readonly List<RecyclingFactoryStorageViewEntry> _entries = new List<RecyclingFactoryStorageViewEntry>();

        /// <summary>
        /// Entries read storage and timer state through this property; it is set only when Setup
        /// gets a non-null factory.
        /// </summary>
        public RecyclingFactory RecyclingFactory { get; private set; }
        
        
        public void Setup(RecyclingFactory recyclingFactory)
        {
            _content.ClearContent();
            _entries.Clear();
            
            // A null factory leaves no slots and no subscriptions.
            if (recyclingFactory == null)
            {
                return;
            }

            RecyclingFactory = recyclingFactory;

            for (var i = 0; i < RecyclingFactory.Storage.MaxStorage; i++)
            {
                var entry = Instantiate(_entryPrefab, _content);
                entry.Setup( this, i);
                _entries.Add(entry);
            }

            RecyclingFactory.Storage.OnItemAdded += UpdateUI;
            RecyclingFactory.Storage.OnItemRemoved += UpdateUI;

            RecyclingFactory.Storage.OnStorageCleared += UpdateUI;
            RecyclingFactory.Storage.OnStorageFull += UpdateUI;

            RecyclingFactory.Process.OnTick += UpdateUI;

            UpdateUI();
        }

        /// <summary>
        /// Overload for a float-argument event such as the process tick; the value is ignored.
        /// </summary>
        private void UpdateUI(float value)
        {
            UpdateUI();
        }

        /// <summary>
        /// Overload for storage item events with template and count; the arguments are ignored.
        /// </summary>
        private void UpdateUI(StorableTemplate template = null, int count = 0)
        {
            UpdateUI();
        }

        private void UpdateUI()
        {
            _entries.ForEach(entry => { entry.UpdateUI(); });

            // The claim button is enabled only while something is stored, and it is then wired to
            // RecyclingFactory.ClaimItems.
            if (RecyclingFactory.Storage.CurrentStorage > 0)
            {
                _claimButton.EnableButton();
                _claimButton.onClick.AddListener(RecyclingFactory.ClaimItems);
            }
            else
            {
                _claimButton.DisableButton();
            }
            
            _claimButton.HandleGameOver();

            _border.gameObject.SetActive(RecyclingFactory.Storage.IsFull);
            
            _totalClaimedText.text =TranslationManager.Instance.GetTranslation("RecyclingFactoryTotalClaimed",
                $"{RecyclingFactory.TotalClaimed}");
            
            var isAutoCollectActivated = RecyclingFactory.UpgradeState
                .IsFeatureUnlocked(UpgradeConfigToken.UpgradeTargetToken.AUTO_COLLECT);
            
            // When auto-collect is unlocked, the claim button is hidden and the timer is shown
            // instead. The timer follows the button's activeSelf, so the button must be set first.
            _claimButton.gameObject.SetActive(!isAutoCollectActivated);
            
            _autoCollectTimerDisplay.gameObject.SetActive(!_claimButton.gameObject.activeSelf);
            _autoCollectTimerDisplay.UpdateUI(GetTimerText());
        }

        public void Dispose()
        {
            if (RecyclingFactory == null)
            {
                return;
            }

            RecyclingFactory.Storage.OnItemAdded -= UpdateUI;
            RecyclingFactory.Storage.OnItemRemoved -= UpdateUI;

            RecyclingFactory.Storage.OnStorageCleared -= UpdateUI;
            RecyclingFactory.Storage.OnStorageFull -= UpdateUI;

            RecyclingFactory.Process.OnTick -= UpdateUI;
        }
        
        public string GetTimerText()
        {
            var time = RecyclingFactory.Process.CurrentValue;

            // A remaining time below one second is replaced by the start value; e.g. 0.4 seconds
            // left shows the full start time rather than a near-zero timer.
            if (time < 1f)
            {
                time = RecyclingFactory.Process.StartValue;
            }

            return time.FormatTimer();
        }
    }
}
