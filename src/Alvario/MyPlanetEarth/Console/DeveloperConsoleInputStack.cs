/*
 * Keeps every submitted console input in order, with a cursor for stepping back and forth through
 * the history.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Console
{
    public class DeveloperConsoleInputStack
    {
        private List<string> _inputStack = new List<string>();
        private int _currentStackIndex;

        public void Add(string input)
        {
            _inputStack.Add(input);
            // Parks the cursor one past the end, so the next GetPreviousInput returns the entry
            // just added.
            _currentStackIndex = _inputStack.Count;
        }

        public string GetPreviousInput()
        {
            // At the oldest entry this returns null and leaves the cursor where it is.
            if (_currentStackIndex - 1 < 0) return null;

            _currentStackIndex = Mathf.Max(_currentStackIndex - 1, 0);

            return _inputStack[_currentStackIndex];
        }

        public string GetNextInput()
        {
            // With entries a, b, c and the cursor at 0: next gives b, then c, then null with the
            // cursor left on c; directly after Add it always returns null.
            if (_currentStackIndex + 1 >= _inputStack.Count) return null;

            _currentStackIndex = Mathf.Min(_currentStackIndex + 1, _inputStack.Count - 1);

            return _inputStack[_currentStackIndex];
        }
    }
}
