// Stand-in for Cinema Director's Cutscene (CinemaDirector): runs its time on the frame clock, fires its timeline items and raises CutsceneFinished at its end.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace CinemaDirector
{
    public class Cutscene : MonoBehaviour
    {
        public enum CutsceneState
        {
            Inactive,
            Playing,
            Paused
        }

        [SerializeField]
        private float duration = 30f;
        [SerializeField]
        private bool isSkippable = true;

        private float runningTime;
        private CutsceneState state = CutsceneState.Inactive;
        private readonly List<CinemaActorEvent> pendingItems = new List<CinemaActorEvent>();

        // The handlers are of CinemaDirector.CutsceneHandler, which lives in the game's assembly
        // (src/CinemaDirector), so they are kept in a list that += and -= work on.
        public CutsceneHandlerList CutsceneFinished { get; set; }

        public float Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        public float RunningTime
        {
            get { return runningTime; }
        }

        public bool IsSkippable
        {
            get { return isSkippable; }
            set { isSkippable = value; }
        }

        public CutsceneState State
        {
            get { return state; }
        }

        public void Play()
        {
            if (state == CutsceneState.Inactive)
            {
                runningTime = 0f;
                CollectItems();
            }
            state = CutsceneState.Playing;
        }

        public void Pause()
        {
            if (state == CutsceneState.Playing)
            {
                state = CutsceneState.Paused;
            }
        }

        // Jumps to the end: the items not yet fired fire now, then the cutscene finishes.
        public void Skip()
        {
            if (!isSkippable)
            {
                return;
            }
            if (state == CutsceneState.Inactive)
            {
                CollectItems();
            }
            runningTime = duration;
            FireItemsUpTo(runningTime);
            Finish();
        }

        public void Stop()
        {
            if (state == CutsceneState.Inactive)
            {
                return;
            }
            Finish();
        }

        private void Update()
        {
            if (state != CutsceneState.Playing)
            {
                return;
            }
            runningTime += Time.deltaTime;
            FireItemsUpTo(runningTime);
            if (runningTime >= duration)
            {
                Finish();
            }
        }

        /// <summary>
        /// Only the CinemaActorEvent components found under the cutscene are collected, sorted by
        /// fire time, and each fires once on each of its actors. Cinema Director's Cutscene plays
        /// its items through its track groups and tracks instead, so in this stub actions, curves
        /// and any other item kind do nothing.
        /// </summary>
        private void CollectItems()
        {
            pendingItems.Clear();
            pendingItems.AddRange(GetComponentsInChildren<CinemaActorEvent>());
            pendingItems.Sort((a, b) => a.Firetime.CompareTo(b.Firetime));
        }

        private void FireItemsUpTo(float time)
        {
            while (pendingItems.Count > 0 && pendingItems[0].Firetime <= time)
            {
                CinemaActorEvent item = pendingItems[0];
                pendingItems.RemoveAt(0);
                if (item == null)
                {
                    continue;
                }
                foreach (Transform actor in item.GetActors())
                {
                    if (actor != null)
                    {
                        item.Trigger(actor.gameObject);
                    }
                }
            }
        }

        private void Finish()
        {
            state = CutsceneState.Inactive;
            runningTime = 0f;
            pendingItems.Clear();
            if (CutsceneFinished != null)
            {
                CutsceneFinished.Invoke(this, new CutsceneEventArgs());
            }
        }
    }

    // Handlers of the shape (object sender, CutsceneEventArgs e), combined like a delegate.
    public sealed class CutsceneHandlerList
    {
        private readonly Delegate[] handlers;

        private CutsceneHandlerList(Delegate[] handlers)
        {
            this.handlers = handlers;
        }

        public static CutsceneHandlerList operator +(CutsceneHandlerList list, Delegate handler)
        {
            List<Delegate> result = new List<Delegate>();
            if (list != null)
            {
                result.AddRange(list.handlers);
            }
            if (handler != null)
            {
                result.Add(handler);
            }
            return new CutsceneHandlerList(result.ToArray());
        }

        public static CutsceneHandlerList operator -(CutsceneHandlerList list, Delegate handler)
        {
            if (list == null)
            {
                return null;
            }
            List<Delegate> result = new List<Delegate>(list.handlers);
            int index = result.LastIndexOf(handler);
            if (index >= 0)
            {
                result.RemoveAt(index);
            }
            return result.Count == 0 ? null : new CutsceneHandlerList(result.ToArray());
        }

        public void Invoke(object sender, CutsceneEventArgs e)
        {
            foreach (Delegate handler in handlers)
            {
                try
                {
                    handler.DynamicInvoke(sender, e);
                }
                catch (TargetInvocationException ex) when (ex.InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
            }
        }
    }
}
