// Stand-in for Unity's engine (UnityEngine): ParticleSystem with its Unity 4 properties. No particles are
// simulated; it keeps what is set and knows whether it is playing. Not Unity's code.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private bool emission = true;
        private bool looping = true;
        private float rate = 10f;
        private float lifetime = 5f;
        private float size = 1f;
        private float speed = 5f;
        private Color color = Color.white;
        private bool playing;
        private bool paused;
        private int count;

        public bool enableEmission { get { return emission; } set { emission = value; } }

        public float emissionRate { get { return rate; } set { rate = value; } }

        public bool loop { get { return looping; } set { looping = value; } }

        public float startLifetime { get { return lifetime; } set { lifetime = value; } }

        public float startSize { get { return size; } set { size = value; } }

        public float startSpeed { get { return speed; } set { speed = value; } }

        public Color startColor { get { return color; } set { color = value; } }

        public bool isPlaying { get { return playing && !paused; } }

        public bool isPaused { get { return paused; } }

        public bool isStopped { get { return !playing && !paused; } }

        // The particles that Emit made since the last Clear (nothing else makes or ends particles).
        public int particleCount { get { return count; } }

        // As in Unity, these act on the child particle systems too.
        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) { ps.playing = true; ps.paused = false; }
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) { ps.playing = false; ps.paused = false; }
        }

        public void Pause() { Pause(true); }

        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) { if (ps.playing) ps.paused = true; }
        }

        public void Clear() { Clear(true); }

        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) ps.count = 0;
        }

        /// <summary>
        /// Unlike Unity, whose IsAlive() also checks child systems, this looks only at this system.
        /// It is true while Play has left it playing, even when paused, or while Emit has left a
        /// count.
        /// </summary>
        public bool IsAlive() { return playing || count > 0; }

        public void Emit(int count)
        {
            if (count > 0) this.count += count;
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            if (!withChildren || gameObject == null) return new[] { this };
            ParticleSystem[] all = GetComponentsInChildren<ParticleSystem>();
            bool self = false;
            foreach (ParticleSystem ps in all) if (ps == this) self = true;
            if (self) return all;
            ParticleSystem[] withSelf = new ParticleSystem[all.Length + 1];
            withSelf[0] = this;
            all.CopyTo(withSelf, 1);
            return withSelf;
        }
    }
}
