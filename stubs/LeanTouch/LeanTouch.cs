// Stand-in for Lean Touch (Lean.LeanTouch, the game's version with direction swipe/drag events): a hidden LeanTouch
// component reads the touches (or the left mouse button) from UnityEngine.Input each frame, keeps the finger list and
// raises the static finger events.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Lean
{
    public class LeanTouch : MonoBehaviour
    {
        // A release within this many seconds of going down, having moved less than SwipeThreshold, is a tap.
        public static float TapThreshold = 0.2f;

        // Pixels. A release after moving this far within the last TapThreshold seconds is a swipe; a held finger
        // that has moved this far from where it went down raises one OnDrag<direction> for that touch.
        public static float SwipeThreshold = 50f;

        // When set, the next tap is not reported (the flag clears itself then).
        public static bool FingerTapSkipOnce;

        private static readonly List<LeanFinger> fingers = new List<LeanFinger>();
        private static readonly HashSet<LeanFinger> dragDirectionSent = new HashSet<LeanFinger>();
        private static LeanTouch instance;

        private static Action<LeanFinger> onFingerDown, onFingerUp, onFingerTap, onFingerDrag;
        private static Action<LeanFinger> onFingerSwipeUp, onFingerSwipeDown, onFingerSwipeLeft, onFingerSwipeRight;
        private static Action<LeanFinger> onDragUp, onDragDown, onDragLeft, onDragRight;
        private static Action<Vector2> onDrag;

        // The fingers touching the screen now.
        public static List<LeanFinger> Fingers
        {
            get { EnsureInstance(); return fingers; }
        }

        // True while any finger is over a UI element.
        public static bool GuiInUse
        {
            get
            {
                EnsureInstance();
                foreach (LeanFinger finger in fingers)
                {
                    if (finger.IsOverGui)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public static Action<LeanFinger> OnFingerDown { get { return onFingerDown; } set { Assign(ref onFingerDown, value); } }
        public static Action<LeanFinger> OnFingerUp { get { return onFingerUp; } set { Assign(ref onFingerUp, value); } }
        public static Action<LeanFinger> OnFingerTap { get { return onFingerTap; } set { Assign(ref onFingerTap, value); } }
        // Each frame a held finger moves.
        public static Action<LeanFinger> OnFingerDrag { get { return onFingerDrag; } set { Assign(ref onFingerDrag, value); } }
        public static Action<Vector2> OnDrag { get { return onDrag; } set { Assign(ref onDrag, value); } }
        // On release after a fast movement, by its main direction.
        public static Action<LeanFinger> OnFingerSwipeUp { get { return onFingerSwipeUp; } set { Assign(ref onFingerSwipeUp, value); } }
        public static Action<LeanFinger> OnFingerSwipeDown { get { return onFingerSwipeDown; } set { Assign(ref onFingerSwipeDown, value); } }
        public static Action<LeanFinger> OnFingerSwipeLeft { get { return onFingerSwipeLeft; } set { Assign(ref onFingerSwipeLeft, value); } }
        public static Action<LeanFinger> OnFingerSwipeRight { get { return onFingerSwipeRight; } set { Assign(ref onFingerSwipeRight, value); } }
        // While held, once per touch, when the finger has moved SwipeThreshold from its start.
        public static Action<LeanFinger> OnDragUp { get { return onDragUp; } set { Assign(ref onDragUp, value); } }
        public static Action<LeanFinger> OnDragDown { get { return onDragDown; } set { Assign(ref onDragDown, value); } }
        public static Action<LeanFinger> OnDragLeft { get { return onDragLeft; } set { Assign(ref onDragLeft, value); } }
        public static Action<LeanFinger> OnDragRight { get { return onDragRight; } set { Assign(ref onDragRight, value); } }

        // A handler being added needs the component that raises the events.
        private static void Assign<T>(ref T field, T value) where T : Delegate
        {
            int before = field == null ? 0 : field.GetInvocationList().Length;
            int after = value == null ? 0 : value.GetInvocationList().Length;
            field = value;
            if (after > before)
            {
                EnsureInstance();
            }
        }

        private static void EnsureInstance()
        {
            if (instance != null)
            {
                return;
            }
            GameObject go = new GameObject("LeanTouch");
            go.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(go);
            instance = go.AddComponent<LeanTouch>();
        }

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
                fingers.Clear();
                dragDirectionSent.Clear();
            }
        }

        private void Update()
        {
            if (instance != this)
            {
                return;
            }
            float deltaTime = Time.unscaledDeltaTime;
            List<LeanFinger> seen = new List<LeanFinger>();

            if (Input.touchCount > 0)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch touch = Input.GetTouch(i);
                    bool held = touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
                    seen.Add(UpdateFinger(touch.fingerId, touch.position, held, deltaTime));
                }
            }
            else if (Input.GetMouseButton(0))
            {
                Vector3 mouse = Input.mousePosition;
                seen.Add(UpdateFinger(-1, new Vector2(mouse.x, mouse.y), true, deltaTime));
            }

            // A finger no longer reported has been lifted.
            foreach (LeanFinger finger in fingers.ToArray())
            {
                if (!seen.Contains(finger))
                {
                    finger.Age += deltaTime;
                    Release(finger);
                }
            }
        }

        private static LeanFinger UpdateFinger(int index, Vector2 position, bool held, float deltaTime)
        {
            LeanFinger finger = fingers.Find(f => f.Index == index);
            if (finger == null)
            {
                finger = new LeanFinger();
                finger.Index = index;
                finger.StartScreenPosition = position;
                finger.LastScreenPosition = position;
                finger.ScreenPosition = position;
                finger.Set = true;
                finger.Snapshots.Add(new KeyValuePair<float, Vector2>(0f, position));
                fingers.Add(finger);
                onFingerDown?.Invoke(finger);
            }
            else
            {
                finger.Age += deltaTime;
                finger.LastScreenPosition = finger.ScreenPosition;
                finger.ScreenPosition = position;
                finger.Snapshots.Add(new KeyValuePair<float, Vector2>(finger.Age, position));

                Vector2 delta = finger.ScreenDelta;
                if (delta.x != 0f || delta.y != 0f)
                {
                    onFingerDrag?.Invoke(finger);
                    onDrag?.Invoke(delta);
                }
                if (held && !dragDirectionSent.Contains(finger) && finger.SwipeDelta.magnitude >= SwipeThreshold)
                {
                    dragDirectionSent.Add(finger);
                    Raise(finger.SwipeDelta, finger, onDragUp, onDragDown, onDragLeft, onDragRight);
                }
            }

            if (!held)
            {
                Release(finger);
            }
            return finger;
        }

        private static void Release(LeanFinger finger)
        {
            finger.Set = false;
            fingers.Remove(finger);
            dragDirectionSent.Remove(finger);

            finger.Tap = finger.Age <= TapThreshold && finger.SwipeDelta.magnitude < SwipeThreshold;
            Vector2 recent = finger.RecentDelta(TapThreshold);

            onFingerUp?.Invoke(finger);
            if (finger.Tap)
            {
                if (FingerTapSkipOnce)
                {
                    FingerTapSkipOnce = false;
                }
                else
                {
                    onFingerTap?.Invoke(finger);
                }
            }
            if (recent.magnitude >= SwipeThreshold)
            {
                Raise(recent, finger, onFingerSwipeUp, onFingerSwipeDown, onFingerSwipeLeft, onFingerSwipeRight);
            }
        }

        // Calls the handler for the main direction of the movement (screen y grows upwards).
        private static void Raise(Vector2 movement, LeanFinger finger,
            Action<LeanFinger> up, Action<LeanFinger> down, Action<LeanFinger> left, Action<LeanFinger> right)
        {
            Action<LeanFinger> handler;
            if (Mathf.Abs(movement.x) > Mathf.Abs(movement.y))
            {
                handler = movement.x > 0f ? right : left;
            }
            else
            {
                handler = movement.y > 0f ? up : down;
            }
            handler?.Invoke(finger);
        }

        // Whether a screen point lies on a UI element that takes raycasts.
        internal static bool PointOverGui(Vector2 screenPoint)
        {
            foreach (Graphic graphic in FindObjectsOfType<Graphic>())
            {
                if (!graphic.raycastTarget || !graphic.isActiveAndEnabled)
                {
                    continue;
                }
                Canvas canvas = graphic.GetComponentInParent<Canvas>();
                RectTransform rect = graphic.rectTransform;
                if (canvas == null || !canvas.enabled || rect == null || !BlocksRaycasts(graphic.transform))
                {
                    continue;
                }
                Camera camera = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
                Vector2 local;
                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, screenPoint, camera, out local)
                    && rect.rect.Contains(local))
                {
                    return true;
                }
            }
            return false;
        }

        // A canvas group that does not block raycasts hides its graphics from the hit test.
        private static bool BlocksRaycasts(Transform transform)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.blocksRaycasts)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
