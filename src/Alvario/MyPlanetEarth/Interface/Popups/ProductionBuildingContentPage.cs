/*
 * Shows only the product view of a production building, which is given as the first popup argument
 * and read as an IProductBuilding.
 */
using Alvario.MyPlanetEarth.Interactables;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class ProductionBuildingContentPage : PopupContentPage
	{
		[SerializeField]
		private ProductView _productView;

		public override void Setup(params object[] arguments)
		{
			IProductBuilding argument = BasePopup.GetArgument<IProductBuilding>(arguments, 0);
			_productView.Setup(argument);
		}
	}
}
