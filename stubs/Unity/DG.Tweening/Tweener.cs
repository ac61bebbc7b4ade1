// Stand-in for DG.Tweening.Tweener: a tween of one value, whose start value is read when it starts.
using System;

namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        internal Func<Action<float>> startup;
        private Action<float> apply;

        internal override void Startup()
        {
            if (!TargetDestroyed)
            {
                apply = startup();
            }
        }

        internal override void Render(int loop, float eased)
        {
            if (apply != null && !TargetDestroyed)
            {
                apply(eased);
            }
        }
    }
}
