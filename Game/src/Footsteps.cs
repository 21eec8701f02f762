/*
 * Serializable footstep settings: clip sets paired with a ground tag, plus a walk, run and crouch
 * value each for volume, length and stride.
 */
using System;
using UnityEngine;

/// <summary>
/// Step clips for ground with the given tag.
/// </summary>
[Serializable]
public class Footsteps
{
    public string tag;
    public AudioClip[] clips;
}

[Serializable]
public struct FootstepsAudioVolume
{
    public float walk;
    public float run;
    public float crouch;
}

[Serializable]
public struct FootstepsAudioLenght
{
    public float walk;
    public float run;
    public float crouch;
}

[Serializable]
public struct FootstepsStride
{
    public float walk;
    public float run;
    public float crouch;
}
