// Stand-in for UnityEngine.ParticleSystem (Shuriken): it draws nothing and keeps only when it
// emits. A system plays when its object becomes active (or on Play) and emits for `duration`
// seconds while emission is enabled; each particle lasts a fixed second. It is alive while it
// plays or its particles last. withChildren also takes the systems of the child objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        /// <summary>The seconds a particle lasts.</summary>
        private const float Lifetime = 1f;

        /// <summary>The seconds one play emits (the host sets it).</summary>
        public float duration = 5f;

        private bool playing;
        private float playStart;
        private bool emission = true;
        private float emittedUntil = float.NegativeInfinity;
        private float clearedAt = float.NegativeInfinity;

        public bool enableEmission
        {
            get { return emission; }
            set
            {
                emittedUntil = LastEmission();
                emission = value;
            }
        }

        /// <summary>Starts a new play from now.</summary>
        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.emittedUntil = ps.LastEmission();
                ps.playing = true;
                ps.playStart = Time.time;
            }
        }

        /// <summary>Emits no more; the particles out last their lifetime.</summary>
        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.emittedUntil = ps.LastEmission();
                ps.playing = false;
            }
        }

        /// <summary>Removes the particles out now.</summary>
        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) { ps.clearedAt = Time.time; }
        }

        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                float last = ps.LastEmission();
                if (ps.Playing() || (last > ps.clearedAt && Time.time < last + Lifetime)) { return true; }
            }
            return false;
        }

        private bool Playing()
        {
            return playing && Time.time < playStart + duration;
        }

        /// <summary>When the last particle was emitted (now, while it emits).</summary>
        private float LastEmission()
        {
            if (!playing || !emission) { return emittedUntil; }
            return Math.Max(emittedUntil, Math.Min(Time.time, playStart + duration));
        }

        private List<ParticleSystem> Systems(bool withChildren)
        {
            var list = new List<ParticleSystem>();
            if (withChildren) { gameObject.Collect(list, true); }
            else { list.Add(this); }
            return list;
        }
    }
}
