/*
 * Plays contact and destroy sounds through an audio source spawned under its owner, and spawns
 * particle effects that remove themselves after a delay. Initialize must run before any sound
 * plays, because Play uses the source it creates. The source is kept in a field, so each owner
 * needs its own instance of this asset.
 */
using UnityEngine;
using Object = UnityEngine.Object;

[CreateAssetMenu(fileName = "Grabbable Effects Data", menuName = "Game/Grabbable Effects Data")]
public class GrabbableEffectsData : ScriptableObject
{
    [Header("SFX")]
    public GameObject audioSourcePrefab;

    [Header("Audio")]
    public AudioClip contactAudioClip;
    public AudioClip destroyAudioClip;

    [Header("VFX")]
    public float destroyDelay = 3.0f;
    public float contactParticleThreshold = 3.0f;
    /// <summary>
    /// With the default threshold of 0.5, a PlayContactSFX call without a speed uses 0 and stays
    /// silent.
    /// </summary>
    public float minVelosityToPlay = 0.5f;

    [Header("Particles")]
    public GameObject contactParticle;
    public GameObject destroyParticle;

    private AudioSource audioSource;

    public void Initialize(Transform transform) {
        audioSource = Instantiate(audioSourcePrefab, transform).GetComponent<AudioSource>();
    }

    public void PlayContactSFX(float velocity = 0) {
        if (velocity < minVelosityToPlay) return;

        Play(contactAudioClip);
    }

    public void PlayDestroySFX() { Play(destroyAudioClip); }

    private void Play(AudioClip clip) {
        // There is one shared source, so a new clip restarts it and cuts off any sound still
        // playing.
        audioSource.clip = clip;
        audioSource.Play();
    }

    public void SpawnContactParticle(Collision collision, float velocity) {
        if (velocity <= contactParticleThreshold) return;

        ContactPoint[] contacts = collision.contacts;
        // At most three contact points get particles; five contacts spawn three.
        int counter = contacts.Length > 3 ? 3 : contacts.Length;

        for (int i = 0; i < counter; i++) {
            Vector3 position = contacts[i].point;
            Quaternion rotation = Quaternion.LookRotation(contacts[i].normal);
            // Each particle removes itself after destroyDelay seconds.
            Object.Destroy(Instantiate(contactParticle, position, rotation), destroyDelay);
        }
    }

    public void SpawnDestroyParticle(Transform transform) {
        // The destroy particle is parented to the given transform, so it moves with that object
        // until it is removed.
        Object.Destroy(Instantiate(destroyParticle, transform), destroyDelay);
    }
}
