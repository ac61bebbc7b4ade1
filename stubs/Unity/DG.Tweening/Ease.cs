// Stand-in for DG.Tweening.Ease: the ease curves the game names (and OutQuad, the default), with their real formulas.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Members are numbered from zero, so Linear is 0 and default(Ease) is Linear; DOTween's Ease
    /// starts with Unset and has many more members, so integer values differ between the two.
    /// </summary>
    public enum Ease
    {
        Linear,
        InSine,
        OutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InQuart,
        OutQuart,
        OutQuint,
        InExpo,
        OutElastic,
        InOutBack
    }

    internal static class EaseCurve
    {
        internal static float Evaluate(Ease ease, float t, float overshoot)
        {
            double u = t - 1.0;
            switch (ease)
            {
                case Ease.InSine:
                    return (float)(1 - Math.Cos(t * Math.PI / 2));
                case Ease.OutQuad:
                    return t * (2 - t);
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    return (float)(u * u * u + 1);
                case Ease.InOutCubic:
                    return t < 0.5f ? 4 * t * t * t : (float)(4 * u * u * u + 1);
                case Ease.InQuart:
                    return t * t * t * t;
                case Ease.OutQuart:
                    return (float)(1 - u * u * u * u);
                case Ease.OutQuint:
                    return (float)(u * u * u * u * u + 1);
                case Ease.InExpo:
                    return t <= 0 ? 0 : (float)Math.Pow(2, 10 * u);
                case Ease.OutElastic:
                    if (t <= 0 || t >= 1)
                    {
                        return t <= 0 ? 0 : 1;
                    }
                    const double period = 0.3;
                    double a = Math.Max(overshoot, 1);
                    double s = period / (2 * Math.PI) * Math.Asin(1 / a);
                    return (float)(a * Math.Pow(2, -10 * t) * Math.Sin((t - s) * 2 * Math.PI / period) + 1);
                case Ease.InOutBack:
                    double b = overshoot * 1.525;
                    double x = t * 2;
                    if (x < 1)
                    {
                        return (float)(0.5 * x * x * ((b + 1) * x - b));
                    }
                    x -= 2;
                    return (float)(0.5 * (x * x * ((b + 1) * x + b) + 2));
                default:
                    return t;
            }
        }
    }
}
