/*
 * Keeps the current import and export offers, runs one trade process per type that refreshes them,
 * and carries out purchases. Awake registers the singleton, hooks saving, links each purchase to a
 * mission event and builds the item pools, so the pools exist before any refresh. Load clears
 * offers and processes, then restores the saved offers and restarts both processes from their
 * saved data. When there is no data or the level editor is open, it starts fresh processes
 * instead. Buying an import charges money and adds items to storage, and buying an export removes
 * items and pays money. Both apply the template's impact, record the event, play a sound and raise
 * the price of the next purchase.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Savegame;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Utility;
using Alvario.MyPlanetEarth.IngameLevelEditor;
using Alvario.MyPlanetEarth.SoundEnums;

namespace Alvario.MyPlanetEarth.Manager
{
	public class TradingManager : MonoBehaviour, ISaveable
	{
		private readonly Cabinet<TradeType, Trade> _trades = new Cabinet<TradeType, Trade>();
		public Cabinet<TradeType, Trade> Trades { get { return _trades; } }

		private readonly Dictionary<TradeType, TradeProcess> _tradeProcesses = new Dictionary<TradeType, TradeProcess>();
		private readonly TradingItemPools _itemPools = new TradingItemPools();

		public UnityEngine.Events.UnityAction<MissionValues> OnExportMissionEvent;
		public UnityEngine.Events.UnityAction<MissionValues> OnImportMissionEvent;

		public UnityEngine.Events.UnityAction<Trade> OnExportTradeBought;
		public UnityEngine.Events.UnityAction<Trade> OnImportTradeBought;

		public TradeProcess ExportTradeProcess { get { return GetProcess(TradeType.EXPORT); } }
		public TradeProcess ImportTradeProcess { get { return GetProcess(TradeType.IMPORT); } }

		private static TradingManager instance;
		public static TradingManager Instance
		{
			get
			{
				// Returns null until Awake has run, because nothing here creates the instance on
				// demand.
				return instance;
			}
		}

		private void Awake()
		{
			if (instance == null)
			{
				instance = this;
				SavegameManager.Instance.OnSave += Save;
				OnExportTradeBought += SetupExportMissionEvent;
				OnImportTradeBought += SetupImportMissionEvent;
				_itemPools.Setup();
			}
			else throw new DuplicateSingletonException();
		}

		public void UpdateTrades(TradeType type)
		{
			// Clears the type's old offers first, so a refresh replaces them instead of adding to
			// them.
			_trades.Clear(type);
			List<StorableTemplate> items = type == TradeType.IMPORT ? _itemPools.GetImportItems() : _itemPools.GetExportItems();

			foreach (StorableTemplate item in items)
			{
				ImportExportTemplate ieTemplate = ImportExportTemplate.GetConfig(item.Id);
				// The base price is the trade value times the drawn amount: value 5 and amount 10
				// give 50. tradeCount starts at 0, so the first purchase costs exactly that.
				int itemAmount = ieTemplate.GetRandomItemAmount(type);
				Trade trade = new Trade()
				{
					startPrice = ieTemplate.GetTradeValue(type) * itemAmount,
					tradeCount = 0,
					item = item,
					importExportTemplate = ieTemplate,
					itemAmount = itemAmount
				};

				_trades.Add(type, trade);
			}
		}

		public TradeProcess GetProcess(TradeType type)
		{
			if (!_tradeProcesses.ContainsKey(type))
				return null;

			return _tradeProcesses[type];
		}

		public List<Trade> GetTradesByItem(TradeType type, StorableTemplate item)
		{
			// Matches by item Id, so distinct template objects with the same Id count as the same
			// item.
			return Trades.GetValues(type).Where(x => x.item.Id == item.Id).ToList();
		}

		private void StartTradeProcess(TradeType type, Processdata processData = null)
		{
			// Only one process is kept per type and a second start is ignored, so Load clears the
			// dictionary before restarting.
			if (_tradeProcesses.ContainsKey(type))
				return;

			_tradeProcesses[type] = processData != null ? new TradeProcess(type, processData) : new TradeProcess(type);
			ProcessManager.Instance.StartProcess(_tradeProcesses[type]);
		}

		public void BuyTrade(Trade trade, TradeType type)
		{
			switch (type)
			{
				case TradeType.IMPORT:
					BuyImportTrade(trade);
					break;
				case TradeType.EXPORT:
					BuyExportTrade(trade);
					break;
			}
		}

		public void BuyImportTrade(Trade importTrade)
		{
			// The price is read before RaiseTradeCounter, so the player pays the current price and
			// the next purchase costs one step more.
			GameManager.Instance.Money -= importTrade.GetPrice(TradeType.IMPORT);

			Impact impact = importTrade.importExportTemplate.GetImpact(TradeType.IMPORT);
			GameManager.Instance.Ecology += impact.ecology;
			GameManager.Instance.Economy += impact.economy;
			GameManager.Instance.Social += impact.social;
			GameManager.Instance.DataRecorder.AddEventRecord(EventDataRecordType.IMPORT_TRADE_ACCEPTED, impact);
			SoundManager.Instance.PlaySound(SoundNames.SpendCurrency, SoundBus.UI, PitchStates.Cents, VolumeVariation.None, 0.45f);

			importTrade.RaiseTradeCounter();
			GlobalStorage.Instance.AddToStorage(importTrade.item, importTrade.itemAmount);
			OnImportTradeBought?.Invoke(importTrade);
		}

		public void BuyExportTrade(Trade exportTrade)
		{
			// The trade's full itemAmount leaves storage before the payment is added.
			GlobalStorage.Instance.RemoveFromStorage(exportTrade.item, exportTrade.itemAmount);
			GameManager.Instance.Money += exportTrade.GetPrice(TradeType.EXPORT);

			Impact impact = exportTrade.importExportTemplate.GetImpact(TradeType.EXPORT);
			GameManager.Instance.Ecology += impact.ecology;
			GameManager.Instance.Economy += impact.economy;
			GameManager.Instance.Social += impact.social;
			GameManager.Instance.DataRecorder.AddEventRecord(EventDataRecordType.EXPORT_TRADE_ACCEPTED, impact);
			SoundManager.Instance.PlaySound(SoundNames.GetCurrency, SoundBus.UI, PitchStates.Cents, VolumeVariation.None, 0.45f);

			exportTrade.RaiseTradeCounter();
			OnExportTradeBought?.Invoke(exportTrade);
		}

		public void Save(Savegame.Savegame savegame)
		{
			// Nothing is written in the level editor, so an editor map carries no trading state.
			if (savegame == null || IngameLevelEditorManager.Instance.InEditor)
				return;

			// A process id of -1 marks a type with no running process.
			savegame.TradingSavedata = new TradingSavedata()
			{
				ExportTrades = Trades.GetValues(TradeType.EXPORT),
				ImportTrades = Trades.GetValues(TradeType.IMPORT),
				ExportProcessId = _tradeProcesses.ContainsKey(TradeType.EXPORT) ? _tradeProcesses[TradeType.EXPORT].Id : -1,
				ImportProcessId = _tradeProcesses.ContainsKey(TradeType.IMPORT) ? _tradeProcesses[TradeType.IMPORT].Id : -1
			};
		}

		public void Load(Savedata savedata)
		{
			// A null savedata casts to null, and a Savedata of another type throws an invalid cast
			// exception.
			TradingSavedata tradingData = (TradingSavedata)savedata;
			_trades.Clear();
			_tradeProcesses.Clear();

			if (tradingData == null || IngameLevelEditorManager.Instance.InEditor)
			{
				StartTradeProcess(TradeType.IMPORT);
				StartTradeProcess(TradeType.EXPORT);
				return;
			}

			_trades.SetValues(TradeType.IMPORT, tradingData.ImportTrades);
			_trades.SetValues(TradeType.EXPORT, tradingData.ExportTrades);

			// When the looked-up data is null, StartTradeProcess builds a fresh process instead.
			Processdata importProcess = ProcessManager.Instance.GetLoadedProcessDataById(tradingData.ImportProcessId);
			Processdata exportProcess = ProcessManager.Instance.GetLoadedProcessDataById(tradingData.ExportProcessId);
			StartTradeProcess(TradeType.IMPORT, importProcess);
			StartTradeProcess(TradeType.EXPORT, exportProcess);
		}

		private void SetupImportMissionEvent(Trade trade)
		{
			// Mission events carry the item Id and the trade's item amount, not its price.
			MissionValues missionValues = new MissionValues(trade.item.Id, trade.itemAmount);
			OnImportMissionEvent?.Invoke(missionValues);
		}

		private void SetupExportMissionEvent(Trade trade)
		{
			MissionValues missionValues = new MissionValues(trade.item.Id, trade.itemAmount);
			OnExportMissionEvent?.Invoke(missionValues);
		}
	}
}
