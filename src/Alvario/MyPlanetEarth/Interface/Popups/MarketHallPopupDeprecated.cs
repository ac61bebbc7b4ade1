/*
 * Builds the trading hall popup as three tabs: population needs of houses, import trades and
 * export trades, all shown through one shared scroll view. Each LoadContent call first drops every
 * trading subscription. It then builds the chosen tab from an asynchronously loaded row prefab,
 * subscribes to the trading manager and the running trade process, and empties the tabs not
 * chosen. A bought trade or a finished process calls back into LoadContent, so the open trade tab
 * is rebuilt from the manager's current data. Hide removes those handlers again.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;

using TMPro;

using JaldaVex;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Interactables;
using static Alvario.MyPlanetEarth.Interactables.House;
using Alvario.MyPlanetEarth.Utility;
using Alvario.MyPlanetEarth.Interactables.Buildings;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    /// <summary>
    /// Represents a MarketHall--Popup.
    /// </summary>
    public class MarketHallPopupDeprecated : BuildingPopupDeprecated
    {

        //Serializables

        [Header("MarketHallPopup References")]
        [SerializeField] private TextMeshProUGUI headerText;
        [SerializeField] private TextMeshProUGUI importTimerText;
        [SerializeField] private TextMeshProUGUI exportTimerText;

        /// <summary>
        /// LoadContent switches the scroll view's content among these three. Population need rows
        /// themselves are created under BaseContent, not under populationNeedsContent.
        /// </summary>
        [SerializeField] private Transform populationNeedsContent;
        [SerializeField] private Transform importContent;
        [SerializeField] private Transform exportContent;

        [SerializeField] private Toggle timeSortToggle;
        [SerializeField] private Toggle completeableSortToggle;

        [SerializeField] private ScrollRect scrollRect;

        //Member

        private readonly List<MarketHallConsumeDisplayer> populationNeedsDisplayers = new List<MarketHallConsumeDisplayer>();
        /// <summary>
        /// Rows from the latest build of each tab. Each list is cleared and refilled when the
        /// prefab load completes, and need rows leave their list when they report their
        /// destruction.
        /// </summary>
        private readonly List<MarketHallTradeDisplayer> importDisplayers = new List<MarketHallTradeDisplayer>();
        private readonly List<MarketHallTradeDisplayer> exportDisplayers = new List<MarketHallTradeDisplayer>();

        /// <summary>
        /// Picks which sort SortPopulationNeeds reapplies. It starts true, and only
        /// SortNeedsByCompleteable writes it, setting it to false, so it stays false from then on.
        /// </summary>
        private bool sortByTime = true;

        //Mono

        #region Methods
        public override void Hide()
        {
            base.Hide();

            UnregisterEvents();

            UIUtility.ClearContent(BaseContent);
        }

        /// <summary>
        /// Unregistering the events if not unregistered until now.
        /// </summary>
        public void UnregisterEvents()
        {
            // The trade processes are null while no import or export is running, so each one is
            // checked before unsubscribing.
            if (TradingManager.Instance.ImportTradeProcess != null)
            {
                TradingManager.Instance.ImportTradeProcess.OnTick -= RefreshImportTimerText;
            }

            if (TradingManager.Instance.ImportTradeProcess != null)
            {
                TradingManager.Instance.ImportTradeProcess.OnFinish -= RefreshImportDisplayers;
            }

            if (TradingManager.Instance.ExportTradeProcess != null)
            {
                TradingManager.Instance.ExportTradeProcess.OnFinish -= RefreshExportDisplayers;
            }

            if (TradingManager.Instance.ExportTradeProcess != null)
            {
                TradingManager.Instance.ExportTradeProcess.OnTick -= RefreshExportTimerText;
            }

            // Removing a handler that was never added has no effect, which is why LoadContent can
            // call this on every tab switch.
            TradingManager.Instance.OnExportTradeBought -= RefreshExportDisplayers;
            TradingManager.Instance.OnExportTradeBought -= SpawnSellEffect;
            TradingManager.Instance.OnImportTradeBought -= RefreshImportDisplayers;
            TradingManager.Instance.OnImportTradeBought -= SpawnBoughtEffect;

            GameManager.Instance.PopulationNeeds.OnPopulationNeedsFinished -= SortPopulationNeeds;
        }

        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);


            headerText.text = TranslationManager.Instance.GetTranslation("TradingHall");

            SetupSortToggles();


            GameManager.Instance.PopulationNeeds.OnPopulationNeedsFinished += SortPopulationNeeds;
        }

        /// <summary>
        /// Listeners are cleared before one is added, so repeated calls leave one sort handler per
        /// toggle. Turning a toggle off still reaches its sort, with false.
        /// </summary>
        private void SetupSortToggles()
        {
            timeSortToggle.gameObject.SetActive(true);
            timeSortToggle.onValueChanged.RemoveAllListeners();

            timeSortToggle.onValueChanged.AddListener((bool x) => { SortNeedsByTime(x); });


            completeableSortToggle.gameObject.SetActive(true);
            completeableSortToggle.onValueChanged.RemoveAllListeners();

            completeableSortToggle.onValueChanged.AddListener((bool x) => { SortNeedsByCompleteable(x); });
        }

        private void DisableSortToggles()
        {
            timeSortToggle.gameObject.SetActive(false);

            completeableSortToggle.gameObject.SetActive(false);
        }

        /// <summary>
        /// The three ifs are independent, so every call builds the chosen tab and clears the other
        /// two. For index 1, the first if clears BaseContent, shows the import timer and hides the
        /// toggles; the second builds imports; the third clears exports. Any index other than 0, 1
        /// or 2 clears all three. UnregisterEvents runs first, so each refresh, which itself calls
        /// LoadContent, does not add another copy of every handler.
        /// </summary>
        protected override void LoadContent(int categoryIndex)
        {
            base.LoadContent(categoryIndex);

            UnregisterEvents();

            if (categoryIndex == 0)
            {
                // The import timer text is hidden on the needs tab and shown on both trade tabs.
                // The export timer text is not toggled here.
                importTimerText.gameObject.SetActive(false);

                SetupPopulationNeedDisplayers();

                scrollRect.content = populationNeedsContent.GetComponent<RectTransform>();

                SetupSortToggles();
            }
            else
            {
                UIUtility.ClearContent(BaseContent);

                importTimerText.gameObject.SetActive(true);

                DisableSortToggles();
            }

            if (categoryIndex == 1)
            {
                importContent.gameObject.SetActive(true);

                // Subscribed only while the import tab is loaded. A bought import rebuilds the tab
                // first and then runs the effect handler, in the order they were added.
                TradingManager.Instance.OnImportTradeBought += RefreshImportDisplayers;
                TradingManager.Instance.OnImportTradeBought += SpawnBoughtEffect;

                SetupImportDisplayers();

                scrollRect.content = importContent.GetComponent<RectTransform>();

                DisableSortToggles();
            }
            else
            {
                UIUtility.ClearContent(importContent);

                importContent.gameObject.SetActive(false);
            }

            if (categoryIndex == 2)
            {
                exportContent.gameObject.SetActive(true);

                TradingManager.Instance.OnExportTradeBought += RefreshExportDisplayers;
                TradingManager.Instance.OnExportTradeBought += SpawnSellEffect;

                SetupExportDisplayers();

                scrollRect.content = exportContent.GetComponent<RectTransform>();
            }
            else
            {
                UIUtility.ClearContent(exportContent);

                exportContent.gameObject.SetActive(false);
            }
        }

        //Utility

        #region Population-Needs

        private void SortNeedsByTime(bool toggleValue)
        {

        }

        /// <summary>
        /// OrderBy is stable and false sorts before true, so ordering by !Completable moves
        /// completable rows to the top and keeps their relative order. For example, A(no), B(yes),
        /// C(no), D(yes) become B, D, A, C, and each row's position becomes its sibling index.
        /// </summary>
        private void SortNeedsByCompleteable(bool toggleValue)
        {
            // Switching the toggle off changes neither the order nor sortByTime.
            if (!toggleValue)
            {
                return;
            }

            List<MarketHallConsumeDisplayer> orderedList = populationNeedsDisplayers.OrderBy(x => !x.Completable).ToList();

            for (int i = 0; i < orderedList.Count; i++)
            {
                orderedList[i].transform.SetSiblingIndex(i);
            }

            sortByTime = false;
        }

        /// <summary>
        /// Reapplies whichever sort was chosen last. The optional parameter only lets it match the
        /// need-finished event, and its value is ignored.
        /// </summary>
        private void SortPopulationNeeds(PopulationNeed populationNeed = null)
        {
            if (sortByTime)
            {
                SortNeedsByTime(true);
            }
            else
            {
                SortNeedsByCompleteable(true);
            }
        }


        private void SetupPopulationNeedDisplayers()
        {
            // Rows are built only once the prefab load completes, so the list is empty until then.
            // Clearing the list and BaseContent inside the callback makes each completion replace
            // the rows rather than add to them.
            MarketHallConsumeDisplayer.LoadResource().OnDone += asset =>
            {
                #region New-Style

                populationNeedsDisplayers.Clear();
                UIUtility.ClearContent(BaseContent);

                foreach (House house in BuildingManager.Instance.GetHouses())
                {
                    // Houses without a population need process get no row.
                    if (house.PopulationNeedProcess != null)
                    {
                        MarketHallConsumeDisplayer displayer = Instantiate(asset.Asset, BaseContent.transform).GetComponent<MarketHallConsumeDisplayer>();

                        displayer.Setup(house);

                        // Keeps the list in step when a row reports its destruction, so later
                        // sorts do not touch a removed row.
                        displayer.OnDestroyed += RemoveSinglePopulationNeedDisplayer;

                        populationNeedsDisplayers.Add(displayer);
                    }
                }

                SortPopulationNeeds();

                #endregion
            };
        }

        private void RemoveSinglePopulationNeedDisplayer(MarketHallConsumeDisplayer marketHallConsumeDisplayer)
        {
            populationNeedsDisplayers.Remove(marketHallConsumeDisplayer);
        }
        #endregion

        #region Import-trades
        private void SetupImportDisplayers()
        {
            // With no import trades, the tab stays empty and the timer setup below is skipped too.
            // No tick or finish handler is attached, and the timer text is not updated.
            if (!TradingManager.Instance.Trades.Any(TradeType.IMPORT))
            {
                return;
            }

            MarketHallTradeDisplayer.LoadResource().OnDone += asset =>
            {
                UIUtility.ClearContent(importContent);

                importDisplayers.Clear();

                foreach (Trade trade in TradingManager.Instance.Trades.GetValues(TradeType.IMPORT))
                {
                    MarketHallTradeDisplayer displayer = Instantiate(asset.Asset, importContent).GetComponent<MarketHallTradeDisplayer>();

                    importDisplayers.Add(displayer);
                }

                UIUtility.OrderSiblings(importDisplayers.ToArray());
            };

            //Timer stuff.

            if (TradingManager.Instance.ImportTradeProcess == null)
            {
                return;
            }

            // The process's current value is read as seconds and shown in TimeSpan's default
            // format, so 125.5 becomes "00:02:05.5000000".
            importTimerText.text = TranslationManager.Instance.GetTranslation("RemainingImportTime") + ": " + TimeSpan.FromSeconds(TradingManager.Instance.ImportTradeProcess.CurrentValue).ToString();

            // Each tick rewrites the timer text, and finishing the process rebuilds the import
            // tab.
            TradingManager.Instance.ImportTradeProcess.OnTick += RefreshImportTimerText;
            TradingManager.Instance.ImportTradeProcess.OnFinish += RefreshImportDisplayers;
        }

        private void RefreshImportTimerText(float value)
        {
            importTimerText.text = TranslationManager.Instance.GetTranslation("RemainingImportTime") + ": " + TimeSpan.FromSeconds(value).ToString();
        }

        /// <summary>
        /// First detaches from the finished process. LoadContent(1) then clears all handlers and,
        /// if the manager holds a new import process, subscribes to that one instead.
        /// </summary>
        private void RefreshImportDisplayers(Process process)
        {
            process.OnFinish -= RefreshImportDisplayers;


            UIUtility.ClearContent(importContent);

            LoadContent(1);
        }

        /// <summary>
        /// Runs when an import is bought. The trade argument is not read; the whole tab is rebuilt
        /// from the manager's current trades.
        /// </summary>
        private void RefreshImportDisplayers(Trade importTrade)
        {
            UIUtility.ClearContent(importContent);

            LoadContent(1);
        }
        #endregion

        #region Export-trades
        /// <summary>
        /// Follows the same flow as the import tab, using export trades, the export process and its
        /// own timer text.
        /// </summary>
        private void SetupExportDisplayers()
        {
            if (!TradingManager.Instance.Trades.Any(TradeType.EXPORT))
            {
                return;
            }

            MarketHallTradeDisplayer.LoadResource().OnDone += asset =>
            {
                UIUtility.ClearContent(exportContent);

                exportDisplayers.Clear();

                foreach (Trade trade in TradingManager.Instance.Trades.GetValues(TradeType.EXPORT))
                {
                    MarketHallTradeDisplayer displayer = Instantiate(asset.Asset, exportContent).GetComponent<MarketHallTradeDisplayer>();

                    exportDisplayers.Add(displayer);
                }

                UIUtility.OrderSiblings(exportDisplayers.ToArray());
            };

            //Timer stuff.

            if (TradingManager.Instance.ExportTradeProcess == null)
            {
                return;
            }

            exportTimerText.text = TranslationManager.Instance.GetTranslation("RemainingExportTime") + ": " + TimeSpan.FromSeconds(TradingManager.Instance.ExportTradeProcess.CurrentValue).ToString();

            TradingManager.Instance.ExportTradeProcess.OnTick += RefreshExportTimerText;
            TradingManager.Instance.ExportTradeProcess.OnFinish += RefreshExportDisplayers;
        }

        private void RefreshExportTimerText(float value)
        {
            exportTimerText.text = TranslationManager.Instance.GetTranslation("RemainingExportTime") + ": " + TimeSpan.FromSeconds(value).ToString();
        }

        /// <summary>
        /// As with imports: detach from the finished process, then rebuild the export tab against
        /// whatever process is current.
        /// </summary>
        private void RefreshExportDisplayers(Process process)
        {
            process.OnFinish -= RefreshExportDisplayers;


            UIUtility.ClearContent(exportContent);

            LoadContent(2);
        }

        private void RefreshExportDisplayers(Trade exportTrade)
        {
            UIUtility.ClearContent(exportContent);

            LoadContent(2);
        }
        #endregion

        private void SpawnBoughtEffect(Trade importTrade)
        {
        }

        private void SpawnSellEffect(Trade exportTrade)
        {
        }
        #endregion
    }
}
