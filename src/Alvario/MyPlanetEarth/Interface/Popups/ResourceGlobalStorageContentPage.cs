/*
 * Supplies the unlocked resources as the storage page's items, copied into a new list typed as
 * StorableTemplate.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Configuration.Templates;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class ResourceGlobalStorageContentPage : GlobalStorageContentPage
	{
		protected override List<StorableTemplate> GetItemTemplates()
		{
			return new List<StorableTemplate>(ResourceTemplate.GetUnlockedResources());
		}
	}
}
