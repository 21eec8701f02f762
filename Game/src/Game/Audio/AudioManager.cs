/*
 * A singleton that plays audio resources on one of four AudioSources chosen by AudioSourceType. It
 * plays UI hover and click sounds on the SFX source, and writes SFX and Music volumes to exposed
 * mixer parameters.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Game.Audio
{
    public class AudioManager : MonoBehaviour
    {
        public static AudioManager Instance;

        public AudioSource sfxSource;
        public AudioSource gameSource;
        public AudioSource effectsSource;
        public AudioSource musicSource;

        public AudioMixer audioMixer;

        [Space]
        public AudioResource hover;
        public AudioResource click;

        private void Awake()
        {
            // The first instance to wake claims Instance. Any later one destroys its whole
            // GameObject.
            if (Instance == null)
            {
                Instance = this;
                return;
            }

            Destroy(gameObject);
        }

        /// <summary>
        /// A null resource is ignored, so whatever the source is already playing continues.
        /// </summary>
        public void Play(AudioSourceType type, AudioResource resource)
        {
            if (resource == null)
            {
                return;
            }

            // Each case replaces the resource on that single source and restarts it, cutting off
            // the sound it was playing. An unlisted type does nothing.
            switch (type)
            {
                case AudioSourceType.SFX:
                    sfxSource.resource = resource;
                    sfxSource.Play();
                    break;

                case AudioSourceType.Music:
                    musicSource.resource = resource;
                    musicSource.Play();
                    break;

                case AudioSourceType.Game:
                    gameSource.resource = resource;
                    gameSource.Play();
                    break;

                case AudioSourceType.Effects:
                    effectsSource.resource = resource;
                    effectsSource.Play();
                    break;
            }
        }

        /// <summary>
        /// Hover and click share sfxSource with Play(SFX), so a UI sound interrupts any SFX in
        /// progress.
        /// </summary>
        public void PlayUI(bool hover)
        {
            sfxSource.resource = hover ? this.hover : click;
            sfxSource.Play();
        }

        /// <summary>
        /// Only SFX and Music map to mixer parameters, and the value is passed through unchanged.
        /// Game and Effects leave the mixer untouched.
        /// </summary>
        public void ChangeVolume(AudioSourceType type, float value)
        {
            switch (type)
            {
                case AudioSourceType.SFX:
                    audioMixer.SetFloat("SFX", value);
                    return;
                case AudioSourceType.Music:
                    audioMixer.SetFloat("Music", value);
                    return;
            }
        }
    }
}
