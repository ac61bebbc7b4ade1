/*
 * The "item_count" script function looks up the storable template for an item id and returns how
 * many of that item the global storage holds. It reports STORAGE as its observed event type.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Parser
{

    public class ItemCountScriptFunction : ScriptFunction
    {

        public const string FUNCTION_NAME = "item_count";

        private readonly int _itemId;

        public ItemCountScriptFunction(string arguments) : base(arguments)
        {
            ValidateArgument<int>(0);
            _itemId = GetArgument<int>(0);
        }

        public override float Execute()
        {
            // The id is resolved to a template first, because the storage count is queried by
            // template rather than by id.
            StorableTemplate storableTemplate = StorableTemplate.GetTemplateById(_itemId);
            return GlobalStorage.Instance.GetItemCountInStorage(storableTemplate);
        }

        public override void GetEventObserverTypes(HashSet<EventObserverType> types)
        {
            types.Add(EventObserverType.STORAGE);
        }

    }

}
