/*
 * Sets up the townhall statistics view when the page opens and ignores popup arguments.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class TownhallStatisticsContentPage : PopupContentPage
	{
		[SerializeField]
		private TownhallStatisticsView _townhallStatisticsView;

		public override void Setup(params object[] arguments)
		{
			_townhallStatisticsView.Setup();
		}
	}
}
