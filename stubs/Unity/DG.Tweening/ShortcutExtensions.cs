// Stand-in for DG.Tweening.ShortcutExtensions: the Transform, Camera and Component shortcuts the game calls.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make<Vector3, Vector3, VectorOptions>(target, duration, DOTween.Lerp(() => target.position, v => target.position = v, endValue));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Make<Vector3, Vector3, VectorOptions>(target, duration, DOTween.Lerp(() => target.localPosition.y, y =>
            {
                Vector3 v = target.localPosition;
                v.y = y;
                target.localPosition = v;
            }, endValue));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make<Vector3, Vector3, VectorOptions>(target, duration, DOTween.Lerp(() => target.localScale, v => target.localScale = v, endValue));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration)
        {
            return DOTween.Make<Vector3, Vector3, VectorOptions>(target, duration, DOTween.Lerp(() => target.localScale.x, x =>
            {
                Vector3 v = target.localScale;
                v.x = x;
                target.localScale = v;
            }, endValue));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
        {
            return DOTween.Make<Vector3, Vector3, VectorOptions>(target, duration, DOTween.Lerp(() => target.localScale.y, y =>
            {
                Vector3 v = target.localScale;
                v.y = y;
                target.localScale = v;
            }, endValue));
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Make<Quaternion, Vector3, QuaternionOptions>(target, duration, DOTween.Euler(() => target.rotation, q => target.rotation = q, endValue));
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Make<Quaternion, Vector3, QuaternionOptions>(target, duration, DOTween.Euler(() => target.localRotation, q => target.localRotation = q, endValue));
        }

        public static TweenerCore<Quaternion, Quaternion, NoOptions> DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return DOTween.Make<Quaternion, Quaternion, NoOptions>(target, duration, () =>
            {
                Quaternion from = target.rotation;
                return p => target.rotation = Quaternion.SlerpUnclamped(from, endValue, p);
            });
        }

        /// <summary>
        /// Every parameter after duration must be passed here, whereas DOTween gives strength,
        /// vibrato, randomness, snapping and fadeOut default values (1, 10, 90, false, true).
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            return DOTween.Make<Vector3, Vector3[], VectorOptions>(target, duration, () =>
            {
                Vector3 from = target.localPosition;
                int shakes = Math.Max(2, (int)(vibrato * duration));
                Vector3[] offsets = new Vector3[shakes + 1];
                float angle = UnityEngine.Random.Range(0f, 360f);
                for (int i = 1; i < shakes; i++)
                {
                    float size = fadeOut ? strength * (shakes - i) / shakes : strength;
                    angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
                    offsets[i] = Quaternion.Euler(0f, 0f, angle) * Vector3.right * size;
                }
                return p =>
                {
                    float at = p * shakes;
                    int i = Math.Min((int)at, shakes - 1);
                    Vector3 v = from + offsets[i] + (offsets[i + 1] - offsets[i]) * (at - i);
                    target.localPosition = snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
                };
            }).SetEase(Ease.Linear);
        }

        /// <summary>
        /// pathType, pathMode and resolution have no defaults here and are ignored, while DOTween
        /// defaults them to Linear, Full3D and 10; with Linear as the only PathType, ignoring
        /// resolution matches DOTween, which uses it only for curved paths.
        /// </summary>
        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
        {
            return DOTween.Make<Vector3, Vector3[], VectorOptions>(target, duration, () =>
            {
                Vector3[] points = new Vector3[path.Length + 1];
                points[0] = target.localPosition;
                path.CopyTo(points, 1);
                float[] lengths = new float[points.Length];
                for (int i = 1; i < points.Length; i++)
                {
                    lengths[i] = lengths[i - 1] + (points[i] - points[i - 1]).magnitude;
                }
                float total = lengths[points.Length - 1];
                return path.Length == 0 ? null : p =>
                {
                    float along = p * total;
                    int i = 1;
                    while (i < points.Length - 1 && lengths[i] < along)
                    {
                        i++;
                    }
                    float part = lengths[i] - lengths[i - 1];
                    float k = part > 0f ? (along - lengths[i - 1]) / part : 1f;
                    target.localPosition = points[i - 1] + (points[i] - points[i - 1]) * k;
                };
            });
        }

        public static TweenerCore<float, float, FloatOptions> DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return DOTween.Make<float, float, FloatOptions>(target, duration, DOTween.Lerp(() => target.orthographicSize, x => target.orthographicSize = x, endValue));
        }

        public static TweenerCore<float, float, FloatOptions> DOFieldOfView(this Camera target, float endValue, float duration)
        {
            return DOTween.Make<float, float, FloatOptions>(target, duration, DOTween.Lerp(() => target.fieldOfView, x => target.fieldOfView = x, endValue));
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.KillWhere(t => ReferenceEquals(t.target, target), complete);
        }
    }
}
