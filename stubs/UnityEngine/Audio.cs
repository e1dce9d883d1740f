// Stand-in for Unity's AudioClip and AudioSource, written for this project. No sound:
// a source holds its settings and records each clip it played (Played, and StandIn.PlayedSounds).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip() { }
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop;
        /// <summary>Every clip this source played (Play, PlayOneShot), in order.</summary>
        public readonly List<AudioClip> Played = new List<AudioClip>();
        [System.NonSerialized] bool awake;

        /// <summary>The first time its object is active (scene built, instantiated, activated): plays the
        /// clip, as with Unity's default playOnAwake.</summary>
        internal void Awake() { if (awake) return; awake = true; if (enabled && clip != null) Play(); }

        void Record(AudioClip c) { Played.Add(c); StandIn.PlayedSounds.Add(c); }
        public void Play() { if (clip != null) Record(clip); }
        public void PlayOneShot(AudioClip c) => PlayOneShot(c, 1f);
        public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) Record(c); }
    }
}
