/*
 * Builds a statistics popup that compares consecutive statistics intervals for ecology, social and
 * economy. Setup colours and labels the three category buttons, hands the interval list to the
 * line diagram, and creates one detail panel per pair of neighbouring intervals. It then shows the
 * first panel and wires the buttons. Each toggle keeps three things in step: its own flag, the
 * diagram's graph for that category, and every panel's matching category.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Popups {
	public class DetailedStatisticsPopup : BasePopup {
		/// <summary>
		/// Snapshot taken from StatisticsManager in Setup; the diagram and the panels are both
		/// built from this one list.
		/// </summary>
		private List<StatisticsInterval> statisticsIntervals = new();
		private List<Helper.DetailedStatisticsPopup.DetailedStatisticsInterval> detailedStatisticsIntervals = new();
		/// <summary>
		/// All three categories start visible, matching the panels, which only flip their own state
		/// and are never told the flag.
		/// </summary>
		private bool showEcology = true;
		private bool showSocial = true;
		private bool showEconomy = true;

		[Header("References")]
		[SerializeField] private Button ecologyButton;
		[SerializeField] private TextMeshProUGUI ecologyText;
		[SerializeField] private Button socialButton;
		[SerializeField] private TextMeshProUGUI socialText;
		[SerializeField] private Button economyButton;
		[SerializeField] private TextMeshProUGUI economyText;
		[SerializeField] private RectTransform horizontalContent;
		[SerializeField] private Helper.DetailedStatisticsPopup.LineDiagram lineDiagram;
		[SerializeField] private RectTransform statistics;
		[SerializeField] private TextMeshProUGUI headerText;

		[Header("Prefabs")]
		[SerializeField] private Helper.DetailedStatisticsPopup.DetailedStatisticsInterval detailedStatisticsIntervalPrefab;

		[Header("Configuration")]
		[SerializeField] private Vector2 lineDiagramDotOffset;

		protected override void Setup(params object[] arguments) {
			base.Setup(arguments);

			ecologyButton.GetComponent<Image>().color = Colors.GetEcologyColor(1);
			socialButton.GetComponent<Image>().color = Colors.GetSocialColor(1);
			economyButton.GetComponent<Image>().color = Colors.GetEconomyColor(1);

			var translationManager = TranslationManager.Instance;
			ecologyText.text = translationManager.GetTranslation("Ecology");
			socialText.text = translationManager.GetTranslation("Social");
			economyText.text = translationManager.GetTranslation("Economy");
			headerText.text = translationManager.GetTranslation("DetailedStatistics");
			
			statisticsIntervals = StatisticsManager.Instance.StatisticsIntervals;
			// The diagram gets this popup as well as the data, which is why
			// ShowDetailedStatisticsInterval is public.
			lineDiagram.Setup(horizontalContent, lineDiagramDotOffset, statisticsIntervals, this);

			// Panels must exist before ShowDetailedStatisticsInterval runs, because that method
			// only walks the panels already created.
			InstantiateDetailedStatisticsInterval();
			// Selecting interval 0 hides every other panel, so only the first comparison is
			// visible when the popup opens.
			ShowDetailedStatisticsInterval(0);
			
			ecologyButton.onClick.AddListener(ToggleEcology);
			socialButton.onClick.AddListener(ToggleSocial);
			economyButton.onClick.AddListener(ToggleEconomy);
		}

		private void ToggleEcology() {
			showEcology = !showEcology;
			if (showEcology) {
				ecologyButton.GetComponent<Animation>().Play("Activate");
			} else {
				ecologyButton.GetComponent<Animation>().Play("Deactivate");
			}
			lineDiagram.ShowEcologyGraph(showEcology);
			// Panels receive a toggle, not the flag, so they stay in step only while every click
			// reaches both the flag and the panels.
			detailedStatisticsIntervals.ForEach(x => x.ToggleEcology());
		}

		private void ToggleSocial() {
			showSocial = !showSocial;
			if (showSocial) {
				socialButton.GetComponent<Animation>().Play("Activate");
			} else {
				socialButton.GetComponent<Animation>().Play("Deactivate");
			}
			lineDiagram.ShowSocialGraph(showSocial);
			detailedStatisticsIntervals.ForEach(x => x.ToggleSocial());
		}

		private void ToggleEconomy() {
			showEconomy = !showEconomy;
			if (showEconomy) {
				economyButton.GetComponent<Animation>().Play("Activate");
			} else {
				economyButton.GetComponent<Animation>().Play("Deactivate");
			}
			lineDiagram.ShowEconomyGraph(showEconomy);
			detailedStatisticsIntervals.ForEach(x => x.ToggleEconomy());
		}

		private void InstantiateDetailedStatisticsInterval() {
			// Stops one short of the end because each panel pairs interval i with i + 1. For
			// example, 4 intervals give 3 panels (0-1, 1-2, 2-3). With 0 or 1 intervals no panel
			// is made.
			for (var i = 0; i < statisticsIntervals.Count - 1; i++) {
				var detailedStatisticsInterval = Instantiate(detailedStatisticsIntervalPrefab, statistics);
				detailedStatisticsInterval.Setup(statisticsIntervals[i], statisticsIntervals[i + 1]);
				detailedStatisticsIntervals.Add(detailedStatisticsInterval);
			}
		}

		/// <summary>
		/// Activates only the panel whose index equals interval and tells the diagram which index
		/// is selected. An index outside the panel range leaves every panel hidden and nothing
		/// selected.
		/// </summary>
		public void ShowDetailedStatisticsInterval(int interval) {
			for (var i = 0; i < detailedStatisticsIntervals.Count; i++) {
				detailedStatisticsIntervals[i].gameObject.SetActive(i == interval);
				lineDiagram.SelectInterval(i, i == interval);
			}
		}
	}
}
