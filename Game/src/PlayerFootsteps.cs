/*
 * Plays footstep sounds by distance covered: while grounded and above the dead zone, speed × frame
 * time accumulates until it reaches a stride, then one clip for the ground's tag plays. Stride and
 * volume follow crouch, run or walk state, pitch is randomized, and clip choice avoids repeating
 * the previous one.
 */
using UnityEngine;

public class PlayerFootsteps : PlayerModuleBehaviour
{
    public AudioSource audioSource;

    private PlayerFootstepsData footstepsData;
    private float distanceSinceStep;
    private int lastClipIndex = -1;

    private void Start()
    {
        footstepsData = playerData.footstepsData;

        // Spatial blend 0 plays steps as 2D, independent of listener position.
        if (audioSource != null)
            audioSource.spatialBlend = 0f;
    }

    private void Update()
    {
        if (!player.Movement.IsGrounded())
        {
            // Reset in the air so landing doesn't fire a step from distance built up before the
            // jump.
            distanceSinceStep = 0f;
            return;
        }

        float speed = player.Movement.GetCurrentSpeed();
        if (speed <= playerData.inputDeadZone)
        {
            distanceSinceStep = 0f;
            return;
        }

        // E.g. speed 4 with a 2 m stride plays a step every 0.5 s.
        distanceSinceStep += speed * Time.deltaTime;

        if (distanceSinceStep >= GetStride())
        {
            distanceSinceStep = 0f;
            PlayStep();
        }
    }

    private void PlayStep()
    {
        // The counter is already reset, so a step with no ground hit is skipped rather than
        // retried.
        if (!player.GetGroundInfo(out RaycastHit hit))
            return;

        AudioClip[] clips = footstepsData.GetClipsByTag(hit.collider.tag);
        if (clips == null || clips.Length == 0 || audioSource == null)
            return;

        audioSource.pitch = GetPitch();
        audioSource.PlayOneShot(PickClip(clips), GetVolume());
    }

    // Distance traveled between steps. The per-state value in FootstepsData is the
    // authored stride (metres); if that's zero, fall back to the effective speed times
    // the matching audio-clip length so one full clip is consumed per step.
    private float GetStride()
    {
        if (player.Movement.IsCrouching())
            return Resolve(footstepsData.stride.crouch, footstepsData.audioLenght.crouch);
        if (player.Movement.IsRunning())
            return Resolve(footstepsData.stride.run, footstepsData.audioLenght.run);
        return Resolve(footstepsData.stride.walk, footstepsData.audioLenght.walk);
    }

    private float Resolve(float stride, float fallbackTime)
    {
        if (stride > 0f)
            return stride;

        // Floored at 0.1 so near-zero speed can't give a zero stride; e.g. speed 4 × 0.5 s clip
        // gives 2 m.
        return Mathf.Max(player.Movement.GetCurrentSpeed() * fallbackTime, 0.1f);
    }

    private float GetPitch()
    {
        float min = footstepsData.pitchRange.x;
        float max = footstepsData.pitchRange.y;
        // An unset or inverted range falls back to normal pitch.
        if (min <= 0f || max < min)
            return 1f;

        return Random.Range(min, max);
    }

    private float GetVolume()
    {
        if (player.Movement.IsCrouching())
            return footstepsData.audioVolume.crouch;
        if (player.Movement.IsRunning())
            return footstepsData.audioVolume.run;
        return footstepsData.audioVolume.walk;
    }

    // Picks a random clip, biased against repeating the last one.
    private AudioClip PickClip(AudioClip[] clips)
    {
        if (clips.Length == 1)
            return clips[0];

        int index = Random.Range(0, clips.Length);
        // A repeat is shifted by one with wrap: with 3 clips, last 2 and a roll of 2 gives 0, so
        // consecutive picks differ.
        if (index == lastClipIndex)
            index = (index + 1) % clips.Length;

        lastClipIndex = index;
        return clips[index];
    }
}
