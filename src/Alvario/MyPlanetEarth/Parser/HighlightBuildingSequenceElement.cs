/*
 * Sequence step that highlights a building and waits for the player to interact with it. On start
 * it hides all popups and asks BuildingManager for the highlight; the returned building's
 * OnInteracted event then drives OnSequenceFinish. OnSequenceFinish unhooks that event and closes
 * the highlight before advancing.
 */
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Parser
{
    public class HighlightBuildingSequenceElement : SequenceElement
    {
        public const string FUNCTION_NAME = "highlight_building";

        private readonly int _buildingId;
        private readonly BuildingQueryCondition _queryCondition;
        
        // Currently highlighted building
        private Building _building;

        public HighlightBuildingSequenceElement(string arguments) : base(arguments)
        {
            ValidateArgument<int>(0);
            _buildingId = GetArgument<int>(0);

            // The query string is optional: when it is missing or null, _queryCondition keeps its
            // default and is passed to HighlightBuilding as is.
            if (!HasArgument(1)) return;
            ValidateArgument<string>(1);
            var queryString = GetArgument<string>(1);

            if (queryString == null) return;
            _queryCondition = BuildingQueryConditionUtility.FromValue(queryString);
        }

        public override void OnSequenceStart(Sequence sequence)
        {
            base.OnSequenceStart(sequence);
            
            PopupManager.Instance.HideAllPopups();
            _building = BuildingManager.Instance.HighlightBuilding(_buildingId, _queryCondition);

            if (_building != null)
            {
                _building.OnInteracted += OnSequenceFinish;
            }
            else
            {
                // No building came back, so the step ends at once instead of waiting for an
                // interaction that cannot come.
                OnSequenceFinish();
            }
        }

        public override void OnSequenceFinish()
        {
            if (_building != null)
            {
                _building.OnInteracted -= OnSequenceFinish;
            }
            
            // This runs even when no building was found, so any highlight BuildingManager opened
            // is still closed.
            BuildingManager.Instance.CloseHighlight();
            base.OnSequenceFinish();
        }
    }
}
