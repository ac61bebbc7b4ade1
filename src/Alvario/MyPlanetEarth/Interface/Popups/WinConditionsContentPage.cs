/*
 * Sets up the win conditions view when the page opens and ignores popup arguments.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class WinConditionsContentPage : PopupContentPage
	{
		[SerializeField]
		private WinConditionsView _winConditionsView;

		public override void Setup(params object[] arguments)
		{
			_winConditionsView.Setup();
		}
	}
}
