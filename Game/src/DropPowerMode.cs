/// <summary>
/// Default puts the held object down gently; Power throws it.
/// </summary>
public enum DropPowerMode
{
    Default,
    Power
}
