/*
 * Reads a TradeType from the first popup argument and hands it to the trade view to set up.
 */
using Alvario.MyPlanetEarth.Configuration.Templates;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class MarketHallTradeContentPage : PopupContentPage
	{
		[SerializeField]
		private TradeView _tradeView;

		public override void Setup(params object[] arguments)
		{
			TradeType argument = BasePopup.GetArgument<TradeType>(arguments, 0);
			_tradeView.Setup(argument);
		}
	}
}
