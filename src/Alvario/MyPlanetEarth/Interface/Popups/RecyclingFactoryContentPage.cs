/*
 * Fills the recycling factory popup page from the building passed as the first argument, handing
 * it to each subsection. The storage view and the auto-collect info are shown exclusively: storage
 * is shown until the building has unlocked the auto-collect feature. The page also shows how many
 * trash deponies exist. OnDestroy has the subsections release their events and resources.
 */
using TMPro;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Upgrades;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class RecyclingFactoryContentPage : PopupContentPage
	{
		[SerializeField]
		private TrashRecyclingVisualization _visualization;

		[SerializeField]
		private RecyclingPauseStateSection _pauseStateSection;

		[SerializeField]
		private RecyclingFactoryStorageView _storageView;

		[SerializeField]
		private RecyclingFactoryHistoryView _historyView;

		[SerializeField]
		private TMP_Text _deponyCountText;

		[SerializeField]
		private RecyclingAutoCollectInfo _autoCollectInfo;

		public override void Setup(params object[] arguments)
		{
			// Argument 0 is read as a Building; the "as" casts below give the storage and history
			// views null when it is not a RecyclingFactory.
			Building argument = BasePopup.GetArgument<Building>(arguments, 0);
			_visualization.Setup(argument);
			_pauseStateSection.Setup(argument);
			_storageView.Setup(argument as RecyclingFactory);
			_historyView.Setup(argument as RecyclingFactory);
			_autoCollectInfo.Setup(argument);
			_storageView.gameObject.SetActive(!argument.UpgradeState.IsFeatureUnlocked(UpgradeConfigToken.UpgradeTargetToken.AUTO_COLLECT));
			// This reads the state just set on the storage view, so the two sections always end up
			// in opposite states.
			_autoCollectInfo.gameObject.SetActive(!_storageView.gameObject.activeSelf);
			UpdateDeponyCountText();
		}

		private void OnDestroy()
		{
			_pauseStateSection.UnregisterEvents();
			_storageView.Dispose();
			_historyView.Dispose();
		}

		private void UpdateDeponyCountText()
		{
			int count = BuildingManager.Instance.GetBuildings<TrashDepony>().Count;
			// For example, 3 deponies shows "3x" in the activated color, and 0 shows "0x" in the
			// negative color.
			_deponyCountText.text = count + "x";
			_deponyCountText.color = ((count > 0) ? Colors.GetActivatedColor(1f) : Colors.GetNegativeColor(1f));
		}
	}
}
