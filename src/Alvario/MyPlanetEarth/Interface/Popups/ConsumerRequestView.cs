/*
 * Builds a scrollable list with one entry per house from the building manager and lets the player
 * reorder it by request state or by remaining time. Setup creates the entries and keeps them in
 * _entries. Sorting moves their transforms to new sibling positions, scrolls to the top and
 * disables the button of the order just applied. Entries call OnConsumerRequestChanged when their
 * request changes, which re-enables both sort buttons so the player can sort again. OnDestroy has
 * each entry drop its event subscriptions.
 */
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class ConsumerRequestView : MonoBehaviour
	{
		[SerializeField]
		private ConsumerRequestViewEntry _consumerRequestViewEntryPrefab;

		[SerializeField]
		private Transform _content;

		[SerializeField]
		private Button _sortCompletableButton;

		[SerializeField]
		private Button _sortTimeButton;

		[SerializeField]
		private ScrollRect _scrollRect;

		/// <summary>
		/// Holds the spawned entries for sorting and unsubscribing; the order shown on screen is
		/// the sibling order under _content, not the order of this list.
		/// </summary>
		private readonly List<ConsumerRequestViewEntry> _entries = new List<ConsumerRequestViewEntry>();

		public void Setup()
		{
			BuildingManager.Instance.GetHouses().ForEach(delegate(House x)
			{
				AddConsumerRequestViewEntry(x);
			});
			_sortCompletableButton.onClick.AddListener(SortCompletable);
			_sortTimeButton.onClick.AddListener(SortByTime);
			// The list starts in completable order, so that button starts disabled.
			SortCompletable();
		}

		public void OnConsumerRequestChanged()
		{
			// A changed request can make the current order stale, so the button for the order
			// already shown becomes clickable again too.
			_sortCompletableButton.interactable = true;
			_sortTimeButton.interactable = true;
		}

		private void AddConsumerRequestViewEntry(House house)
		{
			ConsumerRequestViewEntry item = Object.Instantiate(_consumerRequestViewEntryPrefab, _content);
			item.Setup(this, house);
			_entries.Add(item);
		}

		private void OnDestroy()
		{
			_entries.ForEach(delegate(ConsumerRequestViewEntry x)
			{
				x.UnregisterEvents();
			});
		}

		private void SortCompletable()
		{
			int index = 0;
			// Priority 2 (completable request) comes first, then 1 (request not completable), then
			// 0 (no request); the LINQ sort is stable, so ties keep their creation order.
			foreach (ConsumerRequestViewEntry item in from x in _entries
				orderby x.GetCompletableSortPriority() descending
				select x)
			{
				item.transform.SetSiblingIndex(index++);
			}
			// In a vertical ScrollRect, 1 is the top.
			_scrollRect.verticalNormalizedPosition = 1f;
			_sortCompletableButton.interactable = false;
			_sortTimeButton.interactable = true;
		}

		private void SortByTime()
		{
			int index = 0;
			// Ascending remaining time; entries with no request or no need process report
			// float.MaxValue and end up last.
			foreach (ConsumerRequestViewEntry item in from x in _entries
				orderby x.GetCurrentTime()
				select x)
			{
				item.transform.SetSiblingIndex(index++);
			}
			_scrollRect.verticalNormalizedPosition = 1f;
			_sortTimeButton.interactable = false;
			_sortCompletableButton.interactable = true;
		}
	}
}
