// Stand-in for HOTween (Holoville.HOTween): tweens a named property or field of an object on the frame clock.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
    public enum EaseType
    {
        EaseInSine,
        EaseOutSine,
        EaseInOutSine,
        EaseInQuad,
        EaseOutQuad,
        EaseInOutQuad,
        Linear
    }

    public static class HOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();
        static HOTweenComponent component;
        static bool overwriteManager;

        // permanentInstance: the hidden runner survives scene loads; allowOverwriteManager: a tween that
        // starts takes the property over from older tweens on the same target.
        public static void Init(bool permanentInstance, bool renameInstanceToCountTweens, bool allowOverwriteManager)
        {
            // renameInstanceToCountTweens is ignored here; HOTween renames its hidden object to
            // show the number of tweens.
            overwriteManager = allowOverwriteManager;
            EnsureComponent(permanentInstance);
        }

        public static Tweener To(object target, float duration, string propName, object endValue)
        {
            return To(target, duration, propName, endValue, false, EaseType.EaseOutQuad, 0f);
        }

        public static Tweener To(object target, float duration, string propName, object endValue, bool isRelative, EaseType easeType, float delay)
        {
            Tweener tweener = new Tweener(target, duration, propName, endValue, isRelative, easeType, delay);
            EnsureComponent(true);
            tweens.Add(tweener);
            return tweener;
        }

        static void EnsureComponent(bool permanent)
        {
            if (component != null)
            {
                return;
            }
            GameObject host = new GameObject("HOTween");
            host.hideFlags = HideFlags.HideAndDontSave;
            if (permanent)
            {
                UnityEngine.Object.DontDestroyOnLoad(host);
            }
            component = host.AddComponent<HOTweenComponent>();
        }

        internal static void Clear()
        {
            foreach (Tweener tweener in tweens)
            {
                tweener.alive = false;
            }
            tweens.Clear();
        }

        internal static void Step(float deltaTime)
        {
            foreach (Tweener tweener in tweens.ToArray())
            {
                if (!tweener.alive)
                {
                    continue;
                }
                bool starting = !tweener.started;
                tweener.Advance(deltaTime);
                if (starting && tweener.started && overwriteManager)
                {
                    foreach (Tweener other in tweens)
                    {
                        if (other != tweener && other.alive && other.started && other.Overlaps(tweener))
                        {
                            other.alive = false;
                        }
                    }
                }
            }
            tweens.RemoveAll(t => !t.alive);
        }
    }

    public class Tweener
    {
        internal bool alive = true;
        internal bool started;
        readonly object target;
        readonly string propName;
        readonly object endValue;
        readonly bool isRelative;
        readonly EaseType easeType;
        readonly float duration;
        readonly float delay;
        float delayElapsed;
        float elapsed;
        PropertyInfo property;
        FieldInfo field;
        object startValue;
        object goal;

        internal Tweener(object target, float duration, string propName, object endValue, bool isRelative, EaseType easeType, float delay)
        {
            this.target = target;
            this.duration = duration;
            this.propName = propName;
            this.endValue = endValue;
            this.isRelative = isRelative;
            this.easeType = easeType;
            this.delay = delay;
        }

        internal bool Overlaps(Tweener other)
        {
            return ReferenceEquals(target, other.target) && propName == other.propName;
        }

        internal void Advance(float deltaTime)
        {
            UnityEngine.Object unityTarget = target as UnityEngine.Object;
            if (target == null || (!ReferenceEquals(unityTarget, null) && unityTarget == null))
            {
                alive = false;
                return;
            }
            if (delayElapsed < delay)
            {
                delayElapsed += deltaTime;
                if (delayElapsed < delay)
                {
                    return;
                }
                deltaTime = delayElapsed - delay;
            }
            if (!started && !Start())
            {
                alive = false;
                return;
            }
            elapsed += deltaTime;
            float t = duration > 0f && elapsed < duration - 1e-5f ? elapsed / duration : 1f;
            SetValue(Interpolate(Ease(t)));
            if (t >= 1f)
            {
                alive = false;
            }
        }

        bool Start()
        {
            started = true;
            Type type = target.GetType();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            property = type.GetProperty(propName, flags);
            if (property == null)
            {
                field = type.GetField(propName, flags);
                if (field == null)
                {
                    Debug.LogWarning("HOTween: " + type.Name + " has no property or field named " + propName);
                    return false;
                }
            }
            startValue = property != null ? property.GetValue(target) : field.GetValue(target);
            goal = endValue;
            if (isRelative)
            {
                if (startValue is Vector3 sv && endValue is Vector3 ev)
                {
                    goal = sv + ev;
                }
                else if (startValue is Quaternion sq && endValue is Quaternion eq)
                {
                    goal = sq * eq;
                }
                else if (startValue is float sf && endValue is float ef)
                {
                    goal = sf + ef;
                }
            }
            return true;
        }

        /// <summary>
        /// Only Vector3, Quaternion and float values are blended here. Any other type, such as
        /// Color, Vector2 or int, which HOTween tweens smoothly, keeps its start value until t
        /// reaches 1 and then jumps to the goal.
        /// </summary>
        object Interpolate(float t)
        {
            if (startValue is Vector3 sv && goal is Vector3 gv)
            {
                return Vector3.LerpUnclamped(sv, gv, t);
            }
            if (startValue is Quaternion sq && goal is Quaternion gq)
            {
                return Quaternion.SlerpUnclamped(sq, gq, t);
            }
            if (startValue is float sf)
            {
                float gf = Convert.ToSingle(goal);
                return sf + (gf - sf) * t;
            }
            return t >= 1f ? goal : startValue;
        }

        void SetValue(object value)
        {
            if (property != null)
            {
                property.SetValue(target, value);
            }
            else
            {
                field.SetValue(target, value);
            }
        }

        // The same curves as DOTween's eases of the same names.
        float Ease(float t)
        {
            switch (easeType)
            {
                case EaseType.EaseInSine: return DG.Tweening.EaseManager.Evaluate(DG.Tweening.Ease.InSine, null, t);
                case EaseType.EaseOutSine: return DG.Tweening.EaseManager.Evaluate(DG.Tweening.Ease.OutSine, null, t);
                case EaseType.EaseInOutSine: return DG.Tweening.EaseManager.Evaluate(DG.Tweening.Ease.InOutSine, null, t);
                case EaseType.EaseInQuad: return DG.Tweening.EaseManager.Evaluate(DG.Tweening.Ease.InQuad, null, t);
                case EaseType.EaseOutQuad: return DG.Tweening.EaseManager.Evaluate(DG.Tweening.Ease.OutQuad, null, t);
                case EaseType.EaseInOutQuad: return DG.Tweening.EaseManager.Evaluate(DG.Tweening.Ease.InOutQuad, null, t);
                default: return t;
            }
        }
    }

    // The hidden object's behaviour: advances every HOTween tween once per frame.
    public class HOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            HOTween.Step(Time.deltaTime);
        }

        void OnDestroy()
        {
            HOTween.Clear();
        }
    }
}
