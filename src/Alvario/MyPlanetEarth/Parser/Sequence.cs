/*
 * Runs a list of SequenceElements one after another. StartNext advances _currentElement at end of
 * frame through a GameManager coroutine and starts that element. When done, the element calls
 * StartNext again through SequenceElement.OnSequenceFinish. Past the last element, SequenceManager
 * is told the sequence is finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Parser
{
    public class Sequence
    {
        private readonly List<SequenceElement> _elements;
        private readonly SequencesTemplate _template;

        public SequencesTemplate Template => _template;

        /// <summary>
        /// Starts at -1 so the first StartNext runs element 0; with two elements, the third call
        /// reaches 2 and finishes the sequence.
        /// </summary>
        private int _currentElement = -1;

        public Sequence(SequencesTemplate template, List<SequenceElement> elements)
        {
            _template = template;
            _elements = elements;
        }

        public void StartNext()
        {
            GameManager.Instance.StartCoroutine(StartNextInternal());
        }

        private IEnumerator StartNextInternal()
        {
            yield return new WaitForEndOfFrame();
            if (++_currentElement >= _elements.Count)
            {
                GameManager.Instance.SequenceManager.FinishSequence(this);
                yield break;
            }
            _elements[_currentElement].OnSequenceStart(this);
        }
    }
}
