// Stand-in for DG.Tweening.Core: TweenerCore (the typed tweener the shortcuts return) and the getter/setter delegates.
using DG.Tweening;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal TweenerCore()
        {
        }
    }
}
