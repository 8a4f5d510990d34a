// Stands in for the Unity engine's AudioSource and AudioClip: no sound; a source plays for its clip's length in unscaled time.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Prefab JSON gives the length: { "name": "fx_button", "asset": { "AudioClip": { "length": 0.5 } } }.
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour, IPlayback
    {
        bool playing, paused;
        float position;
        readonly List<float> oneShotsLeft = new List<float>();

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool playOnAwake { get; set; } = true;

        public bool isPlaying { get { return playing && !paused || oneShotsLeft.Count > 0; } }

        public void Play()
        {
            if (clip == null) return;
            if (!(playing && paused)) position = 0f;
            playing = true;
            paused = false;
        }

        public void Pause() { if (playing) paused = true; }

        public void Stop() { playing = paused = false; position = 0f; }

        /// <summary>
        /// volumeScale is ignored, unlike Unity, where it scales the one-shot's volume. Here the
        /// one-shot only counts down its clip's length.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { if (clip != null) oneShotsLeft.Add(clip.length); }

        void IPlayback.Advance()
        {
            float dt = Time.unscaledDeltaTime;
            for (int i = oneShotsLeft.Count - 1; i >= 0; i--)
                if ((oneShotsLeft[i] -= dt) <= 0f) oneShotsLeft.RemoveAt(i);
            if (!playing || paused) return;
            if (clip == null) { Stop(); return; }
            position += dt;
            if (position < clip.length) return;
            if (loop) position = clip.length > 0f ? position % clip.length : 0f;
            else Stop();
        }

        void OnEnable()
        {
            Playback.Add(this);
            if (playOnAwake && clip != null) Play();
        }

        void OnDisable()
        {
            Playback.Remove(this);
            Stop();
            oneShotsLeft.Clear();
        }
    }
}
