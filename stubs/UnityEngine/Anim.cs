// Part of the engine stand-in (Unity is not available here): Animator and Animation holders; they keep parameters, states and times, nothing moves.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        float len;
        internal AnimationClip(string name, float length) { this.name = name; len = length; }
        public float length { get { return len; } }
    }

    public class AnimationState
    {
        float start; // Time.time at which time was 0
        public string name { get; set; }
        public AnimationClip clip { get; internal set; }
        public float speed { get; set; } = 1f;
        public bool enabled { get; set; }
        public float length { get { return clip.length; } }
        public float time
        {
            get { return enabled ? (Time.time - start) * speed : 0f; }
            set { start = Time.time - (speed == 0f ? 0f : value / speed); }
        }
        internal bool running { get { return enabled && time < length; } }
        internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }
    }

    public class Animation : Behaviour
    {
        // State belongs to the Animation it was made for; a copied component copies it on first use.
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        Animation statesOwner;
        public Animation() { statesOwner = this; }

        Dictionary<string, AnimationState> OwnStates
        {
            get
            {
                if (statesOwner != this)
                {
                    Dictionary<string, AnimationState> d = new Dictionary<string, AnimationState>();
                    foreach (KeyValuePair<string, AnimationState> kv in states) d[kv.Key] = kv.Value.Copy();
                    states = d;
                    statesOwner = this;
                }
                return states;
            }
        }

        public AnimationClip clip { get; set; }

        public AnimationState this[string name]
        {
            get { OwnStates.TryGetValue(name ?? "", out AnimationState s); return s; }
        }

        public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }

        public bool Play() { return clip != null && Play(clip.name); }

        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) return false;
            foreach (AnimationState o in OwnStates.Values) if (o != s) o.enabled = false;
            if (!s.running) { s.enabled = true; s.time = 0f; }
            return true;
        }

        public void Stop() { foreach (AnimationState s in OwnStates.Values) s.enabled = false; }

        public bool isPlaying { get { foreach (AnimationState s in OwnStates.Values) if (s.running) return true; return false; } }

        // Placeholder files: `clips=draw:0.6,fire:0.1`; the first clip is the default one.
        string clips
        {
            set
            {
                Dictionary<string, AnimationState> d = new Dictionary<string, AnimationState>();
                clip = null;
                foreach (string part in (value ?? "").Split(','))
                {
                    string[] p = part.Split(':');
                    if (p[0].Trim().Length == 0) continue;
                    float len = p.Length > 1 ? float.Parse(p[1], CultureInfo.InvariantCulture) : 1f;
                    AnimationClip c = new AnimationClip(p[0].Trim(), len);
                    d[c.name] = new AnimationState { name = c.name, clip = c };
                    if (clip == null) clip = c;
                }
                states = d;
                statesOwner = this;
            }
        }
    }

    public struct AnimatorStateInfo
    {
        string state;
        float time;
        internal AnimatorStateInfo(string state, float normalizedTime) { this.state = state; time = normalizedTime; }
        public float normalizedTime { get { return time; } }
        public float length { get { return 1f; } }
    }

    public class Animator : Behaviour
    {
        class Data
        {
            public Animator owner;
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<int, float> weights = new Dictionary<int, float>();
            public Dictionary<int, string> layerState = new Dictionary<int, string>();
            public Dictionary<int, float> layerStart = new Dictionary<int, float>();

            public Data Copy(Animator a)
            {
                return new Data
                {
                    owner = a, ints = new Dictionary<string, int>(ints), floats = new Dictionary<string, float>(floats),
                    weights = new Dictionary<int, float>(weights), layerState = new Dictionary<int, string>(layerState),
                    layerStart = new Dictionary<int, float>(layerStart)
                };
            }
        }

        // Parameters belong to the Animator they were made for; a copied component copies them on first use.
        Data data;
        public Animator() { data = new Data { owner = this }; }
        Data OwnData { get { if (data.owner != this) data = data.Copy(this); return data; } }

        public float speed { get; set; } = 1f;

        // Each layer's normalized time counts seconds since its last Play (a state lasts 1 s here).
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (layer < 0) layer = 0;
            if (float.IsInfinity(normalizedTime) || float.IsNaN(normalizedTime)) normalizedTime = 0f;
            OwnData.layerState[layer] = stateName;
            OwnData.layerStart[layer] = Time.time - normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            OwnData.layerState.TryGetValue(layerIndex, out string s);
            OwnData.layerStart.TryGetValue(layerIndex, out float t0);
            return new AnimatorStateInfo(s ?? "", (Time.time - t0) * speed);
        }

        public void SetInteger(string name, int value) { OwnData.ints[name] = value; }
        public int GetInteger(string name) { OwnData.ints.TryGetValue(name, out int v); return v; }
        public void SetFloat(string name, float value) { OwnData.floats[name] = value; }

        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            float cur = GetFloat(name);
            OwnData.floats[name] = dampTime <= 0f ? value : cur + (value - cur) * Math.Min(1f, deltaTime / dampTime);
        }

        public float GetFloat(string name) { OwnData.floats.TryGetValue(name, out float v); return v; }
        public void SetLayerWeight(int layerIndex, float weight) { OwnData.weights[layerIndex] = weight; }
    }
}
