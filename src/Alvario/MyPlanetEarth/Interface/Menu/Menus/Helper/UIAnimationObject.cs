/*
 * Fades, moves and scales a UI element through a CanvasGroup and DOTween tweens, tracking whether
 * it is meant to be visible. Show snaps position and scale, then fades in. Hide fades out and
 * disables interaction at once. Move and Scale replace any running tween of the same kind. Every
 * tween lasts half a second.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Menu.Menus.Helper
{
    public class UIAnimationObject : MonoBehaviour
    {
        [Header("AnimationObject References")]
        [SerializeField]
        protected CanvasGroup canvasGroup;

        protected bool isVisible;
        protected Tween transparencyTween;
        protected Tween moveTween;
        protected Tween scaleTween;
        public bool IsVisible => isVisible;

        protected const float ANIMATION_DURATION = 0.5f;
        protected const float MIN_SCALE = 0.5f;
        protected const float MAX_SCALE = 1f;

        public void Show(float startScale = MIN_SCALE)
        {
            Show(transform.position, startScale);
        }

        public void Show(Vector3 position, float startScale = MIN_SCALE)
        {
            canvasGroup.alpha = 0;
            // Scale and position are set instantly below, so only alpha animates on show.
            transparencyTween = canvasGroup.DOFade(1f, ANIMATION_DURATION);
            canvasGroup.interactable = true;
            isVisible = true;

            transform.position = position;
            transform.localScale = startScale * Vector3.one;
        }

        public void Move(Vector3 position)
        {
            if (moveTween != null)
                moveTween.Kill();
            moveTween = transform.DOMove(position, ANIMATION_DURATION);
        }

        public void Scale(float lerpValue)
        {
            if (scaleTween != null)
                scaleTween.Kill();
            // LerpUnclamped maps 0 to MIN_SCALE and 1 to MAX_SCALE but allows overshoot, so 2
            // gives 1.5.
            scaleTween = transform.DOScale(
                Mathf.LerpUnclamped(MIN_SCALE, MAX_SCALE, lerpValue),
                ANIMATION_DURATION
            );
        }

        public void Hide()
        {
            // Killing the running fade stops an unfinished fade-in from competing with the
            // fade-out.
            if (transparencyTween != null)
                transparencyTween.Kill();
            transparencyTween = canvasGroup.DOFade(0f, ANIMATION_DURATION);
            // Interaction is cut immediately, not when the fade ends.
            canvasGroup.interactable = false;
            isVisible = false;
        }
    }
}
