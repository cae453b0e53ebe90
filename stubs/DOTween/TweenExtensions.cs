// Stand-in for DOTween (DG.Tweening): settings and controls chained on a tween; a null or killed tween is ignored.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            if (t != null && t.active)
            {
                t.autoKill = autoKillOnCompletion;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            // This stub changes the loops at any time, while DOTween ignores SetLoops once the
            // tween has started.
            if (t != null && t.active)
            {
                t.loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && t.active)
            {
                t.loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
                t.loopType = loopType;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.active)
            {
                t.easeType = ease;
                t.easeCurve = null;
            }
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (t != null && t.active)
            {
                t.easeType = Ease.INTERNAL_Custom;
                t.easeCurve = animCurve;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            // This stub applies the delay at any time, while DOTween ignores SetDelay once the
            // tween has started.
            if (t != null && t.active)
            {
                t.delay = delay;
            }
            return t;
        }

        // true: the tween runs on unscaled time, so Time.timeScale does not slow or stop it.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null && t.active)
            {
                t.isIndependentUpdate = isIndependentUpdate;
            }
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onUpdate = action;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active)
            {
                t.onComplete = action;
            }
            return t;
        }
    }

    public static class TweenExtensions
    {
        // complete: the tween first jumps to its end and calls OnComplete.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active)
            {
                return;
            }
            if (complete)
            {
                t.CompleteNow();
            }
            if (t.active)
            {
                DOTween.Remove(t);
            }
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active)
            {
                t.isPlaying = true;
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active)
            {
                t.isPlaying = false;
            }
            return t;
        }

        // A tween stays active until it is killed, or completes with auto-kill on.
        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.active && t.isPlaying && !t.isComplete;
        }

        // Time played so far, without the delay; with includeLoops, across all loops.
        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active)
            {
                return 0f;
            }
            if (!includeLoops)
            {
                return t.isComplete ? t.duration : t.position;
            }
            int loopsDone = t.isComplete ? t.loops - 1 : t.completedLoops;
            return loopsDone * t.duration + t.position;
        }

        public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active)
            {
                return 0f;
            }
            if (t.isComplete)
            {
                return 1f;
            }
            if (includeLoops && t.loops > 0)
            {
                float full = t.duration * t.loops;
                return full > 0f ? (t.completedLoops * t.duration + t.position) / full : 0f;
            }
            return t.duration > 0f ? t.position / t.duration : 0f;
        }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null || !t.active)
            {
                return 0f;
            }
            return includeLoops ? t.FullDuration : t.duration;
        }
    }
}
