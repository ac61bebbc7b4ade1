/*
 * Supplies the unlocked products as the storage page's items, copied into a new list typed as
 * StorableTemplate.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Configuration.Templates;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class ProductGlobalStorageContentPage : GlobalStorageContentPage
	{
		protected override List<StorableTemplate> GetItemTemplates()
		{
			return new List<StorableTemplate>(ProductsTemplate.GetUnlockedProducts());
		}
	}
}
