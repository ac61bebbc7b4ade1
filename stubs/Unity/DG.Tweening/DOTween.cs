// Stand-in for DG.Tweening.DOTween: the running tweens, advanced each frame after Update, and the tween builders.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static bool hooked;

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            Add(s);
            return s;
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make<float, float, FloatOptions>(null, duration, Lerp(() => getter(), x => setter(x), endValue));
        }

        internal static TweenerCore<T1, T2, TO> Make<T1, T2, TO>(object target, float duration, Func<Action<float>> startup) where TO : struct
        {
            TweenerCore<T1, T2, TO> t = new TweenerCore<T1, T2, TO>();
            t.target = target;
            t.duration = duration;
            t.startup = startup;
            Add(t);
            return t;
        }

        internal static Func<Action<float>> Lerp(Func<float> get, Action<float> set, float end)
        {
            return () =>
            {
                float from = get();
                return p => set(from + (end - from) * p);
            };
        }

        internal static Func<Action<float>> Lerp(Func<Vector2> get, Action<Vector2> set, Vector2 end)
        {
            return () =>
            {
                Vector2 from = get();
                return p => set(from + (end - from) * p);
            };
        }

        internal static Func<Action<float>> Lerp(Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            return () =>
            {
                Vector3 from = get();
                return p => set(from + (end - from) * p);
            };
        }

        internal static Func<Action<float>> Lerp(Func<Color> get, Action<Color> set, Color end)
        {
            return () =>
            {
                Color from = get();
                return p => set(from + (end - from) * p);
            };
        }

        internal static Func<Action<float>> Euler(Func<Quaternion> get, Action<Quaternion> set, Vector3 end)
        {
            return () =>
            {
                Vector3 from = get().eulerAngles;
                Vector3 change = new Vector3(Wrap(end.x - from.x), Wrap(end.y - from.y), Wrap(end.z - from.z));
                return p => set(Quaternion.Euler(from + change * p));
            };
        }

        private static float Wrap(float angle)
        {
            angle %= 360f;
            return angle > 180f ? angle - 360f : angle < -180f ? angle + 360f : angle;
        }

        internal static int KillWhere(Func<Tween, bool> match, bool complete)
        {
            int killed = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && match(t))
                {
                    t.DoKill(complete);
                    killed++;
                }
            }
            return killed;
        }

        internal static void Add(Tween t)
        {
            if (!hooked)
            {
                hooked = true;
                EngineLoop.AfterUpdate += Update;
                EngineLoop.Resetting += tweens.Clear;
            }
            tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
        }

        private static void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active)
                {
                    continue;
                }
                if (t.TargetDestroyed)
                {
                    t.DoKill(false);
                    continue;
                }
                try
                {
                    t.Advance(t.independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
