/*
 * Sequence step that highlights a named HUD element and waits for its highlight callback. Because
 * the element may not exist yet, a coroutine on GameManager polls HUD.FindHighlightable once per
 * frame for up to 30 frames. On success it shows the button bar, masks the UI, fades the dialogue
 * background and scrolls any enclosing list to the entry. OnSequenceFinish undoes these HUD
 * changes before advancing, and it also runs when the search gives up.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Interface;
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Parser
{
    public class HighlightUISequenceElement : SequenceElement
    {
        public const string FUNCTION_NAME = "highlight_ui";
        
        private readonly string _elementName;
        private UIHighlightable _highlightable;
        
        public HighlightUISequenceElement(string arguments) : base(arguments)
        {
            ValidateArgument<string>(0);
            _elementName = GetArgument<string>(0);
        }
        
        public override void OnSequenceStart(Sequence sequence)
        {
            base.OnSequenceStart(sequence);
            
            GameManager.Instance.StartCoroutine(FindHighlightable(30));
        }

        private IEnumerator FindHighlightable(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                yield return new WaitForEndOfFrame();
                _highlightable = HUD.Instance.FindHighlightable(_elementName);
                if (_highlightable != null)
                {
                    HUD.Instance.ShowButtonBar();
                    _highlightable.Highlight(OnSequenceFinish);
                    GameManager.Instance.StartCoroutine(ScrollToEntry());
                    HUD.Instance.MaskUI();
                    HUD.Instance.DialogueUI.FadeOutBackground();
                    yield break;
                }
            }

            // Nothing was found after all 30 frames, so the step finishes anyway and the sequence
            // does not stall.
            OnSequenceFinish();
        }

        public override void OnSequenceFinish()
        {
            if (_highlightable != null)
            {
                _highlightable.CloseHighlight();
            }

            HUD.Instance.DialogueUI.CloseHighlight();
            HUD.Instance.HideButtonBar();
            HUD.Instance.DialogueUI.FadeInBackground();
            base.OnSequenceFinish();
        }

        private IEnumerator ScrollToEntry()
        {
            if (_highlightable == null) yield break;

            yield return new WaitForEndOfFrame();
            // GetComponentInParent also checks the highlightable's own object; an element outside
            // any ScrollRect needs no scrolling.
            var scrollRect = _highlightable.GetComponentInParent<ScrollRect>();

            if (scrollRect == null) yield break;

            var viewCount = scrollRect.content.childCount;

            var entryIndex = -1;
            for (var i = 0; i < viewCount; i++)
            {
                var view = scrollRect.content.GetChild(i);

                if (view == null) continue;
                // GetComponentInChildren returns the first match, so an entry is recognised only
                // when this highlightable is the first one under it.
                if (view.GetComponentInChildren<UIHighlightable>() == _highlightable)
                {
                    entryIndex = i;
                    break;
                }
            }

            if (entryIndex < 0) yield break;

            // In a ScrollRect a value of 1 is the top, so the entry's fraction of the list is
            // inverted: entry 3 of 10 gives 1 - 0.3 = 0.7, and entry 0 gives 1.
            scrollRect.verticalNormalizedPosition = 1-Mathf.Clamp01((float)entryIndex / viewCount);
        }
    }
}
