// Stand-in for UnityEngine.ParticleSystem: keeps its play state and settings and counts how long its
// particles live, so IsAlive answers as in Unity. It plays on awake (when its object becomes active) and, unless it
// loops, stops emitting after its duration. No particles are simulated or drawn.
namespace UnityEngine
{
    public enum ParticleSystemShapeType
    {
        Sphere = 0,
        Hemisphere = 2,
        Cone = 4,
        Box = 5,
        Mesh = 6,
        ConeVolume = 7,
        Circle = 10,
        SingleSidedEdge = 12,
        MeshRenderer = 13,
        SkinnedMeshRenderer = 14,
        BoxShell = 15,
        BoxEdge = 16,
        Donut = 17,
        Rectangle = 18,
        Sprite = 19,
        SpriteRenderer = 20
    }

    public class ParticleSystem : Component, IAnimationTicked
    {
        // Unity's defaults for a new system: it plays on awake and loops until stopped (a duration of 5 s), and each
        // particle lives 5 s.
        float duration = 5f;
        bool loop = true;
        bool playOnAwake = true;
        float startLifetime = 5f;

        bool playing;
        float playTime;
        bool hasParticles;
        float particleAge;
        ParticleSystemShapeType shapeTypeValue = ParticleSystemShapeType.Cone;
        SkinnedMeshRenderer shapeSkinnedMeshRenderer;

        public float emissionRate { get; set; } = 10f;
        public float startRotation { get; set; }
        public Color startColor { get; set; } = Color.white;
        public bool isPlaying { get { return playing; } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public MainModule main { get { return new MainModule(this); } }

        public void Play()
        {
            if (!playing) playTime = 0f;
            playing = true;
            AnimationClock.Register(this);
        }

        // Its object has become active (the engine calls it).
        internal void Awoken()
        {
            if (playOnAwake) Play();
        }

        public void Stop()
        {
            playing = false;
        }

        public void Emit(int count)
        {
            if (count <= 0) return;
            hasParticles = true;
            particleAge = 0f;
            AnimationClock.Register(this);
        }

        // Alive while emitting or while any particle emitted so far has lifetime left; children count too.
        public bool IsAlive() { return IsAlive(true); }

        public bool IsAlive(bool withChildren)
        {
            if (!withChildren || gameObject == null) return SelfAlive();
            foreach (var system in GetComponentsInChildren<ParticleSystem>(true))
            {
                if (system.SelfAlive()) return true;
            }
            return false;
        }

        bool SelfAlive()
        {
            bool alive = playing || (hasParticles && particleAge < startLifetime);
            // A copy made by Instantiate starts out unregistered.
            if (alive) AnimationClock.Register(this);
            return alive;
        }

        bool IAnimationTicked.Tick(float deltaTime)
        {
            particleAge += deltaTime;
            if (playing)
            {
                playTime += deltaTime;
                if (!loop && playTime >= duration) playing = false;
            }
            if (playing && emissionRate > 0f)
            {
                hasParticles = true;
                particleAge = 0f;
            }
            return SelfAlive();
        }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration { get { return system.duration; } set { system.duration = value; } }
            public bool loop { get { return system.loop; } set { system.loop = value; } }
            public bool playOnAwake { get { return system.playOnAwake; } set { system.playOnAwake = value; } }
            public float startLifetime { get { return system.startLifetime; } set { system.startLifetime = value; } }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem system;

            internal ShapeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public ParticleSystemShapeType shapeType
            {
                get { return system.shapeTypeValue; }
                set { system.shapeTypeValue = value; }
            }

            public SkinnedMeshRenderer skinnedMeshRenderer
            {
                get { return system.shapeSkinnedMeshRenderer; }
                set { system.shapeSkinnedMeshRenderer = value; }
            }
        }
    }
}
