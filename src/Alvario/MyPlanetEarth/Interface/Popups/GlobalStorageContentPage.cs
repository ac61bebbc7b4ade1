/*
 * Base page for storage popups. Setup ignores its arguments and fills the storage view with
 * whatever item templates the subclass returns from GetItemTemplates.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Configuration.Templates;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public abstract class GlobalStorageContentPage : PopupContentPage
	{
		[SerializeField]
		protected GlobalStorageView _globalStorageView;

		public override void Setup(params object[] arguments)
		{
			_globalStorageView.Setup(GetItemTemplates());
		}

		protected abstract List<StorableTemplate> GetItemTemplates();
	}
}
