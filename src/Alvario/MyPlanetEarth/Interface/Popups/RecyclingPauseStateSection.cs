/*
 * Extends the pause-state section with a recycling-specific info text. After the base class
 * toggles the condition entries, the text is reconsidered only when none of them is visible. It
 * then shows a missing-deposit message or a full-storage message, or hides itself.
 */
using TMPro;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class RecyclingPauseStateSection : ProductViewPauseStateSection
    {
        /// <summary>
        /// Null when the building given to Setup is not a RecyclingFactory, which makes UpdateUI
        /// stop before touching the info text.
        /// </summary>
        public RecyclingFactory RecyclingFactory => _building as RecyclingFactory;
        
        [UnityEngine.SerializeField] private TMP_Text _infoText;
        
        public override void UpdateUI(Building.PauseStates pauseStates = Building.PauseStates.ConditionPaused)
        {
            base.UpdateUI(pauseStates);
            
            foreach (var pauseState in _pauseStateEntries)
            {
                if (pauseState.entry.activeSelf)
                {
                    return;
                }
            }

            if (RecyclingFactory == null)
            {
                return;
            }

            var text = GetPauseInfoText();
            _infoText.gameObject.SetActive(text != null);
            
            if (text != null)
            {
                _infoText.text = text;
            }
        }

        private string GetPauseInfoText()
        {
            // A missing trash deposit takes precedence over full storage.
            if (!RecyclingFactory.HasTrashDeposit)
            {
                return TranslationManager.Instance.GetTranslation("RecyclingFactoryNoDepony");
            }

            if (RecyclingFactory.Storage.IsFull)
            {
                return TranslationManager.Instance.GetTranslation("RecyclingFactoryStorageFull");
            }
            
            return null;
        }
    }
}
