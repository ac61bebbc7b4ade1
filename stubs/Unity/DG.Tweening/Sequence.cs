// Stand-in for DG.Tweening.Sequence: a timeline that drives its nested tweens and callbacks by its own position.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private readonly List<(double at, Tween tween, TweenCallback callback)> items = new List<(double, Tween, TweenCallback)>();
        private double lastInsert;
        private int renderedLoop;
        private double renderedPosition = -1;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert((float)lastInsert, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.Remove(t);
            t.parent = this;
            lastInsert = atPosition;
            double at = atPosition + t.delay;
            t.delay = 0;
            if (t.loops < 0)
            {
                t.loops = 1;
            }
            items.Add((at, t, null));
            duration = Math.Max(duration, (float)(at + t.FullDuration));
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add((duration, null, callback));
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void Render(int loop, float eased)
        {
            double to = eased * (double)duration;
            if (loop != renderedLoop)
            {
                bool wasBack = loopType == LoopType.Yoyo && renderedLoop % 2 == 1;
                Play(renderedPosition, wasBack ? 0 : duration);
                renderedLoop = loop;
                if (loopType == LoopType.Yoyo)
                {
                    renderedPosition = wasBack ? 0 : duration;
                }
                else
                {
                    for (int i = items.Count - 1; i >= 0; i--)
                    {
                        Tween t = items[i].tween;
                        if (t != null && t.active && t.started)
                        {
                            t.Goto(0);
                        }
                    }
                    renderedPosition = -1;
                }
            }
            Play(renderedPosition, to);
            renderedPosition = to;
        }

        private void Play(double from, double to)
        {
            bool forward = to >= from;
            for (int n = 0; n < items.Count; n++)
            {
                var (at, t, callback) = items[forward ? n : items.Count - 1 - n];
                if (t == null)
                {
                    if (forward ? from < at && at <= to : to <= at && at < from)
                    {
                        callback?.Invoke();
                    }
                }
                else if (t.active)
                {
                    double local = Math.Clamp(to - at, 0, t.FullDuration);
                    if (t.started ? local != t.time : to >= at)
                    {
                        t.Goto(local);
                    }
                }
            }
        }

        internal override void DoKill(bool completeFirst)
        {
            base.DoKill(completeFirst);
            foreach (var item in items)
            {
                item.tween?.DoKill(false);
            }
        }
    }
}
