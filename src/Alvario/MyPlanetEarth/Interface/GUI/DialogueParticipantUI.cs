/*
 * Drives one speaker slot of a dialogue: a portrait that is greyed out while silent and tinted
 * white while speaking, plus a speech bubble that pops in with translated text and shrinks away
 * afterwards. Setup puts the slot in its silent state, then StartDialogue and EndDialogue
 * alternate, sharing one bubble scale tween.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.GUI
{
    public class DialogueParticipantUI : MonoBehaviour
    {
        [SerializeField]
        private Image _characterImage;
        
        [SerializeField]
        private GameObject _speechBubble;
        
        [SerializeField]
        private TMP_Text _text;

        /// <summary>
        /// Half-brightness grey tint for a portrait that is not speaking; EndDialogue fades back to
        /// it over one second.
        /// </summary>
        private readonly Color _inactiveColor = new Color(0.5f, 0.5f, 0.5f);
        
        private Tweener _tweener;
   
        public void Setup(int influencerId)
        {
            IconLoader.LoadCharacter(influencerId, _characterImage);
            
            _speechBubble.SetActive(false);
            _speechBubble.transform.localScale = Vector3.zero;
            _characterImage.color = _inactiveColor;
        }

        public void ChangeCharacter(int influencerId)
        {
            IconLoader.LoadCharacter(influencerId, _characterImage);
        }

        public void StartDialogue(string key)
        {
            _speechBubble.SetActive(true);
            
            // Killing the old tween also drops its OnComplete, so a hide queued by an earlier
            // EndDialogue cannot switch off the bubble that is about to be shown.
            if (_tweener != null)
            {
                _tweener.Kill();
            }
            
            _speechBubble.transform.localScale = Vector3.zero;
            
            _tweener = _speechBubble.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutCubic);

            _characterImage.DOColor(Color.white, 1f);
            
            _text.text = TranslationManager.Instance.GetTranslationOrKey(key);
        }

        public void EndDialogue()
        {
            if (_tweener != null)
            {
                _tweener.Kill();
            }
            
            _tweener = _speechBubble.transform.DOScale(Vector3.zero, 0.1f)
                                    .SetEase(Ease.OutCubic)
                                    .OnComplete(() => { _speechBubble.SetActive(false); });
            
            _characterImage.DOColor(_inactiveColor, 1f);
        }
    }
}
