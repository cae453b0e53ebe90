// Stand-in for Lean Touch's finger (Lean.LeanFinger): one touch or the mouse button, tracked by LeanTouch from UnityEngine.Input.
using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
    public class LeanFinger
    {
        // The touch's fingerId, or -1 for the mouse.
        public int Index;

        // Seconds (unscaled) since the finger went down.
        public float Age;

        // True while the finger is held this frame.
        public bool Set;

        // True on the frame the finger went up, when it was a quick touch that barely moved.
        public bool Tap;

        public Vector2 StartScreenPosition;
        public Vector2 LastScreenPosition;
        public Vector2 ScreenPosition;

        // Where the finger was during its life, for measuring the movement just before release.
        internal readonly List<KeyValuePair<float, Vector2>> Snapshots = new List<KeyValuePair<float, Vector2>>();

        // Movement since the last frame.
        public Vector2 ScreenDelta
        {
            get { return ScreenPosition - LastScreenPosition; }
        }

        // Movement since the finger went down.
        public Vector2 SwipeDelta
        {
            get { return ScreenPosition - StartScreenPosition; }
        }

        // True when the finger is over a UI element that takes raycasts.
        public bool IsOverGui
        {
            get { return LeanTouch.PointOverGui(ScreenPosition); }
        }

        // A ray from the camera (the main camera by default) through the finger.
        public Ray GetRay(Camera camera = null)
        {
            if (camera == null)
            {
                camera = Camera.main;
            }
            if (camera == null)
            {
                Debug.LogError("LeanFinger.GetRay: no camera found.");
                return default(Ray);
            }
            return camera.ScreenPointToRay(ScreenPosition);
        }

        // The world point under the finger, the given distance in front of the camera.
        public Vector3 GetWorldPosition(float distance, Camera camera = null)
        {
            if (camera == null)
            {
                camera = Camera.main;
            }
            if (camera == null)
            {
                Debug.LogError("LeanFinger.GetWorldPosition: no camera found.");
                return default(Vector3);
            }
            return camera.ScreenToWorldPoint(new Vector3(ScreenPosition.x, ScreenPosition.y, distance));
        }

        // The screen movement over the last 'seconds' of the finger's life.
        internal Vector2 RecentDelta(float seconds)
        {
            Vector2 from = ScreenPosition;
            for (int i = Snapshots.Count - 1; i >= 0; i--)
            {
                if (Snapshots[i].Key < Age - seconds)
                {
                    break;
                }
                from = Snapshots[i].Value;
            }
            return ScreenPosition - from;
        }
    }
}
