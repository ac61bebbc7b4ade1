// Stand-in for DG.Tweening.DOTweenModuleUI: the RectTransform, Graphic, CanvasGroup and Slider shortcuts the game calls.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.Make<Vector2, Vector2, VectorOptions>(target, duration, DOTween.Lerp(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue));
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Make<Vector2, Vector2, VectorOptions>(target, duration, DOTween.Lerp(() => target.anchoredPosition.x, x =>
            {
                Vector2 v = target.anchoredPosition;
                v.x = x;
                target.anchoredPosition = v;
            }, endValue));
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Make<Vector2, Vector2, VectorOptions>(target, duration, DOTween.Lerp(() => target.anchoredPosition.y, y =>
            {
                Vector2 v = target.anchoredPosition;
                v.y = y;
                target.anchoredPosition = v;
            }, endValue));
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.Make<Vector2, Vector2, VectorOptions>(target, duration, DOTween.Lerp(() => target.sizeDelta, v => target.sizeDelta = v, endValue));
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.Make<Color, Color, ColorOptions>(target, duration, DOTween.Lerp(() => target.color, c => target.color = c, endValue));
        }

        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Make<Color, Color, ColorOptions>(target, duration, DOTween.Lerp(() => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue));
        }

        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Make<float, float, FloatOptions>(target, duration, DOTween.Lerp(() => target.alpha, a => target.alpha = a, endValue));
        }

        public static TweenerCore<float, float, FloatOptions> DOValue(this Slider target, float endValue, float duration)
        {
            return DOTween.Make<float, float, FloatOptions>(target, duration, DOTween.Lerp(() => target.value, v => target.value = v, endValue));
        }
    }
}
