// Stand-in for the game engine's audio types: a plain replacement written for these scripts, not the engine.
// Nothing is heard: a source plays for its clip's length on the audio clock (AudioSettings.dspTime).
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        [NonSerialized] double end = double.NegativeInfinity;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool isPlaying => clip != null && AudioSettings.dspTime < end;

        public void Play() => PlayScheduled(0d);

        // Starts at the given dspTime (at once if that has passed) and plays to the clip's end.
        public void PlayScheduled(double time) => end = Math.Max(time, AudioSettings.dspTime) + (clip != null ? clip.length : 0f);

        public void Stop() => end = double.NegativeInfinity;
    }

    public static class AudioSettings
    {
        public static double dspTime => Time.unscaledTimeD;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; set; }
    }
}
