/*
 * Sets up the townhall impacts view when the page opens and ignores popup arguments.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class TownhallImpactsContentPage : PopupContentPage
	{
		[SerializeField]
		private TownhallImpactsView _townhallImpactsView;

		public override void Setup(params object[] arguments)
		{
			_townhallImpactsView.Setup();
		}
	}
}
