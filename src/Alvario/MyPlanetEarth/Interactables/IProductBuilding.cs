/*
 * Contract for a building that produces storable items. It lists the items it can make and exposes
 * its production process and current item. It also checks ingredients and free storage, and sets
 * or clears the selected item.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interactables
{
    public interface IProductBuilding
    {
        List<StorableTemplate> GetProducedItems();

        Process GetProductProcess();

        StorableTemplate GetCurrentItem();

        bool CheckRequiredIngredients(StorableTemplate template);

        bool IsProducing();

        bool HasStorageSpace();

        void SetItem(StorableTemplate storableTemplate);

        void UnsetItem();
    }
}
