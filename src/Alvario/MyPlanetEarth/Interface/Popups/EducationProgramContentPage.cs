/*
 * Lists the education programs that can be unlocked in the upgrade view and reads no popup
 * arguments. HighlightUpgrade passes a template on to the same view to mark it.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class EducationProgramContentPage : PopupContentPage
	{
		[SerializeField]
		private UpgradeView _upgradeView;

		public override void Setup(params object[] arguments)
		{
			List<EducationProgramTemplate> unlockableEducationPrograms = EducationProgramTemplate.GetUnlockableEducationPrograms();
			_upgradeView.Setup(unlockableEducationPrograms);
		}

		public void HighlightUpgrade(AbstractTemplate template)
		{
			_upgradeView.HighlightUpgrade(template);
		}
	}
}
