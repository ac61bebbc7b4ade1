/*
 * Fills the depony popup page. Capacity comes from the building argument cast to
 * RecyclingBuilding, and the generated-trash view is set up without any argument.
 */
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class DeponyContentPage : PopupContentPage
	{
		[SerializeField]
		private TrashCapacityView _trashCapacityView;

		[SerializeField]
		private GeneratedTrashView _generatedTrashView;

		public override void Setup(params object[] arguments)
		{
			Building argument = BasePopup.GetArgument<Building>(arguments, 0);
			_trashCapacityView.Setup(argument as RecyclingBuilding);
			_generatedTrashView.Setup();
		}
	}
}
