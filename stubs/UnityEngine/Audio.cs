// Stand-in for Unity's AudioClip, AudioSource and AudioListener, written for this project. No sound:
// a source holds its settings and records each clip it played (Played, and StandIn.PlayedSounds).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length = 1f;
        public AudioClip() { }
        public AudioClip(string name, float length = 1f) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, mute, playOnAwake = true;
        /// <summary>Every clip this source played (Play, PlayDelayed, PlayOneShot), in order.</summary>
        public readonly List<AudioClip> Played = new List<AudioClip>();
        [System.NonSerialized] bool playing, paused;
        [System.NonSerialized] double start;
        [System.NonSerialized] bool awake;

        /// <summary>The first time its object is active (scene built, instantiated, activated): plays the
        /// clip when playOnAwake.</summary>
        internal void Awake() { if (awake) return; awake = true; if (enabled && playOnAwake && clip != null) Play(); }

        /// <summary>True from Play until Stop/Pause, or until the clip's length (real time, by pitch) ran out.</summary>
        public bool isPlaying => playing && !paused && clip != null &&
            (loop || Time.realtime < start + clip.length / System.Math.Max(0.01f, System.Math.Abs(pitch)));

        void Record(AudioClip c) { Played.Add(c); StandIn.PlayedSounds.Add(c); }
        public void Play() { if (clip == null) return; playing = true; paused = false; start = Time.realtime; Record(clip); }
        public void PlayDelayed(float delay) { if (clip == null) return; playing = true; paused = false; start = Time.realtime + delay; Record(clip); }
        public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1f);
        public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) Record(c); }
        public void Stop() { playing = paused = false; }
        public void Pause() { if (playing) paused = true; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }
}
