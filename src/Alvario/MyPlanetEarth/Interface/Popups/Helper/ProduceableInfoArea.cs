/*
 * Base panel for a producible item. Setup binds an item displayer, wires the start and stop
 * buttons to raise OnStartProduction and OnStopProduction with the item's template, and shows the
 * translated description, icon and sell price. Subclasses react through the ProductionStarted and
 * ProductionStoped overrides, which Setup subscribes to these events, and can show a countdown
 * through UpdateTimerText. The isProduced flag chooses which button is visible and whether the
 * timer label shows.
 */
using System;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.ProductionBuildings;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class ProduceableInfoArea : BaseInfoArea
    {
        #region Inspector Fields
        [Header("ProduceableInfoArea References")]
        [SerializeField]
        private Button startButton;
        [SerializeField]
        private Button stopButton;
        [SerializeField]
        private TextMeshProUGUI timeText;
        [SerializeField]
        private Image productIcon;
        [SerializeField]
        private TextMeshProUGUI sellPriceText;

        [Header("ProduceableInfoArea Runtimevalues")]
        // Runtime Fields
        [SerializeField]
        private BaseItemDisplayer itemDisplayer;
        #endregion

        #region Events
        public event Action<StorableTemplate> OnStartProduction;
        public event Action<StorableTemplate> OnStopProduction;
        #endregion

        #region Properties
        protected Button StartButton => startButton;
        protected Button StopButton => stopButton;
        protected TextMeshProUGUI TimeText => timeText;
        protected BaseItemDisplayer ItemDisplayer => itemDisplayer;
        #endregion

        #region Methods
        public virtual void Setup(BaseItemDisplayer itemDisplayer, bool isProduced)
        {
            this.itemDisplayer = itemDisplayer;

            // The handlers are subscribed before the buttons are wired, so a click raises the
            // event and reaches the subclass override.
            OnStartProduction += ProductionStarted;
            OnStopProduction += ProductionStoped;

            startButton.onClick.RemoveAllListeners();
            // The listener captures the itemDisplayer argument, so later clicks use this call's
            // template.
            startButton.onClick.AddListener(() => OnStartProduction?.Invoke(itemDisplayer.Template));
            // Sound listeners are added only if a SoundManager exists when Setup runs.
            if (SoundManager.Instance)
            {
                startButton.onClick.AddListener(() => SoundManager.Instance.PlayProductionStartSound());
            }

            stopButton.onClick.RemoveAllListeners();
            stopButton.onClick.AddListener(() => OnStopProduction?.Invoke(itemDisplayer.Template));
            if (SoundManager.Instance)
            {
                stopButton.onClick.AddListener(() => SoundManager.Instance.PlayProductionStartSound());
            }

            DescriptionText.text = TranslationManager.Instance.GetTranslation(itemDisplayer.Template.Name + "_description");

            if (isProduced)
            {
                startButton.gameObject.SetActive(false);
                stopButton.gameObject.SetActive(true);
                TimeText.gameObject.SetActive(true);
            }
            else
            {
                startButton.gameObject.SetActive(true);
                stopButton.gameObject.SetActive(false);
                TimeText.gameObject.SetActive(false);
            }

            IconLoader.LoadItemIcon(itemDisplayer.Template, productIcon);
            // The sell price is shown multiplied by 100 and rounded, so 1.234 displays as "123".
            sellPriceText.text = Mathf.RoundToInt(itemDisplayer.Template.SellPrice * 100).ToString();
        }

        public void FireOnStopProductionEvent()
        {
            // Lets other code raise the stop event for the current item's template, the same as a
            // stop-button click but without the sound.
            OnStopProduction?.Invoke(ItemDisplayer.Template);
        }

        protected virtual void ProductionStarted(StorableTemplate template) { }
        protected virtual void ProductionStoped(StorableTemplate template) { }

        protected virtual void UpdateTimerText(float time)
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds(time);
            // Minutes are not zero-padded but seconds are, so 125 seconds shows "2:05". Hours are
            // dropped, so 3700 seconds shows "1:40".
            TimeText.text = string.Format("{0:00}", timeSpan.Minutes.ToString() + ":" + string.Format("{0:00}", timeSpan.Seconds));
        }
        #endregion
    }
}
