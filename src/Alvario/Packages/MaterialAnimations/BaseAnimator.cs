/*
 * Base for components that drive a value over time. Each Update evaluates Curve at a normalized
 * time derived from CurrentTimer according to TypeOfAnimation, hands the result to the subclass's
 * Sample, then advances the timer by the frame delta. When the curve output reaches 1, or 0 with
 * PlayInverse set, EventAnimationFinished fires once until Reset clears the flag and timer.
 */
using System;
using UnityEngine;

namespace Alvario.Packages.MaterialAnimations
{
    public abstract class BaseAnimator : MonoBehaviour
    {
        [SerializeField] protected AnimationCurve Curve;
        [SerializeField] protected float Duration;
        [SerializeField] protected string Value;
        [SerializeField] protected bool StartRandom;
        [SerializeField] protected AnimationType TypeOfAnimation;

        /******************************************************************/

        protected float CurrentTimer;

        /// <summary>
        /// Set on the first frame the finish condition holds, so the event fires once per run.
        /// </summary>
        protected bool AnimationFinished;
        public bool PlayInverse = false;
        
        protected abstract void Sample(float sample);

        /******************************************************************/

        protected virtual void Awake()
        {
            if (!StartRandom) return;

            var rnd = new System.Random();
            // Offsets the start to a random point in [0, Duration), which desynchronizes instances
            // sharing the same settings.
            CurrentTimer = (float) rnd.NextDouble() * Duration;
        }

        public void Reset()
        {
            AnimationFinished = false;
            CurrentTimer = 0;
        }

        protected virtual float GetSample(float time)
        {
            // A zero Duration would divide by zero below, so the sample is 0.
            if (Math.Abs(Duration) < float.Epsilon)
                return 0;

            float timeT;
            switch (TypeOfAnimation)
            {
                case AnimationType.Loop:
                    CurrentTimer %= Duration;
                    // With Duration 2 and timer 5, the timer wraps to 1 and timeT is 0.5.
                    timeT = CurrentTimer / Duration;
                    break;
                case AnimationType.Ping:
                    CurrentTimer %= Duration * 2;
                    // Rises over the first Duration and falls over the second; with Duration 2 and
                    // timer 3, timeT is 1 - (3-2)/2 = 0.5.
                    timeT = CurrentTimer < Duration ? CurrentTimer / Duration : 1.0f - (CurrentTimer - Duration) / Duration;
                    break;
                case AnimationType.Once:
                    timeT = Mathf.Clamp01(CurrentTimer / Duration);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return Curve.Evaluate(PlayInverse ? 1 - timeT : timeT);
        }

        public UnityEngine.Events.UnityEvent EventAnimationFinished;

        protected virtual void Update()
        {
            // Sampling comes before the timer advance, so the first frame shows timer 0 or the
            // random offset.
            var current = GetSample(CurrentTimer);
            
            Sample(current);

            CurrentTimer += Time.deltaTime;

            if (PlayInverse)
            {
                if (current <= 0 && !AnimationFinished)
                {
                    AnimationFinished = true;
                    
                    if (EventAnimationFinished !=null)
                        EventAnimationFinished.Invoke();
                }
            }
            else
            {
                if (current >= 1 && !AnimationFinished)
                {
                    AnimationFinished = true;
                    
                    if (EventAnimationFinished != null)
                        EventAnimationFinished.Invoke();
                }
            }
        }
    }
}
