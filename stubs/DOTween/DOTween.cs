// Stand-in for DOTween (DG.Tweening): DOTween.To for float and Color values, and KillAll.
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(duration, null, () => start = getter(), p => setter(start + (endValue - start) * p));
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            Color start = Color.white;
            return new Tweener(duration, null, () => start = getter(), p => setter(Color.LerpUnclamped(start, endValue, p)));
        }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return new Tweener(duration, null, null, p => setter(startValue + (endValue - startValue) * p));
        }

        public static int KillAll()
        {
            return TweenRunner.KillAll();
        }
    }
}
