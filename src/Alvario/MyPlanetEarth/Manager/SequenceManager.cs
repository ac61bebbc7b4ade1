/*
 * Runs one scripted sequence at a time and remembers which template ids have finished.
 * StartSequence parses the template, freezes popups, pins, input, processes and the HUD, then
 * starts the sequence's first step. FinishSequence, given that same sequence object, restores
 * them, stores its template id and raises OnSequenceFinished. The finished-id set is written to
 * and read from the savegame and is cleared when the game is exited.
 */
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.Parser;
using Alvario.MyPlanetEarth.Savegame;
using System;
using System.Collections.Generic;

namespace Alvario.MyPlanetEarth.Manager
{
    public class SequenceManager
    {
        public event Action OnSequenceFinished;

        private Sequence _currentSequence;
        private HashSet<int> _finishedSequences = new HashSet<int>();

        /// <summary>
        /// Requests made while a sequence is running, or for an id with no template, are dropped
        /// silently rather than queued.
        /// </summary>
        public void StartSequence(int id)
        {
            if (InSequence())
            {
                return;
            }

            SequencesTemplate seqTemplate = SequencesTemplate.GetConfig(id);

            if (seqTemplate == null)
            {
                return;
            }

            _currentSequence = ScriptParser.ParseSequence(seqTemplate);
            PopupManager.Instance.HideAllPopups();
            PinManager.Instance.HideAllPins();
            // Switching to the default mode before pausing it means the mode that resumes in
            // FinishSequence is the default one.
            InputModeManager.Instance.StartDefaultMode();
            InputModeManager.Instance.PauseCurrentMode();
            ProcessManager.Instance.Pause();
            HUD.Instance.HideButtonBar();
            HUD.Instance.MaskUI();
            HUD.Instance.NavigationMenu.Hide();

            HUD.Instance.DialogueUI.FadeInBackground();
            _currentSequence.StartNext();
        }

        public void FinishSequence(Sequence sequence)
        {
            // A call for any other sequence object is ignored, so a stale sequence cannot end the
            // current one.
            if (_currentSequence != sequence)
            {
                return;
            }

            _currentSequence = null;

            PinManager.Instance.ShowAllPins();
            ProcessManager.Instance.Unpause();
            InputModeManager.Instance.UnpauseCurrentMode();
            HUD.Instance.ShowButtonBar();
            HUD.Instance.UnmaskUI();
            HUD.Instance.DialogueUI.FadeOutBackground();

            // The set ignores repeated ids, so replaying a sequence keeps a single entry.
            _finishedSequences.Add(sequence.Template.Id);

            OnSequenceFinished?.Invoke();
        }

        public bool InSequence()
        {
            return _currentSequence != null;
        }

        public bool IsSequenceFinished(int id)
        {
            return _finishedSequences.Contains(id);
        }

        public void Save(GameStatsSavedata save)
        {
            save.FinishedSequences = _finishedSequences;
        }

        public void Load(GameStatsSavedata save)
        {
            _finishedSequences = save.FinishedSequences;
        }

        public void OnExitGame()
        {
            _currentSequence = null;
            _finishedSequences.Clear();
        }
    }
}
