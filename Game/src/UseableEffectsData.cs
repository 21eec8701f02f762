using Game.Audio;
using UnityEngine;

[CreateAssetMenu(fileName = "Useable Effects Data", menuName = "Game/Useable Effects Data")]
public class UseableEffectsData : ScriptableObject
{
    [Header("SFX")]
    public GameObject audioSourcePrefab;

    [Header("Audio")]
    public AudioClip interactAudioClip;

    private AudioSource audioSource;

    /// <summary>
    /// Must run before either PlaySFX overload; the source is created here, so playing earlier has
    /// nothing to play through.
    /// </summary>
    public void Initialize(Transform transform)
    {
        audioSource = Instantiate(audioSourcePrefab, transform).GetComponent<AudioSource>();
    }

    public void PlaySFX()
    {
        PlaySFX(interactAudioClip);
    }

    /// <summary>
    /// Overwrites the clip on the one source, so a new call cuts off a sound still playing.
    /// </summary>
    public void PlaySFX(AudioClip clip)
    {
        audioSource.clip = clip;
        audioSource.Play();
    }
}
