/*
 * Fills the popup page of an energy building that makes products. Its icon comes from the
 * template, the product view takes it as a ProductEnergyBuilding and the emission display takes it
 * as an EnergyBuilding.
 */
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class ProductEnergyBuildingContentPage : PopupContentPage
	{
		[SerializeField]
		private Image _buildingIcon;

		[SerializeField]
		private ProductView _productView;

		[SerializeField]
		private EmissionDisplay _emissionDisplay;

		public override void Setup(params object[] arguments)
		{
			Building argument = BasePopup.GetArgument<Building>(arguments, 0);
			IconLoader.LoadBuildingIcon(argument.Template, _buildingIcon);
			_productView.Setup(argument as ProductEnergyBuilding);
			_emissionDisplay.Setup(argument as EnergyBuilding);
		}
	}
}
