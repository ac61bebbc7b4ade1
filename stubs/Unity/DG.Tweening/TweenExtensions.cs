// Stand-in for DG.Tweening.TweenExtensions: Kill and Play on a tween the game holds.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            t.DoKill(complete);
        }

        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }
    }
}
