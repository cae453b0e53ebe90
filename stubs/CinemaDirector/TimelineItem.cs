// Stand-in for Cinema Director's timeline items (CinemaDirector): an item fires at its time on the cutscene's clock; an actor event fires once for each actor of its track group.
using System.Collections.Generic;
using UnityEngine;

namespace CinemaDirector
{
    public class TimelineItem : MonoBehaviour
    {
        [SerializeField]
        protected float firetime = 0f;

        public float Firetime
        {
            get { return firetime; }
            set { firetime = value; }
        }
    }

    public abstract class CinemaActorEvent : TimelineItem
    {
        public abstract void Trigger(GameObject actor);

        public virtual void Reverse(GameObject actor)
        {
        }

        public IEnumerable<Transform> GetActors()
        {
            List<Transform> actors = new List<Transform>();
            ActorTrackGroup group = GetComponentInParent<ActorTrackGroup>();
            if (group != null && group.Actor != null)
            {
                actors.Add(group.Actor);
            }
            return actors;
        }
    }

    // The track group that binds the items below it to one actor in the scene.
    public class ActorTrackGroup : MonoBehaviour
    {
        [SerializeField]
        private Transform actor;

        public Transform Actor
        {
            get { return actor; }
            set { actor = value; }
        }
    }
}
