/*
 * Common base for resource and product configs, sharing a sell price and a recyclable flag. The
 * static queries build one list by appending product templates after resource templates, taken
 * from ResourceTemplate and ProductsTemplate.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Alvario.MyPlanetEarth.Configuration;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
	[System.Serializable]
	public class StorableTemplate : AbstractTemplate
	{
		public float SellPrice;

		public bool Recycleable;

		public static StorableTemplate GetTemplateById(int id)
		{
			// Searches resources before products, so an id present in both returns the resource.
			// Returns null when neither has it.
			return GetTemplates().FirstOrDefault(x => x.Id == id);
		}

		public static List<StorableTemplate> GetTemplates()
		{
			List<ResourceTemplate> resourceTemplates = ResourceTemplate.GetConfigs();
			List<ProductsTemplate> productsTemplates = ProductsTemplate.GetConfigs();
			// Capacity is preset to the combined count, so the two AddRange calls need no
			// resizing.
			List<StorableTemplate> templates = new List<StorableTemplate>(resourceTemplates.Count + productsTemplates.Count);
			templates.AddRange(resourceTemplates);
			templates.AddRange(productsTemplates);

			return templates;
		}

		public static List<StorableTemplate> GetUnlockedItems()
		{
			List<ResourceTemplate> resourceTemplates = ResourceTemplate.GetUnlockedResources();
			List<ProductsTemplate> productsTemplates = ProductsTemplate.GetUnlockedProducts();
			List<StorableTemplate> templates = new List<StorableTemplate>(resourceTemplates.Count + productsTemplates.Count);
			templates.AddRange(resourceTemplates);
			templates.AddRange(productsTemplates);

			return templates;
		}

		public static List<StorableTemplate> GetUnlockedLocalItems()
		{
			// Only the resources are limited to local ones. Products are the same unlocked set
			// used by GetUnlockedItems.
			List<ResourceTemplate> resourceTemplates = ResourceTemplate.GetUnlockedLocalResources();
			List<ProductsTemplate> productsTemplates = ProductsTemplate.GetUnlockedProducts();
			List<StorableTemplate> templates = new List<StorableTemplate>(resourceTemplates.Count + productsTemplates.Count);
			templates.AddRange(resourceTemplates);
			templates.AddRange(productsTemplates);

			return templates;
		}

		public static List<StorableTemplate> GetUnlockedRecycleableItems()
		{
			// Filters the unlocked resources and products down to those marked Recycleable.
			return GetUnlockedItems().Where(x => x.Recycleable).ToList();
		}

		public int GetSellPrice()
		{
			// Scales SellPrice by 100 and rounds to an int, for example 1.25 becomes 125.
			return Mathf.RoundToInt(SellPrice * 100);
		}
	}
}
