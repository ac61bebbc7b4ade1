/*
 * Exposes named game-state values to the script parser as a function that returns a float. A
 * script reaches it under FUNCTION_NAME with one string argument, or through
 * ParseGameValueFunction with a '$name' shorthand. Both paths end in the same constructor, which
 * stores the name and evaluates it once so that an unknown name fails early. Execute re-reads the
 * live value from GameManager on each call, and GetEventObserverTypes reports which event types
 * relate to that value. Percentage values are derived from a current value and a maximum through
 * GetValuePercentage.
 */
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using Alvario.MyPlanetEarth.Grids;

namespace Alvario.MyPlanetEarth.Parser
{

    public class GameValueScriptFunction : ScriptFunction
    {

        public const string FUNCTION_NAME = "game_value";

        /// <summary>
        /// These are the value names accepted as the single argument. Both switches compare them
        /// exactly and case-sensitively, so 'Money' is rejected while 'money' is accepted.
        /// </summary>
        private const string ECOLOGY = "ecology";
        private const string ECONOMY = "economy";
        private const string SOCIAL = "social";
        private const string MONEY = "money";
        private const string FOREST = "forest";
        private const string ENERGY = "energy";
        private const string WORKPLACES = "workplaces";
        private const string REQUIRED_ENERGY = "required_energy";
        private const string TRAFFIC = "traffic";
        private const string FREE_SPACE = "free_space";
        private const string POPULATION = "population";

        /// <summary>
        /// These names are not read directly: each is computed from two game values by
        /// GetValuePercentage.
        /// </summary>
        private const string ECOLOGY_PERCENTAGE = "ecology_percentage";
        private const string ECONOMY_PERCENTAGE = "economy_percentage";
        private const string SOCIAL_PERCENTAGE = "social_percentage";
        private const string ENERGY_PERCENTAGE = "energy_percentage";
        private const string WORKPLACES_PERCENTAGE = "workplaces_percentage";
        private const string FREE_SPACE_PERCENTAGE = "free_space_percentage";

        /// <summary>
        /// Each of these is a count of population needs taken from GameManager.PopulationNeeds
        /// across all items, returned as a float.
        /// </summary>
        private const string DECLINED_CONSUMER_REQUESTS = "declined_consumer_requests";
        private const string COMPLETED_CONSUMER_REQUESTS = "completed_consumer_requests";
        private const string TOTAL_CONSUMER_REQUESTS = "total_consumer_requests";

        private const string WORLD_TRASH = "world_trash";
        private const string DISPOSED_TRASH = "disposed_trash";
        private const string FUEL_TRASH = "fuel_trash";
        private const string TOTAL_TRASH = "total_trash";
        private const string TRASH_INCREASE_RATE = "trash_increase_rate";
        private const string TRASH_RECYCLE_RATE = "trash_recycle_rate";
        private const string EFFECTIVE_TRASH_RATE = "effective_trash_rate";
        private const string DISPOSED_TRASH_CAPACITY = "disposed_trash_capacity";
        private const string FUEL_TRASH_CAPACITY = "fuel_trash_capacity";

        private const string NUCLEAR_TRASH = "nuclear_trash";
        private const string NUCLEAR_TRASH_CAPACITY = "nuclear_trash_capacity";

        /// <summary>
        /// This is set once in the constructor and switched on by every later call, so it decides
        /// both the returned value and the observer types.
        /// </summary>
        private readonly string _valueName;

        public GameValueScriptFunction(string arguments) : base(arguments)
        {
            ValidateArgument<string>(0);
            _valueName = GetArgument<string>(0);
            // The result is discarded. The call is made so that a name with no matching case
            // throws ParserException while the function is being built. It also means
            // GameManager.Instance, and for free_space_percentage BaseGrid.Instance, must already
            // be reachable at construction.
            GetGameValue();
        }

        public override float Execute()
        {
            // Reads the current game state on every call, so the result tracks later changes
            // instead of the value seen during construction.
            return GetGameValue();
        }

        /// <summary>
        /// Handles the '$name' shorthand: the marker is skipped and the name runs up to the next
        /// whitespace. For example, with script text "$money &gt; 10", the name read is "money".
        /// </summary>
        public static ScriptToken ParseGameValueFunction(string script, ref int index)
        {
            ScriptParser.SkipOver(script, '$', ref index);
            string function_name = ScriptParser.ReadUntilWhitespace(script, ref index);
            // The name is wrapped in single quotes so the argument text takes the same quoted form
            // that the constructor reads back with GetArgument<string>. For example, money becomes
            // 'money'.
            return new GameValueScriptFunction("'" + function_name + "'");
        }

        /// <summary>
        /// Maps the stored name to a single game value. Integer counts are widened to float. Names
        /// with no case reach the default branch, and the constructor's check relies on that.
        /// </summary>
        private float GetGameValue()
        {
            switch (_valueName)
            {
                case ECOLOGY:
                {
                    return GameManager.Instance.Ecology;
                }
                case ECONOMY:
                {
                    return GameManager.Instance.Economy;
                }
                case SOCIAL:
                {
                    return GameManager.Instance.Social;
                }
                case MONEY:
                {
                    return GameManager.Instance.Money;
                }
                case FOREST:
                {
                    return GameManager.Instance.GameValues.Forest.GetValue();
                }
                case ENERGY:
                {
                    return GameManager.Instance.GameValues.Energy.GetValue();
                }
                case WORKPLACES:
                {
                    return GameManager.Instance.GameValues.Workplaces.GetValue();
                }
                case REQUIRED_ENERGY:
                {
                    return GameManager.Instance.GameValues.TotalRequiredEnergy.GetValue();
                }
                case TRAFFIC:
                {
                    return GameManager.Instance.GameValues.Traffic.GetValue();
                }
                case FREE_SPACE:
                {
                    return GameManager.Instance.GameValues.FreeSpace.GetValue();
                }
                case POPULATION:
                {
                    return GameManager.Instance.GameValues.Population.GetValue();
                }
                case ECOLOGY_PERCENTAGE:
                {
                    return GetEcologyPercentage();
                }
                case ECONOMY_PERCENTAGE:
                {
                    return GetEconomyPercentage();
                }
                case SOCIAL_PERCENTAGE:
                {
                    return GetSocialPercentage();
                }
                case ENERGY_PERCENTAGE:
                {
                    return GetEnergyPercentage();
                }
                case WORKPLACES_PERCENTAGE:
                {
                    return GetWorkplacesPercentage();
                }
                case FREE_SPACE_PERCENTAGE:
                {
                    return GetFreeSpacePercentage();
                }
                case DECLINED_CONSUMER_REQUESTS:
                {
                    // This counts the whole declined list regardless of item, whereas
                    // ConsumerRequestsDeclinedScriptFunction filters the same list by item id.
                    return GameManager.Instance.PopulationNeeds.DeclinedPopulationNeeds.Count;
                }
                case COMPLETED_CONSUMER_REQUESTS:
                {
                    return GameManager.Instance.PopulationNeeds.SolvedPopulationNeeds.Count;
                }
                case TOTAL_CONSUMER_REQUESTS:
                {
                    // Read as its own property from PopulationNeeds rather than computed here from
                    // the declined and solved lists.
                    return GameManager.Instance.PopulationNeeds.TotalPopulationNeeds;
                }
                case WORLD_TRASH:
                {
                    return GameManager.Instance.GameValues.WorldTrash.GetValue();
                }
                case FUEL_TRASH:
                {
                    return GameManager.Instance.GameValues.FuelTrash.Value;
                }
                case DISPOSED_TRASH:
                {
                    return GameManager.Instance.GameValues.DisposedTrash.Value;
                }
                case TOTAL_TRASH:
                {
                    return GameManager.Instance.GameValues.TotalTrash;
                }
                case TRASH_INCREASE_RATE:
                {
                    return GameManager.Instance.GameValues.TrashIncreaseRate.GetValue();
                }
                case TRASH_RECYCLE_RATE:
                {
                    return GameManager.Instance.GameValues.TrashRecycleRate.GetValue();
                }
                case EFFECTIVE_TRASH_RATE:
                {
                    return GameManager.Instance.GameValues.EffectiveTrashRate;
                }
                case DISPOSED_TRASH_CAPACITY:
                {
                    return GameManager.Instance.GameValues.DisposedTrashCapacity.GetValue();
                }
                case FUEL_TRASH_CAPACITY:
                {
                    return GameManager.Instance.GameValues.FuelTrashCapacity.GetValue();
                }
                case NUCLEAR_TRASH:
                {
                    return GameManager.Instance.GameValues.NuclearTrash.Value;
                }
                case NUCLEAR_TRASH_CAPACITY:
                {
                    return GameManager.Instance.GameValues.NuclearTrashCapacity.GetValue();
                }
                // Both the constructor and Execute can reach this branch, but only a name that was
                // never valid gets here, so in practice it fires during construction.
                default:
                {
                    throw new ParserException("Invalid game value: " + _valueName);
                }
            }
        }

        /// <summary>
        /// Only adds to the caller's set and never clears it. Each name adds the event types tied
        /// to the value it reads.
        /// </summary>
        public override void GetEventObserverTypes(System.Collections.Generic.HashSet<EventObserverType> types)
        {
            // There is no default branch, so an unknown name adds nothing. The constructor has
            // already rejected such names.
            switch (_valueName)
            {
                case ECOLOGY:
                case ECOLOGY_PERCENTAGE:
                {
                    types.Add(EventObserverType.ECOLOGY);
                    break;
                }
                case ECONOMY:
                case ECONOMY_PERCENTAGE:
                {
                    types.Add(EventObserverType.ECONOMY);
                    break;
                }
                case SOCIAL:
                case SOCIAL_PERCENTAGE:
                {
                    types.Add(EventObserverType.SOCIAL);
                    break;
                }
                case MONEY:
                {
                    types.Add(EventObserverType.MONEY);
                    break;
                }
                case FOREST:
                {
                    types.Add(EventObserverType.FOREST);
                    break;
                }
                case ENERGY:
                {
                    types.Add(EventObserverType.ENERGY);
                    break;
                }
                // Energy percentage divides energy by required energy, so both event types are
                // registered.
                case ENERGY_PERCENTAGE:
                {
                    types.Add(EventObserverType.ENERGY);
                    types.Add(EventObserverType.REQUIRED_ENERGY);
                    break;
                }
                case WORKPLACES:
                {
                    types.Add(EventObserverType.WORKPLACES);
                    break;
                }
                // Workplaces percentage divides population by workplaces, so both the workplaces
                // and population types are added.
                case WORKPLACES_PERCENTAGE:
                {
                    types.Add(EventObserverType.WORKPLACES);
                    types.Add(EventObserverType.POPULATION);
                    break;
                }
                case REQUIRED_ENERGY:
                {
                    types.Add(EventObserverType.REQUIRED_ENERGY);
                    break;
                }
                case TRAFFIC:
                {
                    types.Add(EventObserverType.TRAFFIC);
                    break;
                }
                // Free space percentage registers only FREE_SPACE. Its divisor comes from BaseGrid
                // rather than GameValues.
                case FREE_SPACE:
                case FREE_SPACE_PERCENTAGE:
                {
                    types.Add(EventObserverType.FREE_SPACE);
                    break;
                }
                case POPULATION:
                {
                    types.Add(EventObserverType.POPULATION);
                    break;
                }
                // All three request counts come from PopulationNeeds, so one event type covers
                // them.
                case DECLINED_CONSUMER_REQUESTS:
                case COMPLETED_CONSUMER_REQUESTS:
                case TOTAL_CONSUMER_REQUESTS:
                {
                    types.Add(EventObserverType.POPULATION_NEEDS);
                    break;
                }
                case WORLD_TRASH:
                case DISPOSED_TRASH:
                case FUEL_TRASH:
                case TOTAL_TRASH:
                {
                    types.Add(EventObserverType.TRASH);
                    break;
                }
                case TRASH_INCREASE_RATE:
                case TRASH_RECYCLE_RATE:
                case EFFECTIVE_TRASH_RATE:
                {
                    types.Add(EventObserverType.TRASH_RATE);
                    break;
                }
                case DISPOSED_TRASH_CAPACITY:
                case FUEL_TRASH_CAPACITY:
                {
                    types.Add(EventObserverType.TRASH_CAPACITY);
                    break;
                }
                case NUCLEAR_TRASH:
                case NUCLEAR_TRASH_CAPACITY:
                {
                    types.Add(EventObserverType.NUCLEAR_TRASH);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns current as a percentage of max, with no clamping. For example, current 50 and
        /// max 200 give (50 / 200) * 100 = 25. Current 150 and max 100 give 150, and a negative
        /// current gives a negative percentage.
        /// </summary>
        private float GetValuePercentage(float current, float max)
        {
            // A max within 0.0001 of zero counts as zero and returns 0. Without this check, the
            // float division would produce Infinity or NaN instead of a usable script value.
            if (max.IsEqual(0f, 0.0001f))
            {
                return 0f;
            }
            return (current / max) * 100f;
        }

        private float GetEcologyPercentage()
        {
            // Ecology as a share of its maximum. For example, ecology 30 with a MaxEcology of 120
            // gives 25.
            return GetValuePercentage(GameManager.Instance.Ecology, GameManager.Instance.MaxEcology);
        }

        private float GetEconomyPercentage()
        {
            return GetValuePercentage(GameManager.Instance.Economy, GameManager.Instance.MaxEconomy);
        }

        private float GetSocialPercentage()
        {
            return GetValuePercentage(GameManager.Instance.Social, GameManager.Instance.MaxSocial);
        }

        private float GetEnergyPercentage()
        {
            GameValues gameValues = GameManager.Instance.GameValues;
            // Available energy is measured against the energy required. For example, energy 90
            // with required 60 gives 150, and a required energy of 0 gives 0.
            return GetValuePercentage(gameValues.Energy.GetValue(), gameValues.TotalRequiredEnergy.GetValue());
        }

        private float GetWorkplacesPercentage()
        {
            GameValues gameValues = GameManager.Instance.GameValues;
            // This is population measured against workplaces, not workplaces against population.
            // For example, a population of 80 with 100 workplaces gives 80, and no workplaces at
            // all gives 0.
            return GetValuePercentage(gameValues.Population.GetValue(), gameValues.Workplaces.GetValue());
        }

        private float GetFreeSpacePercentage()
        {
            GameValues gameValues = GameManager.Instance.GameValues;
            // The divisor is the grid's MaxSpace, so this value depends on BaseGrid.Instance as
            // well as GameManager.
            return GetValuePercentage(gameValues.FreeSpace.GetValue(), BaseGrid.Instance.MaxSpace);
        }

    }

}
