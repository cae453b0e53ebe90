// Stand-in for DOTween (DG.Tweening): creating tweens and running them once per frame.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        internal static Ease defaultEaseType = Ease.OutQuad;

        static readonly List<Tween> activeTweens = new List<Tween>();
        static DOTweenComponent component;

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration,
                v => v, (s, e, t) => s + (e - s) * t));
        }

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Add(new TweenerCore<int, int, NoOptions>(getter, setter, endValue, duration,
                v => v, (s, e, t) => (int)Math.Round(s + (e - s) * (double)t)));
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Add(new TweenerCore<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration,
                v => v, (s, e, t) => new Vector2(s.x + (e.x - s.x) * t, s.y + (e.y - s.y) * t)));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration,
                v => v, LerpVector3));
        }

        // The end rotation is given as Euler angles; each axis turns the short way round.
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> To(DOGetter<Quaternion> getter, DOSetter<Quaternion> setter, Vector3 endValue, float duration)
        {
            return Add(new TweenerCore<Quaternion, Vector3, QuaternionOptions>(getter, setter, endValue, duration,
                q => q.eulerAngles,
                (s, e, t) => Quaternion.Euler(
                    s.x + ShortAngle(e.x - s.x) * t,
                    s.y + ShortAngle(e.y - s.y) * t,
                    s.z + ShortAngle(e.z - s.z) * t)));
        }

        // Only the alpha moves; the other channels are kept as they are on the live colour.
        public static TweenerCore<Color, Color, ColorOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            TweenerCore<Color, Color, ColorOptions> tween = new TweenerCore<Color, Color, ColorOptions>(
                getter, setter, new Color(0f, 0f, 0f, endValue), duration,
                c => c,
                (s, e, t) =>
                {
                    Color live = getter();
                    live.a = s.a + (e.a - s.a) * t;
                    return live;
                });
            return Add(tween);
        }

        // Shakes around the start value through random points that shrink towards it; ends where it began.
        public static TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> Shake(DOGetter<Vector3> getter, DOSetter<Vector3> setter,
            float duration, float strength = 3f, int vibrato = 10, float randomness = 90f, bool ignoreZAxis = true, bool fadeOut = true)
        {
            return Shake(getter, setter, duration, new Vector3(strength, strength, strength), vibrato, randomness, ignoreZAxis, fadeOut);
        }

        // The strength is given per axis.
        public static TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> Shake(DOGetter<Vector3> getter, DOSetter<Vector3> setter,
            float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            return Shake(getter, setter, duration, strength, vibrato, randomness, false, fadeOut);
        }

        static TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> Shake(DOGetter<Vector3> getter, DOSetter<Vector3> setter,
            float duration, Vector3 strength, int vibrato, float randomness, bool ignoreZAxis, bool fadeOut)
        {
            int count = Math.Max(2, (int)(vibrato * duration));
            TweenerCore<Vector3, Vector3[], Vector3ArrayOptions> tween = new TweenerCore<Vector3, Vector3[], Vector3ArrayOptions>(
                getter, setter, new Vector3[count + 1], duration,
                v => new[] { v },
                (s, e, t) =>
                {
                    float segment = Math.Max(0f, Math.Min(1f, t)) * count;
                    int i = Math.Min(count - 1, (int)segment);
                    return s[0] + LerpVector3(e[i], e[i + 1], segment - i);
                });
            // Points 0 and count stay at zero offset: the shake starts and ends on the start value.
            tween.onStartup = t =>
            {
                float angle = UnityEngine.Random.Range(0f, 360f);
                for (int i = 1; i < count; i++)
                {
                    float size = fadeOut ? 1f - (float)(i - 1) / count : 1f;
                    angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
                    float rad = angle * (float)Math.PI / 180f;
                    float z = ignoreZAxis ? 0f : UnityEngine.Random.Range(-1f, 1f);
                    float flat = (float)Math.Sqrt(1f - z * z);
                    t.endValue[i] = new Vector3(
                        (float)Math.Cos(rad) * flat * strength.x * size,
                        (float)Math.Sin(rad) * flat * strength.y * size,
                        z * strength.z * size);
                }
            };
            tween.easeType = Ease.Linear;
            return Add(tween);
        }

        // Kills the tweens whose id or target is the given object; returns how many.
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null)
            {
                return 0;
            }
            int count = 0;
            foreach (Tween tween in activeTweens.ToArray())
            {
                if (tween.active && (Equals(tween.id, targetOrId) || ReferenceEquals(tween.target, targetOrId)))
                {
                    tween.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            if (component == null)
            {
                GameObject host = new GameObject("[DOTween]");
                // This stub hides the host object, while DOTween's own [DOTween] object shows in
                // the hierarchy under DontDestroyOnLoad during play.
                host.hideFlags = HideFlags.HideAndDontSave;
                UnityEngine.Object.DontDestroyOnLoad(host);
                component = host.AddComponent<DOTweenComponent>();
            }
            activeTweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            tween.active = false;
            tween.isPlaying = false;
            activeTweens.Remove(tween);
        }

        internal static void Clear()
        {
            foreach (Tween tween in activeTweens)
            {
                tween.active = false;
                tween.isPlaying = false;
            }
            activeTweens.Clear();
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogError("DOTween: an error inside a tween callback: " + e);
            }
        }

        internal static void Step()
        {
            if (activeTweens.Count == 0)
            {
                return;
            }
            float scaled = Time.deltaTime;
            float unscaled = Time.unscaledDeltaTime;
            foreach (Tween tween in activeTweens.ToArray())
            {
                tween.Advance(tween.isIndependentUpdate ? unscaled : scaled);
            }
        }

        static Vector3 LerpVector3(Vector3 s, Vector3 e, float t)
        {
            return new Vector3(s.x + (e.x - s.x) * t, s.y + (e.y - s.y) * t, s.z + (e.z - s.z) * t);
        }

        static float ShortAngle(float delta)
        {
            delta %= 360f;
            if (delta > 180f)
            {
                delta -= 360f;
            }
            else if (delta < -180f)
            {
                delta += 360f;
            }
            return delta;
        }
    }

    public static class DOVirtual
    {
        // A tween that only waits: the callback runs when it completes, and killing it first cancels the call.
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            float waited = 0f;
            return DOTween.To(() => waited, value => waited = value, delay, delay).SetUpdate(ignoreTimeScale).OnComplete(callback);
        }
    }
}

namespace DG.Tweening.Core
{
    // The hidden object's behaviour: advances every running tween once per frame.
    public class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Step();
        }

        // The runner only goes when the whole world does (a fresh start): its tweens go with it.
        void OnDestroy()
        {
            DOTween.Clear();
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions
    {
    }

    public struct FloatOptions
    {
    }

    public struct VectorOptions
    {
    }

    public struct QuaternionOptions
    {
    }

    public struct ColorOptions
    {
    }

    public struct Vector3ArrayOptions
    {
    }
}
