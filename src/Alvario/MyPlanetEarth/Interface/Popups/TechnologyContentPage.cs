/*
 * Lists the technologies of one category in the upgrade view, taking the category as an integer
 * from the first popup argument. HighlightUpgrade passes a template on to the same view.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class TechnologyContentPage : PopupContentPage
	{
		[SerializeField]
		private UpgradeView _upgradeView;

		public override void Setup(params object[] arguments)
		{
			List<TechnologiesTemplate> configsByCategory = TechnologiesTemplate.GetConfigsByCategory(BasePopup.GetArgument<int>(arguments, 0));
			_upgradeView.Setup(configsByCategory);
		}

		public void HighlightUpgrade(AbstractTemplate template)
		{
			_upgradeView.HighlightUpgrade(template);
		}
	}
}
