// Stand-in for DG.Tweening.Tween: the timeline shared by tweeners and sequences (delay, loops, ease, callbacks, kill).
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal object id;
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal float overshoot = 1.70158f;
        internal bool independentUpdate;
        internal bool started;
        internal bool complete;
        internal Sequence parent;
        internal double time;
        internal double delayElapsed;
        internal TweenCallback onComplete;
        internal TweenCallback onUpdate;

        public bool active { get; internal set; } = true;

        internal bool TargetDestroyed => target is UnityEngine.Object o && o == null;

        internal double FullDuration => loops < 0 ? double.PositiveInfinity : (double)duration * loops;

        internal abstract void Startup();

        internal abstract void Render(int loop, float eased);

        internal void Advance(float dt)
        {
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay)
                {
                    return;
                }
                dt = (float)(delayElapsed - delay);
            }
            Goto(time + dt);
        }

        internal void Goto(double t)
        {
            double total = FullDuration;
            if (t > total - 1e-5)
            {
                t = total;
            }
            if (t < 0)
            {
                t = 0;
            }
            int loop = 0;
            float p = 1f;
            if (duration > 0)
            {
                loop = (int)Math.Floor(t / duration);
                double pos = t - loop * (double)duration;
                if (loop > 0 && pos < 1e-5)
                {
                    loop--;
                    pos = duration;
                }
                p = (float)(pos / duration);
            }
            else if (loops > 1)
            {
                loop = loops - 1;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            time = t;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                p = 1f - p;
            }
            Render(loop, EaseCurve.Evaluate(ease, p, overshoot));
            onUpdate?.Invoke();
            if (t < total)
            {
                complete = false;
            }
            else if (!complete)
            {
                complete = true;
                onComplete?.Invoke();
                if (parent == null)
                {
                    DoKill(false);
                }
            }
        }

        internal virtual void DoKill(bool completeFirst)
        {
            if (!active)
            {
                return;
            }
            if (completeFirst && loops >= 0 && !complete)
            {
                Goto(FullDuration);
                if (!active)
                {
                    return;
                }
            }
            active = false;
            DOTween.Remove(this);
        }
    }
}
