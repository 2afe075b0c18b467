// Part of the engine stand-in (stubs/UnityEngine): stands in for the engine's audio types
// (AudioSource, AudioListener, AudioClip). Nothing sounds: a source keeps its settings and
// reports isPlaying from Play (or PlayDelayed) until Stop.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        float _length;

        public AudioClip() { }

        /// <summary>The stand-in's own constructor (not the engine's): a clip with a name and a length in seconds.</summary>
        public AudioClip(string name, float length) { this.name = name; _length = length; }

        public float length { get { return _length; } }
    }

    public class AudioListener : Behaviour
    {
        static float _volume = 1f;

        /// <summary>The master volume, 0..1 (1 at start).</summary>
        public static float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp01(value); }
        }
    }

    public class AudioSource : Behaviour
    {
        bool _playing;

        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool ignoreListenerVolume;

        public bool isPlaying { get { return _playing; } }

        public void Play() { _playing = true; }

        public void PlayDelayed(float delay) { _playing = true; }

        /// <summary>A one-shot sound does not count as the source playing.</summary>
        public void PlayOneShot(AudioClip clip) { }

        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        public void Stop() { _playing = false; }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }
}
