// Stand-in for DOTween (DG.Tweening): the tween classes; a tween moves its value on the frame clock.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public abstract class Tween
    {
        internal bool active = true;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool startupDone;
        internal bool autoKill = true;
        internal bool isIndependentUpdate;
        internal float duration;
        internal float delay;
        internal float delayElapsed;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = DOTween.defaultEaseType;
        internal AnimationCurve easeCurve;
        internal float position;
        internal int completedLoops;
        internal object target;
        internal object id;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        // Bumped whenever the tween's timeline is reset from outside (e.g. ChangeEndValue),
        // so an update in progress knows its earlier result no longer holds.
        internal int resetCount;

        // Reads the start value from the live object.
        internal abstract void Startup();

        // Sets the live value for the given eased position; loopIndex counts incremental loops.
        internal abstract void Apply(float easedPosition, int loopIndex);

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        internal virtual bool TargetDestroyed()
        {
            UnityEngine.Object unityTarget = target as UnityEngine.Object;
            return !ReferenceEquals(unityTarget, null) && unityTarget == null;
        }

        internal void Advance(float deltaTime)
        {
            if (!active || !isPlaying || isComplete)
            {
                return;
            }
            if (TargetDestroyed())
            {
                DOTween.Remove(this);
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
                delayElapsed = delay;
            }
            if (!DoStartup())
            {
                return;
            }

            if (duration <= 0f)
            {
                if (loops < 0)
                {
                    completedLoops++;
                    position = 0f;
                }
                else
                {
                    completedLoops = loops;
                    position = 0f;
                    isComplete = true;
                }
            }
            else
            {
                // A hair under the end counts as the end, so 60 frames of 1/60 s finish a 1 s tween.
                position += deltaTime;
                while (position >= duration - 1e-5f)
                {
                    completedLoops++;
                    if (loops >= 0 && completedLoops >= loops)
                    {
                        completedLoops = loops;
                        position = duration;
                        isComplete = true;
                        break;
                    }
                    position = Math.Max(0f, position - duration);
                }
            }
            Refresh();
        }

        internal bool DoStartup()
        {
            if (startupDone)
            {
                return true;
            }
            startupDone = true;
            try
            {
                Startup();
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: the tween's target is missing, so the tween was killed (" + e.Message + ")");
                DOTween.Remove(this);
                return false;
            }
            return true;
        }

        // Applies the value for the current time, then runs OnUpdate and, at the end, OnComplete.
        internal void Refresh()
        {
            int resetBefore = resetCount;
            if (!ApplyCurrent())
            {
                return;
            }
            DOTween.Call(onUpdate);
            // As in DOTween, a tween that reached its end still calls OnComplete when OnUpdate killed it.
            if (resetCount != resetBefore)
            {
                return;
            }
            if (isComplete)
            {
                DOTween.Call(onComplete);
                if (active && isComplete && autoKill)
                {
                    DOTween.Remove(this);
                }
            }
        }

        internal bool ApplyCurrent()
        {
            int loopIndex;
            float t;
            if (isComplete)
            {
                loopIndex = Math.Max(0, loops - 1);
                t = 1f;
            }
            else
            {
                loopIndex = completedLoops;
                t = duration > 0f ? position / duration : 1f;
            }
            if (loopType == LoopType.Yoyo && loopIndex % 2 == 1)
            {
                t = 1f - t;
            }
            float eased = EaseManager.Evaluate(easeType, easeCurve, t);
            try
            {
                Apply(eased, loopType == LoopType.Incremental ? loopIndex : 0);
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: the tween's target is missing, so the tween was killed (" + e.Message + ")");
                DOTween.Remove(this);
                return false;
            }
            return true;
        }

        // Brings the tween to its end, as Kill(true) does.
        internal void CompleteNow()
        {
            if (!active || isComplete || loops < 0)
            {
                return;
            }
            if (!DoStartup())
            {
                return;
            }
            delayElapsed = delay;
            completedLoops = loops;
            position = duration;
            isComplete = true;
            Refresh();
        }
    }

    public abstract class Tweener : Tween
    {
        public abstract Tweener ChangeEndValue(object newEndValue, float newDuration = -1f, bool snapStartValue = false);
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        public T2 startValue;
        public T2 endValue;

        // Turns the live value into a start value.
        internal Func<T1, T2> toStart;

        // Gives the live value for start, end, eased position (the loop index is added to it for
        // incremental loops).
        internal Func<T2, T2, float, T1> evaluate;

        // Called once the start value is known (e.g. to build a shake's path).
        internal Action<TweenerCore<T1, T2, TPlugOptions>> onStartup;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration,
            Func<T1, T2> toStart, Func<T2, T2, float, T1> evaluate)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.toStart = toStart;
            this.evaluate = evaluate;
        }

        // The getter and setter act on an object of the scene: once it is destroyed the engine throws in them, and
        // DOTween's safe mode kills the tween, so a tween whose getter or setter belongs to a destroyed object stops.
        internal override bool TargetDestroyed()
        {
            return base.TargetDestroyed() || Destroyed(getter) || Destroyed(setter);
        }

        static bool Destroyed(Delegate accessor)
        {
            object owner = accessor == null ? null : accessor.Target;
            // A lambda that also captures locals lives on a closure object, which holds the instance it was written in.
            if (owner != null && !(owner is UnityEngine.Object))
            {
                var outer = owner.GetType().GetField("<>4__this", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                owner = outer == null ? null : outer.GetValue(owner);
            }
            UnityEngine.Object unityOwner = owner as UnityEngine.Object;
            return !ReferenceEquals(unityOwner, null) && unityOwner == null;
        }

        internal override void Startup()
        {
            startValue = toStart(getter());
            if (onStartup != null)
            {
                onStartup(this);
            }
        }

        internal override void Apply(float easedPosition, int loopIndex)
        {
            setter(evaluate(startValue, endValue, easedPosition + loopIndex));
        }

        public override Tweener ChangeEndValue(object newEndValue, float newDuration = -1f, bool snapStartValue = false)
        {
            if (!active)
            {
                return this;
            }
            endValue = (T2)newEndValue;
            if (newDuration > 0f)
            {
                duration = newDuration;
            }
            if (snapStartValue && startupDone)
            {
                try
                {
                    startValue = toStart(getter());
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: the tween's target is missing, so the tween was killed (" + e.Message + ")");
                    DOTween.Remove(this);
                    return this;
                }
            }
            // Changing the end value rewinds the tween; it goes on playing from its (new) start.
            position = 0f;
            completedLoops = 0;
            isComplete = false;
            resetCount++;
            return this;
        }
    }
}
