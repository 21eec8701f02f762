/// <summary>
/// How an OpenableObject opens: sliding along a direction or turning about an axis.
/// </summary>
public enum OpenType
{
    Position,
    Rotation
}

public enum Axis
{
    X,
    Y,
    Z
}
