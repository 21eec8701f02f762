/*
 * On start, applies the saved SFX and music volumes to mixer parameters, falling back to the game
 * defaults. Clips play either through the player's own source or as a one-off at a world position.
 */
using UnityEngine;
using UnityEngine.Audio;

public class PlayerAudio : PlayerModuleBehaviour {
    public AudioMixer audioMixer;
    public AudioSource audioSource;

    private void Start() {
        // Saved values go straight to the mixer without conversion, so they must already be in the
        // mixer parameter's units.
        ChangeVolume(AudioType.SFX, PlayerPrefs.GetFloat("volume_sfx", GameManager.Instance.gameData.sfxVolumeDefaultValue));
        ChangeVolume(AudioType.Music, PlayerPrefs.GetFloat("volume_music", GameManager.Instance.gameData.musicVolumeDefaultValue));
    }

    public void ChangeVolume(AudioType type, float value) {
        switch (type) {
            case AudioType.SFX:
                audioMixer.SetFloat("SFX", value);
                break;
            case AudioType.Music:
                audioMixer.SetFloat("Music", value);
                break;
        }
    }

    public void PlayAudio(AudioClip clip, float volume = 1.0f, Vector3 position = default) {
        // A position of exactly (0, 0, 0) counts as no position, so a clip meant for the world
        // origin plays on the player's own source instead.
        if (position == default) {
            audioSource.PlayOneShot(clip, volume);
        }
        else {
            AudioSource.PlayClipAtPoint(clip, position, volume);
        }
    }
}
