/*
 * Drives full-screen transitions by tweening an InverseMask with DOTween: plain colour fades
 * through FadeTo, and a circular cutout that opens out of or closes into a white screen. The
 * object survives scene loads and exposes one instance. The radial calls first overwrite the
 * mask's colour, radius, cutout position and smoothing, so each starts from a fixed state whatever
 * the previous transition left behind.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

namespace Alvario.MyPlanetEarth.Manager
{
    public class ScreenEffectsCanvas : MonoBehaviour
    {
        [SerializeField]
        private ShaderComponents.InverseMask _fadeScreen;

        public static ScreenEffectsCanvas Instance
        { get => _instance; }
        private static ScreenEffectsCanvas _instance;

        public void Awake()
        {
            if (_instance != null)
            {
                throw new DuplicateSingletonException();
            }
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// The callback runs once the colour tween completes, after InOutCubic easing over duration
        /// seconds.
        /// </summary>
        public void FadeTo(Color color, float duration, Action callback)
        {
            _fadeScreen.DOColor(color, duration).SetEase(Ease.InOutCubic).OnComplete(() => 
            {
                callback?.Invoke();
            });
        }

        public void FadeToWhite(float duration = 2f, Action callback = null)
        {
            FadeTo(Color.white, duration, callback);
        }

        public void FadeFromWhite(float duration = 1f, Action callback = null)
        {
            FadeTo(new Color(1f, 1f, 1f, 0f), duration, callback);
        }

        public void OpenRadial(float duration = 1f, Action callback = null)
        {
            _fadeScreen.color = Color.white;
            _fadeScreen.Radius = 0f;
            _fadeScreen.CutoutPosition = Vector2.zero;
            _fadeScreen.Smoothing = 3f;

            // With duration 1 the radius grows from 0 to the larger screen side over the whole
            // second while the alpha fades out from 0.5s to 1s, and the mask is reset before the
            // callback runs.
            float fadeDuration = duration * 0.5f;
            Sequence circleOpen = DOTween.Sequence();
            circleOpen.Insert(0f, _fadeScreen.DORadius(GetMaxRadius(), duration).SetEase(Ease.InOutCubic));
            circleOpen.Insert(fadeDuration, _fadeScreen.DOFade(0f, fadeDuration).SetEase(Ease.InOutCubic));
            circleOpen.OnComplete(() =>
            {
                _fadeScreen.ResetMask();
                callback?.Invoke();
            });
        }

        public void CloseRadial(float duration = 1f, Action callback = null)
        {
            _fadeScreen.color = new Color(1f, 1f, 1f, 0f);
            _fadeScreen.Radius = GetMaxRadius();
            _fadeScreen.CutoutPosition = Vector2.zero;
            _fadeScreen.Smoothing = 3f;

            // With duration 1 the alpha reaches 1 at 0.2s and the radius reaches 0 at 1s, while
            // the smoothing tween starts at 0.8s and runs a full second, so the callback fires at
            // 1.8s.
            float fadeDuration = duration * 0.2f;
            float radiusDuration = duration * 0.8f;
            Sequence circleClose = DOTween.Sequence();
            circleClose.Insert(0f, _fadeScreen.DORadius(0f, duration).SetEase(Ease.OutCubic));
            circleClose.Insert(radiusDuration, _fadeScreen.DOSmoothing(0f, duration).SetEase(Ease.OutCubic));
            circleClose.Insert(0f, _fadeScreen.DOFade(1f, fadeDuration).SetEase(Ease.OutCubic));
            circleClose.OnComplete(() =>
            {
                callback?.Invoke();
            });
        }

        /// <summary>
        /// The larger of the two screen dimensions, for example 1920 for a 1920x1080 screen, is
        /// used as the radius at which the cutout counts as fully open.
        /// </summary>
        private float GetMaxRadius()
        {
            return Mathf.Max(Screen.width, Screen.height);
        }
    }
}
