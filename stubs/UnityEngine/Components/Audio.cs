// Stand-in for Unity's audio (UnityEngine, UnityEngine.Audio): no sound; sources keep what they play and mixers keep their values.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine.Audio
{
    public class AudioResource : Object
    {
    }

    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}

namespace UnityEngine
{
    public class AudioClip : AudioResource
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioResource resource;
        public float volume = 1f;
        public float pitch = 1f;
        public float spatialBlend = 1f;

        /// <summary>Every sound this source started, with its volume, for the host to read.</summary>
        public readonly List<(AudioResource sound, float volume)> played = new List<(AudioResource, float)>();

        private float playStart = -1f;

        public AudioClip clip
        {
            get => resource as AudioClip;
            set => resource = value;
        }

        /// <summary>True from Play until the clip's length has passed or Stop.</summary>
        public bool isPlaying => playStart >= 0f && (!(resource is AudioClip c) || Time.time - playStart < c.length);

        public void Play()
        {
            playStart = Time.time;
            played.Add((resource, volume));
        }

        public void Stop() => playStart = -1f;

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale) => played.Add((clip, volume * volumeScale));

        /// <summary>A temporary object with its own source plays the clip and is destroyed after it.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Object.Destroy(go, clip.length);
        }
    }
}
