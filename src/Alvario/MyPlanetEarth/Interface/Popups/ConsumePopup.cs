/*
 * Shows one house's current population need and lets the player fulfil or decline it. The popup
 * displays the need's icon, the required amount against the stock in global storage, a countdown,
 * the demand level, and accept and decline buttons with their money and impact values. Setup takes
 * a House as its first argument and subscribes to the need process's tick and finish events and to
 * storage add and remove events only when the house has a need, a process and a pin; Hide removes
 * those handlers. Storage changes refresh the amount text and the accept colour, ticks refresh the
 * timer, and a finished process closes the popup. Virtual getters let subclasses supply a
 * different template, item, count or completion rule.
 */
using System;
using TMPro;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface.Effects;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Pins;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class ConsumePopup : BasePopup
	{
		[Header("ConsumePopup References")]
        [SerializeField] protected Image                    icon;
        [SerializeField] protected TextMeshProUGUI          amountText;
        [SerializeField] protected TextMeshProUGUI          headerText;
        [SerializeField] protected TextMeshProUGUI          timerValueText;
        [SerializeField] protected TextMeshProUGUI          demandText;
        [SerializeField] protected InfoButton               acceptButton;
        [SerializeField] protected InfoButton               declineButton;
        [SerializeField] protected UpgradeBar               upgradeBar;

        /// <summary>
        /// Set from the first Setup argument; while it is null, every derived property below
        /// returns null.
        /// </summary>
        private House House { get; set; }

        protected House.PopulationNeed PopulationNeed => House != null ? House.CurrentNeed : null;
        protected PopulationNeedPin     Pin           => House != null ? House.PopulationNeedPin : null;

        protected PopulationNeedProcess Process => House != null ? House.PopulationNeedProcess : null;


        public override void Hide()
        {
            // Removing a handler that was never added does nothing, so this is harmless when Setup
            // returned early.
            if (Process != null)
            {
                Process.OnTick -= UpdateTimer;
                Process.OnFinish -= OnProcessFinish;
            }

            GlobalStorage.Instance.OnItemAdded -= OnStorageChanged;
            GlobalStorage.Instance.OnItemRemoved -= OnStorageChanged;

            base.Hide();
        }


        #region "Abstract Implementations"

        /// <inheritdoc/>
        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);
            House = GetArgument<House>(arguments, 0);

            // When any of the three is missing, the popup stays open with no subscriptions and no
            // content filled in.
            if (PopulationNeed == null || Process == null || Pin == null)
            {
                return;
            }

            Process.OnTick += UpdateTimer;
            Process.OnFinish += OnProcessFinish;
            GlobalStorage.Instance.OnItemAdded += OnStorageChanged;
            GlobalStorage.Instance.OnItemRemoved += OnStorageChanged;
            IconLoader.LoadItemIcon(PopulationNeed.itemTemplate, icon);

            // The accept reward scales with the requested amount, e.g. 3 items at a reward of 10
            // give 30 money; the economy and social increases are truncated, with 0 as the middle
            // value.
            var acceptImpact = new Impact(DecimalUtility.Truncate(PopulationNeed.Template.EconomyIncrease), 0,
                                          DecimalUtility.Truncate(PopulationNeed.Template.SocialIncrease));
            acceptButton.Setup(PopulationNeed.ItemCount * PopulationNeed.Template.RewardMoney, acceptImpact);
            
            // Declining gives no money, and the reduce values are negated, so positive template
            // values appear as losses.
            var declineImpact = new Impact(DecimalUtility.Truncate(-PopulationNeed.Template.EconomyReduce), 0,
                                           DecimalUtility.Truncate(-PopulationNeed.Template.SocialReduce));
            declineButton.Setup(0, declineImpact);

            // Fills the timer at once so it is not blank until the first tick arrives.
            UpdateTimer(Process.CurrentValue);
            UpdateItemText();
            UpdateDemandText();

            upgradeBar.AddEducationPrograms(EducationProgramTemplate.GetUnlockedConsumerEducationPrograms());
            upgradeBar.Setup();

            SetupButton();
            UpdateButton();

            ButtonUtility.HandleGameOver(acceptButton.Button);
            ButtonUtility.HandleGameOver(declineButton.Button);
        }

        #endregion

        #region "Storage"

        /// <summary>
        /// The defaulted parameters let this method match the storage event signatures; their
        /// values are ignored.
        /// </summary>
        protected void OnStorageChanged(StorableTemplate storable = null, int amount = 0)
        {
            UpdateItemText();
            UpdateButton();
        }

        #endregion

        #region "Amount Text"

        /// <summary>
        /// Builds, for example, a bold "5 Wood" followed by " (Stock: 3)". The stock part is red
        /// when stock is short and Color.clear, which is transparent, when there is enough.
        /// </summary>
        protected void UpdateItemText(StorableTemplate storable = null, int amount = 0)
        {
            var currentAmount = GlobalStorage.Instance.GetItemCountInStorage(GetStorableTemplate());
            var itemName      = TranslationManager.Instance.GetTranslation(GetStorableTemplate().Name);

            var primaryText = (GetItemCount().ToString() + " " + itemName).SetBold();

            var availableColor = IsStockAvailable()
                                     ? Color.clear
                                     : Color.red;

            var secondaryText = (" (" + TranslationManager.Instance.GetTranslation("consumerRequestStock")
                                      + ": "
                                      + currentAmount
                                      + ")").SetColor(availableColor);

            amountText.text = primaryText + secondaryText;
        }

        #endregion

        #region "Buttons"

        /// <summary>
        /// Only the text colour changes here; the button stays clickable, and OnAccept checks
        /// completability again.
        /// </summary>
        protected void UpdateButton()
        {
            acceptButton.Text.color = IsCompletable()
                                          ? Colors.GetActivatedColor()
                                          : Colors.GetDeactivatedColor();
        }

        protected virtual void SetupButton()
        {
            acceptButton.Button.onClick.AddListener(OnAccept);
            declineButton.Button.onClick.AddListener(OnDecline);
        }

        #endregion

        #region "Timer"

        /// <summary>
        /// The value is in seconds, e.g. 125.7 shows "02:05m"; fractional seconds are dropped.
        /// </summary>
        protected void UpdateTimer(float value)
        {
            var result = TimeSpan.FromSeconds(value);
            timerValueText.text = result.Minutes.ToString("00") + ":" + result.Seconds.ToString("00") + "m";
        }

        #endregion

        #region "Demand text"

        protected void UpdateDemandText()
        {
            var needLevel = GameManager.Instance.PopulationNeeds.GetItemDemand(GetPopulationNeedsTemplate());
            demandText.text = needLevel.GetTranslation();
        }

        #endregion

        #region "Process"

        private void OnAccept()
        {
            // When stock is short, a fading error text keyed "NotEnoughResourcesError" appears at
            // the button and the popup stays open.
            if (!IsCompletable())
            {
                TextEffects.SpawnFadeOutText(this.acceptButton.Button.GetComponent<RectTransform>(),
                                             "NotEnoughResourcesError");
                return;
            }

            Process.SolvePopulationNeed();
            Hide();
        }

        private void OnDecline()
        {
            Process.DeclinePopulationNeed();
            Hide();
        }

        /// <summary>
        /// Any finish closes the popup; the process argument is not inspected.
        /// </summary>
        protected void OnProcessFinish(Manager.Process process)
        {
            Hide();
        }

        #endregion

        protected virtual bool IsStockAvailable()
        {
            // For example, 4 in storage against 5 needed gives false.
            return GlobalStorage.Instance.GetItemCountInStorage(PopulationNeed.itemTemplate)
                   >= PopulationNeed.ItemCount;
        }

        /// <summary>
        /// In this class, completability is the same as having enough stock; overrides can add
        /// further conditions.
        /// </summary>
        protected virtual bool IsCompletable()
        {
            return IsStockAvailable();
        }

        protected virtual PopulationNeedsTemplate GetPopulationNeedsTemplate()
        {
            return PopulationNeed.Template;
        }

        protected virtual StorableTemplate GetStorableTemplate()
        {
            return PopulationNeed.itemTemplate;
        }

        protected virtual int GetItemCount()
        {
            return PopulationNeed.ItemCount;
        }
	}
}
