/*
 * Two buttons switch sound effects and music on or off, and the choice is saved between sessions.
 * Once the game reports it is ready, both flags are loaded, applied to the mixer volumes and
 * icons, and the click handlers are attached. Each click flips one flag, reapplies both, and saves
 * both.
 */
using Game.Audio;
using UnityEngine;
using UnityEngine.UI;

public class UI_AudioSettingsToggles : MonoBehaviour
{
    [Space]
    public Sprite offSprite;
    public Sprite onSprite;

    [Space]
    public Button audioToggle;
    public Image audioImage;
    bool audioEnabled;
    const string audioPrefs = "audio_enabled";

    [Space]
    public Button musicToggle;
    public Image musicImage;
    bool musicEnabled;
    const string musicPrefs = "music_enabled";


    private void OnEnable()
    {
        GameManagerBehaviour.OnGameReady += OnGameReady;
    }

    private void OnDisable()
    {
        GameManagerBehaviour.OnGameReady -= OnGameReady;
    }

    /// <summary>
    /// Listeners are added here rather than in OnEnable, so a click cannot act before the saved
    /// state has been loaded.
    /// </summary>
    private void OnGameReady()
    {
        Load();
        UpdateToggles();
        audioToggle.onClick.AddListener(AudioChange);
        musicToggle.onClick.AddListener(MusicChange);
    }

    void AudioChange()
    {
        audioEnabled = !audioEnabled;
        UpdateToggles();
        Save();
    }

    void MusicChange()
    {
        musicEnabled = !musicEnabled;
        UpdateToggles();
        Save();
    }

    void UpdateToggles()
    {
        // An enabled channel gets 0 and a disabled one gets -80. Both channels and both icons are
        // refreshed on every call.
        AudioManager.Instance.ChangeVolume(AudioSourceType.SFX, audioEnabled ? 0 : -80);
        audioImage.sprite = audioEnabled ? onSprite : offSprite;
        AudioManager.Instance.ChangeVolume(AudioSourceType.Music, musicEnabled ? 0 : -80);
        musicImage.sprite = musicEnabled ? onSprite : offSprite;
    }

    void Load()
    {
        // The default value of 1 means both channels start enabled when nothing has been saved
        // yet.
        audioEnabled = StorageManager.LoadInt(audioPrefs, 1) == 1;
        musicEnabled = StorageManager.LoadInt(musicPrefs, 1) == 1;
    }

    void Save()
    {
        StorageManager.SetInt(audioPrefs, audioEnabled ? 1 : 0, true);
        StorageManager.SetInt(musicPrefs, musicEnabled ? 1 : 0, true);
    }
}
