/*
 * Sets up the townhall graph page, filling the details view before the graph view and ignoring
 * popup arguments.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class TownhallGraphContentPage : PopupContentPage
	{
		[SerializeField]
		private TownhallGraphView _townhallGraphView;

		[SerializeField]
		private TownhallGraphDetailsView _townhallGraphDetailsView;

		public override void Setup(params object[] arguments)
		{
			_townhallGraphDetailsView.Setup();
			_townhallGraphView.Setup();
		}
	}
}
