// Stand-in helper for the engine's animation/particle update: one hidden object whose Update advances
// the registered Animators, legacy Animations and ParticleSystems by the frame's Time.deltaTime.
using System.Collections.Generic;

namespace UnityEngine
{
    // Something the clock advances each frame. Returns false when it no longer needs ticking.
    internal interface IAnimationTicked
    {
        bool Tick(float deltaTime);
    }

    internal sealed class AnimationClock : MonoBehaviour
    {
        static AnimationClock instance;
        static readonly List<IAnimationTicked> ticked = new List<IAnimationTicked>();
        static readonly HashSet<IAnimationTicked> registered = new HashSet<IAnimationTicked>();

        public static void Register(IAnimationTicked item)
        {
            if (instance == null)
            {
                // The clock is a scene object even when the first thing it ticks is met while an asset is built.
                bool asset = Engine.CreatingAsset;
                Engine.CreatingAsset = false;
                var go = new GameObject("AnimationClock");
                Engine.CreatingAsset = asset;
                go.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(go);
                instance = go.AddComponent<AnimationClock>();
            }
            if (registered.Add(item))
            {
                ticked.Add(item);
            }
        }

        void Update()
        {
            float dt = Time.deltaTime;
            for (int i = ticked.Count - 1; i >= 0; i--)
            {
                var item = ticked[i];
                var obj = item as Object;
                bool keep = obj != null && item.Tick(dt);
                if (!keep)
                {
                    ticked.RemoveAt(i);
                    registered.Remove(item);
                }
            }
        }
    }
}
