/*
 * Fills an oil platform's popup page. It loads the icon from the building's template, then sets up
 * the product view through IProductBuilding and the capacity view through OilPlatform, both as
 * casts of the same building.
 */
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.ResourceBuildings;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class OilPlatformContentPage : PopupContentPage
	{
		[SerializeField]
		private Image _buildingIcon;

		[SerializeField]
		private ProductView _productView;

		[SerializeField]
		private OilCapacityView _capacityView;

		public override void Setup(params object[] arguments)
		{
			Building argument = BasePopup.GetArgument<Building>(arguments, 0);
			IconLoader.LoadBuildingIcon(argument.Template, _buildingIcon);
			_productView.Setup(argument as IProductBuilding);
			_capacityView.Setup(argument as OilPlatform);
		}
	}
}
