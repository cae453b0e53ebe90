// Stand-in for Unity's coroutines and yield instructions, run by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float resumeTime;
        internal int resumeFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Action onActivate;
        bool finished;
        public bool isDone { get { return finished; } }
        /// <summary>
        /// Progress reads 0.9 from the start until the operation finishes, and then 1; Unity
        /// instead climbs from 0 towards 0.9 while the load runs.
        /// </summary>
        public float progress { get { return finished ? 1f : 0.9f; } }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// The priority is only stored; nothing in this stub orders operations by it, unlike Unity.
        /// </summary>
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;

        // Called by the frame loop: the operation ends once activation is allowed.
        internal bool TryFinish()
        {
            if (finished) return true;
            if (!allowSceneActivation) return false;
            finished = true;
            onActivate?.Invoke();
            completed?.Invoke(this);
            return true;
        }
    }
}
