// Stand-in for DOTween (DG.Tweening): the easing formulas, position 0..1 in, eased position out.
using System;

namespace DG.Tweening
{
    internal static class EaseCurves
    {
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - t * t);
                case Ease.InCubic: return t * t * t;
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutBounce: return OutBounce(t);
                case Ease.OutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.OutCubic: return (t - 1f) * (t - 1f) * (t - 1f) + 1f;
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.OutQuart: return 1f - (t - 1f) * (t - 1f) * (t - 1f) * (t - 1f);
                default: return t;
            }
        }

        static float OutBounce(float t)
        {
            if (t < 1f / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
