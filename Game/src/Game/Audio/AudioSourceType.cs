namespace Game.Audio
{
    /// <summary>
    /// Which of AudioManager's sources plays a sound.
    /// </summary>
    public enum AudioSourceType
    {
        SFX,
        Music,
        Game,
        Effects
    }
}
