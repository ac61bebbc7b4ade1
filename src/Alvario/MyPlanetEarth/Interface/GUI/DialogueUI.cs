/*
 * Runs the dialogue overlay. Open shows one or two speakers and plays an intro, WriteDialogue
 * hands a translated line to a speaker, SetOnContinue wires the continue button, and Close plays
 * an outro. Speakers are looked up by character id, 0 for the left slot and 1 for the right; Open
 * fills this index and the close tween's completion empties it. A masked background can be faded
 * and focused on a building, which also moves the camera, or on a UI element.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Input;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.ShaderComponents;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.GUI
{
    public class DialogueUI : MonoBehaviour
    {
        private const float BACKGROUND_ALPHA = 0.9f;

        [SerializeField]
        private InverseMask _background;
        
        [SerializeField]
        private DialogueParticipantUI _leftParticipant;
        
        [SerializeField]
        private DialogueParticipantUI _rightParticipant;
        
        [SerializeField]
        private Button _continueButton;

        [SerializeField]
        private CanvasGroup _canvasGroup;

        /// <summary>
        /// Maps a character id to a speaker slot; only keys 0 and 1 are ever added, so lines for
        /// any other id are ignored.
        /// </summary>
        private readonly Dictionary<int, DialogueParticipantUI> _participantIndex
            = new Dictionary<int, DialogueParticipantUI>();

        private DialogueParticipantUI _currentParticipant;
        
        public void Open(int influencerId1, int influencerId2 = -1, Action onAnimationFinished = null)
        {
            gameObject.SetActive(true);

            _leftParticipant.Setup(influencerId1);
            _participantIndex[0] = _leftParticipant;
            
            // A negative second id, including the default -1, opens a single-speaker dialogue: the
            // right slot is not set up and key 1 stays absent.
            if (influencerId2 >= 0)
            {
                _rightParticipant.Setup(influencerId2);
                _participantIndex[1] = _rightParticipant;
            }
            
            TweenOpen(onAnimationFinished);
        }

        public void WriteDialogue(int characterId, string key)
        {
            // Ignores lines that arrive while the overlay is closed or for a slot that was not
            // opened, e.g. id 1 after Open with one influencer.
            if (!gameObject.activeSelf || !_participantIndex.ContainsKey(characterId))
                return;

            // Ending first keeps only one bubble showing; if the same speaker talks again,
            // StartDialogue kills the shrink tween and pops the bubble anew.
            if (_currentParticipant != null)
            {
                _currentParticipant.EndDialogue();
            }

            _currentParticipant = _participantIndex[characterId];
            _currentParticipant.StartDialogue(key);
            
            SoundManager.Instance.PlayUIDialogOpen();
        }

        public void SetOnContinue(Action onContinue)
        {
            // Re-enables the button that TweenOpen and TweenClose disable, and replaces any
            // earlier handler so a click runs only the latest callback; call it after Open,
            // because TweenOpen disables the button again.
            _continueButton.interactable = true;
            _continueButton.onClick.RemoveAllListeners();
            _continueButton.onClick.AddListener(() =>
            {
                SoundManager.Instance.PlayButtonClick();
                onContinue?.Invoke();
            });
        }
        
        public void Close(Action onAnimationFinished = null)
        {
            if (_currentParticipant != null)
            {
                _currentParticipant.EndDialogue();
            }
            
            TweenClose(onAnimationFinished);
        }

        public void ChangeCharacter(int characterId, int influencerId)
        {
            if (!gameObject.activeSelf || !_participantIndex.ContainsKey(characterId))
                return;

            _participantIndex[characterId].ChangeCharacter(influencerId);
        }
        
        public void FadeInBackground()
        {
            // Stopping the running fade keeps an unfinished fade in and a new fade out from
            // fighting over the alpha.
            _background.DOKill();
            _background.DOFade(BACKGROUND_ALPHA, 2f).SetEase(Ease.OutCubic);
        }

        public void FadeOutBackground()
        {
            _background.DOKill();
            _background.DOFade(0f, 1f).SetEase(Ease.OutCubic);
        }

        public void HighlightBuilding(Building building)
        {
            // A building gets a wider focus circle than a UI element (150 against 50), and the
            // camera is moved onto it over two seconds.
            _background.SetFocusTarget(building.gameObject, true);
            _background.Radius = 150f;
            _background.Smoothing = 15f;
            
            DefaultInputMode.MoveCameraFocus(building, 2f);
        }
        
        public void HighlightUI(UIHighlightable highlightable)
        {
            _background.SetFocusTarget(highlightable.gameObject, false);
            _background.Radius = 50f;
            _background.Smoothing = 15f;
        }
        
        public void CloseHighlight()
        {
            _background.ResetMask();
        }

        private void OnClose()
        {
            gameObject.SetActive(false);
            _participantIndex.Clear();
            _continueButton.onClick.RemoveAllListeners();
        }
        
        private void TweenOpen(Action onAnimationFinished)
        {
            Vector3 startScale = new Vector3(0.9f, 1f, 1f);
            
            _leftParticipant.transform.localScale = startScale;
            _rightParticipant.transform.localScale = startScale;
            
            _continueButton.interactable = false;
            _continueButton.transform.localScale = Vector3.zero;
            _canvasGroup.alpha = 0f;

            // Every tween starts at 0.5 s, and the fade and the button scale each last 1 s, so the
            // callback fires about 1.5 s after Open.
            var sequence = DOTween.Sequence();
            sequence.Insert(0.5f, _canvasGroup.DOFade(1f, 1f).SetEase(Ease.OutCubic));
            sequence.Insert(0.5f, _leftParticipant.transform.DOScaleX(1f, 0.5f).SetEase(Ease.OutCubic));
            sequence.Insert(0.5f, _rightParticipant.transform.DOScaleX(1f, 0.5f).SetEase(Ease.OutCubic));
            sequence.Insert(0.5f, _continueButton.transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutCubic));
            sequence.OnComplete(() =>
            {
                onAnimationFinished?.Invoke();
            });
        }

        private void TweenClose(Action onAnimationFinished)
        {
            _continueButton.interactable = false;
            
            var sequence = DOTween.Sequence();
            // All parts start together and the longest lasts 0.5 s; after that the overlay is
            // hidden and cleared before the caller's callback runs.
            sequence.Insert(0f, _canvasGroup.DOFade(0f, 0.3f).SetEase(Ease.OutCubic));
            sequence.Insert(0f, _leftParticipant.transform.DOScaleX(0.95f, 0.5f).SetEase(Ease.OutCubic));
            sequence.Insert(0f, _rightParticipant.transform.DOScaleX(0.95f, 0.5f).SetEase(Ease.OutCubic));
            sequence.Insert(0f, _continueButton.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.OutCubic));
            sequence.OnComplete(() =>
            {
                OnClose();
                onAnimationFinished?.Invoke();
            });
        }
    }
}
