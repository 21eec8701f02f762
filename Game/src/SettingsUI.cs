/*
 * Settings panel that ties the sfx, music and sensitivity sliders to PlayerPrefs: Start sets
 * slider ranges, loads saved values, then subscribes the change handlers. Each change saves all
 * three values; volume changes also go to the player's audio, and sensitivity changes ask the
 * player to reload settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsUI : PanelUIBehaviour
{
    [Space]
    public Slider sfxSlider;
    public Slider musicSlider;
    public Slider sensetivitySlider;

    public override void Start()
    {
        base.Start();

        // Ranges are set before Load so loaded values are clamped into them.
        sfxSlider.minValue = -80;
        sfxSlider.maxValue = 20;

        musicSlider.minValue = -80;
        musicSlider.maxValue = 20;
        
        sensetivitySlider.minValue = 1;
        sensetivitySlider.maxValue = 100;

        // Loading before adding listeners keeps the initial values from triggering saves and audio
        // changes.
        Load();

        sfxSlider.onValueChanged.AddListener(OnChangeSFXVolume);
        musicSlider.onValueChanged.AddListener(OnChangeMusicVolume);
        sensetivitySlider.onValueChanged.AddListener(OnChangeSensetivity);
    }

    public void OnChangeSensetivity(float value)
    {
        // Saved first, because the camera reads the stored sensitivity.
        Save();
        player.UpdateSettings(); 
    }
    
    public void OnChangeSFXVolume(float value)
    {
        // Reads the slider rather than the argument; both hold the new value.
        player.Audio.ChangeVolume(AudioType.SFX, sfxSlider.value);
        Save();
    }

    public void OnChangeMusicVolume(float value)
    {
        player.Audio.ChangeVolume(AudioType.Music, musicSlider.value);
        Save();
    }

    private void Save()
    {
        // Writes all three keys every time; these key names are the ones Load, PlayerCamera and
        // PlayerAudio read.
        PlayerPrefs.SetFloat("volume_sfx", sfxSlider.value);
        PlayerPrefs.SetFloat("volume_music", musicSlider.value);
        PlayerPrefs.SetFloat("sensetivity", sensetivitySlider.value);
        PlayerPrefs.Save();
    }

    private void Load()
    {
        sensetivitySlider.value = PlayerPrefs.GetFloat("sensetivity", GameManager.Instance.gameData.sensetivityDefaultValue);
        musicSlider.value = PlayerPrefs.GetFloat("volume_music", GameManager.Instance.gameData.musicVolumeDefaultValue);
        sfxSlider.value = PlayerPrefs.GetFloat("volume_sfx", GameManager.Instance.gameData.sfxVolumeDefaultValue);
    }
}
