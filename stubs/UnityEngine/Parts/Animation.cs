// Stand-in for Unity's engine (UnityEngine): legacy Animation with its AnimationStates, AnimationClip, and the
// Animator with its parameters, layer weights and current state. Nothing is animated; they keep what is set.
// Not Unity's code.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Motion : Object
    {
    }

    public class AnimationClip : Motion
    {
        private float clipLength = 1f;

        public AnimationClip() { }

        // Stand-in default: a clip lasts one second (there are no curves to measure).
        public float length { get { return clipLength; } set { clipLength = value; } }
    }

    public class TrackedReference
    {
        public static implicit operator bool(TrackedReference exists)
        {
            return !ReferenceEquals(exists, null);
        }
    }

    public sealed class AnimationState : TrackedReference
    {
        private float stateSpeed = 1f;
        private float stateWeight;

        internal AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            this.clip = clip;
        }

        public string name { get; private set; }

        public AnimationClip clip { get; internal set; }

        public bool enabled { get; set; }

        public float length { get { return clip != null ? clip.length : 1f; } }

        public float time { get; set; }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        public float speed { get { return stateSpeed; } set { stateSpeed = value; } }

        public float weight { get { return stateWeight; } set { stateWeight = value; } }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> states = new List<AnimationState>();

        public AnimationClip clip { get; set; }

        // A state that was never added is made on demand (its clip lasting one second), so scripts that
        // name the scene's animations find them.
        public AnimationState this[string name]
        {
            get { return State(name); }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in states) if (s.enabled) return true;
                return false;
            }
        }

        public void AddClip(AnimationClip newClip, string newName)
        {
            AnimationState s = State(newName);
            s.clip = newClip;
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = State(name);
            if (s.clip == null) s.clip = new AnimationClip { name = name };
            return s.clip;
        }

        // Plays the default clip, or the first state when no default clip is set.
        public bool Play()
        {
            if (clip != null) return Play(clip.name);
            if (states.Count == 0) return false;
            return Play(states[0].name);
        }

        public bool Play(string animation)
        {
            if (animation == null) return false;
            foreach (AnimationState s in states)
            {
                if (s.name != animation) s.enabled = false;
            }
            AnimationState state = State(animation);
            if (state.clip == null && clip != null && clip.name == animation) state.clip = clip;
            state.enabled = true;
            state.weight = 1f;
            return true;
        }

        public void CrossFade(string animation)
        {
            Play(animation);
        }

        public bool IsPlaying(string name)
        {
            foreach (AnimationState s in states)
            {
                if (s.name == name) return s.enabled;
            }
            return false;
        }

        // Stops every state and rewinds it, as Unity does.
        public void Stop()
        {
            foreach (AnimationState s in states)
            {
                s.enabled = false;
                s.time = 0f;
            }
        }

        public void Stop(string name)
        {
            foreach (AnimationState s in states)
            {
                if (s.name == name)
                {
                    s.enabled = false;
                    s.time = 0f;
                }
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new List<AnimationState>(states).GetEnumerator();
        }

        private AnimationState State(string name)
        {
            foreach (AnimationState s in states)
            {
                if (s.name == name) return s;
            }
            AnimationState created = new AnimationState(name, clip != null && clip.name == name ? clip : null);
            states.Add(created);
            return created;
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string stateName;

        internal AnimatorStateInfo(string name, float normalizedTime)
        {
            stateName = name;
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; private set; }

        public bool IsName(string name)
        {
            if (stateName == null || name == null) return false;
            if (name == stateName) return true;
            // Unity also accepts "Layer.State"; the stand-in's layer has no name, so match the state part.
            int dot = name.LastIndexOf('.');
            return dot >= 0 && name.Substring(dot + 1) == stateName;
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        private readonly Dictionary<string, bool> triggers = new Dictionary<string, bool>();
        private readonly List<float> layerWeights = new List<float> { 1f };
        private readonly Dictionary<int, AnimatorStateInfo> currentStates = new Dictionary<int, AnimatorStateInfo>();
        private float animatorSpeed = 1f;

        // The layers known to the stand-in: the base layer plus any layer a script has named.
        public int layerCount { get { return layerWeights.Count; } }

        public float speed { get { return animatorSpeed; } set { animatorSpeed = value; } }

        public bool GetBool(string name)
        {
            bool b;
            return bools.TryGetValue(name, out b) && b;
        }

        public void SetBool(string name, bool value) { bools[name] = value; }

        public float GetFloat(string name)
        {
            float f;
            return floats.TryGetValue(name, out f) ? f : 0f;
        }

        public void SetFloat(string name, float value) { floats[name] = value; }

        public int GetInteger(string name)
        {
            int i;
            return ints.TryGetValue(name, out i) ? i : 0;
        }

        public void SetInteger(string name, int value) { ints[name] = value; }

        // A trigger stays set until reset (no state machine consumes it).
        public void SetTrigger(string name) { triggers[name] = true; }

        public void ResetTrigger(string name) { triggers.Remove(name); }

        // Stand-in only: whether a trigger is set (Unity reads it with GetBool).
        public bool IsTriggerSet(string name) { return triggers.ContainsKey(name); }

        public float GetLayerWeight(int layerIndex)
        {
            return layerIndex >= 0 && layerIndex < layerWeights.Count ? layerWeights[layerIndex] : 0f;
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            if (layerIndex < 0) return;
            while (layerWeights.Count <= layerIndex) layerWeights.Add(0f);
            layerWeights[layerIndex] = weight;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info;
            return currentStates.TryGetValue(layerIndex, out info) ? info : new AnimatorStateInfo();
        }

        // No transitions run, so there is never a next state.
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, 0f);
        }

        // Layer -1 means the base layer here.
        public void Play(string stateName, int layer, float normalizedTime)
        {
            int index = layer < 0 ? 0 : layer;
            while (layerWeights.Count <= index) layerWeights.Add(0f);
            currentStates[index] = new AnimatorStateInfo(stateName, normalizedTime);
        }
    }
}
