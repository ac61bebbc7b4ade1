/*
 * Shows one house's consumer request as a row: the requested item and count, a countdown timer,
 * and a button that opens the consume popup. Setup binds the row to a house and subscribes to that
 * house's need and pause events and to item changes in global storage; UnregisterEvents removes
 * the same handlers and the timer tick handlers. The timer follows the need process or, if there
 * is none, the idle process. Its color is recomputed whenever storage gains or loses items.
 * GetCompletableSortPriority and GetCurrentTime supply the sort keys for the parent view.
 */
using System;
using TMPro;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class ConsumerRequestViewEntry : MonoBehaviour
	{
		[SerializeField]
		private TMP_Text _timerText;

		[SerializeField]
		private IngredientViewEntry _ingredientViewEntry;

		[SerializeField]
		private Button _openButton;

		[SerializeField]
		private GameObject _infoText;

		[SerializeField]
		private GameObject _managementSection;

		private House _house;

		private ConsumerRequestView _view;

		public void Setup(ConsumerRequestView view, House house)
		{
			// With either argument null the row stays unbound: no subscriptions, and _house stays
			// null.
			if (house == null || view == null)
			{
				return;
			}
			_house = house;
			_view = view;
			// These subscriptions are matched in UnregisterEvents, which the parent view calls
			// from its OnDestroy.
			_house.OnCurrentNeedChanged += UpdateUI;
			_house.OnPauseStateChanged += UpdateButton;
			GlobalStorage.Instance.OnItemAdded += UpdateTimerColor;
			GlobalStorage.Instance.OnItemRemoved += UpdateTimerColor;
			UpdateUI();
			UpdateButton();
		}

		public void UnregisterEvents()
		{
			if (_house != null)
			{
				_house.OnPauseStateChanged -= UpdateButton;
				_house.OnCurrentNeedChanged -= UpdateUI;
			}
			GlobalStorage.Instance.OnItemAdded -= UpdateTimerColor;
			GlobalStorage.Instance.OnItemRemoved -= UpdateTimerColor;
			UnregisterTimerEvents();
		}

		public int GetCompletableSortPriority()
		{
			// Returns 2 when the current need is completable, 1 when it is not, and 0 when there
			// is no need.
			if (HasConsumerRequest())
			{
				if (!_house.CurrentNeed.IsCompletable())
				{
					return 1;
				}
				return 2;
			}
			return 0;
		}

		public float GetCurrentTime()
		{
			if (!HasConsumerRequest() || _house.PopulationNeedProcess == null)
			{
				return float.MaxValue;
			}
			return _house.PopulationNeedProcess.CurrentValue;
		}

		private void UpdateUI()
		{
			// The management section and the info text are shown exclusively: one when a request
			// exists, the other when none does.
			_managementSection.SetActive(HasConsumerRequest());
			_infoText.SetActive(!HasConsumerRequest());
			if (HasConsumerRequest())
			{
				_ingredientViewEntry.Setup(_house.CurrentNeed.itemTemplate, _house.CurrentNeed.ItemCount);
			}
			// The need process takes precedence over the idle process; if neither exists, the
			// timer keeps its previous text and subscription.
			if (_house.PopulationNeedProcess != null)
			{
				SetupTimer(_house.PopulationNeedProcess);
			}
			else if (_house.PopulationIdleProcess != null)
			{
				SetupTimer(_house.PopulationIdleProcess);
			}
			// Lets the parent view re-enable its sort buttons.
			_view.OnConsumerRequestChanged();
		}

		/// <summary>
		/// The default argument lets this serve as the pause-state handler and also be called
		/// directly; the passed state is ignored and the house is asked instead.
		/// </summary>
		private void UpdateButton(Building.PauseStates state = Building.PauseStates.UserPaused)
		{
			if (_house.IsPaused())
			{
				ButtonUtility.DisableButton(_openButton);
				return;
			}
			ButtonUtility.EnableButton(_openButton);
			_openButton.onClick.AddListener(delegate
			{
				OpenConsumerRequestPopup();
			});
		}

		private void UnregisterTimerEvents()
		{
			if (_house != null)
			{
				if (_house.PopulationNeedProcess != null)
				{
					_house.PopulationNeedProcess.OnTick -= UpdateTimer;
				}
				if (_house.PopulationIdleProcess != null)
				{
					_house.PopulationIdleProcess.OnTick -= UpdateTimer;
				}
			}
		}

		private void OpenConsumerRequestPopup()
		{
			// The popup opens only for a house that has a current need and a running need process.
			if (_house != null && _house.CurrentNeed != null && _house.PopulationNeedProcess != null)
			{
				PopupManager.Instance.ShowPopup<ConsumePopup>(_house);
				SoundManager.Instance.PlayUISwitchTabInGame();
			}
		}

		private void SetupTimer(Process process)
		{
			// Handlers are removed from both of the house's processes first, so only the newly
			// chosen process updates the text.
			UnregisterTimerEvents();
			process.OnTick += UpdateTimer;
			UpdateTimer(process.CurrentValue);
			UpdateTimerColor();
		}

		private void UpdateTimer(float value)
		{
			// For example, 125.7 s shows as "02:05". Hours are dropped, so 3725 s also shows
			// "02:05".
			TimeSpan timeSpan = TimeSpan.FromSeconds(value);
			_timerText.text = timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");
		}

		/// <summary>
		/// The defaults match the storage item event signature and allow a call with no arguments.
		/// </summary>
		private void UpdateTimerColor(StorableTemplate template = null, int count = 0)
		{
			if (HasConsumerRequest())
			{
				_timerText.color = (_house.CurrentNeed.IsCompletable() ? Colors.GetPositiveColor(1f) : Colors.GetNegativeColor(1f));
			}
			else
			{
				_timerText.color = Colors.GetActivatedColor(1f);
			}
		}

		private bool HasConsumerRequest()
		{
			return _house != null && _house.CurrentNeed != null;
		}
	}
}
