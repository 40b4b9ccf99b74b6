// Stand-in for the Unity engine: sound (AudioSource, AudioClip, AudioSettings, AudioListener, AudioMixer); nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioDataLoadState { Unloaded, Loaded }

    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return (float)samples / frequency; } }
        public AudioDataLoadState loadState { get; private set; }
        public bool LoadAudioData() { loadState = AudioDataLoadState.Loaded; return true; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // Channels and streaming are ignored; the clip holds no samples and nothing is heard.
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    // Plays from its start time on the audio clock until the clip's length has passed, unless it loops.
    public class AudioSource : Behaviour
    {
        bool playing_;
        double start_;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public void Play() { PlayScheduled(AudioSettings.dspTime); }
        public void PlayScheduled(double time) { playing_ = clip != null; start_ = time; }
        void OnDisable() { playing_ = false; }

        double Elapsed { get { return AudioSettings.dspTime - start_; } }
        public bool isPlaying { get { return playing_ && (loop || Elapsed < clip.length); } }
        public float time { get { return !isPlaying || Elapsed < 0 ? 0f : (float)(loop ? Elapsed % clip.length : Elapsed); } }
        public int timeSamples { get { return (int)(time * (clip == null ? 0 : clip.frequency)); } }
    }

    public static class AudioSettings
    {
        public static double dspTime { get { return Time.realtimeSinceStartup; } }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values_ = new Dictionary<string, float>();

        /// <summary>
        /// Any name is accepted and true returned, where Unity returns false for a parameter the
        /// mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value) { values_[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return values_.TryGetValue(name, out value); }
    }
}
