/*
 * Fades a popup's backdrop image to 0.4 alpha or to transparent over 0.5 seconds. It returns the
 * DOTween tweener so callers can chain it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class PopupBackground : MonoBehaviour
    {
        [SerializeField]
        private Image _background;

        public Tweener FadeIn()
        {
            _background.raycastTarget = true;
            return _background.DOFade(0.4f, 0.5f);
        }

        public Tweener FadeOut()
        {
            // Raycasts stop as soon as the fade-out starts, so clicks reach the content behind
            // before the fade-out ends.
            _background.raycastTarget = false;
            return _background.DOFade(0.0f, 0.5f);
        }
    }
}
