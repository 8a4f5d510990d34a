// Stands in for the Unity engine's legacy animation (Animation, AnimationState, AnimationClip): playback state that advances each frame; nothing is posed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public enum AnimationBlendMode { Blend = 0, Additive = 1 }

    public class AnimationClip : Object
    {
        // Prefab JSON gives the length: { "name": "idle", "asset": { "AnimationClip": { "length": 1.2, "wrapMode": "Loop" } } }.
        public float length { get; internal set; }

        public WrapMode wrapMode { get; set; }
    }

    public sealed class AnimationState
    {
        internal readonly Animation owner;
        internal readonly List<Transform> mixing = new List<Transform>();
        float weightValue, targetWeight, fadeRate;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            this.owner = owner;
            this.clip = clip;
            this.name = name;
            speed = 1f;
            wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
        }

        public AnimationClip clip { get; private set; }

        public string name { get; set; }

        public bool enabled { get; set; }

        public float time { get; set; }

        public float speed { get; set; }

        public int layer { get; set; }

        public WrapMode wrapMode { get; set; }

        public AnimationBlendMode blendMode { get; set; }

        public float length { get { return clip != null ? clip.length : 0f; } }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }

        public float weight
        {
            get { return weightValue; }
            set { weightValue = targetWeight = value; fadeRate = 0f; }
        }

        /// <summary>
        /// Only records the transform, which has no effect on playback here. In Unity it limits the
        /// state's animation to that transform and, by default, to its children.
        /// </summary>
        public void AddMixingTransform(Transform mix) { mixing.Add(mix); }

        internal void FadeTo(float target, float seconds)
        {
            targetWeight = target;
            fadeRate = seconds > 0f ? 1f / seconds : 0f;
            if (fadeRate == 0f) weightValue = target;
        }

        internal void Stop() { enabled = false; time = 0f; fadeRate = 0f; targetWeight = weightValue; }

        // Advances time by dt (already scaled by speed), then the fade; a Once clip stops and rewinds at its end.
        internal void Advance(float dt, float deltaTime)
        {
            time += dt;
            if (fadeRate > 0f)
            {
                float step = fadeRate * deltaTime;
                weightValue = Math.Abs(targetWeight - weightValue) <= step ? targetWeight : weightValue + Math.Sign(targetWeight - weightValue) * step;
                if (weightValue == targetWeight)
                {
                    fadeRate = 0f;
                    if (targetWeight == 0f) { Stop(); return; }
                }
            }
            var mode = wrapMode != WrapMode.Default ? wrapMode : owner.wrapMode != WrapMode.Default ? owner.wrapMode : WrapMode.Once;
            if (mode == WrapMode.Once && (speed >= 0f ? time >= length : time <= 0f)) Stop();
        }
    }

    public class Animation : Behaviour, IEnumerable, IPlayback
    {
        // Prefab JSON lists the clips: "Animation": { "clip": "res:Anim/idle", "clips": ["res:Anim/idle", "res:Anim/walk"] }.
        AnimationClip defaultClip;
        AnimationClip[] clips = new AnimationClip[0];
        [NonSerialized] List<AnimationState> states;

        public bool playAutomatically { get; set; } = true;

        public WrapMode wrapMode { get; set; }

        public AnimationClip clip { get { return defaultClip; } set { defaultClip = value; } }

        List<AnimationState> States
        {
            get
            {
                if (states != null) return states;
                states = new List<AnimationState>();
                foreach (var c in clips.Concat(new[] { defaultClip }))
                    if (c != null && !states.Any(s => s.name == c.name)) states.Add(new AnimationState(this, c, c.name));
                return states;
            }
        }

        public AnimationState this[string name] { get { return States.FirstOrDefault(s => s.name == name); } }

        public IEnumerator GetEnumerator() { return States.ToList().GetEnumerator(); }

        public bool isPlaying { get { return States.Any(s => s.enabled); } }

        public bool IsPlaying(string name)
        {
            var s = this[name];
            return s != null && s.enabled;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            RemoveClip(newName);
            States.Add(new AnimationState(this, clip, newName));
        }

        public void RemoveClip(string clipName) { States.RemoveAll(s => s.name == clipName); }

        public AnimationClip GetClip(string name)
        {
            var s = this[name];
            return s != null ? s.clip : null;
        }

        public bool Play() { return defaultClip != null && Play(defaultClip.name); }

        // Plays at full weight and stops the other states of its layer; a state already playing keeps its time.
        public bool Play(string animation)
        {
            // Only Unity's default StopSameLayer behaviour is given. There is no PlayMode
            // argument, so StopAll cannot be asked for.
            var target = this[animation];
            if (target == null) return false;
            foreach (var s in States) if (s != target && s.layer == target.layer) s.Stop();
            target.enabled = true;
            target.weight = 1f;
            return true;
        }

        // Fades the state in and the others of its layer out over fadeLength seconds.
        public void CrossFade(string animation, float fadeLength = 0.3f)
        {
            var target = this[animation];
            if (target == null) return;
            foreach (var s in States)
                if (s != target && s.layer == target.layer && s.enabled) s.FadeTo(0f, fadeLength);
            if (!target.enabled) { target.enabled = true; target.time = 0f; target.weight = 0f; }
            target.FadeTo(1f, fadeLength);
        }

        public void Stop() { foreach (var s in States) s.Stop(); }

        /// <summary>
        /// Empty here, so speeds stay as set. Unity's SyncLayer synchronizes the playback speed of
        /// all animations in the layer.
        /// </summary>
        public void SyncLayer(int layer) { }

        void IPlayback.Advance()
        {
            float dt = Time.deltaTime;
            foreach (var s in States.ToList()) if (s.enabled) s.Advance(dt * s.speed, dt);
        }

        void OnEnable()
        {
            Playback.Add(this);
            if (playAutomatically && defaultClip != null) Play();
        }

        void OnDisable() { Playback.Remove(this); }
    }
}
