// Stand-in for Unity's engine (UnityEngine): legacy Animation with its AnimationStates, AnimationClip, and the
// Animator with its parameters, layer weights and current state. Nothing is animated; they keep what is set (a
// playing Animation state's time runs on with the frames, at its speed).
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

    // A handle on one state of an Animation; the values live in the Animation, so a copy of the object
    // (Instantiate) has states of its own.
    public sealed class AnimationState : TrackedReference
    {
        private readonly Animation owner;
        private readonly string stateName;

        internal AnimationState(Animation owner, string name)
        {
            this.owner = owner;
            stateName = name;
        }

        public string name { get { return stateName; } }

        public AnimationClip clip { get { return owner.Data(stateName).clip; } }

        public bool enabled
        {
            get { return owner.Data(stateName).enabled; }
            set { Animation.StateData d = owner.Data(stateName); d.enabled = value; owner.Store(d); }
        }

        public float length { get { AnimationClip c = clip; return c != null ? c.length : 1f; } }

        public float time
        {
            get { return owner.Data(stateName).time; }
            set { Animation.StateData d = owner.Data(stateName); d.time = value; owner.Store(d); }
        }

        public float normalizedTime
        {
            get { float l = length; return l > 0f ? time / l : 0f; }
            set { time = value * length; }
        }

        public float speed
        {
            get { return owner.Data(stateName).speed; }
            set { Animation.StateData d = owner.Data(stateName); d.speed = value; owner.Store(d); }
        }

        public float weight
        {
            get { return owner.Data(stateName).weight; }
            set { Animation.StateData d = owner.Data(stateName); d.weight = value; owner.Store(d); }
        }

        public override bool Equals(object obj)
        {
            AnimationState other = obj as AnimationState;
            return !ReferenceEquals(other, null) && ReferenceEquals(other.owner, owner) && other.stateName == stateName;
        }

        public override int GetHashCode() { return stateName == null ? 0 : stateName.GetHashCode(); }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        internal struct StateData
        {
            public string name;
            public AnimationClip clip;
            public bool enabled;
            public float time;
            public float speed;
            public float weight;
            // Time.time when time was last brought up to date: a playing state's time runs on with the frames.
            public float since;
        }

        private readonly List<StateData> states = new List<StateData>();

        public AnimationClip clip { get; set; }

        // A state that was never added is made on demand (its clip lasting one second), so scripts that
        // name the scene's animations find them.
        public AnimationState this[string name]
        {
            get
            {
                Data(name);
                return new AnimationState(this, name);
            }
        }

        public bool isPlaying
        {
            get
            {
                foreach (StateData s in states) if (s.enabled) return true;
                return false;
            }
        }

        public void AddClip(AnimationClip newClip, string newName)
        {
            StateData d = Data(newName);
            d.clip = newClip;
            Store(d);
        }

        public AnimationClip GetClip(string name)
        {
            StateData d = Data(name);
            if (d.clip == null)
            {
                d.clip = new AnimationClip();
                d.clip.name = name;
                Store(d);
            }
            return d.clip;
        }

        // Plays the default clip, or the first state when no default clip is set.
        public bool Play()
        {
            if (clip != null) return Play(clip.name);
            if (states.Count == 0) return false;
            return Play(states[0].name);
        }

        // The named state plays alone, at full weight.
        public bool Play(string animation)
        {
            if (animation == null) return false;
            Data(animation);
            for (int i = 0; i < states.Count; i++)
            {
                StateData d = states[i];
                if (d.enabled) d.time += (Time.time - d.since) * d.speed;
                d.since = Time.time;
                d.enabled = d.name == animation;
                if (d.enabled)
                {
                    d.weight = 1f;
                    if (d.clip == null && clip != null && clip.name == animation) d.clip = clip;
                }
                states[i] = d;
            }
            return true;
        }

        public void CrossFade(string animation)
        {
            Play(animation);
        }

        public bool IsPlaying(string name)
        {
            foreach (StateData s in states)
            {
                if (s.name == name) return s.enabled;
            }
            return false;
        }

        // Stops every state and rewinds it, as Unity does.
        public void Stop()
        {
            for (int i = 0; i < states.Count; i++)
            {
                StateData d = states[i];
                d.enabled = false;
                d.time = 0f;
                states[i] = d;
            }
        }

        public void Stop(string name)
        {
            for (int i = 0; i < states.Count; i++)
            {
                StateData d = states[i];
                if (d.name != name) continue;
                d.enabled = false;
                d.time = 0f;
                states[i] = d;
            }
        }

        public IEnumerator GetEnumerator()
        {
            List<AnimationState> handles = new List<AnimationState>();
            foreach (StateData s in states) handles.Add(new AnimationState(this, s.name));
            return handles.GetEnumerator();
        }

        internal StateData Data(string name)
        {
            for (int i = 0; i < states.Count; i++)
            {
                StateData s = states[i];
                if (s.name != name) continue;
                if (s.enabled) s.time += (Time.time - s.since) * s.speed;
                s.since = Time.time;
                states[i] = s;
                return s;
            }
            StateData created = new StateData();
            created.name = name;
            created.speed = 1f;
            created.since = Time.time;
            if (clip != null && clip.name == name) created.clip = clip;
            states.Add(created);
            return created;
        }

        internal void Store(StateData data)
        {
            data.since = Time.time;
            for (int i = 0; i < states.Count; i++)
            {
                if (states[i].name == data.name)
                {
                    states[i] = data;
                    return;
                }
            }
            states.Add(data);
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
