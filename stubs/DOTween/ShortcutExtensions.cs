// Stand-in for DOTween (DG.Tweening): the Transform, Camera and Material shortcuts (DOScale, DOLocalMove,
// DOLocalRotate, DOPunchScale, DOShakePosition, DOShakeScale, DOColor).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(duration, target, () => start = target.localScale,
                p => target.localScale = start + (endValue - start) * p);
        }

        public static Tweener DOScaleZ(this Transform target, float endValue, float duration)
        {
            float start = 0f;
            return new Tweener(duration, target, () => start = target.localScale.z, p =>
            {
                Vector3 scale = target.localScale;
                scale.z = start + (endValue - start) * p;
                target.localScale = scale;
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(duration, target, () => start = target.localPosition,
                p => target.localPosition = Snap(start + (endValue - start) * p, snapping));
        }

        // Fast: per axis the shortest way from the current localEulerAngles; FastBeyond360: the full
        // difference; the AxisAdd modes: endValue is the amount to add. Incremental loops add the same
        // delta each loop.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 start = Vector3.zero;
            Vector3 delta = Vector3.zero;
            return new Tweener(duration, target, () =>
            {
                start = target.localEulerAngles;
                if (mode == RotateMode.Fast)
                {
                    delta = new Vector3(Mathf.DeltaAngle(start.x, endValue.x), Mathf.DeltaAngle(start.y, endValue.y), Mathf.DeltaAngle(start.z, endValue.z));
                }
                else if (mode == RotateMode.FastBeyond360)
                {
                    delta = endValue - start;
                }
                else
                {
                    delta = endValue;
                }
            }, p => target.localEulerAngles = start + delta * p);
        }

        // Swings around the start scale and comes to rest on it.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            Vector3 start = Vector3.zero;
            return new Tweener(duration, target, () => start = target.localScale,
                p => target.localScale = start + punch * PunchWave(p, vibrato, elasticity));
        }

        // Shakes localPosition around the start and ends back on it.
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            Vector3 start = Vector3.zero;
            Vector3[] offsets = null;
            return new Tweener(duration, target, () =>
            {
                start = target.localPosition;
                offsets = ShakeOffsets(duration, strength, vibrato, fadeOut);
            }, p => target.localPosition = Snap(start + ShakeAt(offsets, p), snapping));
        }

        // Shakes localScale around the start and ends back on it.
        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90)
        {
            Vector3 start = Vector3.zero;
            Vector3[] offsets = null;
            return new Tweener(duration, target, () =>
            {
                start = target.localScale;
                offsets = ShakeOffsets(duration, strength, vibrato, true);
            }, p => target.localScale = start + ShakeAt(offsets, p));
        }

        // Shakes the camera's transform localPosition.
        public static Tweener DOShakePosition(this Camera target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return target.transform.DOShakePosition(duration, strength, vibrato, randomness, false, fadeOut);
        }

        // A float strength shakes the camera on its X and Y axes only.
        public static Tweener DOShakePosition(this Camera target, float duration, float strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return target.transform.DOShakePosition(duration, new Vector3(strength, strength, 0f), vibrato, randomness, false, fadeOut);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            Color start = Color.white;
            return new Tweener(duration, target, () => start = target.color,
                p => target.color = Color.LerpUnclamped(start, endValue, p));
        }

        public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
        {
            Color start = Color.white;
            return new Tweener(duration, target, () => start = target.GetColor(property),
                p => target.SetColor(property, Color.LerpUnclamped(start, endValue, p)));
        }

        public static Tweener DOColor(this Camera target, Color endValue, float duration)
        {
            Color start = Color.white;
            return new Tweener(duration, target, () => start = target.backgroundColor,
                p => target.backgroundColor = Color.LerpUnclamped(start, endValue, p));
        }

        static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
        }

        // vibrato half-swings, the first toward the punch, those past the start scaled by elasticity,
        // shrinking to 0 at the end.
        static float PunchWave(float p, int vibrato, float elasticity)
        {
            float wave = Mathf.Sin(p * Mathf.PI * vibrato);
            if (wave < 0f)
            {
                wave *= elasticity;
            }
            return wave * (1f - p);
        }

        // Random offsets within strength (fading out if asked), vibrato per second, from and back to 0.
        // The randomness angle of the real package is not used: each axis is picked at random.
        static Vector3[] ShakeOffsets(float duration, Vector3 strength, int vibrato, bool fadeOut)
        {
            int count = Math.Max(2, (int)(vibrato * duration));
            Vector3[] offsets = new Vector3[count + 1];
            offsets[0] = Vector3.zero;
            offsets[count] = Vector3.zero;
            for (int i = 1; i < count; i++)
            {
                float fade = fadeOut ? 1f - (float)i / count : 1f;
                offsets[i] = new Vector3(UnityEngine.Random.Range(-strength.x, strength.x),
                    UnityEngine.Random.Range(-strength.y, strength.y),
                    UnityEngine.Random.Range(-strength.z, strength.z)) * fade;
            }
            return offsets;
        }

        static Vector3 ShakeAt(Vector3[] offsets, float p)
        {
            float x = Mathf.Clamp01(p) * (offsets.Length - 1);
            int i = Math.Min((int)x, offsets.Length - 2);
            return offsets[i] + (offsets[i + 1] - offsets[i]) * (x - i);
        }
    }
}
