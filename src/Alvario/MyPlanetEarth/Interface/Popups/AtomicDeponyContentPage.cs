/*
 * Fills the nuclear depony popup page. Capacity comes from the building argument cast to
 * RecyclingBuilding, while the disposed-trash view shows global nuclear trash figures rather than
 * figures for this building.
 */
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class AtomicDeponyContentPage : PopupContentPage
	{
		[SerializeField]
		private TrashCapacityView _trashCapacityView;

		[SerializeField]
		private DisposedTrashView _disposedTrashView;

		public override void Setup(params object[] arguments)
		{
			Building argument = BasePopup.GetArgument<Building>(arguments, 0);
			_trashCapacityView.Setup(argument as RecyclingBuilding);
			_disposedTrashView.SetupNuclearTrash();
		}
	}
}
