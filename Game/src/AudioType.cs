/// <summary>
/// The mixer channels the player's settings change.
/// </summary>
public enum AudioType
{
    SFX,
    Music
}
