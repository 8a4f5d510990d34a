// Stands in for the Unity engine's ParticleSystem and legacy ParticleEmitter/ParticleRenderer: no particles; a system keeps its playing state in simulated time.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class ParticleSystem : Component, IPlayback
    {
        bool emitting, alive, paused, stopped;
        float elapsed, emitEnd;

        public bool playOnAwake { get; set; } = true;

        public float duration { get; internal set; } = 5f;

        public bool loop { get; set; } = true;

        public float startLifetime { get; set; } = 5f;

        public float startSpeed { get; set; } = 5f;

        // True from Play until Stop, or until the last particle of a system that ran out is gone; false while paused.
        public bool isPlaying { get { return alive && !paused && !stopped; } }

        public void Play(bool withChildren = true)
        {
            foreach (var ps in Family(withChildren))
            {
                if (ps.paused) { ps.paused = false; continue; }
                if (ps.emitting) continue;
                ps.elapsed = 0f;
                ps.emitting = ps.alive = true;
                ps.stopped = false;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (var ps in Family(withChildren))
            {
                if (ps.emitting) { ps.emitting = false; ps.emitEnd = ps.elapsed; }
                ps.stopped = ps.alive;
                ps.paused = false;
            }
        }

        // Unity 4: fast-forwards by t seconds of simulated time, from the start when restart is set or the system had ended, then pauses it.
        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
            foreach (var ps in Family(withChildren))
            {
                if (restart || !ps.alive) { ps.elapsed = 0f; ps.emitting = ps.alive = true; ps.stopped = false; }
                ps.paused = false;
                ps.Step(t);
                ps.paused = ps.alive;
            }
        }

        public bool IsAlive(bool withChildren = true)
        {
            foreach (var ps in Family(withChildren)) if (ps.alive) return true;
            return false;
        }

        IEnumerable<ParticleSystem> Family(bool withChildren)
        {
            var own = new[] { this };
            return withChildren ? own.Concat(GetComponentsInChildren<ParticleSystem>().Where(p => p != this)) : own;
        }

        void Step(float dt)
        {
            if (!alive || paused) return;
            elapsed += dt;
            if (emitting && !loop && elapsed >= duration) { emitting = false; emitEnd = duration; }
            if (!emitting && elapsed >= emitEnd + startLifetime) { alive = paused = stopped = false; }
        }

        void IPlayback.Advance() { Step(Time.deltaTime); }

        void OnEnable()
        {
            Playback.Add(this);
            emitting = alive = paused = stopped = false;
            if (playOnAwake) Play(false);
        }

        void OnDisable()
        {
            Playback.Remove(this);
            emitting = alive = paused = stopped = false;
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public Mesh mesh { get; set; }
    }

    public class ParticleEmitter : Component
    {
        public bool emit { get; set; } = true;

        public float maxEnergy { get; set; } = 3f;

        // Nothing to advance: the stand-in makes no particles.
        public void Simulate(float deltaTime) { }
    }

    public class ParticleRenderer : Renderer
    {
        public float lengthScale { get; set; } = 2f;
    }
}
