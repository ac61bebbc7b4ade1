/*
 * Counts how many solved population needs ask for the item whose id is given as the function's one
 * integer argument, and returns that count as the script value. The id is read once in the
 * constructor, and each Execute call walks the current solved list again.
 */
using System.Collections.Generic;
using static Alvario.MyPlanetEarth.Interactables.House;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Parser
{

    public class ConsumerRequestsCompletedScriptFunction : ScriptFunction
    {

        public const string FUNCTION_NAME = "consumer_requests_completed";

        private readonly int _itemId;

        public ConsumerRequestsCompletedScriptFunction(string arguments) : base(arguments)
        {
            ValidateArgument<int>(0);
            _itemId = GetArgument<int>(0);
        }

        public override float Execute()
        {
            int totalSolvedConsumerNeeds = 0;
            foreach (PopulationNeed populationNeed in GameManager.Instance.PopulationNeeds.SolvedPopulationNeeds)
            {
                // Matches on the item template's id only, so needs for other items are skipped and
                // a missing id simply yields 0.
                if (populationNeed.itemTemplate.Id == _itemId)
                {
                    totalSolvedConsumerNeeds++;
                }
            }
            return totalSolvedConsumerNeeds;
        }

        public override void GetEventObserverTypes(HashSet<EventObserverType> types)
        {
            // Only adds to the caller's set, so the types gathered from other functions in the
            // same script are kept.
            types.Add(EventObserverType.POPULATION_NEEDS);
        }

    }

}
