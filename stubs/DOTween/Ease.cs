// Stand-in for DOTween (DG.Tweening): the ease types and a plain formula for each.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InQuart,
        OutQuart,
        InOutQuart,
        InQuint,
        OutQuint,
        InOutQuint,
        InExpo,
        OutExpo,
        InOutExpo,
        InCirc,
        OutCirc,
        InOutCirc,
        InElastic,
        OutElastic,
        InOutElastic,
        InBack,
        OutBack,
        InOutBack,
        InBounce,
        OutBounce,
        InOutBounce,
        Flash,
        InFlash,
        OutFlash,
        InOutFlash,
        INTERNAL_Zero,
        INTERNAL_Custom
    }

    // Maps a linear time fraction (0..1) to the eased fraction of the change.
    internal static class EaseManager
    {
        /// <summary>
        /// The Back overshoot is fixed here. DOTween takes it from the tween through SetEase, with
        /// this as the default; this stub uses the same value for every Back ease, whatever the
        /// tween asks for.
        /// </summary>
        const float BackOvershoot = 1.70158f;
        const float Pi = (float)Math.PI;

        /// <summary>
        /// This method has no amplitude or period arguments. In DOTween, SetEase can pass these to
        /// shape the Elastic eases and to set how many flashes the Flash eases make and how they
        /// fade. Here those shapes are fixed.
        /// </summary>
        internal static float Evaluate(Ease ease, AnimationCurve curve, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - Cos(t * Pi / 2f);
                case Ease.OutSine: return Sin(t * Pi / 2f);
                case Ease.InOutSine: return -(Cos(Pi * t) - 1f) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.Unset:
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - Pow(-2f * t + 2f, 2f) / 2f;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - Pow(1f - t, 3f);
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Pow(-2f * t + 2f, 3f) / 2f;
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: return 1f - Pow(1f - t, 4f);
                case Ease.InOutQuart: return t < 0.5f ? 8f * t * t * t * t : 1f - Pow(-2f * t + 2f, 4f) / 2f;
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutQuint: return 1f - Pow(1f - t, 5f);
                case Ease.InOutQuint: return t < 0.5f ? 16f * t * t * t * t * t : 1f - Pow(-2f * t + 2f, 5f) / 2f;
                case Ease.InExpo: return t <= 0f ? 0f : Pow(2f, 10f * t - 10f);
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - Pow(2f, -10f * t);
                case Ease.InOutExpo:
                    if (t <= 0f) return 0f;
                    if (t >= 1f) return 1f;
                    return t < 0.5f ? Pow(2f, 20f * t - 10f) / 2f : (2f - Pow(2f, -20f * t + 10f)) / 2f;
                case Ease.InCirc: return 1f - Sqrt(1f - t * t);
                case Ease.OutCirc: return Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InOutCirc:
                    return t < 0.5f
                        ? (1f - Sqrt(1f - 4f * t * t)) / 2f
                        : (Sqrt(1f - Pow(-2f * t + 2f, 2f)) + 1f) / 2f;
                case Ease.InElastic:
                    if (t <= 0f) return 0f;
                    if (t >= 1f) return 1f;
                    return -Pow(2f, 10f * t - 10f) * Sin((10f * t - 10.75f) * (2f * Pi / 3f));
                case Ease.OutElastic:
                    if (t <= 0f) return 0f;
                    if (t >= 1f) return 1f;
                    return Pow(2f, -10f * t) * Sin((10f * t - 0.75f) * (2f * Pi / 3f)) + 1f;
                case Ease.InOutElastic:
                    if (t <= 0f) return 0f;
                    if (t >= 1f) return 1f;
                    return t < 0.5f
                        ? -(Pow(2f, 20f * t - 10f) * Sin((20f * t - 11.125f) * (2f * Pi / 4.5f))) / 2f
                        : Pow(2f, -20f * t + 10f) * Sin((20f * t - 11.125f) * (2f * Pi / 4.5f)) / 2f + 1f;
                case Ease.InBack:
                    return (BackOvershoot + 1f) * t * t * t - BackOvershoot * t * t;
                case Ease.OutBack:
                    return 1f + (BackOvershoot + 1f) * Pow(t - 1f, 3f) + BackOvershoot * Pow(t - 1f, 2f);
                case Ease.InOutBack:
                {
                    float c = BackOvershoot * 1.525f;
                    return t < 0.5f
                        ? (Pow(2f * t, 2f) * ((c + 1f) * 2f * t - c)) / 2f
                        : (Pow(2f * t - 2f, 2f) * ((c + 1f) * (t * 2f - 2f) + c) + 2f) / 2f;
                }
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce:
                    return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
                case Ease.Flash:
                case Ease.InOutFlash: return Flash(t);
                case Ease.InFlash: return Flash(t) * t;
                case Ease.OutFlash: return 1f - (1f - Flash(t)) * (1f - t);
                case Ease.INTERNAL_Zero: return 1f;
                case Ease.INTERNAL_Custom: return curve != null ? curve.Evaluate(t) : t;
                default: return t;
            }
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f;
            const float d = 2.75f;
            if (t < 1f / d)
            {
                return n * t * t;
            }
            if (t < 2f / d)
            {
                t -= 1.5f / d;
                return n * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return n * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }

        // The value flashes between start and end (two round trips) and settles on the end.
        static float Flash(float t)
        {
            return Math.Abs(Sin(Pi * 2.5f * t));
        }

        static float Sin(float v) { return (float)Math.Sin(v); }
        static float Cos(float v) { return (float)Math.Cos(v); }
        static float Sqrt(float v) { return (float)Math.Sqrt(Math.Max(0f, v)); }
        static float Pow(float a, float b) { return (float)Math.Pow(a, b); }
    }
}
