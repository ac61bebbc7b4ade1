/*
 * Counts how many declined population needs ask for the item whose id is given as the function's
 * one integer argument, and returns that count as the script value. The id is read once in the
 * constructor, and each Execute call walks the current declined list again.
 */
using System.Collections.Generic;
using static Alvario.MyPlanetEarth.Interactables.House;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Parser
{

    public class ConsumerRequestsDeclinedScriptFunction : ScriptFunction
    {

        public const string FUNCTION_NAME = "consumer_requests_declined";

        private readonly int _itemId;

        public ConsumerRequestsDeclinedScriptFunction(string arguments) : base(arguments)
        {
            ValidateArgument<int>(0);
            _itemId = GetArgument<int>(0);
        }

        public override float Execute()
        {
            int totalDeclinedConsumerRequests = 0;
            foreach (PopulationNeed populationNeed in GameManager.Instance.PopulationNeeds.DeclinedPopulationNeeds)
            {
                // Only needs whose item template id equals the stored id are counted, so an id
                // that no need uses returns 0 rather than failing.
                if (populationNeed.itemTemplate.Id == _itemId)
                {
                    totalDeclinedConsumerRequests++;
                }
            }
            return totalDeclinedConsumerRequests;
        }

        public override void GetEventObserverTypes(HashSet<EventObserverType> types)
        {
            types.Add(EventObserverType.POPULATION_NEEDS);
        }

    }

}
