/*
 * Lists products as rows instantiated from a prefab under this transform. Every Setup overload
 * ends in the list overload, which first clears the existing children and then adds one entry per
 * item in list order. Calling Setup again therefore replaces the rows rather than appending to
 * them.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class SimpleProductView : MonoBehaviour
    {
        [SerializeField] private SimpleProductViewEntry _entryPrefab;

        public void Setup(List<StorableTemplate> items)
        {
            transform.ClearContent();
            items.ForEach(item => AddProductViewEntry(item));
        }


        /// <summary>
        /// The template overloads pass on only the products or resources that are already unlocked.
        /// </summary>
        public void Setup(ProductionBuildingsTemplate template)
        {
            Setup(template.GetUnlockedProducedProducts());
        }

        public void Setup(RessourceBuildingTemplate template)
        {
            Setup(template.GetUnlockedResources());
        }

        private void AddProductViewEntry(StorableTemplate item)
        {
            var entry = Object.Instantiate(_entryPrefab, transform);
            entry.Setup(item);
        }
    }
}
