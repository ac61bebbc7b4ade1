/*
 * Fills a resource building's popup page. The argument, read as an IProductBuilding, feeds the
 * product view, and the same object cast to Building feeds the intensity display and the resource
 * shop view.
 */
using Alvario.MyPlanetEarth.Interactables;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class ResourceBuildingContentPage : PopupContentPage
	{
		[SerializeField]
		private ProductionIntensityDisplay _productIntensityDisplay;

		[SerializeField]
		private ProductView _productView;

		[SerializeField]
		private ResourceShopView _resourceShopView;

		public override void Setup(params object[] arguments)
		{
			IProductBuilding argument = BasePopup.GetArgument<IProductBuilding>(arguments, 0);
			_productView.Setup(argument);
			_productIntensityDisplay.Setup(argument as Building);
			_resourceShopView.Setup(argument as Building);
		}
	}
}
