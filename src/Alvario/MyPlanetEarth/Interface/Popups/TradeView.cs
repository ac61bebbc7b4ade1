/*
 * Lists the current import or export trades and a countdown to the next trade update. Setup picks
 * the matching trade process from TradingManager, subscribes to its tick and finish events, and
 * draws the timer and entries once right away. Each finish rebuilds every entry from the trade
 * list for this view's type. OnDestroy removes both subscriptions.
 */
using System;
using System.Collections.Generic;
using TMPro;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class TradeView : MonoBehaviour
    {
        [SerializeField]
        private MarketHallTradeDisplayer _entryPrefab;
        [SerializeField]
        private TMP_Text _timerText;
        [SerializeField]
        private Transform _content;

        private readonly List<MarketHallTradeDisplayer> _entries = new List<MarketHallTradeDisplayer>();
        private TradeType _type;
        /// <summary>
        /// Translated remaining-time label plus ": ", built once in Setup and reused on every tick.
        /// </summary>
        private string _headerTranslationPrefix;
        private Process _process;
        public void Setup(TradeType type)
        {
            _type = type;
            _headerTranslationPrefix = TranslationManager.Instance.GetTranslation(_type == TradeType.EXPORT ? "RemainingExportTime" : "RemainingImportTime") + ": ";
            _process = _type == TradeType.EXPORT ? TradingManager.Instance.ExportTradeProcess : TradingManager.Instance.ImportTradeProcess;
            _process.OnTick += UpdateTimer;
            _process.OnFinish += UpdateTrades;
            UpdateTimer(_process.CurrentValue);
            UpdateTrades();
        }

        private void OnDestroy()
        {
            // Unsubscribing keeps the process from calling into this view after it is destroyed.
            _process.OnTick -= UpdateTimer;
            _process.OnFinish -= UpdateTrades;
        }

        private void UpdateTimer(float value) 
        {
            // Seconds are shown as minutes and seconds, so 125 becomes "02:05m".
            _timerText.text = _headerTranslationPrefix + TimeSpan.FromSeconds(value).ToString(@"mm\:ss") + "m";
        }

        /// <summary>
        /// The process argument is not used in the body. Its default lets Setup call this method
        /// directly, while OnFinish supplies the argument.
        /// </summary>
        private void UpdateTrades(Process process = null)
        {
            _content.ClearContent();
            _entries.Clear();
            var trades = TradingManager.Instance.Trades.GetValues(_type);
            for (int i = 0; i < trades.Count; i++)
            {
                var trade = trades[i];
                var entry = Instantiate(_entryPrefab, _content);
                // Each entry also receives its position in the trade list.
                entry.Setup(trade, _type, i);
                _entries.Add(entry);
            }
        }
    }
}
