// Stands in for the Unity engine's AnimationCurve and Keyframe: Hermite interpolation between keys by their tangents, clamped outside them.
using System;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }

        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    // Prefab JSON: "acsa": { "keys": [ { "time": 0, "value": 0, "outTangent": 1 }, { "time": 1, "value": 1, "inTangent": 1 } ] }.
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] sorted = new Keyframe[0];

        public AnimationCurve() { }

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return (Keyframe[])sorted.Clone(); }
            set { sorted = (value ?? new Keyframe[0]).OrderBy(k => k.time).ToArray(); }
        }

        /// <summary>
        /// Always clamps to the first or last key outside the keys. Unity clamps only under its
        /// default pre- and post-wrap modes, which this stub lacks.
        /// </summary>
        public float Evaluate(float time)
        {
            if (sorted.Length == 0) return 0f;
            if (time <= sorted[0].time) return sorted[0].value;
            var last = sorted[sorted.Length - 1];
            if (time >= last.time) return last.value;
            int i = 1;
            while (sorted[i].time < time) i++;
            Keyframe a = sorted[i - 1], b = sorted[i];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent
                + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
    }
}
