/*
 * Lists the global upgrades that can be unlocked for the template of the building passed first to
 * the popup. HighlightUpgrade passes a template on to the same upgrade view.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class GlobalUpgradesContentPage : PopupContentPage
	{
		[SerializeField]
		private UpgradeView _upgradeView;

		public override void Setup(params object[] arguments)
		{
			Building argument = BasePopup.GetArgument<Building>(arguments, 0);
			// Only the building's template is used here, not the building itself.
			List<GlobalUpgradesTemplate> unlockableBuildingGlobalUpgrades = GlobalUpgradesTemplate.GetUnlockableBuildingGlobalUpgrades(argument.Template);
			_upgradeView.Setup(unlockableBuildingGlobalUpgrades);
		}

		public void HighlightUpgrade(AbstractTemplate template)
		{
			_upgradeView.HighlightUpgrade(template);
		}
	}
}
