/*
 * Groups footstep clips by tag, together with volume, clip length, pitch and stride settings.
 * GetClipsByTag returns the clips of the first group whose tag matches.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Player Footsteps Data", menuName = "Game/Player/Footsteps Data")]
public class PlayerFootstepsData : ScriptableObject {
    public Footsteps[] footsteps;

    public FootstepsAudioVolume audioVolume;
    public FootstepsAudioLenght audioLenght;

    [Header("Variation")]
    [Tooltip("Random pitch range applied to each footstep (min, max).")]
    public Vector2 pitchRange = new Vector2(0.95f, 1.05f);

    [Header("Cadence")]
    [Tooltip("Distance between footsteps per movement mode. If a value is <= 0, the matching audioLenght time is used as a fallback.")]
    public FootstepsStride stride = new FootstepsStride {
        run = 2.2f,
        walk = 1.6f,
        crouch = 1.2f
    };
    public AudioClip[] GetClipsByTag(string tag) {
        foreach (var footstep in footsteps) {
            if (footstep.tag == tag) return footstep.clips;
        }

        // An unknown tag falls back to the first group, so footsteps needs at least one entry or
        // this throws.
        return footsteps[0].clips;
    }
}
