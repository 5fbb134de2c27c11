// Stand-in for Unity's engine (UnityEngine): AudioClip, AudioSource and AudioListener. No sound is made; a
// source knows what it plays and whether it is playing. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private float clipLength;

        // Stand-in only: a blank clip of length 0 (placeholders, tests).
        public AudioClip() { }

        public float length { get { return clipLength; } }

        public int samples { get; private set; }

        public int channels { get; private set; }

        public int frequency { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.channels = channels;
            clip.frequency = frequency;
            clip.clipLength = frequency > 0 ? (float)lengthSamples / frequency : 0f;
            return clip;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        private static float listenerVolume = 1f;
        private static bool listenerPaused;

        static AudioListener()
        {
            EngineHost.OnReset += delegate { listenerVolume = 1f; listenerPaused = false; };
        }

        public static float volume { get { return listenerVolume; } set { listenerVolume = value; } }

        public static bool pause { get { return listenerPaused; } set { listenerPaused = value; } }
    }

    public sealed class AudioSource : Behaviour
    {
        private float sourceVolume = 1f;
        private float sourcePitch = 1f;
        private bool playing;
        private readonly List<AudioClip> oneShots = new List<AudioClip>();

        public AudioClip clip { get; set; }

        public float volume
        {
            get { return sourceVolume; }
            set { sourceVolume = Mathf.Clamp(value, 0f, 1f); }
        }

        public float pitch { get { return sourcePitch; } set { sourcePitch = value; } }

        public bool loop { get; set; }

        public bool mute { get; set; }

        // True from Play or PlayOneShot until Stop (no clip ever ends by itself here).
        public bool isPlaying
        {
            get { return playing && isActiveAndEnabledForAudio; }
        }

        // Stand-in only: the clips given to PlayOneShot, in order.
        public List<AudioClip> playedOneShots
        {
            get { return oneShots; }
        }

        private bool isActiveAndEnabledForAudio
        {
            get { return enabled && gameObject != null && gameObject.activeInHierarchy; }
        }

        public void Play()
        {
            if (!isActiveAndEnabledForAudio) return;
            playing = true;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabledForAudio) return;
            oneShots.Add(clip);
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        // Stand-in only: every clip that PlayClipAtPoint was given since the last EngineHost.Reset.
        public static readonly List<AudioClip> ClipsPlayedAtPoint = new List<AudioClip>();

        static AudioSource()
        {
            EngineHost.OnReset += delegate { ClipsPlayedAtPoint.Clear(); };
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            PlayClipAtPoint(clip, position, 1f);
        }

        // As in Unity: a "One shot audio" object at the point plays the clip and is destroyed after its length.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null) return;
            ClipsPlayedAtPoint.Add(clip);
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Object.Destroy(go, clip.length);
        }
    }
}
