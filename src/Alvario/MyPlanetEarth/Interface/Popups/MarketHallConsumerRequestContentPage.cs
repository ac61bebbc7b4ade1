/*
 * Sets up the consumer request view when the page opens and ignores any popup arguments.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class MarketHallConsumerRequestContentPage : PopupContentPage
	{
		[SerializeField]
		private ConsumerRequestView _consumerRequestView;

		public override void Setup(params object[] arguments)
		{
			_consumerRequestView.Setup();
		}
	}
}
